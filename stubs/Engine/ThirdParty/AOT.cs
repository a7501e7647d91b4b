// Stands in for the engine's AOT.MonoPInvokeCallbackAttribute: marks static methods that native code
// calls back. Only a marker here; the app's own global MonoPInvokeCallbackAttribute is the one its
// methods carry, and `using AOT;` needs the namespace.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
    }
}
