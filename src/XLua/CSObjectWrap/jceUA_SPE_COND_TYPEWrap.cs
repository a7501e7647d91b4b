/*
 * Publishes the jce.UA_SPE_COND_TYPE enum to Lua: __Register fills a class table with its eleven
 * values and a __CastFrom converter, and adds no instance members. __CastFrom takes slot 1 as
 * either a number, cast straight to the enum, or a string equal to one of the eleven member names.
 * It pushes the resulting enum value as its single result. Any other string, or a value that is
 * neither number nor string, raises a Lua error instead.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
	public class jceUA_SPE_COND_TYPEWrap
	{
		public static void __Register(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Utils.BeginObjectRegister(typeof(jce.UA_SPE_COND_TYPE), L, translator, 0, 0, 0, 0, -1);
			Utils.EndObjectRegister(typeof(jce.UA_SPE_COND_TYPE), L, translator, null, null, null, null, null);
			// 12 is the class-field count, eleven enum values plus __CastFrom, and must stay in
			// step with the RegisterObject and RegisterFunc calls below.
			Utils.BeginClassRegister(typeof(jce.UA_SPE_COND_TYPE), L, null, 12, 0, 0);
			Utils.RegisterObject(L, translator, -4, "COND_TYPE", jce.UA_SPE_COND_TYPE.COND_TYPE);
			Utils.RegisterObject(L, translator, -4, "COND_SUBTYPE", jce.UA_SPE_COND_TYPE.COND_SUBTYPE);
			Utils.RegisterObject(L, translator, -4, "COND_PLATFORM", jce.UA_SPE_COND_TYPE.COND_PLATFORM);
			Utils.RegisterObject(L, translator, -4, "COND_UGENDER", jce.UA_SPE_COND_TYPE.COND_UGENDER);
			Utils.RegisterObject(L, translator, -4, "COND_AMOOD", jce.UA_SPE_COND_TYPE.COND_AMOOD);
			Utils.RegisterObject(L, translator, -4, "COND_SEQUENCE", jce.UA_SPE_COND_TYPE.COND_SEQUENCE);
			Utils.RegisterObject(L, translator, -4, "COND_TIME", jce.UA_SPE_COND_TYPE.COND_TIME);
			Utils.RegisterObject(L, translator, -4, "COND_DATE", jce.UA_SPE_COND_TYPE.COND_DATE);
			Utils.RegisterObject(L, translator, -4, "COND_WEEK", jce.UA_SPE_COND_TYPE.COND_WEEK);
			Utils.RegisterObject(L, translator, -4, "COND_DEGREE", jce.UA_SPE_COND_TYPE.COND_DEGREE);
			Utils.RegisterObject(L, translator, -4, "COND_ULEVEL", jce.UA_SPE_COND_TYPE.COND_ULEVEL);
			// __CastFrom sits in the same class table as the values, so Lua reaches it as a field
			// of the enum type.
			Utils.RegisterFunc(L, -4, "__CastFrom", __CastFrom);
			Utils.EndClassRegister(typeof(jce.UA_SPE_COND_TYPE), L, translator);
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int __CastFrom(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			LuaTypes type = LuaDLL.Lua.lua_type(L, 1);
			if(type==LuaTypes.LUA_TNUMBER){
				// A number is cast without validation, so an integer outside the defined members
				// still yields a value of this enum type.
				translator.PushjceUA_SPE_COND_TYPE(L, (jce.UA_SPE_COND_TYPE)LuaDLL.Lua.xlua_tointeger(L, 1));
			}
			else if(type==LuaTypes.LUA_TSTRING){
				// An unmatched string is compared against all eleven names before reaching the
				// invalid-string error.
				if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_TYPE")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_TYPE);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_SUBTYPE")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_SUBTYPE);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_PLATFORM")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_PLATFORM);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_UGENDER")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_UGENDER);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_AMOOD")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_AMOOD);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_SEQUENCE")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_SEQUENCE);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_TIME")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_TIME);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_DATE")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_DATE);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_WEEK")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_WEEK);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_DEGREE")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_DEGREE);
				}
				else if(LuaDLL.Lua.xlua_is_eq_str(L, 1, "COND_ULEVEL")){
					translator.PushjceUA_SPE_COND_TYPE(L, jce.UA_SPE_COND_TYPE.COND_ULEVEL);
				}
				else{
					return LuaDLL.Lua.luaL_error(L, "invalid string for jce.UA_SPE_COND_TYPE!");
				}
			}
			else{
				return LuaDLL.Lua.luaL_error(L, "invalid lua type for jce.UA_SPE_COND_TYPE! Expect number or string, got + "+type);
			}
			// Reached only after a successful push, so on success Lua receives exactly one value.
			return 1;
		}
	}
}
