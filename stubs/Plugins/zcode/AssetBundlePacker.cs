// Stand-in for zcode AssetBundlePacker (zcode.AssetBundlePacker, Asset Store): the manager that starts the packed
// resources and the loaders that read assets from its bundles. The packed resources are a folder of bundles (each a
// folder, opened with AssetBundle.LoadFromFile as the engine stand-in does) beside a file ResourcesManifest.json,
// e.g. { "Version": 3 }: the downloaded copy in <persistentDataPath>/AssetBundle when there is one, else the one
// shipped in <streamingAssetsPath>/AssetBundle. An asset is asked for by its project path
// ("Assets/Resources/data/wordlib0.asset") and found by its name (wordlib0) in the first bundle that holds it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

namespace zcode.AssetBundlePacker
{
    public static class Common
    {
        /// <summary>Where the packed resources that came with the app were kept on the device.</summary>
        public static string INITIAL_PATH => Path.Combine(Application.persistentDataPath, "Initial");
        internal static string PATH => Path.Combine(Application.persistentDataPath, "AssetBundle");
        internal static string STREAMING_PATH => Path.Combine(Application.streamingAssetsPath, "AssetBundle");
        internal const string MANIFEST = "ResourcesManifest.json";
    }

    public class AssetBundleManager : MonoBehaviour
    {
        public event Action<bool> LanchFinished;
        public event Action<string> ErrorCodeAction;

        internal string root;
        internal readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
        public bool IsReady { get; private set; }
        public int Version { get; private set; }

        /// <summary>Finds the packed resources on the next frame; LanchFinished tells whether it worked, after
        /// ErrorCodeAction when it did not.</summary>
        public void Launch() { StartCoroutine(Launching()); }

        IEnumerator Launching()
        {
            yield return null;
            foreach (string folder in new[] { Common.PATH, Common.STREAMING_PATH })
            {
                string manifest = Path.Combine(folder, Common.MANIFEST);
                if (!File.Exists(manifest)) continue;
                try { Version = (int?)JObject.Parse(File.ReadAllText(manifest))["Version"] ?? 0; }
                catch (Exception e) when (e is Newtonsoft.Json.JsonException || e is IOException || e is InvalidCastException) { continue; }
                root = folder;
                IsReady = true;
                LanchFinished?.Invoke(true);
                yield break;
            }
            ErrorCodeAction?.Invoke("NotFoundResourcesManifest");
            LanchFinished?.Invoke(false);
        }

        internal Object Load(string assetPath, Type type)
        {
            if (!IsReady) return null;
            string name = Path.GetFileNameWithoutExtension(assetPath);
            foreach (string folder in Directory.GetDirectories(root))
            {
                if (!bundles.TryGetValue(folder, out AssetBundle bundle)) bundles[folder] = bundle = AssetBundle.LoadFromFile(folder);
                Object asset = bundle != null ? bundle.LoadAsset(name, type) : null;
                if (asset != null) return asset;
            }
            return null;
        }
    }

    /// <summary>Loads assets from the bundles of the started AssetBundleManager.</summary>
    public class AssetBundleLoadPattern
    {
        internal Object Load(string assetPath, Type type)
        {
            AssetBundleManager manager = Object.FindObjectOfType<AssetBundleManager>();
            return manager != null ? manager.Load(assetPath, type) : null;
        }
    }

    public static class ResourcesManager
    {
        public static AssetBundleLoadPattern LoadPattern { get; set; } = new AssetBundleLoadPattern();

        /// <summary>The asset at the project path, from the bundles; null when the resources are not started or lack it.</summary>
        public static T Load<T>(string assetPath) where T : Object => LoadPattern.Load(assetPath, typeof(T)) as T;
    }

    public static class SceneResourcesManager
    {
        public static AssetBundleLoadPattern LoadPattern { get; set; } = new AssetBundleLoadPattern();
    }
}
