/*
 * Extends the bundle manifest with skin and theme settings. One deserialized object therefore
 * carries both the bundle list and the theme's asset, product, sale-window and preview fields.
 * Each added property is bound to a fixed JSON key.
 */
using Newtonsoft.Json;

public class SkinResourcesManifestData : JsResourceManifestData
{
    public SkinResourcesManifestData()
        : base()
    {

    }

    [JsonProperty("AssetName")]
    public string AssetName { get; set; }

    [JsonProperty("SkinType")]
    public uint SkinType { get; set; }

    //iap 配置
    [JsonProperty("Productid")]
    public string Productid { set; get; }

    //独立促销开始结束
    [JsonProperty("BegainTime")]
    public string BegainTime { set; get; }

    //独立促销开始结束
    [JsonProperty("EndTime")]
    public string EndTime { set; get; }

    //Theme预览界面配置
    [JsonProperty("ThemeName")]
    public string ThemeName { get; set; }

    //Theme预览时，游戏内显示的西安预览界面名称
    [JsonProperty("AddtiveSceneName")]
    public string AddtiveSceneName { get; set;} 

    [JsonProperty("ThemeQuality")]
    public uint ThemeQuality { set; get; }

    [JsonProperty("ThemeVideo")]
    public string ThemeVideo { set; get; }
}
