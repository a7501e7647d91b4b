// Stands in for the native lua_State behind XLua: a value stack with one frame per C# function
// call, over a MoonSharp script.
using System;
using System.Collections.Generic;
using MoonSharp.Interpreter;
using XLua.LuaDLL;

namespace XLua
{
    internal class LuaState
    {
        internal readonly LuaEnv Env;
        readonly List<DynValue> stack = new List<DynValue>();
        int frameBase;

        internal LuaState(LuaEnv env)
        {
            Env = env;
        }

        internal int Top { get { return stack.Count - frameBase; } }

        int Abs(int index)
        {
            return index > 0 ? frameBase + index - 1 : stack.Count + index;
        }

        /// <summary>The value at the index, or null when the index is past the top ("none").</summary>
        internal DynValue At(int index)
        {
            int i = Abs(index);
            return i >= frameBase && i < stack.Count ? stack[i] : null;
        }

        internal void Push(DynValue v)
        {
            stack.Add(v ?? DynValue.Nil);
        }

        internal DynValue Pop()
        {
            DynValue v = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            return v;
        }

        internal void SetTop(int index)
        {
            int count = index >= 0 ? frameBase + index : stack.Count + index + 1;
            while (stack.Count > count) stack.RemoveAt(stack.Count - 1);
            while (stack.Count < count) stack.Add(DynValue.Nil);
        }

        internal void Remove(int index)
        {
            stack.RemoveAt(Abs(index));
        }

        /// <summary>Runs a C# function for Lua: its arguments form a new frame, its results are the
        /// top values it reports.</summary>
        internal DynValue Invoke(lua_CSFunction f, CallbackArguments args)
        {
            int savedBase = frameBase, savedCount = stack.Count;
            frameBase = stack.Count;
            try
            {
                for (int i = 0; i < args.Count; i++) Push(args.RawGet(i, false));
                int n = f(Env.L);
                return Results(stack.GetRange(stack.Count - n, n).ToArray());
            }
            catch (InterpreterException)
            {
                throw;
            }
            catch (Exception e)
            {
                throw new ScriptRuntimeException(e.Message);
            }
            finally
            {
                stack.RemoveRange(savedCount, stack.Count - savedCount);
                frameBase = savedBase;
            }
        }

        internal int PCall(int nArgs, int nResults, int errfunc)
        {
            int fnIndex = stack.Count - nArgs - 1;
            DynValue fn = stack[fnIndex];
            DynValue[] args = stack.GetRange(fnIndex + 1, nArgs).ToArray();
            stack.RemoveRange(fnIndex, nArgs + 1);
            try
            {
                DynValue[] results = Flatten(Env.script.Call(fn, args));
                int n = nResults < 0 ? results.Length : nResults;
                for (int i = 0; i < n; i++) Push(i < results.Length ? results[i] : DynValue.Nil);
                return 0;
            }
            catch (Exception e)
            {
                DynValue msg = DynValue.NewString(Message(e));
                if (errfunc != 0)
                {
                    DynValue[] handled = Flatten(Env.script.Call(At(errfunc), msg));
                    if (handled.Length > 0) msg = handled[0];
                }
                Push(msg);
                // Every failure gives 2, Lua's runtime-error code; this stub never returns Lua's
                // other error codes, such as the one for running out of memory.
                return 2;
            }
        }

        internal static string Message(Exception e)
        {
            if (e is System.Reflection.TargetInvocationException && e.InnerException != null) e = e.InnerException;
            InterpreterException ie = e as InterpreterException;
            return ie != null && ie.DecoratedMessage != null ? ie.DecoratedMessage : e.Message;
        }

        internal static DynValue[] Flatten(DynValue v)
        {
            if (v == null || v.Type == DataType.Void) return new DynValue[0];
            if (v.Type == DataType.Tuple) return v.Tuple;
            return new DynValue[] { v };
        }

        internal static DynValue Results(DynValue[] values)
        {
            if (values.Length == 0) return DynValue.Void;
            return values.Length == 1 ? values[0] : DynValue.NewTuple(values);
        }
    }
}
