/*
 * Builds the remote skin download locations from constants. The manifest file URL and the bundle
 * URL are each formed by joining the base skin URL and a file name with a slash.
 */
using UnityEngine;

/// <summary>
/// 皮肤常量
/// </summary>
class SkinConfig {

    //子主题存放地址
    public const string SKIN_RES_URL = "http://files.example/skin/android/skin";

    //预览资源相对路径
    public const string SKIN_RES_PATH = "Assets/_Art/Video/";
    //资源配置信息文件名
    public const string SKIN_RES_CONFIG_NAME = "ResourcesManifest.cfg";
    //资源包名
    public const string SKIN_RES_BUNDLE_NAME = "skin";

    public static string SkinConfigUrl() {

        return SKIN_RES_URL + "/" + SKIN_RES_CONFIG_NAME;
    }

    public static string SkinBundleUrl() { 

        return SKIN_RES_URL + "/" + SKIN_RES_BUNDLE_NAME;
    }
}
