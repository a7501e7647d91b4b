using System;

/// <summary>
/// Marks methods that native code calls back, optionally naming the delegate type they match.
/// </summary>
internal class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute()
    {

    }

    public MonoPInvokeCallbackAttribute(Type type)
    {
    }
}
