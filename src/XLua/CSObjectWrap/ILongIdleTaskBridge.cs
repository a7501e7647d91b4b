/*
 * Lets a Lua table stand in for ILongIdleTask. __Create wraps a registry reference to the table.
 * Each interface method looks up the same-named field on the table and calls it with the table as
 * its first argument, like a Lua method call. A failed lookup, a missing function or a Lua runtime
 * error is rethrown as a C# exception.
 */
using System;
using XLua;

namespace XLua.CSObjectWrap
{
    public class ILongIdleTaskBridge : LuaBase, ILongIdleTask
    {
        public ILongIdleTaskBridge(int reference, LuaEnv luaenv)
            : base(reference, luaenv)
        {
        }
        public static LuaBase __Create(int reference, LuaEnv luaenv)
        {
            return new ILongIdleTaskBridge(reference, luaenv);
        }

        void ILongIdleTask.Start(System.Int32 time)
        {
            IntPtr L = luaEnv.L;
            // errorFunc is the slot of the pushed error handler, so errorFunc - 1 is the stack
            // height on entry; each exit path restores the stack to that height.
            int errorFunc = LuaDLL.Lua.load_error_func(L, luaEnv.errorFuncRef);
            LuaDLL.Lua.lua_getref(L, this.luaReference);
            LuaDLL.Lua.xlua_pushasciistring(L, "Start");
            if(0 != LuaDLL.Lua.xlua_pgettable(L, -2))
            {
                luaEnv.ThrowExceptionFromError(errorFunc - 1);
            }
            if (!LuaDLL.Lua.lua_isfunction(L, -1))
            {
                LuaDLL.Lua.xlua_pushasciistring(L, "no such function Start");
                luaEnv.ThrowExceptionFromError(errorFunc - 1);
            }
            // The stack is handler, table, function; copying the table and removing the original
            // leaves handler, function, table, so the table becomes self.
            LuaDLL.Lua.lua_pushvalue(L, -2);
            LuaDLL.Lua.lua_remove(L, -3);
            LuaDLL.Lua.xlua_pushinteger(L, time);
            // Two arguments go to the call, the table as self and then time; no results are kept.
            int __gen_error = LuaDLL.Lua.lua_pcall(L, 2, 0, errorFunc);
            if (__gen_error != 0)
            {
                luaEnv.ThrowExceptionFromError(errorFunc - 1);
            }
            LuaDLL.Lua.lua_settop(L, errorFunc - 1);
        }
        void ILongIdleTask.Stop()
        {
            IntPtr L = luaEnv.L;
            int errorFunc = LuaDLL.Lua.load_error_func(L, luaEnv.errorFuncRef);
            LuaDLL.Lua.lua_getref(L, this.luaReference);
            LuaDLL.Lua.xlua_pushasciistring(L, "Stop");
            if(0 != LuaDLL.Lua.xlua_pgettable(L, -2))
            {
                luaEnv.ThrowExceptionFromError(errorFunc - 1);
            }
            if (!LuaDLL.Lua.lua_isfunction(L, -1))
            {
                LuaDLL.Lua.xlua_pushasciistring(L, "no such function Stop");
                luaEnv.ThrowExceptionFromError(errorFunc - 1);
            }
            LuaDLL.Lua.lua_pushvalue(L, -2);
            LuaDLL.Lua.lua_remove(L, -3);
            // Only the table is passed here as self, hence 1 argument.
            int __gen_error = LuaDLL.Lua.lua_pcall(L, 1, 0, errorFunc);
            if (__gen_error != 0)
            {
                luaEnv.ThrowExceptionFromError(errorFunc - 1);
            }
            LuaDLL.Lua.lua_settop(L, errorFunc - 1);
        }
    }
}
