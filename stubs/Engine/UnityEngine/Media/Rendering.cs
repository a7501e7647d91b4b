// Stand-in for the engine's rendering types (cameras, renderers, meshes, materials, shaders,
// textures, sprites, fonts) and the small rendering namespaces the app names: U2D, Profiling,
// Playables, PostProcessing, Assertions.Comparers. Values the app reads back are kept; nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum DepthTextureMode { Depth = 1 }
    public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
    public enum RenderTextureFormat { ARGB32 = 0, Default = 7 }
    public enum TextureWrapMode { Clamp = 1 }

    public sealed class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public int cullingMask = -1;
        public bool orthographic;
        public float orthographicSize = 5f;
        public DepthTextureMode depthTextureMode;
        Matrix4x4? customView, customProjection;

        // The first enabled camera tagged MainCamera in an active object.
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Matrix4x4 worldToCameraMatrix
        {
            get => customView ?? Matrix4x4.Scale(new Vector3(1, 1, -1))
                * Matrix4x4.TRS(Vector3.zero, Quaternion.Inverse(transform.rotation), Vector3.one)
                * Matrix4x4.TRS(-transform.position, Quaternion.identity, Vector3.one);
            set => customView = value;
        }
        // Nothing is projected: the matrix is only kept (identity until set).
        public Matrix4x4 projectionMatrix
        {
            get => customProjection ?? Matrix4x4.identity;
            set => customProjection = value;
        }
        public void ResetWorldToCameraMatrix() => customView = null;
        public void ResetProjectionMatrix() => customProjection = null;

        float Aspect => Screen.height > 0 ? (float)Screen.width / Screen.height : 1f;

        // Pinhole (or orthographic) model: z of the screen point is the distance in front of the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float halfHeight = orthographic ? orthographicSize : position.z * Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            float nx = Screen.width > 0 ? position.x / Screen.width * 2f - 1f : 0f;
            float ny = Screen.height > 0 ? position.y / Screen.height * 2f - 1f : 0f;
            var local = new Vector3(nx * halfHeight * Aspect, ny * halfHeight, position.z);
            return transform.position + transform.rotation * local;
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Vector3 near = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            Vector3 far = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
            return new Ray(near, (far - near).normalized);
        }
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] shared = new Material[0];
        bool instanced;

        // As in the engine, reading material(s) gives this renderer its own copies.
        public Material[] materials
        {
            get
            {
                if (!instanced) { shared = shared.Select(m => m == null ? null : new Material(m)).ToArray(); instanced = true; }
                return shared;
            }
            set { shared = value ?? new Material[0]; instanced = true; }
        }
        public Material material
        {
            get => materials.FirstOrDefault();
            set => materials = value == null ? new Material[0] : new[] { value };
        }
    }

    public class SpriteRenderer : Renderer { }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh;
        public Transform[] bones = new Transform[0];

        /// <summary>
        /// The index and weight are thrown away in this stub, so no blend shape weight is kept,
        /// unlike Unity, where the weight is stored on the renderer and reshapes the drawn mesh.
        /// </summary>
        public void SetBlendShapeWeight(int index, float value) { }
    }

    public struct CombineInstance
    {
        public Mesh mesh;
        public int subMeshIndex;
    }

    public sealed class Mesh : Object
    {
        public List<string> blendShapeNames = new List<string>();

        public int blendShapeCount => blendShapeNames.Count;
        public string GetBlendShapeName(int index) => blendShapeNames[index];
        public int GetBlendShapeIndex(string blendShapeName) => blendShapeNames.IndexOf(blendShapeName);

        // Keeps the blend shapes of every source of a combined mesh.
        public void CombineMeshes(CombineInstance[] combine, bool mergeSubMeshes, bool useMatrices)
        {
            foreach (CombineInstance ci in combine)
                if (ci.mesh != null)
                    foreach (string s in ci.mesh.blendShapeNames)
                        if (!blendShapeNames.Contains(s)) blendShapeNames.Add(s);
        }
    }

    public sealed class Shader : Object
    {
        static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
        public static int globalMaximumLOD = int.MaxValue;

        public static Shader Find(string name)
        {
            lock (shaders)
            {
                // An unknown name yields a new empty Shader registered under that name in this
                // stub, so the result is never null, unlike Unity, whose Shader.Find returns null
                // when no shader has that name.
                if (!shaders.TryGetValue(name, out Shader s)) shaders[name] = s = new Shader { name = name };
                return s;
            }
        }
        /// <summary>
        /// Global shader values are discarded here, unlike Unity, which stores them for every
        /// shader to read.
        /// </summary>
        public static void SetGlobalVector(string name, Vector4 value) { }
        public static void SetGlobalColor(string name, Color value) { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Shader shader;

        public Material(Shader shader) { this.shader = shader; name = shader?.name ?? ""; }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.values) values[kv.Key] = kv.Value;
        }
        Material() { }

        T Get<T>(string n) => values.TryGetValue(n, out object v) && v is T t ? t : default;
        public void SetFloat(string name, float value) => values[name] = value;
        public float GetFloat(string name) => Get<float>(name);
        public void SetColor(string name, Color value) => values[name] = value;
        public void SetVector(string name, Vector4 value) => values[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => values[name] = value;
        public void SetTexture(string name, Texture value) => values[name] = value;
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public TextureWrapMode wrapMode;
    }

    public sealed class Texture2D : Texture
    {
        public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
        /// <summary>
        /// The format and mipChain arguments are ignored in this stub; only the size is kept,
        /// unlike Unity, where they set the texture's format and whether it has mipmaps.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        {
            this.width = width;
            this.height = height;
        }
        Texture2D() : this(2, 2) { }


        // Nothing is drawn and no pixel is read back, so there is nothing to copy.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() => Apply(true);
        public void Apply(bool updateMipmaps) { }

        // Takes the size from a PNG or JPEG header.
        public bool LoadImage(byte[] data)
        {
            if (!ImageSize(data, out int w, out int h)) return false;
            width = w; height = h;
            return true;
        }

        internal static bool ImageSize(byte[] d, out int w, out int h)
        {
            w = h = 0;
            if (d == null || d.Length < 24) return false;
            if (d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
            {
                w = (d[16] << 24) | (d[17] << 16) | (d[18] << 8) | d[19];
                h = (d[20] << 24) | (d[21] << 16) | (d[22] << 8) | d[23];
                return true;
            }
            if (d[0] == 0xFF && d[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < d.Length && d[i] == 0xFF)
                {
                    byte marker = d[i + 1];
                    int len = (d[i + 2] << 8) | d[i + 3];
                    if (marker >= 0xC0 && marker <= 0xC3)
                    {
                        h = (d[i + 5] << 8) | d[i + 6];
                        w = (d[i + 7] << 8) | d[i + 8];
                        return true;
                    }
                    i += 2 + len;
                }
            }
            return false;
        }
    }

    public class RenderTexture : Texture
    {
        static readonly List<RenderTexture> pool = new List<RenderTexture>();
        public static RenderTexture active;
        public bool autoGenerateMips = true;

        public RenderTexture(int width, int height, int depth) : this(width, height, depth, RenderTextureFormat.Default) { }
        /// <summary>
        /// Depth and format are ignored here; only width and height are kept, unlike Unity, where
        /// they define the texture's buffers.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
        {
            this.width = width; this.height = height;
        }

        /// <summary>
        /// No GPU resource is allocated, so Create always reports success in this stub, unlike
        /// Unity, which creates the texture on the GPU and can fail.
        /// </summary>
        public bool Create() => true;
        public void Release() { }

        public static RenderTexture GetTemporary(int width, int height)
        {
            lock (pool)
            {
                // A pooled texture is reused whenever its width and height match, since depth and
                // format are not kept, unlike Unity, which also matches those.
                RenderTexture rt = pool.FirstOrDefault(r => r.width == width && r.height == height);
                if (rt == null) return new RenderTexture(width, height, 0);
                pool.Remove(rt);
                return rt;
            }
        }
        public static void ReleaseTemporary(RenderTexture temp)
        {
            if (temp == null) return;
            temp.Release();
            lock (pool) if (!pool.Contains(temp)) pool.Add(temp);
        }
    }

    public static class Graphics
    {
        // Nothing is drawn.
        public static void Blit(Texture source, RenderTexture dest) => Blit(source, dest, null, -1);
        public static void Blit(Texture source, RenderTexture dest, Material mat) => Blit(source, dest, mat, -1);
        public static void Blit(Texture source, RenderTexture dest, Material mat, int pass) => dest?.Create();
    }

    public sealed class Sprite : Object
    {
        /// <summary>
        /// Only the texture's name is kept; the rect and pivot are ignored and no texture is
        /// attached, unlike Unity, whose sprite holds all three.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { name = texture?.name ?? "" };
        // A blank sprite (art is not shipped).
        Sprite() { }
    }

    public sealed class Font : Object { }

    public sealed class Skybox : Behaviour { public Material material; }

    public static class GL
    {
        public static bool invertCulling;
        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor) { }
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    public sealed class LightmapData { public Texture2D lightmapColor; }

    public static class LightmapSettings
    {
        public static LightmapData[] lightmaps = new LightmapData[0];
    }
}

namespace UnityEngine.U2D
{
    public class SpriteAtlas : Object
    {
        internal readonly List<Sprite> sprites = new List<Sprite>();
        public int spriteCount => sprites.Count;

        /// <summary>
        /// The atlas's own Sprite instances are copied into the array, unlike Unity, which fills it
        /// with clones.
        /// </summary>
        public int GetSprites(Sprite[] sprites)
        {
            int n = Math.Min(sprites.Length, this.sprites.Count);
            for (int i = 0; i < n; i++) sprites[i] = this.sprites[i];
            return n;
        }
    }
}

namespace UnityEngine.Profiling
{
    public static class Profiler
    {
        // Estimated from what the stand-in keeps: texels for textures, samples for audio.
        public static long GetRuntimeMemorySizeLong(Object o)
        {
            switch (o)
            {
                case Texture t: return (long)t.width * t.height * 4;
                case AudioClip c: return (long)c.samples * c.channels * sizeof(float);
                default: return 0;
            }
        }
    }
}

namespace UnityEngine.Playables
{
    public struct PlayableBinding
    {
        public string streamName;
        public Object sourceObject;
    }

    public class PlayableAsset : ScriptableObject
    {
        public double duration;
        public List<PlayableBinding> bindings = new List<PlayableBinding>();
        public IEnumerable<PlayableBinding> outputs => bindings;
    }

    // The director's time runs only when the app sets it (TimelineAnchor advances it by hand).
    public class PlayableDirector : Behaviour
    {
        public PlayableAsset playableAsset;
        public double time;
        public double initialTime;
        public double duration => playableAsset?.duration ?? 0;

        /// <summary>
        /// The binding is dropped in this stub, so nothing is recorded for the key, unlike Unity,
        /// which stores it on the director.
        /// </summary>
        public void SetGenericBinding(Object key, Object value) { }
        public void Play() => time = initialTime;
    }
}

namespace UnityEngine.PostProcessing
{
    public class PostProcessingProfile : ScriptableObject { }

    public class PostProcessingBehaviour : MonoBehaviour
    {
        public PostProcessingProfile profile;
    }
}

namespace UnityEngine.Assertions.Comparers
{
    // Equal when within a relative tolerance; the hash rounds to that tolerance so that
    // dictionary keys which compare equal nearly always land in the same bucket.
    public class FloatComparer : IEqualityComparer<float>
    {
        public const float kEpsilon = 0.00001f;
        readonly float error;
        readonly bool relative;

        public FloatComparer() : this(kEpsilon, true) { }
        public FloatComparer(float error, bool relative) { this.error = error; this.relative = relative; }

        public bool Equals(float a, float b)
        {
            if (a == b) return true;
            float diff = Math.Abs(a - b);
            return relative ? diff <= error * Math.Max(Math.Abs(a), Math.Abs(b)) : diff <= error;
        }
        public int GetHashCode(float obj) => Math.Round(obj, 4).GetHashCode();
    }
}
