/*
 * Keeps reusable objects of type T. The constructor can pre-create initCount objects through the
 * given factory. Recycling runs the optional reset action, puts the object back in the cache queue
 * and drops it from the in-use list.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 简单对象池
/// </summary>
public class SimpleObjectPool<T> : Pool<T>
{
    readonly Action<T> mResetMethod;

    public SimpleObjectPool(Func<T> factoryMethod, Action<T> resetMethod = null, int initCount = 0)
    {
        mFactory = new CustomObjectFactory<T>(factoryMethod);
        mResetMethod = resetMethod;

        for (int i = 0; i < initCount; i++)
        {
            mCacheQueue.Enqueue(mFactory.Create());
        }
    }

    /// <summary>
    /// 回收对象
    /// </summary>
    /// <param name="obj">回收对象</param>
    public override bool Recycle(T obj)
    {
        if (mResetMethod != null)
        {
            mResetMethod(obj);
        }

        // The Contains check stops an object that is recycled twice from appearing twice in the
        // cache queue. The method returns true in every case.
        if (!mCacheQueue.Contains(obj))
        {
            mCacheQueue.Enqueue(obj);
        }
        mUsingList.Remove(obj);
        return true;
    }

    /// <summary>
    /// 回收容器中所有对象
    /// </summary>
    public void RecycleAll()
    {
        if (mUsingList.Count > 0)
        {
            // Walks backward because each Recycle call removes its entry from mUsingList, and a
            // forward loop would skip items.
            for (int idx = mUsingList.Count - 1; idx >= 0; idx--)
            {
                Recycle(mUsingList[idx]);
            }
        }
    }
}
