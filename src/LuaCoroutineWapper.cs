/*
 * Declares XLua generation lists and an extension method so Lua scripts can use coroutine-related
 * types and add a Rigidbody; the MonoBehaviour here has no members of its own.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class LuaCoroutineWapper : MonoBehaviour
{


}
public static class CoroutineConfig
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static List<Type> LuaCallCSharp
    {
        get
        {
            return new List<Type>()
            {
                typeof(UnityEngine.WaitForSeconds),
                typeof(System.Collections.IEnumerator),
                typeof(UnityEngine.GameObject),
                typeof(System.Convert)
            };
        }
    }
    /// <summary>
    /// A non-generic wrapper over AddComponent&lt;Rigidbody&gt;, so Lua can add the component
    /// through a plain extension call.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static UnityEngine.Rigidbody AddComponentRigidbody(this UnityEngine.GameObject gameObject)
    {
        return gameObject.AddComponent<UnityEngine.Rigidbody>();
    }

    /// <summary>
    /// Listing IEnumerator under CSharpCallLua lets XLua adapt a Lua object to C#'s IEnumerator.
    /// </summary>
    [XLua.CSharpCallLua]
    public static List<Type> CSharpCallLua = new List<Type>() {
    typeof(System.Collections.IEnumerator)
    };
    
}
