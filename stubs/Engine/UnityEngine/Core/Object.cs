// Stand-in for the engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine
{
    /// <summary>
    /// Engine-style object model. Each Object gets an increasing instance id and a weak entry in a
    /// shared registry, and == treats a destroyed object as null. A GameObject keeps its Transform
    /// at index 0 of its component list. Changes to the active state and to enabled send Awake,
    /// OnEnable and OnDisable through Messages. Destroying an object removes its children first,
    /// sends OnDestroy and stops coroutines. HideFlags holds only the value 61 here, unlike Unity's
    /// full set of flags.
    /// </summary>
    public enum HideFlags { HideAndDontSave = 61 }

    public class Object
    {
        static int lastId;
        static readonly List<WeakReference<Object>> allObjects = new List<WeakReference<Object>>();
        int instanceId = Interlocked.Increment(ref lastId);
        string objectName = "";
        internal bool destroyed;

        public Object() { lock (allObjects) allObjects.Add(new WeakReference<Object>(this)); }

        internal static List<Object> AllLive()
        {
            lock (allObjects)
            {
                allObjects.RemoveAll(w => !w.TryGetTarget(out Object o) || o.destroyed);
                return allObjects.Select(w => w.TryGetTarget(out Object o) ? o : null).Where(o => o is not null).ToList();
            }
        }
        internal Object ShallowCopy()
        {
            var copy = (Object)MemberwiseClone();
            copy.instanceId = Interlocked.Increment(ref lastId);
            lock (allObjects) allObjects.Add(new WeakReference<Object>(copy));
            return copy;
        }

        public virtual string name { get => objectName; set => objectName = value ?? ""; }
        public HideFlags hideFlags { get; set; }
        public int GetInstanceID() => instanceId;
        public override string ToString() => name + " (" + GetType().FullName + ")";
        public override int GetHashCode() => instanceId;
        public override bool Equals(object other) => other is Object o ? ReferenceEquals(this, o) : other == null && destroyed;

        static bool IsNull(Object o) => o is null || o.destroyed;
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            EngineLoop.ScheduleDestroy(obj, t);
        }
        public static void DestroyImmediate(Object obj) => DestroyImmediate(obj, false);
        public static void DestroyImmediate(Object obj, bool allowDestroyingAssets)
        {
            if (IsNull(obj)) return;
            if (obj is GameObject go) go.DestroyNow();
            else if (obj is Component c) c.DestroyNow();
            else obj.destroyed = true;
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
        }

        public static Object Instantiate(Object original) => Cloner.Clone(original, null, false, null);
        public static T Instantiate<T>(T original) where T : Object => (T)Instantiate((Object)original);

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject root in SceneRegistry.Roots)
                foreach (GameObject go in root.transform.SelfAndDescendants().Select(t => t.gameObject))
                {
                    if (!go.activeInHierarchy) continue;
                    if (type.IsInstanceOfType(go)) found.Add(go);
                    foreach (Component c in go.components)
                        if (type.IsInstanceOfType(c)) found.Add(c);
                }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isAsset, dontDestroyOnLoad;
        internal bool activeFlag = true;
        string tagName = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, Array.Empty<Type>()) { }
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool asAsset)
        {
            this.name = name;
            isAsset = asAsset;
            components.Add(new Transform { owner = this });
            if (!asAsset) SceneRegistry.AddRoot(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public int layer { get; set; }
        public string tag { get => tagName; set => tagName = value ?? "Untagged"; }
        public UnityEngine.SceneManagement.Scene scene => UnityEngine.SceneManagement.SceneManager.SceneOf(this);
        public bool activeSelf => activeFlag;
        /// <summary>The engine's older name: reads activeInHierarchy, sets the object's own flag.</summary>
        public bool active { get => activeInHierarchy; set => SetActive(value); }
        public bool activeInHierarchy => !destroyed && !isAsset && activeFlag && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (activeFlag == value || destroyed) return;
            var before = transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();
            activeFlag = value;
            foreach (var (go, was) in before) go.ActiveChanged(was);
        }

        internal void ActiveChanged(bool wasActive)
        {
            bool now = activeInHierarchy;
            if (now == wasActive) return;
            if (now)
            {
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb && !c.destroyed) mb.Activate();
            }
            else
            {
                foreach (Component c in components.ToArray())
                    if (c is MonoBehaviour mb) mb.Deactivate();
            }
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform)) return transform is RectTransform rt ? rt : ReplaceTransform(new RectTransform());
            var c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            // Only the first type of each RequireComponent, m_Type0, is added here, while Unity
            // also adds m_Type1 and m_Type2 when they are set.
            foreach (RequireComponent req in type.GetCustomAttributes<RequireComponent>(true))
                if (GetComponent(req.m_Type0) == null) AddComponent(req.m_Type0);
            if (activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
            return c;
        }

        internal Transform ReplaceTransform(Transform nt)
        {
            Transform old = transform;
            nt.owner = this;
            nt.CopyFrom(old);
            components[0] = nt;
            old.destroyed = true;
            return nt;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T[] GetComponents<T>() => components.Where(c => c is T && !c.destroyed).Cast<T>().ToArray();
        public Component[] GetComponents(Type type) => components.Where(c => type.IsInstanceOfType(c) && !c.destroyed).ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) => GetComponentsInChildren(type, includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            var list = new List<Component>();
            Collect(transform, type, includeInactive, list);
            return list.ToArray();
        }
        static void Collect(Transform t, Type type, bool includeInactive, List<Component> list)
        {
            GameObject go = t.gameObject;
            // This test reads each object's own flag. So if a parent is inactive, the calling
            // object and its own active children still count here, whereas Unity with
            // includeInactive false skips every object that is not active in the hierarchy.
            if (!includeInactive && !go.activeFlag) return;
            list.AddRange(go.GetComponents(type));
            foreach (Transform child in t.children.ToArray()) Collect(child, type, includeInactive, list);
        }
        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            // This walk makes no activity check, so it can return components from inactive
            // objects. Unity's GetComponentInParent without includeInactive searches only active
            // GameObjects.
            for (Transform t = transform; t != null; t = t.parent)
            {
                Component c = t.gameObject.GetComponent(type);
                if (c != null) return c;
            }
            return null;
        }

        public static GameObject Find(string name)
        {
            if (string.IsNullOrEmpty(name)) return null;
            string[] parts = name.Trim('/').Split('/');
            foreach (GameObject root in SceneRegistry.Roots)
            {
                if (!root.activeInHierarchy) continue;
                if (name.Contains('/'))
                {
                    if (root.name != parts[0] && name.StartsWith("/")) continue;
                    Transform t = root.name == parts[0] ? root.transform.Find(string.Join("/", parts.Skip(1))) : null;
                    if (t == null && !name.StartsWith("/")) t = FindPathBelow(root.transform, parts);
                    if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
                }
                else
                {
                    foreach (Transform t in root.transform.SelfAndDescendants())
                        if (t.name == name && t.gameObject.activeInHierarchy) return t.gameObject;
                }
            }
            return null;
        }
        static Transform FindPathBelow(Transform start, string[] parts)
        {
            foreach (Transform t in start.SelfAndDescendants())
                if (t.name == parts[0])
                {
                    Transform hit = parts.Length == 1 ? t : t.Find(string.Join("/", parts.Skip(1)));
                    if (hit != null) return hit;
                }
            return null;
        }
        public static GameObject FindWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
        public static GameObject FindGameObjectWithTag(string tag) => FindWithTag(tag);
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var list = new List<GameObject>();
            foreach (GameObject root in SceneRegistry.Roots)
                foreach (Transform t in root.transform.SelfAndDescendants())
                    if (t.gameObject.tagName == tag && t.gameObject.activeInHierarchy) list.Add(t.gameObject);
            return list.ToArray();
        }

        internal void DestroyNow()
        {
            if (destroyed) return;
            if (activeInHierarchy) SetActiveForDestroy();
            foreach (Transform child in transform.children.ToArray()) child.gameObject.DestroyNow();
            foreach (Component c in components.ToArray().Reverse())
                if (c is MonoBehaviour mb && mb.awoken) Messages.Call(mb, "OnDestroy");
            transform.parentT?.children.Remove(transform);
            transform.parentT = null;
            SceneRegistry.RemoveRoot(this);
            foreach (Component c in components) { c.destroyed = true; if (c is MonoBehaviour mb) EngineLoop.StopCoroutinesOf(mb, null); }
            destroyed = true;
        }
        void SetActiveForDestroy()
        {
            var before = transform.SelfAndDescendants().Select(t => (t.gameObject, t.gameObject.activeInHierarchy)).ToList();
            activeFlag = false;
            foreach (var (go, was) in before) go.ActiveChanged(was);
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        // As in the engine, a destroyed component hands back no object: reading it throws.
        public GameObject gameObject => destroyed ? throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.") : owner;
        public Transform transform => gameObject?.transform;
        public override string name { get => owner?.name; set { if (owner != null) owner.name = value; } }
        public string tag { get => owner.tag; set => owner.tag = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T[] GetComponents<T>() => owner.GetComponents<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => owner.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => owner.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();

        internal virtual void DestroyNow()
        {
            if (destroyed) return;
            // Destroying a Transform here destroys its whole GameObject. Unity does not allow
            // this: it logs an error that the Transform can't be destroyed and leaves the object
            // in place.
            if (this is Transform) { owner.DestroyNow(); return; }
            if (this is MonoBehaviour mb)
            {
                if (mb.awoken && mb.enabled && owner.activeInHierarchy) mb.Deactivate();
                if (mb.awoken) Messages.Call(mb, "OnDestroy");
                EngineLoop.StopCoroutinesOf(mb, null);
            }
            owner.components.Remove(this);
            destroyed = true;
        }
    }

    /// <summary>Thrown when a destroyed component's object is read.</summary>
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;
        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb && owner != null && owner.activeInHierarchy && !destroyed)
                {
                    if (value) mb.Activate(); else Messages.Call(mb, "OnDisable");
                }
            }
        }
        public bool isActiveAndEnabled => isEnabled && !destroyed && owner != null && owner.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        internal void Activate()
        {
            if (!awoken)
            {
                awoken = true;
                Messages.Call(this, "Awake");
                if (destroyed || !gameObject.activeInHierarchy) return;
            }
            if (enabled) Messages.Call(this, "OnEnable");
        }
        internal void Deactivate()
        {
            if (awoken && enabled) Messages.Call(this, "OnDisable");
            EngineLoop.StopCoroutinesOf(this, null);
        }

        public Coroutine StartCoroutine(IEnumerator routine) => EngineLoop.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
        public Coroutine StartCoroutine(string methodName, object value)
        {
            MethodInfo m = Messages.Find(GetType(), methodName);
            if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
            var routine = (IEnumerator)m.Invoke(this, m.GetParameters().Length == 1 ? new[] { value } : null);
            return EngineLoop.StartCoroutine(this, routine, methodName);
        }
        public void StopCoroutine(Coroutine routine) => EngineLoop.StopCoroutine(this, c => c == routine);
        public void StopCoroutine(IEnumerator routine) => EngineLoop.StopCoroutine(this, c => c.Root == routine);
        public void StopCoroutine(string methodName) => EngineLoop.StopCoroutine(this, c => c.MethodName == methodName);
        public void StopAllCoroutines() => EngineLoop.StopCoroutinesOf(this, null);
    }
}
