// Stand-in for Unity's asset types (TextAsset, ScriptableObject, Sprite, Texture2D, Material, AudioClip,
// AnimationClip) and for how Resources and asset bundles turn asset files into them. Art is not shipped:
// sprites, textures, clips and prefabs answer blank placeholders with the asked name; nothing is drawn or played.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        readonly byte[] data;
        internal TextAsset(byte[] bytes, string name) { data = bytes; this.name = name; }

        public byte[] bytes => data;
        public string text
        {
            get
            {
                int bom = data.Length >= 3 && data[0] == 0xEF && data[1] == 0xBB && data[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(data, bom, data.Length - bom);
            }
        }
    }

    public class ScriptableObject : Object
    {
        public static ScriptableObject CreateInstance(Type type) => (ScriptableObject)Activator.CreateInstance(type, true);
    }

    public enum TextureFormat { RGB24 = 3 }

    public class Texture : Object
    {
        internal int w, h;
        public int width => w;
        public int height => h;
    }

    /// <summary>A texture that holds its pixels; images are read for their size only (nothing is drawn), and
    /// EncodeToPNG writes the pixels it holds as a real PNG.</summary>
    public sealed class Texture2D : Texture
    {
        Color[] pixels;

        public Texture2D(int width, int height) { Resize(width, height); }
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { Resize(width, height); }

        void Resize(int width, int height)
        {
            w = Math.Max(0, width);
            h = Math.Max(0, height);
            pixels = new Color[w * h];
        }

        public Color GetPixel(int x, int y) =>
            w == 0 || h == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < w && y < h) pixels[y * w + x] = color;
        }

        /// <summary>Copies the screen into the texture; nothing is drawn, so the screen is black.</summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, Color.black);
        }

        /// <summary>Takes the size of a PNG or JPEG image (its pixels stay blank); false when the data is neither.</summary>
        public bool LoadImage(byte[] data)
        {
            int[] size = ImageSize(data);
            if (size == null) return false;
            Resize(size[0], size[1]);
            return true;
        }

        static int[] ImageSize(byte[] d)
        {
            if (d == null) return null;
            if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G')
                return new[] { BigEndian(d, 16), BigEndian(d, 20) };
            if (d.Length < 4 || d[0] != 0xFF || d[1] != 0xD8) return null;
            for (int i = 2; i + 9 < d.Length;)
            {
                if (d[i] != 0xFF) return null;
                byte marker = d[i + 1];
                if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    return new[] { d[i + 7] << 8 | d[i + 8], d[i + 5] << 8 | d[i + 6] };
                i += 2 + (d[i + 2] << 8 | d[i + 3]);
            }
            return null;
        }

        static int BigEndian(byte[] d, int at) => d[at] << 24 | d[at + 1] << 16 | d[at + 2] << 8 | d[at + 3];

        /// <summary>The pixels as an 8-bit RGBA PNG, top row first as PNG wants (Unity's rows start at the bottom).</summary>
        public byte[] EncodeToPNG()
        {
            var raw = new MemoryStream();
            for (int y = h - 1; y >= 0; y--)
            {
                raw.WriteByte(0);
                for (int x = 0; x < w; x++)
                {
                    Color32 c = pixels[y * w + x];
                    raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
                }
            }
            var packed = new MemoryStream();
            using (var z = new ZLibStream(packed, CompressionLevel.Optimal, true)) raw.WriteTo(z);
            var png = new MemoryStream();
            png.Write(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10 });
            byte[] header = new byte[13];
            PutBigEndian(header, 0, w);
            PutBigEndian(header, 4, h);
            header[8] = 8; header[9] = 6;
            Chunk(png, "IHDR", header);
            Chunk(png, "IDAT", packed.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void PutBigEndian(byte[] d, int at, int v) { d[at] = (byte)(v >> 24); d[at + 1] = (byte)(v >> 16); d[at + 2] = (byte)(v >> 8); d[at + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            PutBigEndian(head, 0, data.Length);
            Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in head.Skip(4).Concat(data))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            byte[] tail = new byte[4];
            PutBigEndian(tail, 0, (int)~crc);
            s.Write(head); s.Write(data); s.Write(tail);
        }
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) =>
            new Sprite { texture = texture, rect = rect, name = texture?.name ?? "" };
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> values = new Dictionary<string, object>();
        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            foreach (var pair in source.values) values[pair.Key] = pair.Value;
        }
        internal Material() { }
        public Color color { get; set; } = Color.white;
        public void SetFloat(string propertyName, float value) { values[propertyName] = value; }
        public void SetVector(string propertyName, Vector4 value) { values[propertyName] = value; }
    }

    /// <summary>Blank clips (art is not shipped) are empty.</summary>
    public sealed class AudioClip : Object { }

    public sealed class AnimationClip : Object
    {
        public float length => 0;
    }

    /// <summary>How Resources and asset bundles read assets (not a Unity type). An asset is found by name among a
    /// folder's files (or a bundle's entries): a TextAsset is a text file (.json, .txt, .bytes...), a ScriptableObject
    /// or AssetBundleManifest a .json file of its serialized fields; prefabs and art are blank placeholders.</summary>
    internal static class AssetFiles
    {
        internal static readonly string[] TextExtensions = { ".json", ".txt", ".bytes", ".xml", ".csv", ".html", ".htm", ".yaml", ".fnt" };

        internal static bool IsText(string file) => TextExtensions.Contains(Path.GetExtension(file).ToLowerInvariant());

        /// <summary>The asset of the given type (null: any) named name; file(ext) reads the file of that name with
        /// that extension, or with ext null the first text file of that name; null when there is none.</summary>
        internal static Object Make(Type type, string name, Func<string, byte[]> file)
        {
            if (type == null || type == typeof(Object))
            {
                byte[] any = file(null);
                return any != null ? new TextAsset(any, name) : (Object)ChildComponents(Prefab(name, PrefabComponents(file)), file);
            }
            if (type == typeof(TextAsset))
            {
                byte[] data = file(null);
                return data == null ? null : new TextAsset(data, name);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(AssetBundleManifest))
            {
                byte[] json = file(".json");
                if (json == null || type.IsAbstract) return null;
                string text = new TextAsset(json, name).text;
                Object asset = type == typeof(AssetBundleManifest) ? AssetBundleManifest.Parse(text) : ScriptableObject.CreateInstance(type);
                if (asset is ScriptableObject) JsonUtility.FromJsonOverwrite(text, asset);
                asset.name = name;
                return asset;
            }
            if (type == typeof(GameObject)) return ChildComponents(Prefab(name, PrefabComponents(file)), file);
            if (typeof(Component).IsAssignableFrom(type))
                return type.IsAbstract || type.IsInterface ? null
                    : ChildComponents(Prefab(name, PrefabComponents(file).Where(t => t != type).Prepend(type).ToArray()), file).GetComponent(type);
            return Blank(type, name);
        }

        /// <summary>The components a prefab's root carries: a prefab file (name.prefab) lists the type names, one a line;
        /// without one the prefab is a blank GameObject.</summary>
        static Type[] PrefabComponents(Func<string, byte[]> file)
        {
            return PrefabLines(file).Where(l => l.Length == 1).Select(l => ComponentType(l[0])).Where(t => t != null).ToArray();
        }

        /// <summary>A "Child/Path TypeName" line of a prefab file gives that child of the root (a placeholder of one of
        /// the root's fields, made where it is missing) the component; "Child/Path Other/Path" puts the child under the other one; "Child/Path
        /// member Other/Path" points the member (a property of one of the child's components) at the object at the
        /// other path, made where it is missing.</summary>
        static GameObject ChildComponents(GameObject prefab, Func<string, byte[]> file)
        {
            foreach (string[] line in PrefabLines(file).Where(l => l.Length > 1))
            {
                Type type = ComponentType(line[1]);
                Transform child = line.Length == 2 && type != null ? Made(prefab.transform, line[0]) : prefab.transform.Find(line[0]);
                if (child == null) continue;
                if (line.Length == 3)
                {
                    Transform target = Made(prefab.transform, line[2]);
                    System.Reflection.PropertyInfo member = child.GetComponents<Component>().Select(c => c.GetType().GetProperty(line[1]))
                        .FirstOrDefault(p => p != null && p.CanWrite && p.PropertyType.IsInstanceOfType(target));
                    member?.SetValue(child.GetComponents<Component>().First(c => member.DeclaringType.IsInstanceOfType(c)), target);
                }
                else if (type != null) child.gameObject.AddComponent(type);
                else if (prefab.transform.Find(line[1]) != null) child.SetParent(prefab.transform.Find(line[1]), false);
            }
            return prefab;
        }

        /// <summary>The object at the path under root, its missing parts made.</summary>
        static Transform Made(Transform root, string path)
        {
            foreach (string name in path.Split('/'))
            {
                Transform next = root.Find(name);
                if (next == null)
                {
                    next = new GameObject(name, false).transform;
                    next.SetParentRaw(root);
                }
                root = next;
            }
            return root;
        }

        static IEnumerable<string[]> PrefabLines(Func<string, byte[]> file)
        {
            byte[] data = file(".prefab");
            if (data == null) return new string[0][];
            return Encoding.UTF8.GetString(data).Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0)
                .Select(l => l.Split(' ', StringSplitOptions.RemoveEmptyEntries));
        }

        static Type ComponentType(string name)
        {
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null);
            return type != null && typeof(Component).IsAssignableFrom(type) ? type : null;
        }

        /// <summary>A prefab placeholder: an asset GameObject in no scene (not found by Find, no Awake) until it is instantiated.</summary>
        internal static GameObject Prefab(string name, params Type[] components)
        {
            var go = new GameObject(name, false);
            go.SetActiveSilently(false);
            foreach (Type component in components) go.AddComponent(component);
            go.SetActiveSilently(true);
            return go;
        }

        /// <summary>A blank asset of the type, with the name; null for types that cannot be made.</summary>
        internal static Object Blank(Type type, string name)
        {
            Object asset;
            if (type == typeof(Sprite))
            {
                Texture2D texture = new Texture2D(4, 4) { name = name };
                asset = Sprite.Create(texture, new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
            }
            else if (type.IsAssignableFrom(typeof(Texture2D)) && type != typeof(Object)) asset = new Texture2D(4, 4);
            else if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract) asset = ScriptableObject.CreateInstance(type);
            else if (type.IsAbstract || typeof(Component).IsAssignableFrom(type) || type.GetConstructor(
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
                null, Type.EmptyTypes, null) == null) return null;
            else asset = (Object)Activator.CreateInstance(type, true);
            asset.name = name;
            return asset;
        }

        /// <summary>The entries of a zip archive (a bundle held in memory), by path inside the archive.</summary>
        internal static Dictionary<string, byte[]> Unzip(byte[] archive)
        {
            var entries = new Dictionary<string, byte[]>(StringComparer.OrdinalIgnoreCase);
            using (var zip = new ZipArchive(new MemoryStream(archive), ZipArchiveMode.Read))
                foreach (ZipArchiveEntry e in zip.Entries)
                {
                    if (e.FullName.EndsWith("/")) continue;
                    var data = new MemoryStream();
                    using (Stream s = e.Open()) s.CopyTo(data);
                    entries[e.FullName] = data.ToArray();
                }
            return entries;
        }
    }
}
