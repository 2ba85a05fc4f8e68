// Stand-in for Unity's asset bundles (AssetBundle, AssetBundleManifest, Caching). A bundle is a folder of asset
// files named by asset (AssetBundle.LoadFromFile opens the folder at the path); held in memory or saved as one
// file, it is a zip archive of that folder. Assets are read from it as Resources reads them (see AssetFiles.Make).
// The manifest is the asset "AssetBundleManifest", a file AssetBundleManifest.json in the bundle folder:
//   { "bundles": { "ui/main.unity3d": ["common.unity3d"], "common.unity3d": [] }, "variants": ["ui.hd"] }
// "bundles" maps every bundle name to the bundles it depends on directly; "variants" (optional) lists the
// bundles that have a variant. Downloaded bundles that Unity would cache live under
// <persistentDataPath>/UnityCache/<hash of the url>/<version>/bundle (Caching.Store writes them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public sealed class AssetBundle : Object
    {
        readonly string folder;
        readonly Dictionary<string, byte[]> entries;
        readonly List<Object> loaded = new List<Object>();

        AssetBundle(string folder, Dictionary<string, byte[]> entries) { this.folder = folder; this.entries = entries; }

        public static AssetBundle LoadFromFile(string path)
        {
            if (Directory.Exists(path)) return new AssetBundle(path, null) { name = Path.GetFileName(path.TrimEnd('/', '\\')) };
            if (File.Exists(path)) return LoadFromMemory(File.ReadAllBytes(path));
            Debug.LogError("Unable to open archive file: " + path);
            return null;
        }

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            try { return new AssetBundle(null, AssetFiles.Unzip(binary)); }
            catch (InvalidDataException) { Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'."); return null; }
        }

        /// <summary>The bundle's files, by path inside the bundle with '/' separators.</summary>
        IEnumerable<string> Files() => folder == null ? entries.Keys :
            Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories).Select(f => Path.GetRelativePath(folder, f).Replace('\\', '/'));

        byte[] Read(string file) => folder == null ? entries[file] : File.ReadAllBytes(Path.Combine(folder, file));

        /// <summary>The file of the asset named name (its path, or its file name without extension) with the
        /// extension, or with ext null its first text file; null when there is none.</summary>
        byte[] Find(string name, string ext)
        {
            string match = Files()
                .Where(f => string.Equals(f, name, StringComparison.OrdinalIgnoreCase) ||
                            string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase))
                .Where(f => ext == null ? AssetFiles.IsText(f) : string.Equals(Path.GetExtension(f), ext, StringComparison.OrdinalIgnoreCase))
                .OrderBy(f => Array.IndexOf(AssetFiles.TextExtensions, Path.GetExtension(f).ToLowerInvariant()))
                .FirstOrDefault();
            return match == null ? null : Read(match);
        }

        public T LoadAsset<T>(string name) where T : Object => (T)LoadAsset(name, typeof(T));

        public Object LoadAsset(string name, Type type)
        {
            Object asset = AssetFiles.Make(type, name, ext => Find(name, ext));
            if (asset != null) loaded.Add(asset);
            return asset;
        }

        public string[] GetAllAssetNames() => Files().Select(f => f.ToLowerInvariant()).ToArray();

        /// <summary>Frees the bundle; with true, the assets loaded from it are destroyed too.</summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects) foreach (Object asset in loaded) DestroyImmediate(asset);
            loaded.Clear();
        }
    }

    public sealed class AssetBundleManifest : Object
    {
        readonly Dictionary<string, string[]> dependencies = new Dictionary<string, string[]>();
        string[] variants = new string[0];

        internal static AssetBundleManifest Parse(string json)
        {
            JObject root = JObject.Parse(json);
            var manifest = new AssetBundleManifest();
            if (root["bundles"] is JObject bundles)
                foreach (var pair in bundles) manifest.dependencies[pair.Key] = pair.Value.ToObject<string[]>() ?? new string[0];
            if (root["variants"] is JArray list) manifest.variants = list.ToObject<string[]>();
            return manifest;
        }

        /// <summary>Every bundle the named one needs, directly or through others.</summary>
        public string[] GetAllDependencies(string assetBundleName)
        {
            var found = new List<string>();
            var pending = new Queue<string>(new[] { assetBundleName });
            while (pending.Count > 0)
                if (dependencies.TryGetValue(pending.Dequeue(), out string[] direct))
                    foreach (string d in direct)
                        if (d != assetBundleName && !found.Contains(d)) { found.Add(d); pending.Enqueue(d); }
            return found.ToArray();
        }

        public string[] GetAllAssetBundlesWithVariant() => (string[])variants.Clone();
    }

    /// <summary>Unity's cache of downloaded asset bundles, keyed by url and version, kept in the data folder.</summary>
    public static class Caching
    {
        static string PathOf(string url, uint version) =>
            Path.Combine(Application.persistentDataPath, "UnityCache",
                Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(url))).Substring(0, 32), version.ToString(), "bundle");

        public static bool IsVersionCached(string url, int version) => File.Exists(PathOf(url, (uint)version));

        /// <summary>The cached bundle file for the url and version, or null (for the web stand-in's cached downloads).</summary>
        internal static string Cached(string url, uint version)
        {
            string path = PathOf(url, version);
            return File.Exists(path) ? path : null;
        }

        /// <summary>Keeps a downloaded bundle (a zip of its folder) for the url and version; returns its file.</summary>
        internal static string Store(string url, uint version, byte[] data)
        {
            string path = PathOf(url, version);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, data);
            return path;
        }
    }
}
