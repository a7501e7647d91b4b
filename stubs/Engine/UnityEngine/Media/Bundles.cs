// Stand-in for the engine's asset bundles and scene management. A bundle file is a zip holding
// assets in the plain forms Resources reads (views and {"scriptableObject":..} assets as .json,
// text assets, .png/.jpg images, .wav/.mp3 audio, "<name>.atlas/" folders of sprite frames) and
// scene views under "scenes/<Name>.json". A scene by name is built from such a view in a loaded
// bundle or from <Resources folder>/Scenes/<Name>.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SceneManagement;
using UnityEngine.U2D;

namespace UnityEngine
{
    public sealed class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
        internal void Finish() => Complete();
    }

    public sealed class AssetBundleRequest : AsyncOperation
    {
        public Object[] allAssets { get; internal set; } = new Object[0];
        internal void Finish() => Complete();
    }

    public sealed class AssetBundle : Object
    {
        static readonly List<AssetBundle> loaded = new List<AssetBundle>();
        readonly Dictionary<string, byte[]> entries;
        readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();
        readonly string source;

        AssetBundle(string source, Dictionary<string, byte[]> entries)
        {
            this.source = source;
            this.entries = entries;
            name = Path.GetFileName(source);
        }

        static bool IsScene(string entry) => entry.StartsWith("scenes/", StringComparison.OrdinalIgnoreCase) && entry.EndsWith(".json", StringComparison.OrdinalIgnoreCase);

        static Dictionary<string, byte[]> ReadZip(Stream s)
        {
            var result = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            using var zip = new ZipArchive(s, ZipArchiveMode.Read);
            foreach (ZipArchiveEntry e in zip.Entries)
            {
                if (e.FullName.EndsWith("/")) continue;
                using Stream es = e.Open();
                using var ms = new MemoryStream();
                es.CopyTo(ms);
                result[e.FullName.Replace('\\', '/')] = ms.ToArray();
            }
            return result;
        }

        static AssetBundle Register(string source, Dictionary<string, byte[]> entries)
        {
            if (entries == null) return null;
            lock (loaded)
            {
                if (loaded.Any(b => b.source == source && source != null))
                {
                    Debug.LogError("The AssetBundle '" + source + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                    return null;
                }
                var bundle = new AssetBundle(source, entries);
                loaded.Add(bundle);
                return bundle;
            }
        }

        static Dictionary<string, byte[]> TryRead(string path)
        {
            try
            {
                using FileStream f = File.OpenRead(path);
                return ReadZip(f);
            }
            catch (Exception e)
            {
                Debug.LogError("Unable to open archive file: " + path + " (" + e.Message + ")");
                return null;
            }
        }

        /// <summary>
        /// A second load of the same full path is refused with Unity's error text; the comparison
        /// here is by path only.
        /// </summary>
        public static AssetBundle LoadFromFile(string path) => Register(Path.GetFullPath(path), TryRead(path));

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var request = new AssetBundleCreateRequest();
            string full = Path.GetFullPath(path);
            Task.Run(() => TryRead(path)).ContinueWith(t => MediaLoop.Post(() =>
            {
                request.assetBundle = Register(full, t.Result);
                request.Finish();
            }));
            return request;
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            AssetBundle[] all;
            lock (loaded) all = loaded.ToArray();
            foreach (AssetBundle b in all) b.Unload(unloadAllObjects);
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            lock (loaded) loaded.Remove(this);
            if (unloadAllLoadedObjects)
                foreach (Object o in cache.Values) DestroyImmediate(o, true);
            cache.Clear();
            entries.Clear();
            DestroyImmediate(this);
        }

        /// <summary>
        /// Gives bundle entry paths such as "scenes/Name.json", whereas Unity gives the scenes'
        /// asset paths ending in .unity.
        /// </summary>
        public string[] GetAllScenePaths() => entries.Keys.Where(IsScene).ToArray();

        public T LoadAsset<T>(string name) where T : Object => LoadAsset(name, typeof(T)) as T;
        public Object LoadAsset(string name, Type type)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("The input asset name cannot be null or empty.");
            string key = name.ToLowerInvariant();
            if (cache.TryGetValue((key, type), out Object hit) && hit) return hit;
            Object found = null;
            foreach (string entry in entries.Keys.Where(k => !IsScene(k) && Matches(k, name)).ToArray())
                if ((found = LoadEntry(entry, type)) != null) break;
            if (found == null && AtlasFrames(name).Any() && (type == typeof(Object) || type == typeof(SpriteAtlas)))
                found = Atlas(name);
            // Unity returns null when a bundle lacks the asset asked for. Here a missing art
            // asset, such as an AudioClip, instead yields a blank object of that type with a
            // warning, and it is cached like a found one.
            if (found == null && AssetFiles.IsArt(type))
            {
                Debug.LogWarning("AssetBundle " + this.name + ": no " + type.Name + " '" + name + "'; using a blank one");
                found = AssetFiles.Placeholder(type, name);
            }
            if (found != null) cache[(key, type)] = found;
            return found;
        }

        Object LoadEntry(string entry, Type type)
        {
            string key = "\0" + entry.ToLowerInvariant();
            if (cache.TryGetValue((key, type), out Object hit) && hit) return hit;
            Object o = AssetFiles.Read(entry, entries[entry], type);
            if (o != null) cache[(key, type)] = o;
            return o;
        }

        static bool Matches(string entry, string name)
        {
            string file = entry.Substring(entry.LastIndexOf('/') + 1);
            string stem = file.Contains('.') ? file.Substring(0, file.IndexOf('.')) : file;
            return string.Equals(entry, name, StringComparison.OrdinalIgnoreCase) || string.Equals(file, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(stem, name, StringComparison.OrdinalIgnoreCase);
        }

        IEnumerable<string> AtlasFrames(string atlas) => entries.Keys
            .Where(k => k.StartsWith(atlas + ".atlas/", StringComparison.OrdinalIgnoreCase) || k.Contains("/" + atlas + ".atlas/", StringComparison.OrdinalIgnoreCase))
            .OrderBy(k => k, StringComparer.Ordinal);

        SpriteAtlas Atlas(string atlasName)
        {
            var atlas = new SpriteAtlas { name = atlasName };
            foreach (string frame in AtlasFrames(atlasName))
                if (AssetFiles.Read(frame, entries[frame], typeof(Sprite)) is Sprite s) atlas.sprites.Add(s);
            return atlas;
        }

        public Object[] LoadAllAssets() => LoadAllAssets(typeof(Object));
        public Object[] LoadAllAssets(Type type)
        {
            var result = new List<Object>();
            var atlases = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            foreach (string entry in entries.Keys.ToArray())
            {
                if (IsScene(entry)) continue;
                int a = entry.IndexOf(".atlas/", StringComparison.OrdinalIgnoreCase);
                if (a >= 0)
                {
                    string atlasName = entry.Substring(0, a).Substring(entry.Substring(0, a).LastIndexOf('/') + 1);
                    if (atlases.Add(atlasName) && type.IsAssignableFrom(typeof(SpriteAtlas))) result.Add(LoadAsset(atlasName, typeof(SpriteAtlas)));
                    continue;
                }
                // An image gives its texture and then its sprite, as the engine lists them.
                if (AssetFiles.IsImage(entry) && type == typeof(Object))
                {
                    result.Add(LoadEntry(entry, typeof(Texture2D)));
                    result.Add(LoadEntry(entry, typeof(Sprite)));
                    continue;
                }
                result.Add(LoadEntry(entry, type));
            }
            return result.Where(o => o != null).ToArray();
        }

        public AssetBundleRequest LoadAllAssetsAsync() => LoadAllAssetsAsync(typeof(Object));
        public AssetBundleRequest LoadAllAssetsAsync(Type type) => Later(() => LoadAllAssets(type));

        // Objects are built on the frame loop (views make GameObjects).
        static AssetBundleRequest Later(Func<Object[]> load)
        {
            var request = new AssetBundleRequest();
            MediaLoop.Post(() => { request.allAssets = load().Where(o => o != null).ToArray(); request.Finish(); });
            return request;
        }

        /// <summary>The scene view named (by scene name or entry path) in a loaded bundle, or null.</summary>
        internal static (string path, string json)? FindScene(string sceneNameOrPath)
        {
            lock (loaded)
                foreach (AssetBundle b in loaded)
                    foreach (string entry in b.entries.Keys.Where(IsScene))
                        if (string.Equals(entry, sceneNameOrPath, StringComparison.OrdinalIgnoreCase)
                            || string.Equals(Path.GetFileNameWithoutExtension(entry), Path.GetFileNameWithoutExtension(sceneNameOrPath), StringComparison.OrdinalIgnoreCase))
                            return (entry, System.Text.Encoding.UTF8.GetString(b.entries[entry]));
            return null;
        }
    }

    /// <summary>Turns one file of a bundle into an asset, by extension and by the type asked for.</summary>
    internal static class AssetFiles
    {
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv", ".lua" };

        public static bool IsImage(string entry) => new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(entry).ToLowerInvariant());

        public static bool IsArt(Type type) => typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
            && type != typeof(GameObject) && type != typeof(TextAsset) && type != typeof(AssetBundle)
            && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);

        public static Object Placeholder(Type type, string name)
        {
            var o = (Object)Activator.CreateInstance(type, true);
            o.name = name;
            return o;
        }

        public static Object Read(string entry, byte[] data, Type type)
        {
            string ext = Path.GetExtension(entry).ToLowerInvariant();
            string name = Path.GetFileNameWithoutExtension(entry);
            bool any = type == typeof(Object);
            Object result = null;
            if (ext == ".json" && type != typeof(TextAsset))
            {
                using JsonDocument doc = JsonDocument.Parse(data, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
                JsonElement root = doc.RootElement;
                if (Views.IsView(root) && (any || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                {
                    GameObject go = Views.BuildPrefab(root);
                    go.name = name;
                    return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                }
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("scriptableObject", out JsonElement typeName))
                {
                    result = Views.BuildAsset(Views.FindType(typeName.GetString()), root);
                    if (result != null && !type.IsInstanceOfType(result)) result = null;
                }
            }
            else if (IsImage(entry) && (any || type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Sprite)))
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(data)) return null;
                tex.name = name;
                result = type == typeof(Sprite) ? Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(0.5f, 0.5f)) : tex;
            }
            else if ((ext == ".wav" || ext == ".mp3") && (any || type == typeof(AudioClip)))
                result = ext == ".wav" ? AudioClip.FromWav(name, data) : AudioClip.FromMpeg(name, data);
            if (result == null && (any || type == typeof(TextAsset)) && textExtensions.Contains(ext))
                result = new TextAsset(data);
            if (result != null) result.name = name;
            return result;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene : IEquatable<Scene>
    {
        internal readonly int handle;
        internal Scene(int handle) { this.handle = handle; }

        SceneManager.Loaded Data => SceneManager.Get(handle);
        public string name => Data?.name;
        public bool isLoaded => Data?.loaded == true;
        public bool IsValid() => handle != 0;
        public GameObject[] GetRootGameObjects() => SceneManager.RootsOf(handle);

        public bool Equals(Scene other) => handle == other.handle;
        public override bool Equals(object obj) => obj is Scene s && Equals(s);
        public override int GetHashCode() => handle;
    }

    public sealed class SceneLoadOperation : AsyncOperation
    {
        internal void SetProgress(float value) => progress = value;
        internal void Finish() => Complete();
    }

    public static class SceneManager
    {
        internal sealed class Loaded
        {
            public int handle;
            public string name;
            public bool loaded;
            public List<GameObject> roots = new List<GameObject>();
        }

        static readonly List<Loaded> scenes = new List<Loaded>();
        static readonly Dictionary<int, Loaded> all = new Dictionary<int, Loaded>();
        static int nextHandle;

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;

        internal static Loaded Get(int handle) => all.TryGetValue(handle, out Loaded s) ? s : null;

        public static int sceneCount => scenes.Count;
        public static Scene GetSceneAt(int index) => new Scene(scenes[index].handle);
        /// <summary>
        /// The first scene in load order is taken as active and there is no SetActiveScene here, so
        /// a scene loaded additively never becomes the active one.
        /// </summary>
        public static Scene GetActiveScene() => scenes.Count > 0 ? new Scene(scenes[0].handle) : default;
        // A prefab asset is in no scene; a run-time root belongs to the active scene unless a loaded scene holds it.
        internal static Scene SceneOf(GameObject go)
        {
            if (go.isAsset) return default;
            Loaded s = scenes.FirstOrDefault(x => x.roots.Contains(go.transform.root.gameObject));
            return s != null ? new Scene(s.handle) : GetActiveScene();
        }

        // The active scene also owns every root made at run time that no other scene holds.
        internal static GameObject[] RootsOf(int handle)
        {
            Loaded s = Get(handle);
            if (s == null || !s.loaded) return new GameObject[0];
            var others = new HashSet<GameObject>(scenes.Where(x => x != s).SelectMany(x => x.roots));
            if (scenes.Count > 0 && scenes[0] == s)
                return SceneRegistry.Roots.Where(g => !others.Contains(g) && !SceneRegistry.IsDontDestroyOnLoad(g)).ToArray();
            return s.roots.Where(g => g && !SceneRegistry.IsDontDestroyOnLoad(g)).ToArray();
        }

        static (string path, string json)? Find(string sceneNameOrPath)
        {
            var fromBundle = AssetBundle.FindScene(sceneNameOrPath);
            if (fromBundle != null) return fromBundle;
            // Besides loaded bundles, a scene is found only as a JSON view in the Resources
            // folder's Scenes directory, never through build settings or a build index as in
            // Unity.
            string file = Path.Combine(Resources.Folder, "Scenes", Path.GetFileNameWithoutExtension(sceneNameOrPath) + ".json");
            if (File.Exists(file)) return ("Scenes/" + Path.GetFileName(file), File.ReadAllText(file));
            Debug.LogError("Scene '" + sceneNameOrPath + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
            return null;
        }

        // As in the engine, the new scene is built at the end of the frame.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            var found = Find(sceneName);
            if (found != null) MediaLoop.Post(() => Activate(found.Value.path, found.Value.json, mode));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            var found = Find(sceneName);
            if (found == null) return null;
            var op = new SceneLoadOperation();
            // First frame: the view is read (progress 0.9); then it is built once activation is allowed.
            MediaLoop.Post(() => { op.SetProgress(0.9f); WaitActivation(op, found.Value.path, found.Value.json, mode); });
            return op;
        }

        static void WaitActivation(SceneLoadOperation op, string path, string json, LoadSceneMode mode)
        {
            if (!op.allowSceneActivation) { MediaLoop.Post(() => WaitActivation(op, path, json, mode)); return; }
            Activate(path, json, mode);
            op.Finish();
        }

        static void Activate(string path, string json, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                SceneRegistry.DestroySceneRoots();
                foreach (Loaded old in scenes.ToArray()) Forget(old);
            }
            string name = Path.GetFileNameWithoutExtension(path);
            var s = new Loaded { handle = ++nextHandle, name = name };
            all[s.handle] = s;
            scenes.Add(s);
            s.roots = Views.BuildScene(json);
            s.loaded = true;
            var scene = new Scene(s.handle);
            sceneLoaded?.Invoke(scene, mode);
        }

        static void Forget(Loaded s)
        {
            s.loaded = false;
            scenes.Remove(s);
            sceneUnloaded?.Invoke(new Scene(s.handle));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            Loaded s = Get(scene.handle);
            // Unity refuses to unload the last loaded scene, but this stub does unload it. After
            // that, GetActiveScene gives the default Scene, whose handle 0 makes IsValid false.
            if (s == null || !s.loaded) return null;
            var op = new SceneLoadOperation();
            MediaLoop.Post(() =>
            {
                foreach (GameObject go in RootsOf(s.handle)) Object.DestroyImmediate(go);
                Forget(s);
                op.Finish();
            });
            return op;
        }
    }
}
