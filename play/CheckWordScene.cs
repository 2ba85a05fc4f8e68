// The CheckWord scene (started with --scene CheckWord): the word-check tool CheckWord, with the count it shows, and the
// packed resources that it reads its library from, as the app's project holds them: the zcode manager, launched, over
// the packed folder in the data folder (a data folder of its own), which holds the shipped classic libraries under the
// names the tool asks for: wordlib0 (Resources data/wordlib_en) and wordlib1 (the hard one, data/wordlib_en_hard).
using System.IO;
using UnityEngine;
using zcode.AssetBundlePacker;

public static partial class SceneTable
{
    static void CheckWordScene()
    {
        string packed = Path.Combine(Application.persistentDataPath, "AssetBundle");
        Directory.CreateDirectory(Path.Combine(packed, "data"));
        File.WriteAllText(Path.Combine(packed, "ResourcesManifest.json"), "{ \"Version\": 1 }");
        File.WriteAllText(Path.Combine(packed, "data", "wordlib0.json"), Resources.Load<TextAsset>("data/wordlib_en").text);
        File.WriteAllText(Path.Combine(packed, "data", "wordlib1.json"), Resources.Load<TextAsset>("data/wordlib_en_hard").text);
        GameObject bundles = Root("AssetBundleManager", typeof(AssetBundleManager));
        Build(Camera(), Root("CheckWord", typeof(CheckWord)), bundles);
        bundles.GetComponent<AssetBundleManager>().Launch();
    }
}
