// Stand-in for Unity's Resources and assets (UnityEngine): TextAsset from the copied Resources folder, blank art
// assets named after their path, prefab templates built by the start's registry.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();
        static readonly HashSet<string> told = new HashSet<string>();

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type type)
        {
            string key = type.FullName + ":" + path;
            if (cache.TryGetValue(key, out Object o) && !o.destroyed) return o;
            o = Make(path, type);
            if (o != null) cache[key] = o;
            return o;
        }

        static Object Make(string path, Type type)
        {
            string last = path.Substring(path.LastIndexOf('/') + 1);
            // Unlike Unity, whose Load returns null for a path with no asset, a GameObject request
            // for an unregistered path still gets a bare placeholder, logged once per path.
            if (type == typeof(GameObject) || type == typeof(Object) && (Engine.prefabs.ContainsKey(path) || TextFile(path) == null))
            {
                if (!Engine.prefabs.ContainsKey(path) && told.Add(path)) Debug.Log("Resources: no prefab registered for '" + path + "', using a bare placeholder");
                return Engine.BuildPrefab(path);
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                string f = TextFile(path);
                return f == null ? null : new TextAsset(File.ReadAllBytes(f)) { name = last };
            }
            if (typeof(Component).IsAssignableFrom(type)) return (Load(path, typeof(GameObject)) as GameObject)?.GetComponent(type);
            // Any other concrete asset type, such as Sprite or AudioClip, is created blank under
            // any path, where Unity returns null when no such asset exists.
            if (type.IsAbstract) return null;
            var a = (Object)Activator.CreateInstance(type, true);
            a.name = last;
            return a;
        }

        static string TextFile(string path)
        {
            foreach (string ext in new[] { ".xml", ".txt", ".bytes", ".json", ".csv" })
            {
                string f = Path.Combine(AppContext.BaseDirectory, "Resources", path + ext);
                if (File.Exists(f)) return f;
            }
            return null;
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object => LoadAsync(path, typeof(T));
        static ResourceRequest LoadAsync(string path, Type type)
        {
            var r = new ResourceRequest();
            Engine.NextFrame(() => { r.result = Load(path, type); r.prog = 1; r.done = true; });
            return r;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            if (assetToUnload is GameObject || assetToUnload is Component)
            {
                Debug.LogError("UnloadAsset takes one asset, not an object or a component");
                return;
            }
            foreach (var kv in new List<KeyValuePair<string, Object>>(cache))
                if (ReferenceEquals(kv.Value, assetToUnload)) cache.Remove(kv.Key);
        }

        /// <summary>
        /// Unloads nothing and hands back an operation already finished, where Unity frees
        /// unreferenced assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { prog = 1, done = true };
    }

    public class ResourceRequest : AsyncOperation
    {
        internal Object result;
        public Object asset => result;
    }

    public class TextAsset : Object
    {
        readonly byte[] data;
        public TextAsset() { data = new byte[0]; }
        internal TextAsset(byte[] data) { this.data = data; }
        public string text => new UTF8Encoding(false).GetString(data).TrimStart('\uFEFF');
        public byte[] bytes => data;
        public override string ToString() => text;
    }

    public class Texture : Object
    {
        public int width { get; protected set; } = 64;
        public int height { get; protected set; } = 64;
    }
    // a pixel buffer; nothing is rendered, so ReadPixels reads the main camera's background colour
    public class Texture2D : Texture
    {
        Color32[] pixels = new Color32[64 * 64];
        public Texture2D() { }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            this.width = width; this.height = height;
            pixels = new Color32[width * height];
        }
        public void ReadPixels(Rect source, int destX, int destY)
        {
            Camera cam = Camera.main;
            Color32 bg = cam != null ? cam.backgroundColor : new Color(0, 0, 0, 1);
            bg.a = 255;
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    if (destX + x < width && destY + y < height) pixels[(destY + y) * width + destX + x] = bg;
        }
        /// <summary>
        /// Empty here; Unity's Apply uploads the changed pixels to the GPU.
        /// </summary>
        public void Apply() { }
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = height - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < width; x++) { Color32 c = pixels[y * width + x]; raw.Write(new[] { c.r, c.g, c.b, c.a }, 0, 4); }
            }
            var z = new MemoryStream();
            using (var zs = new System.IO.Compression.ZLibStream(z, System.IO.Compression.CompressionLevel.Optimal, true)) raw.WriteTo(zs);
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            var ihdr = new byte[13];
            BE(ihdr, 0, width); BE(ihdr, 4, height); ihdr[8] = 8; ihdr[9] = 6;
            Chunk(png, "IHDR", ihdr); Chunk(png, "IDAT", z.ToArray()); Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }
        static void BE(byte[] b, int at, int v) { b[at] = (byte)(v >> 24); b[at + 1] = (byte)(v >> 16); b[at + 2] = (byte)(v >> 8); b[at + 3] = (byte)v; }
        static void Chunk(Stream s, string type, byte[] data)
        {
            var head = new byte[8];
            BE(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8); s.Write(data, 0, data.Length);
            uint crc = 0xFFFFFFFF;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            var c = new byte[4];
            BE(c, 0, (int)~crc);
            s.Write(c, 0, 4);
        }
    }
    public class Sprite : Object
    {
        // a blank sprite: a 64x64 texture at 100 pixels per unit
        public Bounds bounds => new Bounds(Vector3.zero, new Vector3(0.64f, 0.64f, 0));
    }
    public class AudioClip : Object
    {
        /// <summary>
        /// Fixed at one second, where Unity reports the clip's real length.
        /// </summary>
        public float length => 1f;
    }
    public class Material : Object { }
}
