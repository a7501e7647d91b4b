// Stands in for XLua's ObjectTranslator, ObjectTranslatorPool and Utils: C# <-> Lua value
// conversion, the `CS` namespace (generated wraps found by name, else reflection), delegates and
// interfaces made from Lua functions and tables.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using MoonSharp.Interpreter;
using MoonSharp.Interpreter.Interop;
using MoonSharp.Interpreter.Interop.RegistrationPolicies;
using XLua.LuaDLL;

namespace XLua
{
    public class ObjectTranslatorPool
    {
        public static readonly ObjectTranslatorPool Instance = new ObjectTranslatorPool();

        public ObjectTranslator Find(IntPtr L)
        {
            return LuaEnv.FromL(L).translator;
        }
    }

    public class ObjectTranslator
    {
        internal class TypeTables
        {
            internal Table methods, getters, setters;
        }

        static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
        readonly LuaEnv env;
        readonly Dictionary<Type, TypeTables> objectTables = new Dictionary<Type, TypeTables>();
        readonly Dictionary<Type, Table> classTables = new Dictionary<Type, Table>();
        readonly HashSet<Type> wrapsTried = new HashSet<Type>();
        readonly ConditionalWeakTable<object, Dictionary<Type, Delegate>> delegates = new ConditionalWeakTable<object, Dictionary<Type, Delegate>>();

        internal ObjectTranslator(LuaEnv env)
        {
            this.env = env;
        }

        Script script { get { return env.script; } }

        public void Push(IntPtr L, object o)
        {
            env.state.Push(ToLua(o));
        }

        public object FastGetCSObj(IntPtr L, int index)
        {
            DynValue v = env.state.At(index);
            return v != null && v.Type == DataType.UserData ? v.UserData.Object : null;
        }

        public object GetObject(IntPtr L, int index, Type type)
        {
            return FromLua(env.state.At(index) ?? DynValue.Nil, type);
        }

        public T GetDelegate<T>(IntPtr L, int index) where T : class
        {
            return (T)FromLua(env.state.At(index) ?? DynValue.Nil, typeof(T));
        }

        internal DynValue Callback(lua_CSFunction f)
        {
            return DynValue.NewCallback((ctx, args) => env.state.Invoke(f, args));
        }

        internal DynValue ToLua(object o)
        {
            if (o == null) return DynValue.Nil;
            if (o is DynValue) return (DynValue)o;
            if (o is LuaBase) return ((LuaBase)o).Value;
            if (o is Enum) return UserData.Create(o);
            return DynValue.FromObject(script, o);
        }

        internal object FromLua(DynValue v, Type type)
        {
            if (type == typeof(DynValue)) return v;
            if (v.IsNil())
                return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Activator.CreateInstance(type) : null;
            if (type == typeof(object)) return Natural(v);
            if (v.Type == DataType.UserData && v.UserData.Object != null && type.IsInstanceOfType(v.UserData.Object))
                return v.UserData.Object;
            Type under = Nullable.GetUnderlyingType(type);
            if (under != null) type = under;
            if (type == typeof(string)) return v.CastToString();
            if (type == typeof(bool)) return v.CastToBool();
            if (type.IsEnum)
                return v.Type == DataType.String ? Enum.Parse(type, v.String) : Enum.ToObject(type, (long)v.CastToNumber().GetValueOrDefault());
            if (type.IsPrimitive || type == typeof(decimal))
            {
                double? d = v.CastToNumber();
                if (!d.HasValue) throw new InvalidCastException("cannot convert a Lua " + v.Type + " to " + type);
                return Convert.ChangeType(d.Value, type);
            }
            if (v.Type == DataType.Function || v.Type == DataType.ClrFunction)
            {
                if (type.IsAssignableFrom(typeof(LuaFunction))) return new LuaFunction(env.Ref(v), env);
                if (typeof(Delegate).IsAssignableFrom(type)) return MakeDelegate(v, type);
            }
            if (v.Type == DataType.Table)
            {
                if (type.IsAssignableFrom(typeof(LuaTable))) return new LuaTable(env.Ref(v), env);
                if (type.IsInterface) return MakeInterface(v, type);
                return FromTable(v.Table, type);
            }
            throw new InvalidCastException("cannot convert a Lua " + v.Type + " to " + type);
        }

        /// <summary>Entries of another kind are left out of lists, dictionaries and objects, as XLua does.</summary>
        bool TryFromLua(DynValue v, Type type, out object result)
        {
            try
            {
                result = FromLua(v, type);
                return true;
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException || e is ArgumentException)
            {
                result = null;
                return false;
            }
        }

        object Natural(DynValue v)
        {
            switch (v.Type)
            {
                case DataType.Boolean: return v.Boolean;
                case DataType.String: return v.String;
                case DataType.Number: return v.Number == Math.Floor(v.Number) && Math.Abs(v.Number) < 9e18 ? (object)(long)v.Number : v.Number;
                case DataType.Table: return new LuaTable(env.Ref(v), env);
                case DataType.Function:
                case DataType.ClrFunction: return new LuaFunction(env.Ref(v), env);
                case DataType.UserData: return v.UserData.Object;
                default: return null;
            }
        }

        object FromTable(Table t, Type type)
        {
            if (type.IsArray)
            {
                Type et = type.GetElementType();
                Array a = Array.CreateInstance(et, t.Length);
                for (int i = 0; i < a.Length; i++) a.SetValue(FromLua(t.Get(i + 1), et), i);
                return a;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type et = type.GetGenericArguments()[0];
                IList list = (IList)Activator.CreateInstance(type);
                for (int i = 1; i <= t.Length; i++)
                {
                    object e;
                    if (TryFromLua(t.Get(i), et, out e)) list.Add(e);
                }
                return list;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                Type[] kv = type.GetGenericArguments();
                IDictionary dict = (IDictionary)Activator.CreateInstance(type);
                foreach (TablePair p in t.Pairs)
                {
                    object k, e;
                    if (TryFromLua(p.Key, kv[0], out k) && TryFromLua(p.Value, kv[1], out e)) dict[k] = e;
                }
                return dict;
            }
            object o = Activator.CreateInstance(type);
            foreach (TablePair p in t.Pairs)
            {
                if (p.Key.Type != DataType.String) continue;
                object value;
                FieldInfo f = type.GetField(p.Key.String);
                if (f != null) { if (TryFromLua(p.Value, f.FieldType, out value)) f.SetValue(o, value); continue; }
                PropertyInfo pi = type.GetProperty(p.Key.String);
                if (pi != null && pi.CanWrite && TryFromLua(p.Value, pi.PropertyType, out value)) pi.SetValue(o, value);
            }
            return o;
        }

        /// <summary>One delegate per Lua function and delegate type, so Remove finds what Add stored.</summary>
        Delegate MakeDelegate(DynValue fn, Type type)
        {
            object key = (object)fn.Function ?? fn.Callback;
            Dictionary<Type, Delegate> perType = delegates.GetOrCreateValue(key);
            Delegate d;
            if (perType.TryGetValue(type, out d)) return d;
            MethodInfo invoke = type.GetMethod("Invoke");
            ParameterExpression[] ps = invoke.GetParameters().Select(p =>
            {
                // XLua's delegate bridges accept ref and out parameters and fill them from Lua's
                // extra results; this stub refuses such delegate types.
                if (p.ParameterType.IsByRef) throw new NotSupportedException("ref/out parameters in " + type);
                return Expression.Parameter(p.ParameterType, p.Name);
            }).ToArray();
            LuaFunction target = new LuaFunction(env.Ref(fn), env);
            Expression call = Expression.Call(Expression.Constant(target), typeof(LuaFunction).GetMethod("Invoke", BindingFlags.Instance | BindingFlags.NonPublic),
                Expression.NewArrayInit(typeof(object), ps.Select(p => (Expression)Expression.Convert(p, typeof(object)))),
                Expression.Constant(invoke.ReturnType, typeof(Type)));
            Expression body = invoke.ReturnType == typeof(void) ? call : Expression.Convert(call, invoke.ReturnType);
            d = Expression.Lambda(type, body, ps).Compile();
            perType[type] = d;
            return d;
        }

        /// <summary>A generated bridge (XLua.CSObjectWrap.NameBridge.__Create) when one is loaded,
        /// else a proxy that looks each member up on the table.</summary>
        object MakeInterface(DynValue table, Type type)
        {
            Type bridge = FindType("XLua.CSObjectWrap." + type.Name + "Bridge");
            MethodInfo create = bridge == null ? null : bridge.GetMethod("__Create", BindingFlags.Public | BindingFlags.Static);
            if (create != null && type.IsAssignableFrom(bridge)) return create.Invoke(null, new object[] { env.Ref(table), env });
            LuaInterfaceProxy proxy = (LuaInterfaceProxy)DispatchProxy.Create(type, typeof(LuaInterfaceProxy));
            proxy.table = new LuaTable(env.Ref(table), env);
            proxy.env = env;
            return proxy;
        }

        internal static Type FindType(string fullName)
        {
            lock (typeCache)
            {
                Type t;
                if (typeCache.TryGetValue(fullName, out t)) return t;
                foreach (Assembly asm in AppDomain.CurrentDomain.GetAssemblies())
                {
                    t = asm.GetType(fullName);
                    if (t != null) break;
                }
                typeCache[fullName] = t;
                return t;
            }
        }

        /// <summary>Runs the generated wrap's __Register for the type once, when there is one.</summary>
        void EnsureWrap(Type type)
        {
            if (!wrapsTried.Add(type) || type.FullName == null) return;
            Type wrap = FindType("XLua.CSObjectWrap." + type.FullName.Replace(".", "").Replace("+", "") + "Wrap");
            MethodInfo register = wrap == null ? null : wrap.GetMethod("__Register", BindingFlags.Public | BindingFlags.Static);
            if (register != null) register.Invoke(null, new object[] { env.L });
        }

        /// <summary>A member that a generated wrap registered for the object's type or a base type.</summary>
        internal DynValue IndexByWrap(object obj, string key)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                EnsureWrap(t);
                TypeTables tables;
                if (!objectTables.TryGetValue(t, out tables)) continue;
                DynValue m = tables.methods.RawGet(key);
                if (m != null) return m;
                DynValue g = tables.getters.RawGet(key);
                if (g != null) return LuaState.Results(LuaState.Flatten(script.Call(g, ToLua(obj))));
            }
            return null;
        }

        internal bool SetByWrap(object obj, string key, DynValue value)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                EnsureWrap(t);
                TypeTables tables;
                if (!objectTables.TryGetValue(t, out tables)) continue;
                DynValue s = tables.setters.RawGet(key);
                if (s != null) { script.Call(s, ToLua(obj), value); return true; }
            }
            return false;
        }

        internal Table NamespaceTable(string path)
        {
            Table ns = new Table(script);
            Table meta = new Table(script);
            meta["__index"] = DynValue.NewCallback((ctx, args) =>
            {
                string name = args[1].CastToString();
                string full = path.Length == 0 ? name : path + "." + name;
                Type type = FindType(full);
                DynValue r = DynValue.NewTable(type != null ? ClassTable(type) : NamespaceTable(full));
                ns.Set(name, r);
                return r;
            });
            ns.MetaTable = meta;
            return ns;
        }

        internal Table ClassTable(Type type)
        {
            EnsureWrap(type);
            Table cls;
            if (!classTables.TryGetValue(type, out cls))
            {
                cls = new Table(script);
                SetClassMeta(type, cls, new Table(script), new Table(script), null);
            }
            return cls;
        }

        /// <summary>Static members: registered getters/setters first, then reflection; nested types;
        /// calling the table constructs (the registered creator or a public constructor).</summary>
        void SetClassMeta(Type type, Table cls, Table getters, Table setters, DynValue creator)
        {
            classTables[type] = cls;
            IUserDataDescriptor desc = UserData.RegisterType(type);
            Table meta = new Table(script);
            meta["__index"] = DynValue.NewCallback((ctx, args) =>
            {
                DynValue key = args[1];
                DynValue g = key.Type == DataType.String ? getters.RawGet(key.String) : null;
                if (g != null) return script.Call(g);
                Type nested = key.Type == DataType.String ? type.GetNestedType(key.String) : null;
                if (nested != null) return DynValue.NewTable(ClassTable(nested));
                return (desc == null ? null : desc.Index(script, null, key, true)) ?? DynValue.Nil;
            });
            meta["__newindex"] = DynValue.NewCallback((ctx, args) =>
            {
                DynValue s = args[1].Type == DataType.String ? setters.RawGet(args[1].String) : null;
                if (s != null) script.Call(s, args[2]);
                else if (desc == null || !desc.SetIndex(script, null, args[1], args[2], true))
                    throw new ScriptRuntimeException("no static member " + args[1].CastToString() + " in " + type);
                return DynValue.Void;
            });
            meta["__call"] = creator ?? DynValue.NewCallback((ctx, args) =>
            {
                DynValue ctor = desc == null ? null : desc.Index(script, null, DynValue.NewString("__new"), true);
                if (ctor == null) throw new ScriptRuntimeException("no constructor for " + type);
                return script.Call(ctor, args.GetArray(1));
            });
            cls.MetaTable = meta;
        }

        internal void EndObjectRegister(Type type)
        {
            LuaState s = env.state;
            objectTables[type] = new TypeTables { methods = s.At(-3).Table, getters = s.At(-2).Table, setters = s.At(-1).Table };
            // The metatable in slot -4 is dropped with the other three; in XLua, functions
            // registered there, such as operators, become metamethods of the type's objects.
            s.SetTop(-5);
        }

        internal void EndClassRegister(Type type)
        {
            LuaState s = env.state;
            // Only __call is kept from the metatable slot; XLua makes the whole table the class
            // table's metatable, so other entries registered there have no effect in this stub.
            DynValue creator = s.At(-3).Table.RawGet("__call");
            SetClassMeta(type, s.At(-4).Table, s.At(-2).Table, s.At(-1).Table, creator);
            s.SetTop(-5);
        }

        internal void PushTables(int count)
        {
            for (int i = 0; i < count; i++) env.state.Push(DynValue.NewTable(script));
        }
    }

    public static class Utils
    {
        /// <summary>Stack slots during class registration: the class table, its metatable, static getters, static setters.</summary>
        public const int CLS_IDX = -4;
        internal const int CLS_META_IDX = -3;
        /// <summary>The class table too: where enum members and __CastFrom go.</summary>
        public const int CLS_GLOBAL_IDX = CLS_IDX;

        static LuaState S(IntPtr L)
        {
            return LuaEnv.FromL(L).state;
        }

        /// <summary>Pushes the object's metatable, methods, getters and setters tables (-4..-1).</summary>
        public static void BeginObjectRegister(Type type, IntPtr L, ObjectTranslator translator, int meta_count, int method_count, int getter_count, int setter_count, int type_id = -1)
        {
            translator.PushTables(4);
        }

        public static void EndObjectRegister(Type type, IntPtr L, ObjectTranslator translator, lua_CSFunction csIndexer, lua_CSFunction csNewIndexer, Type base_type, lua_CSFunction arrayIndexer, lua_CSFunction arrayNewIndexer)
        {
            // csIndexer, csNewIndexer, base_type and both array indexers are ignored; XLua builds
            // the objects' __index and __newindex from them, while here lookups go through
            // IndexByWrap, which walks the base types, and then through MoonSharp reflection.
            translator.EndObjectRegister(type);
        }

        /// <summary>Pushes the class table, its metatable, static getters and static setters (-4..-1).</summary>
        public static void BeginClassRegister(Type type, IntPtr L, lua_CSFunction creator, int class_field_count, int static_getter_count, int static_setter_count)
        {
            translator(L).PushTables(4);
            if (creator != null) S(L).At(CLS_META_IDX).Table.Set("__call", translator(L).Callback(creator));
        }

        public static void EndClassRegister(Type type, IntPtr L, ObjectTranslator translator)
        {
            translator.EndClassRegister(type);
        }

        public static void RegisterFunc(IntPtr L, int idx, string name, lua_CSFunction func)
        {
            S(L).At(idx).Table.Set(name, translator(L).Callback(func));
        }

        public static void RegisterObject(IntPtr L, ObjectTranslator translator, int idx, string name, object obj)
        {
            S(L).At(idx).Table.Set(name, translator.ToLua(obj));
        }

        static ObjectTranslator translator(IntPtr L)
        {
            return LuaEnv.FromL(L).translator;
        }
    }

    /// <summary>Interface over a Lua table: properties read and write fields, methods call the
    /// same-named function with the table as self.</summary>
    public class LuaInterfaceProxy : DispatchProxy
    {
        internal LuaTable table;
        internal LuaEnv env;

        protected override object Invoke(MethodInfo method, object[] args)
        {
            if (method.IsSpecialName && method.Name.StartsWith("get_"))
                return env.translator.FromLua(env.Index(table.Value, DynValue.NewString(method.Name.Substring(4))), method.ReturnType);
            if (method.IsSpecialName && method.Name.StartsWith("set_"))
            {
                table.Set(method.Name.Substring(4), args[0]);
                return null;
            }
            DynValue fn = env.Index(table.Value, DynValue.NewString(method.Name));
            if (fn.Type != DataType.Function && fn.Type != DataType.ClrFunction)
                throw new LuaException("no such function " + method.Name);
            object[] all = new object[args.Length + 1];
            all[0] = table;
            Array.Copy(args, 0, all, 1, args.Length);
            DynValue[] r = env.Call(fn, all);
            if (method.ReturnType == typeof(void)) return null;
            return env.translator.FromLua(r.Length > 0 ? r[0] : DynValue.Nil, method.ReturnType);
        }
    }

    /// <summary>Every C# object Lua sees gets a descriptor that first asks the generated wrap
    /// (methods, getters, setters) and then MoonSharp's reflection.</summary>
    class XLuaRegistrationPolicy : IRegistrationPolicy
    {
        public IUserDataDescriptor HandleRegistration(IUserDataDescriptor newDescriptor, IUserDataDescriptor oldDescriptor)
        {
            if (oldDescriptor != null) return oldDescriptor;
            ConvertFunctionsFor(newDescriptor.Type);
            return newDescriptor is WrapDescriptor ? newDescriptor : new WrapDescriptor(newDescriptor);
        }

        /// <summary>A Lua function passed where a method or constructor of the type takes a delegate
        /// becomes that delegate (e.g. Loom.QueueOnMainThread(function() ... end, 1)).</summary>
        static void ConvertFunctionsFor(Type type)
        {
            const BindingFlags all = BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static;
            foreach (MethodBase m in type.GetMethods(all).Cast<MethodBase>().Concat(type.GetConstructors()))
                foreach (ParameterInfo p in m.GetParameters())
                {
                    Type d = p.ParameterType;
                    if (!typeof(Delegate).IsAssignableFrom(d) || d.IsAbstract || d.ContainsGenericParameters) continue;
                    if (Script.GlobalOptions.CustomConverters.GetScriptToClrCustomConversion(DataType.Function, d) != null) continue;
                    Script.GlobalOptions.CustomConverters.SetScriptToClrCustomConversion(DataType.Function, d,
                        v => LuaEnv.FromScript(v.Function.OwnerScript).translator.FromLua(v, d));
                }
        }

        public bool AllowTypeAutoRegistration(Type type)
        {
            return true;
        }
    }

    class WrapDescriptor : IUserDataDescriptor
    {
        readonly IUserDataDescriptor inner;

        internal WrapDescriptor(IUserDataDescriptor inner)
        {
            this.inner = inner;
        }

        public string Name { get { return inner.Name; } }
        public Type Type { get { return inner.Type; } }

        public DynValue Index(Script script, object obj, DynValue index, bool isDirectIndexing)
        {
            LuaEnv env = LuaEnv.FromScript(script);
            if (obj != null && env != null && index.Type == DataType.String)
            {
                DynValue r = env.translator.IndexByWrap(obj, index.String);
                if (r != null) return r;
            }
            return inner.Index(script, obj, index, isDirectIndexing);
        }

        public bool SetIndex(Script script, object obj, DynValue index, DynValue value, bool isDirectIndexing)
        {
            LuaEnv env = LuaEnv.FromScript(script);
            if (obj != null && env != null && index.Type == DataType.String && env.translator.SetByWrap(obj, index.String, value))
                return true;
            return inner.SetIndex(script, obj, index, value, isDirectIndexing);
        }

        public string AsString(object obj)
        {
            return inner.AsString(obj);
        }

        public DynValue MetaIndex(Script script, object obj, string metaname)
        {
            if (metaname == "__eq")
                return DynValue.NewCallback((ctx, args) => DynValue.NewBoolean(Equals(Obj(args[0]), Obj(args[1]))));
            return inner.MetaIndex(script, obj, metaname);
        }

        static object Obj(DynValue v)
        {
            return v.Type == DataType.UserData ? v.UserData.Object : v.ToObject();
        }

        public bool IsTypeCompatible(Type type, object obj)
        {
            return inner.IsTypeCompatible(type, obj);
        }
    }
}
