/*
 * The player's business state: the player tag that picks the user config (and raises
 * PlayerTagChangedEvent and PlayTagChange when it changes), the config itself, the business urls per
 * tag, the hint multiplier, what the player has paid, the economic values the server sends and the
 * state of the business requests. What must survive a restart is saved in CPlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Newtonsoft.Json;

public class BusinessData : IData
{
    private const string PlayerTagKey = "business_player_tag";
    private const string FirstTagKey = "business_first_tag";
    private const string HintDoubleKey = "business_hint_double";
    private const string BusinessUrlKey = "business_url_list";
    private const string VersionIdKey = "business_version_id";
    private const string LastPayTimeKey = "business_last_pay_time";
    private const string PayDistanceKey = "business_pay_distance";
    private const string LastPayProductKey = "business_last_pay_product";

    public static event Action<string> PlayerTagChangedEvent;

    private readonly TagDecider tagDecider = new TagDecider();
    private string playerTag;
    private Dictionary<string, string> listBusinessUrl;

    public UserConfigData ConfigData { get; set; }
    public RequestState RequestUrlState { get; set; }
    public RequestState RequestTextState { get; set; }
    public RequestState RequestEconomicState { get; set; }

    public string EconomicGroupAB { get; set; }
    public float EcnomicRewardVideoRatio { get; set; }
    public int EcnomicProductHintIndex { get; set; }
    public int EconomicButterflyMoveCoin { get; set; }
    public int EconomicHalloweenMoveCoin { get; set; }
    public bool EconomicIsAready { get; set; }
    public string CountryCode { get; set; }

    public void Initilize()
    {
        ConfigData = new UserConfigData();
        ConfigData.Initilize();
        tagDecider.Init();
        playerTag = CPlayerPrefs.GetString(PlayerTagKey, Tags.campaign.ToString());
        listBusinessUrl = JsonConvert.DeserializeObject<Dictionary<string, string>>(CPlayerPrefs.GetString(BusinessUrlKey, "{}"))
            ?? new Dictionary<string, string>();
    }

    /// <summary>
    /// The player's tag, "campaign" until the player is tagged otherwise.
    /// </summary>
    public string PlayerTag
    {
        get { return playerTag; }
        set
        {
            if (value == playerTag)
            {
                return;
            }
            playerTag = value;
            CPlayerPrefs.SetString(PlayerTagKey, value);
            if (PlayerTagChangedEvent != null)
            {
                PlayerTagChangedEvent(value);
            }
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.PlayTagChange);
        }
    }

    /// <summary>
    /// The tag the player got on the first launch.
    /// </summary>
    public string FirstTag
    {
        get { return CPlayerPrefs.GetString(FirstTagKey, string.Empty); }
        set { CPlayerPrefs.SetString(FirstTagKey, value); }
    }

    /// <summary>
    /// Tags the player again through the tag decider, from the tag that the console set
    /// (ConsoleDialog.targetTag) when there is one.
    /// </summary>
    public void TaggingPlayer()
    {
        tagDecider.SetPlayerTag(string.IsNullOrEmpty(ConsoleDialog.targetTag) ? PlayerTag : ConsoleDialog.targetTag);
        tagDecider.TaggingPlayer();
        PlayerTag = tagDecider.GetPlayerTag();
    }

    /// <summary>
    /// Tags the player again after the purchases changed (a sync brought other ones).
    /// </summary>
    public void ReTaggingPlayerOwingtoPay()
    {
        TaggingPlayer();
    }

    /// <summary>
    /// The hint multiplier applied to the hint costs; 1 until one is stored.
    /// </summary>
    public int HintDouble
    {
        get { return CPlayerPrefs.GetInt(HintDoubleKey, 1); }
        set { CPlayerPrefs.SetInt(HintDoubleKey, value); }
    }

    public bool IsHasHintDoubleKey
    {
        get { return CPlayerPrefs.HasKey(HintDoubleKey); }
    }

    public int HintRatio
    {
        get { return HintDouble; }
    }

    public Dictionary<string, string> ListBusinessUrl
    {
        get { return listBusinessUrl; }
    }

    /// <summary>
    /// The business config url of the tag, or an empty string when none is known.
    /// </summary>
    public string GetBussinessUrl(string tag)
    {
        string url;
        return tag != null && listBusinessUrl.TryGetValue(tag, out url) ? url : string.Empty;
    }

    public void SetBussinessUrl(string tag, string url)
    {
        listBusinessUrl[tag] = url;
        CPlayerPrefs.SetString(BusinessUrlKey, JsonConvert.SerializeObject(listBusinessUrl));
    }

    /// <summary>
    /// The build whose business cache is in use; a newer build clears it.
    /// </summary>
    public int VersionId
    {
        get { return CPlayerPrefs.GetInt(VersionIdKey, 0); }
        set { CPlayerPrefs.SetInt(VersionIdKey, value); }
    }

    /// <summary>
    /// The dollar price of a product from the server product list; 0 when it is not listed.
    /// </summary>
    public float GetPrice(string productId)
    {
        IapServerPruduct product = AppFacade.Instance.GetDataManager().ShopData.GetIapProduct(productId);
        float price;
        return product != null && float.TryParse(product.productDollarPrice, NumberStyles.Float, CultureInfo.InvariantCulture, out price) ? price : 0f;
    }

    public string GetStringPrice(string productId)
    {
        return GetPrice(productId).ToString(CultureInfo.InvariantCulture);
    }

    /// <summary>
    /// What the player has paid in all: each purchased product's price times its count.
    /// </summary>
    public float PlayerCostAllMoneyNums
    {
        get { return AppFacade.Instance.GetDataManager().ShopData.PurchasedItems.Sum(p => GetPrice(p.Key) * p.Value); }
    }

    /// <summary>
    /// 1 for a player who has paid, 0 for a free one.
    /// </summary>
    public int GetPaySwitch()
    {
        return PlayerCostAllMoneyNums > 0f ? 1 : 0;
    }

    /// <summary>
    /// Days between the player's last two payments.
    /// </summary>
    public int PlayerDistanceInTwoPay
    {
        get { return CPlayerPrefs.GetInt(PayDistanceKey, 0); }
    }

    /// <summary>
    /// A payment now: the days since the previous one become PlayerDistanceInTwoPay.
    /// </summary>
    public void SubPlayerPayDistance()
    {
        long lastTicks;
        if (long.TryParse(CPlayerPrefs.GetString(LastPayTimeKey, string.Empty), out lastTicks))
        {
            CPlayerPrefs.SetInt(PayDistanceKey, (DateTime.Now - new DateTime(lastTicks)).Days);
        }
        CPlayerPrefs.SetString(LastPayTimeKey, DateTime.Now.Ticks.ToString(CultureInfo.InvariantCulture));
    }

    public string theLastPayProductID
    {
        get { return CPlayerPrefs.GetString(LastPayProductKey, string.Empty); }
        set { CPlayerPrefs.SetString(LastPayProductKey, value); }
    }

    /// <summary>
    /// The player's shop group (1 to 100).
    /// </summary>
    public int RandId
    {
        get { return AppFacade.Instance.GetDataManager().ShopData.RandId; }
    }

    /// <summary>
    /// The free uses a new player gets, from the server's config.
    /// </summary>
    public int PlayerClickItemTimes
    {
        get
        {
            IronSourceData sourceData = AppFacade.Instance.GetDataManager().SourceData;
            return sourceData == null ? 0 : sourceData.PlayerClickItemTimes;
        }
    }
}
