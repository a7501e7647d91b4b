// Stands in for the engine's AOT.MonoPInvokeCallbackAttribute: marks static methods that native code
// calls back. Only a marker here.
using System;

namespace AOT
{
    [AttributeUsage(AttributeTargets.Method)]
    public class MonoPInvokeCallbackAttribute : Attribute
    {
        public MonoPInvokeCallbackAttribute(Type type)
        {
        }
    }
}
