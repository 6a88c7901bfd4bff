// Stand-in for Unity (not Unity's code): Resources and the asset types it loads. Files live under
// the output's Resources/ folder and are named without their extension; prefabs are registered by
// the host (UnityHost.Prefab). Nothing is decoded or drawn: images and sounds keep their bytes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4 }

    public enum TextureWrapMode { Repeat = 0, Clamp = 1 }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; }
        public string text { get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); } }
    }

    public class Texture : Object
    {
        public int width { get; protected set; }
        public int height { get; protected set; }
        public TextureWrapMode wrapMode { get; set; }
    }

    public class Texture2D : Texture
    {
        private byte[] data = new byte[0];

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        /// <summary>
        /// format and mipChain are ignored here, whereas Unity uses them to lay out the texture's
        /// pixel storage.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }

        /// <summary>Keeps the bytes; a PNG's size is read from its header.</summary>
        public bool LoadImage(byte[] data)
        {
            this.data = data;
            if (data.Length >= 24 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                width = data[16] << 24 | data[17] << 16 | data[18] << 8 | data[19];
                height = data[20] << 24 | data[21] << 16 | data[22] << 8 | data[23];
            }
            // Returns true for any bytes, whereas Unity returns false for data it can't decode. A
            // JPEG keeps the size the texture was made with (4 by 4 when loaded through
            // Resources), whereas Unity resizes the texture to the image.
            return true;
        }

        /// <summary>
        /// Both give back the loaded file's bytes unchanged, so EncodeToJPG of a loaded PNG gives
        /// PNG bytes and a texture never loaded gives an empty array, whereas Unity encodes the
        /// texture's pixels into the named format.
        /// </summary>
        public byte[] EncodeToPNG() { return data; }
        public byte[] EncodeToJPG() { return data; }
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }

    public class Font : Object { }

    public class AudioClip : Object { }

    public class Material : Object
    {
        private Dictionary<string, Texture> textures = new Dictionary<string, Texture>();

        public Color color = Color.white;

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            textures = new Dictionary<string, Texture>(source.textures);
        }

        public Material() { }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public void SetTexture(string name, Texture value) { textures[name] = value; }

        public Texture GetTexture(string name)
        {
            Texture t;
            return textures.TryGetValue(name, out t) ? t : null;
        }

        internal override Object CloneAsset() { return new Material(this); }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        private static readonly string[] textExtensions = { ".txt", ".xml", ".json", ".bytes", ".csv" };
        private static readonly string[] imageExtensions = { ".png", ".jpg", ".jpeg" };
        private static readonly string[] fontExtensions = { ".ttf", ".otf" };
        private static readonly string[] audioExtensions = { ".wav", ".ogg", ".mp3" };

        public static string Folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }

        public static Object Load(string path) { return Load(path, typeof(Object)); }

        public static Object Load(string path, Type systemTypeInstance)
        {
            GameObject prefab;
            if (UnityHost.prefabs.TryGetValue(path, out prefab))
                return typeof(Component).IsAssignableFrom(systemTypeInstance) ? prefab.GetComponent(systemTypeInstance) : prefab;

            string key = path + "|" + systemTypeInstance.Name;
            Object asset;
            if (loaded.TryGetValue(key, out asset)) return asset;
            string file = Find(path);
            if (file == null) return null;
            asset = Create(file, systemTypeInstance);
            if (asset == null || !systemTypeInstance.IsInstanceOfType(asset)) return null;
            asset.name = Path.GetFileNameWithoutExtension(file);
            return loaded[key] = asset;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (string key in loaded.Where(pair => ReferenceEquals(pair.Value, assetToUnload)).Select(pair => pair.Key).ToList())
                loaded.Remove(key);
        }

        internal static void Unload() { loaded.Clear(); }

        private static string Find(string path)
        {
            string directory = Path.Combine(Folder, Path.GetDirectoryName(path) ?? string.Empty);
            string name = Path.GetFileName(path);
            if (!Directory.Exists(directory)) return null;
            return Directory.GetFiles(directory).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == name);
        }

        private static Object Create(string file, Type type)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            byte[] bytes = File.ReadAllBytes(file);
            if (textExtensions.Contains(extension)) return new TextAsset { bytes = bytes };
            if (imageExtensions.Contains(extension))
            {
                Texture2D texture = new Texture2D(4, 4);
                texture.LoadImage(bytes);
                texture.name = Path.GetFileNameWithoutExtension(file);
                return type == typeof(Sprite) ? new Sprite { texture = texture } : (Object)texture;
            }
            if (fontExtensions.Contains(extension)) return new Font();
            if (audioExtensions.Contains(extension)) return new AudioClip();
            return null;
        }
    }
}
