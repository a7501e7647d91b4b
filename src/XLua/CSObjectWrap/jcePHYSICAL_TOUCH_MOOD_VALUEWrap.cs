/*
 * Publishes the jce.PHYSICAL_TOUCH_MOOD_VALUE enum to Lua as a class table of its six values plus
 * a __CastFrom converter, with no instance members. __CastFrom accepts a number, cast directly to
 * the enum, or one of the six member names, and pushes the enum value. It returns a Lua error for
 * any other string or type.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
	public class jcePHYSICAL_TOUCH_MOOD_VALUEWrap
	{
		public static void __Register(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Utils.BeginObjectRegister(typeof(jce.PHYSICAL_TOUCH_MOOD_VALUE), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(jce.PHYSICAL_TOUCH_MOOD_VALUE), L, translator, null, null, null, null, null);
			// 7 entries are reserved: the six values registered below plus __CastFrom, so adding a
			// member means raising this count.
			Utils.BeginClassRegister(typeof(jce.PHYSICAL_TOUCH_MOOD_VALUE), L, null, 7, 0, 0);
			Utils.RegisterObject(L, translator, -4, "NONE_MOOD", jce.PHYSICAL_TOUCH_MOOD_VALUE.NONE_MOOD);
			Utils.RegisterObject(L, translator, -4, "HAPPY", jce.PHYSICAL_TOUCH_MOOD_VALUE.HAPPY);
			Utils.RegisterObject(L, translator, -4, "ANGRY", jce.PHYSICAL_TOUCH_MOOD_VALUE.ANGRY);
			Utils.RegisterObject(L, translator, -4, "SAD", jce.PHYSICAL_TOUCH_MOOD_VALUE.SAD);
			Utils.RegisterObject(L, translator, -4, "LOST", jce.PHYSICAL_TOUCH_MOOD_VALUE.LOST);
			Utils.RegisterObject(L, translator, -4, "NORMAL", jce.PHYSICAL_TOUCH_MOOD_VALUE.NORMAL);
			Utils.RegisterFunc(L, -4, "__CastFrom", __CastFrom);
			Utils.EndClassRegister(typeof(jce.PHYSICAL_TOUCH_MOOD_VALUE), L, translator);
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int __CastFrom(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes type = LuaDLL.Lua.lua_type(L, 1);
			if(type==LuaTypes.LUA_TNUMBER){
				// There is no range check, so any Lua integer becomes an enum value even if no
				// member has it.
				translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, (jce.PHYSICAL_TOUCH_MOOD_VALUE)LuaDLL.Lua.xlua_tointeger(L, 1));
			}
			else if(type==LuaTypes.LUA_TSTRING){
				// Names are compared in order against the registered members; the first match
				// pushes its value and falls through to return 1.
				if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "NONE_MOOD")){
					translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, jce.PHYSICAL_TOUCH_MOOD_VALUE.NONE_MOOD);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "HAPPY")){
					translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, jce.PHYSICAL_TOUCH_MOOD_VALUE.HAPPY);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "ANGRY")){
					translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, jce.PHYSICAL_TOUCH_MOOD_VALUE.ANGRY);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "SAD")){
					translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, jce.PHYSICAL_TOUCH_MOOD_VALUE.SAD);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "LOST")){
					translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, jce.PHYSICAL_TOUCH_MOOD_VALUE.LOST);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "NORMAL")){
					translator.PushjcePHYSICAL_TOUCH_MOOD_VALUE(L, jce.PHYSICAL_TOUCH_MOOD_VALUE.NORMAL);
				}
				else{
					return LuaDLL.Lua.luaL_error(L, "invalid string for jce.PHYSICAL_TOUCH_MOOD_VALUE!");
				}
			}
			else{
				// Nil, booleans, tables and any other value that is neither number nor string end
				// here.
				return LuaDLL.Lua.luaL_error(L, "invalid lua type for jce.PHYSICAL_TOUCH_MOOD_VALUE! Expect number or string, got + "+type);
			}
			return 1;
		}
	}
}
