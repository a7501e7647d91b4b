// Stands in for the XLua runtime (LuaEnv, LuaBase, LuaTable, LuaFunction, LuaException and the
// binding attributes), running Lua on the MoonSharp interpreter.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Loaders;

namespace XLua
{
    public class LuaEnv : IDisposable
    {
        public delegate byte[] CustomLoader(ref string filepath);

        static readonly Dictionary<IntPtr, LuaEnv> byL = new Dictionary<IntPtr, LuaEnv>();
        static readonly Dictionary<Script, LuaEnv> byScript = new Dictionary<Script, LuaEnv>();
        static int lastId;

        public IntPtr L;
        public int errorFuncRef;
        internal readonly Script script;
        internal readonly LuaState state;
        internal readonly ObjectTranslator translator;
        readonly Dictionary<int, DynValue> registry = new Dictionary<int, DynValue>();
        int nextRef = 1;
        readonly List<CustomLoader> loaders = new List<CustomLoader>();
        readonly DynValue indexFn;
        LuaTable global;

        static LuaEnv()
        {
            // MoonSharp takes this assembly (named UnityEngine) for the real engine and would look for
            // its Unity script loader; mark platform detection as done, on plain .NET.
            Type detector = typeof(MoonSharp.Interpreter.Platforms.PlatformAutoDetector);
            BindingFlags f = BindingFlags.Static | BindingFlags.NonPublic;
            FieldInfo done = detector.GetField("m_AutoDetectionsDone", f), clr4 = detector.GetField("<IsRunningOnClr4>k__BackingField", f);
            if (done != null && clr4 != null)
            {
                clr4.SetValue(null, true);
                done.SetValue(null, true);
            }
            UserData.RegistrationPolicy = new XLuaRegistrationPolicy();
        }

        public LuaEnv()
        {
            script = new Script(CoreModules.Preset_Complete);
            script.Options.ScriptLoader = new Loader(this);
            script.Options.DebugPrint = s => UnityEngine.Debug.Log(s);
            lock (byL)
            {
                L = new IntPtr(++lastId);
                byL[L] = this;
                byScript[script] = this;
            }
            state = new LuaState(this);
            translator = new ObjectTranslator(this);
            indexFn = script.DoString("return function(t, k) return t[k] end");
            errorFuncRef = Ref(DynValue.NewCallback((c, a) => a.Count > 0 ? a[0] : DynValue.Nil));
            script.Globals["CS"] = translator.NamespaceTable("");
        }

        internal static LuaEnv FromL(IntPtr L)
        {
            lock (byL)
            {
                LuaEnv env;
                if (!byL.TryGetValue(L, out env)) throw new InvalidOperationException("no LuaEnv for this state");
                return env;
            }
        }

        internal static LuaEnv FromScript(Script s)
        {
            lock (byL)
            {
                LuaEnv env;
                return s != null && byScript.TryGetValue(s, out env) ? env : null;
            }
        }

        public LuaTable Global
        {
            get
            {
                if (global == null) global = new LuaTable(Ref(DynValue.NewTable(script.Globals)), this);
                return global;
            }
        }

        public void AddLoader(CustomLoader loader)
        {
            loaders.Add(loader);
        }

        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            try
            {
                DynValue[] results = LuaState.Flatten(script.DoString(chunk, env == null ? null : env.Value.Table, chunkName));
                return Array.ConvertAll(results, v => translator.FromLua(v, typeof(object)));
            }
            catch (Exception e) when (!(e is LuaException))
            {
                throw new LuaException(LuaState.Message(e));
            }
        }

        /// <summary>Takes the error message on top of the stack, restores the stack and throws it.</summary>
        public void ThrowExceptionFromError(int oldTop)
        {
            // XLua rethrows an error value that is a C# Exception as it is; here only a string or
            // number is read, and every error becomes a LuaException.
            string err = XLua.LuaDLL.Lua.lua_tostring(L, -1) ?? "Unknown Lua Error";
            state.SetTop(oldTop);
            throw new LuaException(err);
        }

        /// <summary>
        /// XLua's Dispose closes the Lua state and throws while delegates made from Lua functions
        /// are still alive; this stub only unlinks the environment from its lookups and drops every
        /// reference, with no such check.
        /// </summary>
        public void Dispose()
        {
            lock (byL)
            {
                byL.Remove(L);
                byScript.Remove(script);
            }
            registry.Clear();
        }

        internal int Ref(DynValue v)
        {
            registry[nextRef] = v;
            return nextRef++;
        }

        internal void Unref(int reference)
        {
            registry.Remove(reference);
        }

        internal DynValue GetRef(int reference)
        {
            DynValue v;
            return registry.TryGetValue(reference, out v) ? v : DynValue.Nil;
        }

        /// <summary>t[k] as Lua evaluates it, metamethods included.</summary>
        internal DynValue Index(DynValue t, DynValue key)
        {
            DynValue[] r = LuaState.Flatten(script.Call(indexFn, t, key));
            return r.Length > 0 ? r[0] : DynValue.Nil;
        }

        internal DynValue[] Call(DynValue fn, object[] args)
        {
            DynValue[] luaArgs = new DynValue[args == null ? 0 : args.Length];
            for (int i = 0; i < luaArgs.Length; i++) luaArgs[i] = translator.ToLua(args[i]);
            try
            {
                return LuaState.Flatten(script.Call(fn, luaArgs));
            }
            catch (Exception e) when (!(e is LuaException))
            {
                throw new LuaException(LuaState.Message(e));
            }
        }

        /// <summary>Serves `require`: the first loader that returns bytes for the module wins.</summary>
        class Loader : IScriptLoader
        {
            readonly LuaEnv env;
            readonly Dictionary<string, string> found = new Dictionary<string, string>();

            internal Loader(LuaEnv env)
            {
                this.env = env;
            }

            /// <summary>
            /// Only the custom loaders are asked; XLua's require also tries its built-in searchers,
            /// such as Lua files under Unity's Resources, so a module that no custom loader
            /// supplies is not found in this stub.
            /// </summary>
            public string ResolveModuleName(string modname, Table globalContext)
            {
                foreach (CustomLoader loader in env.loaders)
                {
                    string name = modname;
                    byte[] bytes = loader(ref name);
                    if (bytes == null) continue;
                    string text = Encoding.UTF8.GetString(bytes);
                    if (text.Length > 0 && text[0] == '\uFEFF') text = text.Substring(1);
                    found[name] = text;
                    return name;
                }
                return null;
            }

            public string ResolveFileName(string filename, Table globalContext)
            {
                return filename;
            }

            public object LoadFile(string file, Table globalContext)
            {
                string text;
                if (found.TryGetValue(file, out text)) return text;
                throw new ScriptRuntimeException("module '" + file + "' not found");
            }
        }
    }

    public class LuaBase : IDisposable
    {
        protected int luaReference;
        protected LuaEnv luaEnv;

        public LuaBase(int reference, LuaEnv luaenv)
        {
            luaReference = reference;
            luaEnv = luaenv;
        }

        internal DynValue Value { get { return luaEnv.GetRef(luaReference); } }

        public virtual void Dispose()
        {
            if (luaEnv != null) luaEnv.Unref(luaReference);
            luaEnv = null;
        }
    }

    public class LuaTable : LuaBase
    {
        public LuaTable(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        public T Get<T>(string key)
        {
            return (T)luaEnv.translator.FromLua(luaEnv.Index(Value, DynValue.NewString(key)), typeof(T));
        }

        internal void Set(string key, object value)
        {
            // Stores the value raw, skipping __newindex, whereas XLua's LuaTable.Set goes through
            // the table's metamethods.
            Value.Table.Set(key, luaEnv.translator.ToLua(value));
        }
    }

    public class LuaFunction : LuaBase
    {
        public LuaFunction(int reference, LuaEnv luaenv) : base(reference, luaenv)
        {
        }

        /// <summary>Calls the function; result i is converted to returnTypes[i] when given.</summary>
        public object[] Call(object[] args, Type[] returnTypes)
        {
            DynValue[] results = luaEnv.Call(Value, args);
            object[] ret = new object[results.Length];
            for (int i = 0; i < results.Length; i++)
            {
                Type t = returnTypes != null && i < returnTypes.Length ? returnTypes[i] : typeof(object);
                ret[i] = luaEnv.translator.FromLua(results[i], t);
            }
            return ret;
        }

        /// <summary>Target of the delegates made from this function (see ObjectTranslator).</summary>
        internal object Invoke(object[] args, Type returnType)
        {
            DynValue[] results = luaEnv.Call(Value, args);
            if (returnType == typeof(void)) return null;
            return luaEnv.translator.FromLua(results.Length > 0 ? results[0] : DynValue.Nil, returnType);
        }
    }

    public class LuaException : Exception
    {
        public LuaException(string message) : base(message)
        {
        }
    }

    public enum GenFlag
    {
        No = 0,
    }

    /// <summary>Marks C# members Lua may call; only a code generation hint.</summary>
    public class LuaCallCSharpAttribute : Attribute
    {
        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
        }
    }

    /// <summary>Marks delegates and interfaces that Lua values are turned into; only a code generation hint.</summary>
    public class CSharpCallLuaAttribute : Attribute
    {
    }
}
