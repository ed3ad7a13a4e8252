// Stand-in for the Unity engine: Resources, assets (TextAsset, Texture2D, AudioClip ...) and WWW on file:// URLs.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly string[] TextExtensions = { ".xml", ".txt", ".json", ".bytes", ".csv" };

        /// <summary>Reads "name.*" under Engine.ResourcesFolder, or returns a prefab the host registered.</summary>
        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (Engine.prefabs.TryGetValue(path, out prefab) && prefab != null)
                return systemTypeInstance.IsInstanceOfType(prefab) ? prefab : prefab.GetComponent(systemTypeInstance);
            var full = Path.Combine(Engine.ResourcesFolder, path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (var file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(f => f, StringComparer.Ordinal))
            {
                var ext = Path.GetExtension(file).ToLowerInvariant();
                Object asset = null;
                if (TextExtensions.Contains(ext)) asset = new TextAsset(File.ReadAllBytes(file));
                else if (ext == ".png" || ext == ".jpg") { var t = new Texture2D(2, 2); t.LoadImage(File.ReadAllBytes(file)); asset = t; }
                if (asset != null && systemTypeInstance.IsInstanceOfType(asset))
                {
                    asset.name = Path.GetFileName(path);
                    return asset;
                }
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        /// <summary>
        /// Nothing is unloaded in this stub, unlike Unity, where the returned operation frees
        /// assets no longer referenced.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class TextAsset : Object
    {
        private readonly byte[] bytes;
        public TextAsset(byte[] bytes) { this.bytes = bytes; }
        public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8, true).ReadToEnd();
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }

        /// <summary>Takes the size from a PNG header; other data leaves the texture as it is.</summary>
        public bool LoadImage(byte[] data)
        {
            // JPEG data returns false here, unlike Unity, whose LoadImage decodes JPEG as well as
            // PNG and replaces the texture's pixels.
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }
    }

    public class Cubemap : Texture { }

    public class Material : Object { }

    /// <summary>A plain asset with a name, so tests can make clips.</summary>
    public class AudioClip : Object
    {
        public AudioClip() { }
        public AudioClip(string name) { this.name = name; }
    }

    /// <summary>Loads file:// URLs at once; other URLs get no bytes, as if there were no network.</summary>
    public class WWW
    {
        public WWW(string url)
        {
            var path = url.StartsWith("file://") ? Uri.UnescapeDataString(url.Substring(7)) : null;
            if (File.Exists(path)) bytes = File.ReadAllBytes(path);
        }

        private readonly byte[] bytes;

        public bool isDone => true;

        public Texture2D texture
        {
            get
            {
                var t = new Texture2D(2, 2);
                t.LoadImage(bytes);
                return t;
            }
        }
    }
}
