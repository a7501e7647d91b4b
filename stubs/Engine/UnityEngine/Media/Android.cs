// Stand-in for the engine's Android bridge: AndroidJavaObject, AndroidJavaClass, AndroidJavaProxy,
// AndroidJNI, AndroidJNIHelper. There is no Java VM: every call goes through AndroidHost, a
// registry that the Android host's stand-in fills. Java objects are plain C# objects held inside
// AndroidJavaObject.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The Java side as seen from C#. Classes are keyed by their short name (the part after the last
    /// '.'), e.g. "PelnetroBridge". A call looks for a handler of (class, method); an instance call
    /// without one falls back to a method of that name on the held C# object; anything else logs and
    /// returns the default value. Every AndroidJavaProxy passed as an argument is kept (see FindProxy).
    /// </summary>
    public static class AndroidHost
    {
        /// <summary>Answers a call. self is the object called (for a static call, the AndroidJavaClass).</summary>
        public delegate object Handler(AndroidJavaObject self, object[] args);

        static readonly object gate = new object();
        static readonly Dictionary<(string, string), Handler> handlers = new Dictionary<(string, string), Handler>();
        static readonly Dictionary<string, Func<object[], object>> constructors = new Dictionary<string, Func<object[], object>>();
        static readonly Dictionary<(string, string), object> statics = new Dictionary<(string, string), object>();
        static readonly List<AndroidJavaProxy> proxies = new List<AndroidJavaProxy>();

        public static string ShortName(string className)
        {
            if (string.IsNullOrEmpty(className)) return "";
            int i = className.LastIndexOfAny(new[] { '.', '/', '$' });
            return i < 0 ? className : className.Substring(i + 1);
        }

        /// <summary>Answers calls of methodName on className (instance or static).</summary>
        public static void Register(string className, string methodName, Handler handler)
        {
            lock (gate) handlers[(ShortName(className), methodName)] = handler;
        }
        /// <summary>Creates the C# object held by `new AndroidJavaObject(className, args)`.</summary>
        public static void RegisterConstructor(string className, Func<object[], object> create)
        {
            lock (gate) constructors[ShortName(className)] = create;
        }
        /// <summary>The value GetStatic reads (and SetStatic writes) for a static field.</summary>
        public static void SetStaticField(string className, string fieldName, object value)
        {
            lock (gate) statics[(ShortName(className), fieldName)] = value;
        }
        public static bool TryGetStaticField(string className, string fieldName, out object value)
        {
            lock (gate) return statics.TryGetValue((ShortName(className), fieldName), out value);
        }

        /// <summary>The newest proxy whose Java interface (full or short name) or C# class name is name.</summary>
        public static AndroidJavaProxy FindProxy(string name)
        {
            lock (gate)
                return proxies.LastOrDefault(p => p.InterfaceName == name || ShortName(p.InterfaceName) == name || p.GetType().Name == name);
        }

        /// <summary>The host calls a registered proxy back; null when no such proxy.</summary>
        public static object CallProxy(string name, string methodName, params object[] args)
        {
            AndroidJavaProxy p = FindProxy(name);
            if (p == null) { Debug.LogWarning("AndroidHost: no proxy " + name); return null; }
            return p.Invoke(methodName, args ?? new object[0]);
        }

        /// <summary>Wraps a C# object as a Java object of the given class (default: its C# type name).</summary>
        public static AndroidJavaObject Wrap(object javaObject, string className = null) =>
            javaObject == null ? null : javaObject as AndroidJavaObject ?? new AndroidJavaObject(javaObject, className ?? javaObject.GetType().Name, true);
        /// <summary>The C# object held by a Java object (null for a class).</summary>
        public static object Unwrap(AndroidJavaObject o) => o?.instance;

        static readonly List<Func<string, AndroidJavaObject>> names = new List<Func<string, AndroidJavaObject>>();
        /// <summary>Lets a typed word stand for a Java object where a proxy method takes one (e.g. a host
        /// task kept under that name); the first resolver that knows the word wins.</summary>
        public static void RegisterName(Func<string, AndroidJavaObject> resolve)
        {
            lock (gate) names.Add(resolve);
        }
        internal static AndroidJavaObject Named(string word)
        {
            Func<string, AndroidJavaObject>[] all;
            lock (gate) all = names.ToArray();
            foreach (var resolve in all) { AndroidJavaObject o = resolve(word); if (o != null) return o; }
            return null;
        }

        internal static object Construct(string className, object[] args)
        {
            Func<object[], object> create;
            lock (gate) constructors.TryGetValue(ShortName(className), out create);
            if (create != null) return create(args);
            if (className == "java.lang.String" && args.Length == 1) return args[0] as string;
            Debug.LogWarning("AndroidJavaObject: no constructor for " + className);
            return null;
        }

        internal static object Dispatch(AndroidJavaObject self, string methodName, object[] args, bool isStatic)
        {
            args = args ?? new object[0];
            lock (gate)
                foreach (object a in args)
                    if (a is AndroidJavaProxy p && !proxies.Contains(p)) proxies.Add(p);
            Handler h;
            lock (gate) handlers.TryGetValue((ShortName(self.className), methodName), out h);
            if (h != null) return h(self, args);
            if (!isStatic && self.instance != null)
            {
                MethodInfo m = Reflect.Method(self.instance.GetType(), methodName, args, out object[] converted);
                if (m != null) return m.Invoke(self.instance, converted);
            }
            Debug.LogWarning("AndroidJavaObject: no handler for " + self.className + "." + methodName);
            return null;
        }

        internal static T Convert<T>(object value) => (T)Reflect.ConvertTo(value, typeof(T));
    }

    internal static class Reflect
    {
        const BindingFlags All = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        public static MethodInfo Method(Type type, string name, object[] args, out object[] converted)
        {
            converted = null;
            foreach (MethodInfo m in type.GetMethods(All).Where(x => x.Name == name && x.GetParameters().Length == args.Length))
            {
                ParameterInfo[] ps = m.GetParameters();
                var list = new object[args.Length];
                bool ok = true;
                for (int i = 0; i < args.Length && ok; i++)
                {
                    try { list[i] = ConvertTo(args[i], ps[i].ParameterType); }
                    catch (Exception) { ok = false; }
                }
                if (ok) { converted = list; return m; }
            }
            return null;
        }

        public static object ConvertTo(object value, Type t)
        {
            if (value == null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t.IsInstanceOfType(value)) return value;
            if (typeof(AndroidJavaObject).IsAssignableFrom(t)) return (value is string word ? AndroidHost.Named(word) : null) ?? AndroidHost.Wrap(value);
            if (value is AndroidJavaObject jo) return ConvertTo(jo.instance, t);
            if (t == typeof(string)) return value.ToString();
            if (t.IsEnum) return Enum.ToObject(t, value);
            return System.Convert.ChangeType(value, t, System.Globalization.CultureInfo.InvariantCulture);
        }

        public static object GetField(object target, string name)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) return f.GetValue(target);
                PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.CanRead) return p.GetValue(target);
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }

        public static void SetField(object target, string name, object value)
        {
            for (Type t = target.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(name, All | BindingFlags.DeclaredOnly);
                if (f != null) { f.SetValue(target, ConvertTo(value, f.FieldType)); return; }
                PropertyInfo p = t.GetProperty(name, All | BindingFlags.DeclaredOnly);
                if (p != null && p.CanWrite) { p.SetValue(target, ConvertTo(value, p.PropertyType)); return; }
            }
            throw new MissingFieldException(target.GetType().Name, name);
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        internal readonly object instance;
        internal readonly string className;

        public AndroidJavaObject(string className, params object[] args)
        {
            this.className = className;
            instance = AndroidHost.Construct(className, args ?? new object[0]);
        }
        internal AndroidJavaObject(object instance, string className, bool wrapped)
        {
            this.instance = instance;
            this.className = className;
        }

        public void Call(string methodName, params object[] args) => AndroidHost.Dispatch(this, methodName, args, false);
        public T Call<T>(string methodName, params object[] args) => AndroidHost.Convert<T>(AndroidHost.Dispatch(this, methodName, args, false));
        public void CallStatic(string methodName, params object[] args) => AndroidHost.Dispatch(this, methodName, args, true);
        public T CallStatic<T>(string methodName, params object[] args) => AndroidHost.Convert<T>(AndroidHost.Dispatch(this, methodName, args, true));

        public T Get<T>(string fieldName)
        {
            if (instance == null) { Debug.LogWarning("AndroidJavaObject: no field " + className + "." + fieldName); return default; }
            return AndroidHost.Convert<T>(Reflect.GetField(instance, fieldName));
        }
        public void Set<T>(string fieldName, T val)
        {
            if (instance == null) { Debug.LogWarning("AndroidJavaObject: no field " + className + "." + fieldName); return; }
            Reflect.SetField(instance, fieldName, val);
        }
        public T GetStatic<T>(string fieldName)
        {
            if (AndroidHost.TryGetStaticField(className, fieldName, out object v)) return AndroidHost.Convert<T>(v);
            Debug.LogWarning("AndroidJavaObject: no static field " + className + "." + fieldName);
            return default;
        }

        public IntPtr GetRawObject() => AndroidJNI.Ref(instance);

        public void Dispose() { }
        public override string ToString() => instance?.ToString() ?? className;
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base((object)null, className, true) { }
    }

    /// <summary>A C# object the Java side calls by method name (see AndroidHost.CallProxy).</summary>
    public class AndroidJavaProxy
    {
        public readonly AndroidJavaClass javaInterface;
        internal string InterfaceName => javaInterface.className;

        public AndroidJavaProxy(string javaInterface) : this(new AndroidJavaClass(javaInterface)) { }
        public AndroidJavaProxy(AndroidJavaClass javaInterface) { this.javaInterface = javaInterface; }

        /// <summary>Calls the subclass's method of that name (public or not) whose parameters take the
        /// arguments; returns its result, or null (with a log line) when there is none.</summary>
        public virtual object Invoke(string methodName, object[] args)
        {
            args = args ?? new object[0];
            MethodInfo m = Reflect.Method(GetType(), methodName, args, out object[] converted);
            if (m == null)
            {
                Debug.LogError("AndroidJavaProxy " + InterfaceName + ": no method " + methodName + " taking " + args.Length + " argument(s)");
                return null;
            }
            try { return m.Invoke(this, converted); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
        }
    }

    /// <summary>JNI handles are keys of a table of the C# objects they stand for.</summary>
    public static class AndroidJNI
    {
        internal sealed class ClassRef { }
        internal sealed class FieldRef { public readonly string Name; public FieldRef(string n) { Name = n; } }

        static readonly Dictionary<long, object> table = new Dictionary<long, object>();
        static long next;

        internal static IntPtr Ref(object o)
        {
            if (o == null) return IntPtr.Zero;
            lock (table) { table[++next] = o; return new IntPtr(next); }
        }
        internal static object Deref(IntPtr p)
        {
            lock (table) return table.TryGetValue(p.ToInt64(), out object o) ? o : null;
        }

        public static IntPtr NewGlobalRef(IntPtr obj) => Ref(Deref(obj));
        public static void DeleteGlobalRef(IntPtr obj) { lock (table) table.Remove(obj.ToInt64()); }
        public static IntPtr GetObjectClass(IntPtr obj)
        {
            object o = Deref(obj);
            return o == null ? IntPtr.Zero : Ref(new ClassRef());
        }
        public static IntPtr GetObjectField(IntPtr obj, IntPtr fieldID)
        {
            object o = Deref(obj);
            var f = Deref(fieldID) as FieldRef;
            return o == null || f == null ? IntPtr.Zero : Ref(Reflect.GetField(o, f.Name));
        }
        // The stand-in has no VM threads to attach.
        public static int AttachCurrentThread() => 0;
        public static int DetachCurrentThread() => 0;
    }

    public static class AndroidJNIHelper
    {
        public static IntPtr GetFieldID(IntPtr javaClass, string fieldName, string signature = "", bool isStatic = false) =>
            AndroidJNI.Ref(new AndroidJNI.FieldRef(fieldName));
        public static T ConvertFromJNIArray<T>(IntPtr array) => (T)AndroidJNI.Deref(array);
    }
}
