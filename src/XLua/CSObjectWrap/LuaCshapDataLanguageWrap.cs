/*
 * Publishes the LuaCshapData.Language enum to Lua as a class table holding its four values and a
 * __CastFrom converter; it has no instance members. __CastFrom turns a Lua number or member-name
 * string into the enum value and pushes it back, raising a Lua error for anything else.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
	public class LuaCshapDataLanguageWrap
	{
		public static void __Register(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Utils.BeginObjectRegister(typeof(LuaCshapData.Language), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(LuaCshapData.Language), L, translator, null, null, null, null, null);
			// 5 is the class-field count: the four enum values plus __CastFrom.
			Utils.BeginClassRegister(typeof(LuaCshapData.Language), L, null, 5, 0, 0);
			Utils.RegisterObject(L, translator, -4, "C_PLUS_PLUS", LuaCshapData.Language.C_PLUS_PLUS);
			Utils.RegisterObject(L, translator, -4, "C_SHARP", LuaCshapData.Language.C_SHARP);
			Utils.RegisterObject(L, translator, -4, "LUA", LuaCshapData.Language.LUA);
			Utils.RegisterObject(L, translator, -4, "JAVA", LuaCshapData.Language.JAVA);
			Utils.RegisterFunc(L, -4, "__CastFrom", __CastFrom);
			Utils.EndClassRegister(typeof(LuaCshapData.Language), L, translator);
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int __CastFrom(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes type = LuaDLL.Lua.lua_type(L, 1);
			if(type==LuaTypes.LUA_TNUMBER){
				// Any integer is cast straight to the enum, with no check that it names a defined
				// member.
				translator.PushLuaCshapDataLanguage(L, (LuaCshapData.Language)LuaDLL.Lua.xlua_tointeger(L, 1));
			}
			else if(type==LuaTypes.LUA_TSTRING){
				// Only the four member names are accepted; any other string raises the
				// invalid-string error.
				if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "C_PLUS_PLUS")){
					translator.PushLuaCshapDataLanguage(L, LuaCshapData.Language.C_PLUS_PLUS);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "C_SHARP")){
					translator.PushLuaCshapDataLanguage(L, LuaCshapData.Language.C_SHARP);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "LUA")){
					translator.PushLuaCshapDataLanguage(L, LuaCshapData.Language.LUA);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "JAVA")){
					translator.PushLuaCshapDataLanguage(L, LuaCshapData.Language.JAVA);
				}
				else{
					return LuaDLL.Lua.luaL_error(L, "invalid string for LuaCshapData.Language!");
				}
			}
			else{
				return LuaDLL.Lua.luaL_error(L, "invalid lua type for LuaCshapData.Language! Expect number or string, got + "+type);
			}
			return 1;
		}
	}
}
