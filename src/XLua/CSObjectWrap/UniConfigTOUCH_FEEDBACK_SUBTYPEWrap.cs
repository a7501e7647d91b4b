/*
 * Exposes the UniConfig.TOUCH_FEEDBACK_SUBTYPE enum to Lua scripts through xLua. __Register fills
 * the Lua class table with the eight named enum values as constants and with a __CastFrom
 * function. No instance members are added. __CastFrom takes a Lua number or a member-name string
 * from stack slot 1, turns it into the enum value and pushes that value back to Lua through the
 * translator. Any other input raises a Lua error.
 */
#pragma warning disable 219
#pragma warning disable 618
#pragma warning disable 1591

namespace XLua.CSObjectWrap
{
    using System;
    using UnityEngine;
    using XLua;
    
    
    public class UniConfigTOUCH_FEEDBACK_SUBTYPEWrap
    {
        
        private static XLua.LuaDLL.lua_CSFunction xv;
        
        public UniConfigTOUCH_FEEDBACK_SUBTYPEWrap()
        {
        }
        
        
        public static void __Register(System.IntPtr L)
        {
            // The translator tied to this Lua state handles the conversion of enum values into Lua
            // objects.
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			System.Type type = typeof(UniConfig.TOUCH_FEEDBACK_SUBTYPE);
			// All four counts are zero and both end calls pass nulls, so enum instances get no
			// methods, getters, setters or metamethods of their own.
			Utils.BeginObjectRegister(type, L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
            // The field count of 9 matches the eight named constants plus the __CastFrom function
            // registered below.
            Utils.BeginClassRegister(type, L, null, 9, 0, 0);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "NONE", UniConfig.TOUCH_FEEDBACK_SUBTYPE.NONE);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "HEAD", UniConfig.TOUCH_FEEDBACK_SUBTYPE.HEAD);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "CHEST", UniConfig.TOUCH_FEEDBACK_SUBTYPE.CHEST);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "WAIST", UniConfig.TOUCH_FEEDBACK_SUBTYPE.WAIST);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "LEFT_HAND", UniConfig.TOUCH_FEEDBACK_SUBTYPE.LEFT_HAND);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "RIGHT_HAND", UniConfig.TOUCH_FEEDBACK_SUBTYPE.RIGHT_HAND);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "TAIL", UniConfig.TOUCH_FEEDBACK_SUBTYPE.TAIL);
            Utils.RegisterObject(L, translator, Utils.CLS_GLOBAL_IDX, "UNDER_WAIST", UniConfig.TOUCH_FEEDBACK_SUBTYPE.UNDER_WAIST);
            Utils.RegisterFunc(L, Utils.CLS_GLOBAL_IDX, "__CastFrom", __CastFrom);
			Utils.EndClassRegister(type, L, translator);
        }
        
        [MonoPInvokeCallbackAttribute(typeof(XLua.LuaDLL.lua_CSFunction))]
        private static int __CastFrom(System.IntPtr L)
        {
            ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            // Only the first argument is inspected, and its Lua type picks the conversion path.
            LuaTypes lua_type = XLua.LuaDLL.Lua.lua_type(L, 1);
            if (lua_type == LuaTypes.LUA_TNUMBER)
            {
                // Numbers are cast straight to the enum with no range check, so a value like 99
                // yields an enum holding 99 even though no member has that value.
                translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, (UniConfig.TOUCH_FEEDBACK_SUBTYPE)(int)XLua.LuaDLL.Lua.xlua_tointeger(L, 1));
            }
            else if (lua_type == LuaTypes.LUA_TSTRING)
            {
                // Strings must match a member name exactly. The branches are tried in declaration
                // order until one matches.
                if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "NONE"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.NONE);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "HEAD"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.HEAD);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "CHEST"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.CHEST);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "WAIST"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.WAIST);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "LEFT_HAND"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.LEFT_HAND);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "RIGHT_HAND"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.RIGHT_HAND);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "TAIL"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.TAIL);
                }
                else if (XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "UNDER_WAIST"))
                {
                    translator.PushUniConfigTOUCH_FEEDBACK_SUBTYPE(L, UniConfig.TOUCH_FEEDBACK_SUBTYPE.UNDER_WAIST);
                }
                else
                {
                    // Reached for any string that names no member. luaL_error raises the error in
                    // Lua and its return value is passed back.
                    return XLua.LuaDLL.Lua.luaL_error(L, "invalid string for UniConfig.TOUCH_FEEDBACK_SUBTYPE!");
                }
            }
            else
            {
                // Covers every type other than number or string, such as nil, table or boolean.
                // The actual Lua type is appended to the message.
                return XLua.LuaDLL.Lua.luaL_error(L, "invalid lua type for UniConfig.TOUCH_FEEDBACK_SUBTYPE! Expect number or string, got + " + lua_type);
            }
            
            // One result, the converted enum value, is left on the Lua stack.
            return 1;
        }
    }
}
