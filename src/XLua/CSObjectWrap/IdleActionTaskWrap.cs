/*
 * Exposes IdleActionTask to Lua through five instance methods and a constructor, with no static
 * members. The constructor picks an overload by argument count and Lua types, filling omitted
 * trailing flags with false. Start takes a SAMsg object, while Stop, Abandon, Pause and Resume
 * each take a single string at slot 2. Every callback turns C# exceptions into Lua errors.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
	public class IdleActionTaskWrap
	{
		public static void __Register(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Type type = typeof(IdleActionTask);
			// The 5 is the method count and has to match the five RegisterFunc calls at -3.
			Utils.BeginObjectRegister(type, L, translator, 0, 5, 0, 0, -1);
			Utils.RegisterFunc(L, -3, "Start", Start);
			Utils.RegisterFunc(L, -3, "Stop", Stop);
			Utils.RegisterFunc(L, -3, "Abandon", Abandon);
			Utils.RegisterFunc(L, -3, "Pause", Pause);
			Utils.RegisterFunc(L, -3, "Resume", Resume);
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
			Utils.BeginClassRegister(type, L, _CreateIdleActionTask, 1, 0, 0);
			Utils.EndClassRegister(type, L, translator);
		}

		/// <summary>
		/// Accepts nil as well as a string, so a Lua caller may pass nil for the name and still
		/// match a constructor branch.
		/// </summary>
		static bool IsStringOrNil(IntPtr L, int pos)
		{
			return LuaDLL.Lua.lua_isnil(L, pos) || LuaDLL.Lua.lua_type(L, pos) == LuaTypes.LUA_TSTRING;
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int _CreateIdleActionTask(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				int argc = LuaDLL.Lua.lua_gettop(L);
				IdleActionTask o;
				// Slot 1 holds the called class, so argc is the number of user arguments plus one,
				// and branches are tried from three user arguments down to none. The flags must be
				// real Lua booleans: IdleActionTask("a", 1) has a number at slot 3, matches no
				// branch and ends in the invalid-arguments error.
				if (argc == 4 && IsStringOrNil(L, 2)
					&& LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TBOOLEAN
					&& LuaDLL.Lua.lua_type(L, 4) == LuaTypes.LUA_TBOOLEAN)
				{
					System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
					System.Boolean a2 = LuaDLL.Lua.lua_toboolean(L, 3);
					System.Boolean a3 = LuaDLL.Lua.lua_toboolean(L, 4);
					o = new IdleActionTask(a1, a2, a3);
					translator.Push(L, o);
					return 1;
				}
				if (argc == 3 && IsStringOrNil(L, 2)
					&& LuaDLL.Lua.lua_type(L, 3) == LuaTypes.LUA_TBOOLEAN)
				{
					System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
					System.Boolean a2 = LuaDLL.Lua.lua_toboolean(L, 3);
					o = new IdleActionTask(a1, a2, false);
					translator.Push(L, o);
					return 1;
				}
				if (argc == 2 && IsStringOrNil(L, 2))
				{
					System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
					o = new IdleActionTask(a1, false, false);
					translator.Push(L, o);
					return 1;
				}
				if (argc == 1)
				{
					// With no user arguments the name is string.Empty, whereas an explicit nil
					// name reaches the constructor as whatever lua_tostring returns for nil.
					o = new IdleActionTask(string.Empty, false, false);
					translator.Push(L, o);
					return 1;
				}
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
			return LuaDLL.Lua.luaL_error(L, "invalid arguments to IdleActionTask constructor!");
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Start(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				IdleActionTask self=(IdleActionTask)translator.FastGetCSObj(L, 1);
				// Slot 2 is fetched through GetObject with SAMsg as the target type rather than
				// read as a primitive.
				SAMsg a1 = (SAMsg)translator.GetObject(L, 2, typeof(SAMsg));
				self.Start(a1);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Stop(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				IdleActionTask self=(IdleActionTask)translator.FastGetCSObj(L, 1);
				// This and the following methods read slot 2 with lua_tostring and, unlike the
				// constructor, do no type check first.
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				self.Stop(a1);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Abandon(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				IdleActionTask self=(IdleActionTask)translator.FastGetCSObj(L, 1);
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				self.Abandon(a1);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Pause(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				IdleActionTask self=(IdleActionTask)translator.FastGetCSObj(L, 1);
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				self.Pause(a1);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Resume(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				IdleActionTask self=(IdleActionTask)translator.FastGetCSObj(L, 1);
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				self.Resume(a1);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}
	}
}
