// Stand-in for the engine's asset types and loading: ScriptableObject, TextAsset, Resources, ResourceRequest.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes) { data = bytes; }
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        public override string ToString() => text;
    }

    public sealed class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
        internal ResourceRequest() { }
    }

    /// <summary>Loads from Resources.Folder: views (path.json with "components"/"children") become prefab
    /// GameObjects, {"scriptableObject":"Type","fields":{..}} files become that asset, .txt/.json/.bytes/.xml/.csv
    /// become TextAssets; art types (any other Object type) that are missing come back as blank placeholders.</summary>
    public static class Resources
    {
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        static readonly string[] textExtensions = { ".txt", ".json", ".bytes", ".xml", ".csv" };
        static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            lock (cache)
            {
                if (cache.TryGetValue((path, type), out Object hit) && hit) return hit;
                Object found = LoadUncached(path, type ?? typeof(Object));
                if (found is not null) cache[(path, type)] = found;
                return found;
            }
        }

        static Object LoadUncached(string path, Type type)
        {
            string basePath = Path.Combine(Folder, path.Replace('/', Path.DirectorySeparatorChar));
            bool plainObject = type == typeof(Object);
            if (File.Exists(basePath + ".json") && type != typeof(TextAsset))
            {
                using JsonDocument doc = JsonDocument.Parse(File.ReadAllText(basePath + ".json"), new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true });
                JsonElement root = doc.RootElement;
                if (Views.IsView(root) && (plainObject || type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
                {
                    GameObject go = Views.BuildPrefab(root);
                    return typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : go;
                }
                if (root.ValueKind == JsonValueKind.Object && root.TryGetProperty("scriptableObject", out JsonElement typeName))
                {
                    Object asset = Views.BuildAsset(Views.FindType(typeName.GetString()), root);
                    if (asset != null && type.IsInstanceOfType(asset)) { asset.name = Path.GetFileName(path); return asset; }
                }
            }
            if (plainObject || type == typeof(TextAsset))
                foreach (string ext in textExtensions)
                    if (File.Exists(basePath + ext)) return new TextAsset(File.ReadAllBytes(basePath + ext)) { name = Path.GetFileName(path) };
            if ((plainObject || type == typeof(AudioClip)) && File.Exists(basePath + ".wav"))
                return AudioClip.FromWav(Path.GetFileName(path), File.ReadAllBytes(basePath + ".wav"));
            // Any concrete art type with no file behind the path comes back here as a new blank
            // object named after the path, so this never gives null for such types, unlike Unity,
            // where Resources.Load returns null when the path holds no asset.
            if (IsArt(type))
            {
                var placeholder = (Object)Activator.CreateInstance(type, true);
                placeholder.name = Path.GetFileName(path);
                return placeholder;
            }
            return null;
        }

        static bool IsArt(Type type) => typeof(Object).IsAssignableFrom(type) && type != typeof(Object) && !type.IsAbstract
            && type != typeof(GameObject) && type != typeof(TextAsset)
            && !typeof(Component).IsAssignableFrom(type) && !typeof(ScriptableObject).IsAssignableFrom(type);

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        /// <summary>
        /// The asset is loaded synchronously and the request is already done when returned, unlike
        /// Unity, where a ResourceRequest finishes on a later frame.
        /// </summary>
        public static ResourceRequest LoadAsync(string path, Type type)
        {
            var request = new ResourceRequest { asset = Load(path, type) };
            request.Complete();
            return request;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            lock (cache) foreach (var key in cache.Where(p => ReferenceEquals(p.Value, assetToUnload)).Select(p => p.Key).ToList()) cache.Remove(key);
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // The cache is cleared and the returned operation is already complete, unlike Unity,
            // where UnloadUnusedAssets runs asynchronously.
            lock (cache) cache.Clear();
            GC.Collect();
            var op = new AsyncOperation();
            op.Complete();
            return op;
        }

        public static Object[] FindObjectsOfTypeAll(Type type) => Object.AllLive().Where(type.IsInstanceOfType).ToArray();
    }
}
