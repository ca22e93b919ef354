/*
 * Runs a lookup function on the first Get and reuses its non-null result.
 */
using System;
using UnityEngine;

public struct CachedComponent<T> where T : class
{
    private T value;
    private readonly Func<Component, T> getFunc;

    public CachedComponent(Func<Component, T> func)
    {
        value = null;
        getFunc = func;
    }

    public T Get(Component component)
    {
        // A null result is retried on the next call, and once a value is cached the component
        // argument is ignored.
        value = value ?? getFunc(component);
        return value;
    }
}
