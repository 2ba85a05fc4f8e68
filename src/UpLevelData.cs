using Newtonsoft.Json;

/// <summary>
/// Settings loaded at start (IronSourceData.FileInit): the coins a friend's gift is worth and the
/// switches ("true") of the hint, payment and level reports. The server's config replaces the
/// defaults.
/// </summary>
public class UpLevelData
{
    public UpLevelData()
    {
        FaceBookSendCoin = "50";
        HinkClick = "false";
        PlayerPay = "false";
        PassLevel = "false";
    }

    [JsonProperty("FaceBookSendCoin")]
    public string FaceBookSendCoin { get; set; }

    [JsonProperty("HinkClick")]
    public string HinkClick { get; set; }

    [JsonProperty("PlayerPay")]
    public string PlayerPay { get; set; }

    [JsonProperty("PassLevel")]
    public string PassLevel { get; set; }
}
