using System;

/// <summary>
/// A pool factory that makes each object with the given method.
/// </summary>
public class CustomObjectFactory<T> : IObjectFactory<T>
{
    private readonly Func<T> mFactoryMethod;

    public CustomObjectFactory(Func<T> factoryMethod)
    {
        mFactoryMethod = factoryMethod;
    }

    public T Create()
    {
        return mFactoryMethod();
    }
}
