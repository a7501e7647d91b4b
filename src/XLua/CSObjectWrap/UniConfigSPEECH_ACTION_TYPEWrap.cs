/*
 * Exposes the UniConfig.SPEECH_ACTION_TYPE enum to Lua through xLua. __Register gives the enum an
 * object metatable with no members, then a class table that holds fourteen named values plus a
 * __CastFrom function, so Lua scripts can read each value by name. __CastFrom turns a Lua number
 * or string into the enum and pushes it back, and any other input raises a Lua error. Both methods
 * look up the ObjectTranslator tied to the given Lua state, so that state must already be in
 * ObjectTranslatorPool before either is called.
 */
using System;
using XLua;


namespace XLua.CSObjectWrap
{
    public class UniConfigSPEECH_ACTION_TYPEWrap 
    {
        private static XLua.LuaDLL.lua_CSFunction cachedFunction;

        
        public UniConfigSPEECH_ACTION_TYPEWrap()
		{
		}
		
		
        /// <summary>
        /// Builds both registration tables for the enum on the given Lua state; the Begin/End calls
        /// must stay paired and in this order, because each Register call writes into tables that
        /// the matching Begin call leaves on the stack.
        /// </summary>
        public static void __Register(System.IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
            
			// All member counts are zero because enum instances get no methods, getters or setters
			// on the Lua side.
			Utils.BeginObjectRegister(typeof(UniConfig.SPEECH_ACTION_TYPE), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(UniConfig.SPEECH_ACTION_TYPE), L, translator, null, null, null, null, null);

			// The count of 15 is the fourteen enum values below plus __CastFrom; adding or
			// removing a registration means changing this number to match.
			Utils.BeginClassRegister(typeof(UniConfig.SPEECH_ACTION_TYPE), L, null, 15, 0, 0);
            
			
			// Stack slot -4 is where BeginClassRegister leaves the class table, so each value
			// becomes a field of that table.
			Utils.RegisterObject(L, translator, -4, "NONE", UniConfig.SPEECH_ACTION_TYPE.NONE);
            
			Utils.RegisterObject(L, translator, -4, "WEATHER", UniConfig.SPEECH_ACTION_TYPE.WEATHER);
            
			Utils.RegisterObject(L, translator, -4, "TOUCH_FEEDBACK", UniConfig.SPEECH_ACTION_TYPE.TOUCH_FEEDBACK);
            
			Utils.RegisterObject(L, translator, -4, "PHONE_STATE", UniConfig.SPEECH_ACTION_TYPE.PHONE_STATE);
            
			Utils.RegisterObject(L, translator, -4, "TALK", UniConfig.SPEECH_ACTION_TYPE.TALK);
            
			Utils.RegisterObject(L, translator, -4, "SHORT_IDLE", UniConfig.SPEECH_ACTION_TYPE.SHORT_IDLE);
            
			Utils.RegisterObject(L, translator, -4, "LONG_IDLE", UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);
            
			Utils.RegisterObject(L, translator, -4, "DANCE", UniConfig.SPEECH_ACTION_TYPE.DANCE);
            
			Utils.RegisterObject(L, translator, -4, "ACTIVE", UniConfig.SPEECH_ACTION_TYPE.ACTIVE);
            
			Utils.RegisterObject(L, translator, -4, "PLAY_CONTENT", UniConfig.SPEECH_ACTION_TYPE.PLAY_CONTENT);
            
			Utils.RegisterObject(L, translator, -4, "CONTENT_CARD", UniConfig.SPEECH_ACTION_TYPE.CONTENT_CARD);
            
			Utils.RegisterObject(L, translator, -4, "ITEM_ACTION", UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION);
            
			Utils.RegisterObject(L, translator, -4, "ITEM_ACTION_STATE", UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION_STATE);
            
			Utils.RegisterObject(L, translator, -4, "TERMINAL", UniConfig.SPEECH_ACTION_TYPE.TERMINAL);
			Utils.RegisterFunc(L, -4, "__CastFrom", __CastFrom);
			// Closes the class registration and takes the tables pushed by BeginClassRegister off
			// the stack.
			Utils.EndClassRegister(typeof(UniConfig.SPEECH_ACTION_TYPE), L, translator);
        }
		
		
		/// <summary>
		/// The attribute marks this method as a native Lua callback, which ahead-of-time compiled
		/// builds need.
		/// </summary>
		[MonoPInvokeCallback(typeof(XLua.LuaDLL.lua_CSFunction))]
        static int __CastFrom(System.IntPtr L)
        {
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
        	// Only argument 1 is examined; any extra arguments are ignored.
        	LuaTypes lua_type = XLua.LuaDLL.Lua.lua_type(L, 1);
        	if (lua_type == LuaTypes.LUA_TNUMBER)
        	{
        		// A number is cast straight to the enum without checking that it matches a
        		// declared member.
        		translator.PushUniConfigSPEECH_ACTION_TYPE(L, (UniConfig.SPEECH_ACTION_TYPE)XLua.LuaDLL.Lua.xlua_tointeger(L, 1));
        	}
        	else if (lua_type == LuaTypes.LUA_TSTRING)
        	{
				// Strings are compared exactly against each member name in turn, and the first
				// match is pushed.
				if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "NONE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.NONE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "WEATHER"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.WEATHER);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "TOUCH_FEEDBACK"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.TOUCH_FEEDBACK);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "PHONE_STATE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.PHONE_STATE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "TALK"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.TALK);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "SHORT_IDLE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.SHORT_IDLE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "LONG_IDLE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.LONG_IDLE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "DANCE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.DANCE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "ACTIVE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.ACTIVE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "PLAY_CONTENT"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.PLAY_CONTENT);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "CONTENT_CARD"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.CONTENT_CARD);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "ITEM_ACTION"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "ITEM_ACTION_STATE"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.ITEM_ACTION_STATE);
				}
				else if(XLua.LuaDLL.Lua.xlua_is_eq_str(L, 1, "TERMINAL"))
				{
					translator.PushUniConfigSPEECH_ACTION_TYPE(L, UniConfig.SPEECH_ACTION_TYPE.TERMINAL);
				}
				else
				{
					// luaL_error raises a Lua error, so control does not reach the final return on
					// this path.
					return XLua.LuaDLL.Lua.luaL_error(L, "invalid string for UniConfig.SPEECH_ACTION_TYPE!");
				}
        	}
			else 
			{
				// For example, passing a table lands here, and the message includes the Lua type
				// it received.
				return XLua.LuaDLL.Lua.luaL_error(L, "invalid lua type for UniConfig.SPEECH_ACTION_TYPE! Expect number or string, got + " + lua_type);
			}
            // Exactly one value, the enum, is left on the stack as the result.
            return 1;
        }
    }
}
