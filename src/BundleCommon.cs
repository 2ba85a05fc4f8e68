/*
 * Holds shared string constants for asset bundles: the file extension, the root folder name, the
 * names of the online, local and skin subfolders, and the name of the resources manifest file.
 */
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class BundleCommon
{
    public const string EXTISION_NAME = ".unity3d";

    //AB包文件根目录		
    public const string ROOT_FOLDER_NAME = "AssetBundles";

    //在线资源的保存目录
    public const string ONLINE_BUNDLE_FOLDER_NAME = "online";

    //本地资源的保存目录
    public const string LOCAL_BUNDLE_FOLDER_NAME = "local";

    /// <summary>
    /// Folder name for skin bundles, kept beside the online and local folders.
    /// </summary>
    public const string SKIN_BUNDLE_FOLDER_NAME = "skin";

    //AB资源包的Manifest文件名
    public const string RESOURCES_MANIFEST_FILE_NAME = "ResourcesManifest.cfg";
}
