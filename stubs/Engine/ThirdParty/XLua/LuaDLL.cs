// Stands in for XLua's native Lua C API (XLua.LuaDLL.Lua): the calls the generated wraps and bridges
// make, emulated as a value stack over the MoonSharp interpreter (see LuaState).
using System;
using MoonSharp.Interpreter;

namespace XLua
{
    /// <summary>
    /// Lua's type 2, LUA_TLIGHTUSERDATA, has no member here.
    /// </summary>
    public enum LuaTypes
    {
        LUA_TNONE = -1,
        LUA_TNIL = 0,
        LUA_TBOOLEAN = 1,
        LUA_TNUMBER = 3,
        LUA_TSTRING = 4,
        LUA_TTABLE = 5,
        LUA_TFUNCTION = 6,
        LUA_TUSERDATA = 7,
        LUA_TTHREAD = 8,
    }
}

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);

    public static class Lua
    {
        static LuaState S(IntPtr L)
        {
            return LuaEnv.FromL(L).state;
        }

        public static int lua_gettop(IntPtr L) { return S(L).Top; }
        public static void lua_settop(IntPtr L, int index) { S(L).SetTop(index); }
        public static void lua_pushvalue(IntPtr L, int index) { S(L).Push(S(L).At(index)); }
        public static void lua_remove(IntPtr L, int index) { S(L).Remove(index); }
        public static void lua_pushboolean(IntPtr L, bool value) { S(L).Push(DynValue.NewBoolean(value)); }
        public static void xlua_pushinteger(IntPtr L, int value) { S(L).Push(DynValue.NewNumber(value)); }
        public static void xlua_pushasciistring(IntPtr L, string value) { S(L).Push(DynValue.NewString(value)); }
        public static void lua_getref(IntPtr L, int reference) { S(L).Push(S(L).Env.GetRef(reference)); }

        /// <summary>Pushes the error handler kept under the reference and returns its stack index.</summary>
        public static int load_error_func(IntPtr L, int reference)
        {
            lua_getref(L, reference);
            return lua_gettop(L);
        }

        public static LuaTypes lua_type(IntPtr L, int index)
        {
            DynValue v = S(L).At(index);
            if (v == null) return LuaTypes.LUA_TNONE;
            switch (v.Type)
            {
                case DataType.Boolean: return LuaTypes.LUA_TBOOLEAN;
                case DataType.Number: return LuaTypes.LUA_TNUMBER;
                case DataType.String: return LuaTypes.LUA_TSTRING;
                case DataType.Table: return LuaTypes.LUA_TTABLE;
                case DataType.Function:
                case DataType.ClrFunction: return LuaTypes.LUA_TFUNCTION;
                case DataType.UserData: return LuaTypes.LUA_TUSERDATA;
                case DataType.Thread: return LuaTypes.LUA_TTHREAD;
                default: return LuaTypes.LUA_TNIL;
            }
        }

        public static bool lua_isnil(IntPtr L, int index) { return lua_type(L, index) == LuaTypes.LUA_TNIL; }
        public static bool lua_isfunction(IntPtr L, int index) { return lua_type(L, index) == LuaTypes.LUA_TFUNCTION; }

        public static bool lua_toboolean(IntPtr L, int index)
        {
            DynValue v = S(L).At(index);
            return v != null && v.CastToBool();
        }

        public static string lua_tostring(IntPtr L, int index)
        {
            DynValue v = S(L).At(index);
            // Lua's lua_tostring also turns a number in that slot into a string in place; this
            // stub returns the text and leaves the slot a number.
            return v != null && (v.Type == DataType.String || v.Type == DataType.Number) ? v.CastToString() : null;
        }

        public static int xlua_tointeger(IntPtr L, int index)
        {
            DynValue v = S(L).At(index);
            double? d = v == null ? null : v.CastToNumber();
            return d.HasValue ? (int)(long)d.Value : 0;
        }

        public static bool xlua_is_eq_str(IntPtr L, int index, string str)
        {
            DynValue v = S(L).At(index);
            return v != null && v.Type == DataType.String && v.String == str;
        }

        /// <summary>Pops a key and pushes table[key] (metamethods honoured); 0 on success, else the
        /// error message is pushed.</summary>
        public static int xlua_pgettable(IntPtr L, int index)
        {
            LuaState s = S(L);
            DynValue t = s.At(index);
            DynValue key = s.Pop();
            try
            {
                s.Push(s.Env.Index(t, key));
                return 0;
            }
            catch (Exception e)
            {
                s.Push(DynValue.NewString(LuaState.Message(e)));
                return 2;
            }
        }

        public static int lua_pcall(IntPtr L, int nArgs, int nResults, int errfunc)
        {
            return S(L).PCall(nArgs, nResults, errfunc);
        }

        /// <summary>Raises a Lua error; the int return only fits the callers' "return luaL_error(...)".</summary>
        public static int luaL_error(IntPtr L, string message)
        {
            // Lua's luaL_error puts the current chunk and line in front of the message; this stub
            // throws the message as given.
            throw new ScriptRuntimeException(message);
        }
    }
}
