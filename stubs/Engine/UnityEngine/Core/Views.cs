// Stand-in for the engine's serialized scenes and prefabs: a plain JSON view form built into objects, and the
// deep copy behind Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    /// <summary>
    /// View form: an object {"name","tag","layer","active","components":[{"type":"Full.Name","fields":{..}}],
    /// "children":[..]}, or an array of them / {"objects":[..]} for several roots. Field values: numbers,
    /// strings, bools, enums by name, vectors/quaternions(euler or xyzw)/colors/rects as arrays, colors also
    /// "#RRGGBB[AA]", {"ref":"Root/Child"[,"component":"Type"]}, {"asset":"Resources/path"}, arrays/lists of
    /// those, plain objects for serializable classes, and {"listeners":[{"target","component","method"}]} which
    /// calls AddPersistentListener(Object target, string method) on the member's value. Properties with setters
    /// can be set as well as fields (e.g. RectTransform's anchoredPosition, sizeDelta).
    /// </summary>
    public static class Views
    {
        static readonly Dictionary<string, Type> types = new Dictionary<string, Type>();
        static bool scriptsLoaded;

        public static Type FindType(string name)
        {
            lock (types)
            {
                if (types.TryGetValue(name, out Type t)) return t;
                // As the engine loads the game's script assemblies at start, the assemblies beside the
                // program are loaded once, so a view can name a script nothing has touched yet.
                if (!scriptsLoaded)
                {
                    scriptsLoaded = true;
                    foreach (string dll in System.IO.Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
                        try { Assembly.Load(AssemblyName.GetAssemblyName(dll)); } catch (Exception) { }
                }
                var all = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); } });
                t = all.FirstOrDefault(x => x.FullName == name) ?? all.Where(x => x.Name == name).OrderBy(x => x.Namespace == "UnityEngine" ? 0 : x.Assembly == typeof(Object).Assembly ? 1 : x.Assembly.GetReferencedAssemblies().Any(r => r.Name == "UnityEngine") ? 2 : 3).FirstOrDefault();
                types[name] = t;
                return t;
            }
        }

        internal static bool IsView(JsonElement root) => root.ValueKind == JsonValueKind.Array
            || root.ValueKind == JsonValueKind.Object && (root.TryGetProperty("components", out _) || root.TryGetProperty("children", out _) || root.TryGetProperty("objects", out _));

        /// <summary>Builds a view into live scene objects (Awake/OnEnable sent once all fields are set).</summary>
        public static List<GameObject> BuildScene(string json)
        {
            using JsonDocument doc = Parse(json);
            List<GameObject> roots = Build(doc.RootElement);
            foreach (GameObject root in roots)
            {
                foreach (Transform t in root.transform.SelfAndDescendants()) t.gameObject.isAsset = false;
                SceneRegistry.AddRoot(root);
            }
            foreach (GameObject root in roots)
                foreach (Transform t in root.transform.SelfAndDescendants().ToList()) t.gameObject.ActiveChanged(false);
            return roots;
        }

        /// <summary>Builds a view as a prefab asset: not in the scene, no messages; Instantiate makes live copies.</summary>
        internal static GameObject BuildPrefab(JsonElement root) => Build(root).FirstOrDefault();

        static JsonDocument Parse(string json) => JsonDocument.Parse(json, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });

        internal static Object BuildAsset(Type type, JsonElement root)
        {
            if (type == null) return null;
            var asset = (Object)Activator.CreateInstance(type, true);
            if (root.TryGetProperty("fields", out JsonElement fields)) SetMembers(asset, fields, new List<GameObject>());
            if (asset is ScriptableObject) { Messages.CallPlain(asset, "Awake"); Messages.CallPlain(asset, "OnEnable"); }
            return asset;
        }

        static List<GameObject> Build(JsonElement root)
        {
            IEnumerable<JsonElement> items = root.ValueKind == JsonValueKind.Array ? root.EnumerateArray()
                : root.TryGetProperty("objects", out JsonElement objs) ? objs.EnumerateArray() : new[] { root };
            var pending = new List<(object, JsonElement)>();
            var roots = items.Select(e => Create(e, null, pending)).ToList();
            foreach (var (target, fields) in pending) SetMembers(target, fields, roots);
            return roots;
        }

        static GameObject Create(JsonElement e, Transform parent, List<(object, JsonElement)> pending)
        {
            var go = new GameObject(Str(e, "name") ?? "GameObject", true);
            if (Str(e, "tag") is string tag) go.tag = tag;
            if (e.TryGetProperty("layer", out JsonElement layer)) go.layer = layer.ValueKind == JsonValueKind.String ? LayerMask.NameToLayer(layer.GetString()) : layer.GetInt32();
            if (e.TryGetProperty("active", out JsonElement active)) go.activeFlag = active.GetBoolean();
            if (parent != null) { go.transform.parentT = parent; parent.children.Add(go.transform); }
            var claimed = new HashSet<Component>();
            if (e.TryGetProperty("components", out JsonElement comps))
                foreach (JsonElement c in comps.EnumerateArray())
                {
                    string typeName = Str(c, "type");
                    Type type = FindType(typeName);
                    if (type == null || !typeof(Component).IsAssignableFrom(type)) { Debug.LogWarning("View: unknown component type " + typeName); continue; }
                    Component comp = go.components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(comp);
                    if (c.TryGetProperty("enabled", out JsonElement en) && comp is Behaviour b) b.enabled = en.GetBoolean();
                    if (c.TryGetProperty("fields", out JsonElement fields)) pending.Add((comp, fields));
                }
            if (e.TryGetProperty("children", out JsonElement children))
                foreach (JsonElement child in children.EnumerateArray()) Create(child, go.transform, pending);
            return go;
        }

        static string Str(JsonElement e, string key) => e.ValueKind == JsonValueKind.Object && e.TryGetProperty(key, out JsonElement v) && v.ValueKind == JsonValueKind.String ? v.GetString() : null;

        static void SetMembers(object target, JsonElement fields, List<GameObject> roots)
        {
            foreach (JsonProperty p in fields.EnumerateObject())
            {
                try { SetMember(target, p.Name, p.Value, roots); }
                catch (Exception ex) { Debug.LogWarning("View: cannot set " + target.GetType().Name + "." + p.Name + ": " + ex.Message); }
            }
        }

        static void SetMember(object target, string name, JsonElement value, List<GameObject> roots)
        {
            const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            FieldInfo field = null;
            PropertyInfo prop = null;
            for (Type t = target.GetType(); t != null && field == null && prop == null; t = t.BaseType)
            {
                field = t.GetField(name, all | BindingFlags.DeclaredOnly);
                if (field == null) prop = t.GetProperty(name, all | BindingFlags.DeclaredOnly);
            }
            if (field == null && prop == null) { Debug.LogWarning("View: " + target.GetType().Name + " has no member " + name); return; }
            Type memberType = field?.FieldType ?? prop.PropertyType;
            if (value.ValueKind == JsonValueKind.Object && value.TryGetProperty("listeners", out JsonElement listeners))
            {
                object holder = field != null ? field.GetValue(target) : prop.GetValue(target);
                if (holder == null)
                {
                    holder = Activator.CreateInstance(memberType, true);
                    if (field != null) field.SetValue(target, holder); else prop.SetValue(target, holder);
                }
                MethodInfo add = memberType.GetMethod("AddPersistentListener", new[] { typeof(Object), typeof(string) });
                if (add == null) { Debug.LogWarning("View: " + memberType.Name + " has no AddPersistentListener(Object, string)"); return; }
                foreach (JsonElement l in listeners.EnumerateArray())
                    add.Invoke(holder, new object[] { Resolve(l.GetProperty("target").GetString(), Str(l, "component"), typeof(Object), roots), Str(l, "method") });
                return;
            }
            object converted = Convert(value, memberType, roots);
            if (field != null) field.SetValue(target, converted); else prop.SetValue(target, converted);
        }

        static float[] Floats(JsonElement a) => a.EnumerateArray().Select(x => x.GetSingle()).ToArray();

        static object Convert(JsonElement v, Type t, List<GameObject> roots)
        {
            if (v.ValueKind == JsonValueKind.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (t == typeof(string)) return v.ValueKind == JsonValueKind.String ? v.GetString() : v.GetRawText();
            if (t == typeof(bool)) return v.GetBoolean();
            if (t.IsEnum) return v.ValueKind == JsonValueKind.String ? Enum.Parse(t, v.GetString(), true) : Enum.ToObject(t, v.GetInt64());
            if (t.IsPrimitive) return System.Convert.ChangeType(v.GetDouble(), t);
            if (t == typeof(Vector2)) { float[] f = Floats(v); return new Vector2(f[0], f[1]); }
            if (t == typeof(Vector3)) { float[] f = Floats(v); return new Vector3(f[0], f[1], f.Length > 2 ? f[2] : 0); }
            if (t == typeof(Vector4)) { float[] f = Floats(v); return new Vector4(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Rect)) { float[] f = Floats(v); return new Rect(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Quaternion)) { float[] f = Floats(v); return f.Length == 3 ? Quaternion.Euler(f[0], f[1], f[2]) : new Quaternion(f[0], f[1], f[2], f[3]); }
            if (t == typeof(Color) || t == typeof(Color32))
            {
                Color c;
                if (v.ValueKind == JsonValueKind.String)
                {
                    string h = v.GetString().TrimStart('#');
                    Func<int, float> ch = i => System.Convert.ToInt32(h.Substring(i, 2), 16) / 255f;
                    c = new Color(ch(0), ch(2), ch(4), h.Length >= 8 ? ch(6) : 1);
                }
                else { float[] f = Floats(v); c = new Color(f[0], f[1], f[2], f.Length > 3 ? f[3] : 1); }
                return t == typeof(Color) ? c : (object)(Color32)c;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                if (v.ValueKind == JsonValueKind.Object && v.TryGetProperty("asset", out JsonElement asset)) return Resources.Load(asset.GetString(), t);
                return Resolve(v.GetProperty("ref").GetString(), Str(v, "component"), t, roots);
            }
            if (t.IsArray)
            {
                Type et = t.GetElementType();
                var items = v.EnumerateArray().Select(x => Convert(x, et, roots)).ToArray();
                Array arr = Array.CreateInstance(et, items.Length);
                for (int i = 0; i < items.Length; i++) arr.SetValue(items[i], i);
                return arr;
            }
            if (typeof(IList).IsAssignableFrom(t) && t.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (JsonElement x in v.EnumerateArray()) list.Add(Convert(x, t.GetGenericArguments()[0], roots));
                return list;
            }
            object obj = Activator.CreateInstance(t, true);
            SetMembers(obj, v, roots);
            return obj;
        }

        static Object Resolve(string path, string component, Type wanted, List<GameObject> roots)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            GameObject root = roots.FirstOrDefault(r => r.name == parts[0]);
            Transform t = root == null ? null : parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
            if (t == null) { Debug.LogWarning("View: no object at " + path); return null; }
            if (component != null) return t.gameObject.GetComponent(FindType(component) ?? typeof(void));
            if (typeof(Component).IsAssignableFrom(wanted)) return t.gameObject.GetComponent(wanted);
            return t.gameObject;
        }
    }

    /// <summary>Instantiate: deep copy of a GameObject hierarchy with its components; references into the copied
    /// hierarchy are re-pointed to the copies.</summary>
    internal static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent, bool worldStays, (Vector3 pos, Quaternion rot)? place)
        {
            if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            // A non-GameObject asset is copied member by member, so reference-type fields such as
            // lists are shared with the original, unlike Unity, which copies serialized fields
            // into new instances.
            if (srcGo == null) { Object copy = original.ShallowCopy(); copy.name = original.name + "(Clone)"; return copy; }

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject root = CopyStructure(srcGo, null, map);
            root.name = srcGo.name + "(Clone)";
            foreach (var pair in map.ToList())
                if (pair.Key is Component src && !(src is Transform)) CopyFields(src, (Component)pair.Value, map);
            foreach (Transform t in root.transform.SelfAndDescendants()) t.gameObject.isAsset = false;
            if (parent != null) root.transform.SetParent(parent, worldStays);
            else SceneRegistry.AddRoot(root);
            if (place.HasValue) { root.transform.position = place.Value.pos; root.transform.rotation = place.Value.rot; }
            foreach (Transform t in root.transform.SelfAndDescendants().ToList()) t.gameObject.ActiveChanged(false);
            return (Object)map[original];
        }

        static GameObject CopyStructure(GameObject src, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(src.name, true) { tag = src.tag, layer = src.layer, activeFlag = src.activeSelf };
            Transform st = src.transform, t = go.transform;
            if (st is RectTransform srt)
            {
                var rt = (RectTransform)go.ReplaceTransform(new RectTransform());
                rt.anchorMin = srt.anchorMin; rt.anchorMax = srt.anchorMax; rt.pivot = srt.pivot; rt.sizeDelta = srt.sizeDelta;
                t = rt;
            }
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            if (parent != null) { t.parentT = parent; parent.children.Add(t); }
            map[src] = go;
            map[st] = t;
            foreach (Component c in src.components.Skip(1))
            {
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.owner = go;
                go.components.Add(copy);
                if (c is Behaviour b) ((Behaviour)copy).enabled = b.enabled;
                map[c] = copy;
            }
            foreach (Transform child in st.children) CopyStructure(child.gameObject, t, map);
            return go;
        }

        static bool IsEngineType(Type t) => t.Assembly == typeof(Object).Assembly;

        static void CopyFields(object src, object dst, Dictionary<object, object> map, int depth = 0)
        {
            for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                bool engine = IsEngineType(t);
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || (!engine && (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField)))))) continue;
                    object v = CopyValue(f.GetValue(src), engine, map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
        }

        static object CopyValue(object v, bool engine, Dictionary<object, object> map, int depth)
        {
            // A null field stays null in the copy; Unity's serializer turns null fields of
            // serializable classes, arrays and lists into new empty instances.
            if (v == null || v is string) return v;
            if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
            Type t = v.GetType();
            if (t.IsValueType) return v;
            if (v is Delegate) return Skip;
            if (depth > 8) return engine ? v : Skip;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { object x = CopyValue(arr.GetValue(i), engine, map, depth + 1); copy.SetValue(x == Skip ? null : x, i); }
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var copy = (IList)Activator.CreateInstance(t);
                foreach (object x in (IList)v) { object y = CopyValue(x, engine, map, depth + 1); copy.Add(y == Skip ? null : y); }
                return copy;
            }
            if (IsEngineType(t) || t.IsSerializable && !(v is IEnumerable))
            {
                object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return engine ? v : Skip;
        }
    }
}
