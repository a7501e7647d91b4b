/*
 * Exposes EventDispatcher to Lua. __Register builds the instance method table with AddListener,
 * RemoveListener and Dispatch, then the class table with a constructor and a static Instance
 * accessor. Each callback looks up the ObjectTranslator for the calling Lua state and reads its
 * arguments by stack position, with the receiver at slot 1. It then forwards the call to the C#
 * object, and any C# exception it throws becomes a Lua error.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
	public class EventDispatcherWrap
	{
		public static void __Register(IntPtr L)
		{
			ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
			Type type = typeof(EventDispatcher);
			// The 3 here is the method count and must match the three RegisterFunc calls that
			// follow at index -3, so adding a method means raising it.
			Utils.BeginObjectRegister(type, L, translator, 0, 3, 0, 0, -1);
			Utils.RegisterFunc(L, -3, "AddListener", AddListener);
			Utils.RegisterFunc(L, -3, "RemoveListener", RemoveListener);
			Utils.RegisterFunc(L, -3, "Dispatch", Dispatch);
			Utils.EndObjectRegister(type, L, translator, null, null, null, null, null);
			// The two 1s reserve room for the one class entry and for Instance, which is
			// registered at -2 below.
			Utils.BeginClassRegister(type, L, _CreateEventDispatcher, 1, 1, 0);
			Utils.RegisterFunc(L, -2, "Instance", Instance);
			Utils.EndClassRegister(type, L, translator);
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int _CreateEventDispatcher(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Slot 1 holds the called class, so only a call with no user arguments builds an
				// object; any extra argument falls through to the invalid-arguments error.
				if (LuaDLL.Lua.lua_gettop(L) == 1)
				{
					EventDispatcher o = new EventDispatcher();
					translator.Push(L, o);
					return 1;
				}
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
			return LuaDLL.Lua.luaL_error(L, "invalid arguments to EventDispatcher constructor!");
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int AddListener(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				EventDispatcher self=(EventDispatcher)translator.FastGetCSObj(L, 1);
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				System.Action a2 = translator.GetDelegate<System.Action>(L, 3);
				self.AddListener(a1, a2);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int RemoveListener(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				EventDispatcher self=(EventDispatcher)translator.FastGetCSObj(L, 1);
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				System.Action a2 = translator.GetDelegate<System.Action>(L, 3);
				self.RemoveListener(a1, a2);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Dispatch(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				EventDispatcher self=(EventDispatcher)translator.FastGetCSObj(L, 1);
				System.String a1 = LuaDLL.Lua.lua_tostring(L, 2);
				// Dispatch reads only the name at slot 2; no payload argument is taken from the
				// stack.
				self.Dispatch(a1);
				return 0;
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
		}

		[MonoPInvokeCallback(typeof(LuaDLL.lua_CSFunction))]
		static int Instance(IntPtr L)
		{
			try
			{
				ObjectTranslator translator = ObjectTranslatorPool.Instance.Find(L);
				// Pushes the shared EventDispatcher.Instance rather than creating an object; no
				// arguments are read, and the single pushed value is the one result returned
				// below.
				translator.Push(L, EventDispatcher.Instance);
			}
			catch (Exception e)
			{
				return LuaDLL.Lua.luaL_error(L, "c# exception:" + e);
			}
			return 1;
		}
	}
}
