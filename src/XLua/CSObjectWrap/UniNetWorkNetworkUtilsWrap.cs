/*
 * Exposes the static class UniNetWork.NetworkUtils to Lua through xLua. __Register builds an empty
 * instance table and a class table holding two static functions and a constructor callback. Each
 * callback calls the C# member, pushes its result onto the Lua stack, and turns any C# exception
 * into a Lua error.
 */
using UnityEngine;
using System;

using XLua;
namespace XLua.CSObjectWrap
{
    using Utils = XLua.Utils;
    using LuaAPI = XLua.LuaDLL.Lua;
    public class UniNetWorkNetworkUtilsWrap
    {
        public UniNetWorkNetworkUtilsWrap() {
        }
        public static void __Register(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            System.Type type = typeof(UniNetWork.NetworkUtils);
            // Zero instance methods, fields and properties are registered, so instances carry no
            // callable members.
            Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
            Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
            Utils.BeginClassRegister(type, L, __CreateInstance, 3, 0, 0);
            // Function registrations must sit between BeginClassRegister and EndClassRegister,
            // which builds the class table they are added to.
            Utils.RegisterFunc(L, -4, "getUniqueId", _m_getUniqueId_xlua_st_);
            Utils.RegisterFunc(L, -4, "IsNetworkReachable", _m_IsNetworkReachable_xlua_st_);
            Utils.EndClassRegister(type, L, translator);
        }

        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CreateInstance(System.IntPtr L)
        {
            try
            {
                ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
                // Only a stack of exactly one value builds an instance; a call leaving two values,
                // for example, falls through to the invalid-arguments error below.
                if (LuaAPI.lua_gettop(L) == 1)
                {
                    UniNetWork.NetworkUtils instance = new UniNetWork.NetworkUtils();
                    translator.Push(L, instance);
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                // luaL_error raises a Lua error whose message carries the full exception text.
                return LuaAPI.luaL_error(L, "c# exception:" + ex);
            }
            return LuaAPI.luaL_error(L, "invalid arguments to UniNetWork.NetworkUtils constructor!");
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_getUniqueId_xlua_st_(System.IntPtr L)
        {
            try
            {
                {
                    // Any Lua arguments are ignored, because the method takes none.
                    int result = UniNetWork.NetworkUtils.getUniqueId();
                    LuaAPI.xlua_pushinteger(L, result);
                    // Returning 1 tells Lua that one value, the pushed integer, is the result.
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + ex);
            }
        }
        [MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int _m_IsNetworkReachable_xlua_st_(System.IntPtr L)
        {
            try
            {
                {
                    bool result = UniNetWork.NetworkUtils.IsNetworkReachable();
                    // The C# bool becomes a Lua boolean, so Lua scripts receive true or false.
                    LuaAPI.lua_pushboolean(L, result);
                    return 1;
                }
            }
            catch (System.Exception ex)
            {
                return LuaAPI.luaL_error(L, "c# exception:" + ex);
            }
        }
    }
}
