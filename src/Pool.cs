/*
 * Base of the object pools: Allocate hands out a cached object, or a new one from the factory, and
 * keeps it in the in-use list until a subclass's Recycle takes it back.
 */
using System.Collections.Generic;

public abstract class Pool<T> : IPool<T>
{
    protected IObjectFactory<T> mFactory;
    protected readonly Queue<T> mCacheQueue = new Queue<T>();
    protected readonly List<T> mUsingList = new List<T>();

    public virtual T Allocate()
    {
        T obj = mCacheQueue.Count > 0 ? mCacheQueue.Dequeue() : mFactory.Create();
        mUsingList.Add(obj);
        return obj;
    }

    public abstract bool Recycle(T obj);
}
