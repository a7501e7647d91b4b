using System;

/// <summary>
/// Marks methods that native code calls back; the only constructor takes no arguments.
/// </summary>
internal class MonoPInvokeCallbackAttribute : Attribute
{
    public MonoPInvokeCallbackAttribute()
    {

    }
}
