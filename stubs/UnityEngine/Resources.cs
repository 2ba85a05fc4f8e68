// Stand-in for UnityEngine.Resources: reads the Resources folder beside the program (src/Resources/** is copied
// there). A TextAsset is Resources/<path>.json|.txt|.bytes..., a ScriptableObject Resources/<path>.json of its
// serialized fields; prefabs and art are not shipped and answer blank placeholders named after the path's last part.
using System;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            string full = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            return AssetFiles.Make(systemTypeInstance, Path.GetFileName(full), ext => Read(full, ext));
        }

        /// <summary>Every asset of the type in the folder and the folders below it, one per file name.</summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string folder = Path.Combine(Root, path.Replace('\\', '/').Trim('/'));
            if (!Directory.Exists(folder)) return new T[0];
            return Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
                .Where(f => typeof(T) == typeof(TextAsset) || typeof(ScriptableObject).IsAssignableFrom(typeof(T)) ? AssetFiles.IsText(f) : !AssetFiles.IsText(f))
                .Select(f => Path.Combine(Path.GetDirectoryName(f), Path.GetFileNameWithoutExtension(f)))
                .Distinct()
                .Select(f => AssetFiles.Make(typeof(T), Path.GetFileName(f), ext => Read(f, ext)) as T)
                .Where(a => a != null)
                .ToArray();
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            var op = new AsyncOperation();
            op.Finish();
            return op;
        }

        /// <summary>The file path.ext, or with ext null the first text file named path; null when there is none.</summary>
        static byte[] Read(string path, string ext)
        {
            if (ext != null) return File.Exists(path + ext) ? File.ReadAllBytes(path + ext) : null;
            string found = AssetFiles.TextExtensions.Select(e => path + e).FirstOrDefault(File.Exists);
            return found == null ? null : File.ReadAllBytes(found);
        }
    }
}
