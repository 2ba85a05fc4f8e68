/*
 * Static entry point the game calls for currency, lives, hint counts, configuration tables,
 * purchases and prompts. Start creates the table store, purchaser and user-layer objects, and
 * every lookup below reads those static fields, so Start must run before any of them. Balances and
 * counts are not kept here: each property reads and writes the data manager behind AppFacade.
 * Purchases go from Buy into the purchaser, and OnBuySuccess turns the bought good's table row
 * into coins and hints. CheckDayChanged resets the daily counters in player prefs that the sale
 * and rating prompts read.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

public class GD
{
    /// <summary>
    /// Created by Start and null until then, so Config and the other table lookups throw
    /// NullReferenceException if called earlier.
    /// </summary>
    private static GDData _data;
    private static GDPurchaser _purchaser;
    private static GDUserLayer _userlayer;

    public static GDUserLayer UserLayer => _userlayer;

    /// <summary>
    /// Turns the stored zero-based unlocked index into a one-based level number, so index 0 gives
    /// level 1. GetChapter, the rating check and the map all use this one-based value.
    /// </summary>
    public static int Level => AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel + 1; // 解锁关卡
    /// <summary>
    /// Applies the same zero-based to one-based shift to the level being played. ChapterPanel
    /// writes the index back as level - 1.
    /// </summary>
    public static int CurrentLevel => AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex + 1; // 当前关卡

    public static int Coin 
    {
        // Reads and writes go straight to the data manager, so a += in AddItem or OnBuySuccess is
        // a get followed by SetBalance with the sum.
        get => AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;
        set => AppFacade.Instance.GetDataManager().CurrencyData.SetBalance(value); 
    }

    public static int Heart 
    {
        get => AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        set => AppFacade.Instance.GetDataManager().PlayerData.LifeCount = value; 
    }
    public static int Hint1 
    {
        get => AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount;
        set => AppFacade.Instance.GetDataManager().SkillData.NormalHintRemainCount = value;
    }

    public static int Hint2
    {
        get => AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount;
        set => AppFacade.Instance.GetDataManager().SkillData.SpecificHintRemainCount = value; 
    }

    public static int Hint3 
    {
        get => AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount;
        set => AppFacade.Instance.GetDataManager().SkillData.MultiHintRemainCount = value; 
    }

    public static void Start()
    {
        _data = new GDData();
        _purchaser = new GDPurchaser();
        _userlayer = new GDUserLayer();
    }

    /// <summary>查找子节点组件</summary>
    public static T Seek<T>(Component root, string name)
    {
        // Searches descendants depth-first and never checks the root itself. Each child's name is
        // checked before its own children, so a match under an earlier sibling wins over a later
        // one. The search stops at the first name match even if that object has no T and returns
        // whatever GetComponent gives. default means no object had the name.
        foreach (Transform t in root.transform)
        {
            if (t.name == name)
                return t.GetComponent<T>();

            var c = Seek<T>(t, name);
            if (c != null)
                return c;
        }
        return default;
    }
    /// <summary>载入Resources的资源</summary>
    public static T Load<T>(string name) where T : UnityEngine.Object
    {
        return Resources.Load<T>(name);
    }
    /// <summary>载入Resources的资源</summary>
    public static T[] LoadAll<T>(string name) where T : UnityEngine.Object
    {
        return Resources.LoadAll<T>(name);
    }

    public static void AddItem(int itemId, int itemNum)
    {
        // Maps item ids to counters: 30101 to Coin, and 30201, 30301 and 30401 to Hint1, Hint2 and
        // Hint3. Any other id changes nothing and raises no error.
        switch (itemId)
        {
            case 30101:
                Coin += itemNum;
                break;
            case 30201:
                Hint1 += itemNum;
                break;
            case 30301:
                Hint2 += itemNum;
                break;
            case 30401:
                Hint3 += itemNum;
                break;
        }
    }
    public static void RefreshItemEvent(bool alsoCoin=false)
    {
        var dm = AppFacade.Instance.GetDataManager();
        // Passes zero to each add method instead of setting a count, so the calls run without
        // asking for a change. Coins are included only when alsoCoin is true.
        dm.SkillData.AddNormalHintCount(0);
        dm.SkillData.AddSpecificHintCount(0);
        dm.SkillData.AddMultiHintCount(0);
        if (alsoCoin)
            dm.CurrencyData.CreditBalance(0); 
    }

    #region 配表数据

    public static int Config(string name)
    {
        // A missing name throws instead of returning a default, so every name read, such as
        // rate_open_level, must exist in the table.
        if (_data.Config.TryGetValue(name, out int result))
            return result;
        else
            throw new Exception("No Config: " + name);
    }

    public static XlsxButterfly ButterflyConfig(string butterflyId)
    {
        if (_data.Butterfly.TryGetValue(butterflyId, out XlsxButterfly result))
            return result;
        else
            throw new Exception("No ButterflyConfig: " + butterflyId);
    }

    public static XlsxItem ItemConfig(int itemId)
    {
        if (_data.Item.TryGetValue(itemId, out XlsxItem result))
            return result;
        else
            throw new Exception("No Item: " + itemId); 
    }

    public static int GetChapter(int level)
    {
        // Returns the chapter whose start_level..end_level range contains level, with both ends
        // inclusive, taking the first match in Map's enumeration order. A level past every range
        // gets the highest chapter plus one: if chapters 1..5 cover levels 1..100, level 101 gives
        // 6.
        int maxChapter = 0;
        foreach (var item in _data.Map.Values)
        {
            if (level >= item.start_level && level <= item.end_level)
                return item.chapter;
            else
                maxChapter = Mathf.Max(maxChapter, item.chapter);
        }
        return maxChapter + 1;
    }

    public static XlsxMap GetChapterDataByLevel(int level)
    {
        var chapter = GetChapter(level);
        // Uses the chapter number as the Map key and throws when that key is absent.
        if (_data.Map.TryGetValue(chapter, out XlsxMap result))
            return result;
        else
            throw new Exception("No Chapter: " + chapter);
    }

    public static XlsxMap[] GetAllChapterData()
    {
        // Copies the rows out in enumeration order. MapUI lays out its chapter panels from top to
        // bottom in this order.
        var temp = _data.Map.Values;
        var result = new XlsxMap[temp.Count];
        temp.CopyTo(result, 0);
        return result;
    }
    public static bool CheckChapterReward(int level, out int[] reward)
    {
        var chapterData = GetChapterDataByLevel(level);
        // Only the last level of a chapter pays out. For a chapter of levels 21-40, level 40
        // returns true with the reward column parsed as a JSON int array, and any other level
        // returns false with null.
        if (level == chapterData.end_level)
        {
            reward = JsonConvert.DeserializeObject<int[]>(chapterData.reward);
            return true;
        }
        else
        {
            reward = null;
            return false;
        }
    }

    public static XlsxTheme ThemeConfig(int themeId)
    {
        // Scans keys 1 through Count, so Theme must be keyed consecutively from 1. Returns the row
        // whose unityId matches, or row 1 when none does.
        for (int i = 1; i <= _data.Theme.Count; i++)
        {
            if (_data.Theme[i].unityId == themeId)
                return _data.Theme[i];
        }
        return _data.Theme[1];
    }
    public static XlsxTheme ThemeDataById(int id)
    {
        // Runs the same scan but matches on id. The result starts as row 1, so an unknown id also
        // yields row 1.
        var result = _data.Theme[1];
        for (int i = 1; i <= _data.Theme.Count; i++)
        {
            if (_data.Theme[i].id == id)
            {
                result = _data.Theme[i];
                break;
            }
        }
        return result;
    }
    public static bool IsLocalTheme(int themeId)
    {
        // True only when some row's unityId matches, which tells a real hit apart from
        // ThemeConfig's fallback to row 1.
        var result = false;
        for (int i = 1; i <= _data.Theme.Count; i++)
        {
            if (_data.Theme[i].unityId == themeId)
            {
                result = true;
                break;
            }
        }
        return result;
    }
    public static int GetThemeCount()
    {
        return _data.Theme.Count;
    }

    public static XlsxTheme[] GetAllThemeData()
    {
        var temp = _data.Theme.Values;
        var result = new XlsxTheme[temp.Count];
        temp.CopyTo(result, 0);
        return result;
    }

    public static DailyData GetOneDailyData(int dayNum)
    {
        return _data.Daily[dayNum];
    }
    public static int GetDailyDataCount()
    {
        return _data.Daily.Count;
    }
    public static int GetDailyTotalPerNum()
    {
        var perNum = 0;
        var temp = _data.Daily.Values;
        // Sums per over keys 1 through Count, so Daily must be keyed consecutively from 1, like
        // Theme.
        for (int i = 1; i <= temp.Count; i++)
        {
            perNum += _data.Daily[i].per;
        }
        return perNum;
    }

    public static DailyData[] GetAllDailyData()
    {
        var temp = _data.Daily.Values;
        var result = new DailyData[temp.Count];
        temp.CopyTo(result, 0);
        return result;
    }
    public static IAPData GetItemData(int goodId)
    {
        // An unknown goodId throws, and GetShopShownItemsData and CanBuyItem pass that exception
        // on.
        if (_data.Iap.TryGetValue(goodId, out var result))
            return result;
        else
            throw new Exception("No Iap: " + goodId);
    }

    public static IAPData[] GetAllItemsData()
    {
        var temp = _data.Iap.Values;
        var result = new IAPData[temp.Count];
        temp.CopyTo(result, 0);
        return result;
    }

    public static IAPData[] GetShopShownItemsData()
    {
        // Builds the shop list in two parts: first the packages the user layer picks, in its
        // order, then every type 1 good in the table's enumeration order.
        List<IAPData> listTemp = new List<IAPData>();
        var goodIds = _userlayer.GetShopPackages();
        for (int i = 0; i < goodIds.Length; i++)
        {
            listTemp.Add(GetItemData(goodIds[i]));
        }
        foreach (var item in _data.Iap.Values)
        {
            if (item.type == 1)
                listTemp.Add(item);
        }
        return listTemp.ToArray();
    }

    public static bool GetItemOverTime(int goodId, out DateTime overTime)
    {
        var itemData = GetItemData(goodId);
        // Only type 3 goods have a deadline: the stored first-time date plus the good's time in
        // days. A first time of 10:00 with time 3 expires at 10:00 three days later. With no
        // stored date, the base is DateTime.MinValue.
        if (itemData.type == 3)
        {
            var dateTemp = UPlayerPrefs.GetDate("SYLARIO_UserLayer_FirstTime", DateTime.MinValue);
            overTime = dateTemp.AddDays(itemData.time);
            return true;
        }
        overTime = DateTime.MinValue;
        return false;
    }

    public static bool CanBuyItem(int goodId)
    {
        // A good missing from IapBought counts as not bought, because TryGetValue leaves false.
        // Type 3 is buyable while not yet bought and the deadline is now or later. Other types of
        // 2 or more can be bought once. Type 1 or lower is always buyable.
        _data.IapBought.TryGetValue(goodId, out bool boughtTemp);
        if (GetItemOverTime(goodId, out var over))
            return !boughtTemp && (over - DateTime.Now).TotalSeconds >= 0;
        var itemData = GetItemData(goodId);
        if (itemData.type >= 2)
            return !boughtTemp;

        return true;
    }
    #endregion

    #region 私有函数
    public static bool TryShowSale(Action callback=null)
    {
        // The user layer decides whether a sale is due. When it is, it calls this lambda with the
        // good id, which stacks a SaleUI for that good, hands it the caller's callback and logs
        // the pop-up. The return value is the user layer's answer.
        return _userlayer.TryShowSale(goodId =>
        {
            var dlg = ShowDialog<SaleUI>("Shop/SaleUI", DialogShow.STACK);
            dlg.SetGood(goodId);
            dlg.SetCallback(callback);
            GDLog.SalePoped(goodId);
        });
    }
    public static bool TryShowRate(int position, Action callback=null)
    {
        if (CanShowRate(position))
        {
            // The counter rises before the dialog opens, so CanShowRate's rateNum < 1 test blocks
            // a second prompt until CheckDayChanged resets SYLARIO_Rate_Num on a new day.
            UPlayerPrefs.SetInt("SYLARIO_Rate_Num", UPlayerPrefs.GetInt("SYLARIO_Rate_Num", 0) + 1);
            DialogParams dlgps = new DialogParams();
            dlgps.putExtraBool("GDNotSetting", true);
            dlgps.putExtraObject("GDCallback", callback);
            DialogController.instance.ShowDialog(DialogType.OldRateDialog, dlgps);
            return true;
        }
        return false;
    }
    private static bool CanShowRate(int position)
    {
        int openLevel = Config("rate_open_level");

        var rateNum = UPlayerPrefs.GetInt("SYLARIO_Rate_Num", 0);
        var rateDlgRate = UPlayerPrefs.GetBool("SYLARIO_Rate_IsRate", false);

        GDDebug.PrintUserLayer("Try Rate");
        GDDebug.PrintUserLayer($"-- Num:{rateNum}, IsRate:{rateDlgRate}, Level:{Level}>{openLevel}");

        // Three things must all hold: no prompt yet today, not already rated, and Level above
        // rate_open_level (with 10 configured, level 11 is the first that qualifies). After that,
        // the calendar day of the stored first time always qualifies, and later days need
        // SYLARIO_Rate_WinNum of at least 3, which also resets daily.
        if (rateNum < 1 && !rateDlgRate && Level > openLevel)
        {
            var firstTime = UPlayerPrefs.GetDate("SYLARIO_UserLayer_FirstTime", DateTime.MinValue);
            if (CompareDays(DateTime.Now, firstTime) == 0)
            {
                GDDebug.PrintUserLayer("-- FirstDay");
                return true;
            }
            else
            {
                var winNum = UPlayerPrefs.GetInt("SYLARIO_Rate_WinNum", 0);
                GDDebug.PrintUserLayer($"-- NotFirstDay Win:{winNum}>=3");
                if (winNum >= 3)
                {
                    return true;
                }
            }
        }

        return false;
    }
    #endregion

    #region IAP

    public static void Buy(int goodId, GDPurchaseCallback callback, GDPurchaseScene scene = GDPurchaseScene.Shop)
    {
        _purchaser.Buy(goodId, callback, scene);
    }

    public static void OnBuySuccess(GDPurchaseRecord data)
    {
        var goodId = data.goodId;
        var itemData = GetItemData(goodId);
        // Coins come from the gold column. Hints come only from the items map under 30201, 30301
        // and 30401, and this method adds nothing for any other key there.
        Coin += itemData.gold;
        if (itemData.items.TryGetValue(30201, out int newValue))
            AddItem(30201, newValue);
        if (itemData.items.TryGetValue(30301, out newValue))
            AddItem(30301, newValue);
        if (itemData.items.TryGetValue(30401, out newValue))
            AddItem(30401, newValue);
        // Goods of type 2 or more are recorded as bought, which makes CanBuyItem refuse them
        // afterwards. The good's cent value is reported to the user layer.
        if (itemData.type >= 2)
            _data.SetItemBought(goodId);
        _userlayer.OnPurchaseSuccess(itemData.cent);

        // Unity's bool check on objects: skipped when no LevelMaster exists or it has been
        // destroyed.
        if (LevelMaster.instance)
            LevelMaster.instance.CheckTVButton();
    }

    public static void OnInAppBillingResult(bool result)
    {
        _purchaser.LogAfterValidate(result);
    }

    public static bool IsShowBuyFailedDialog(int code)
    {
        // Only a code that names PurchaseFailureReason.Unknown suppresses the failed dialog. Codes
        // outside the enum and every other reason show it.
        if (Enum.IsDefined(typeof(PurchaseFailureReason), code))
        {
            var reason = (PurchaseFailureReason)Enum.ToObject(typeof(PurchaseFailureReason), code);
            if (reason == PurchaseFailureReason.Unknown)
                return false;

        }
        return true;

    }

    public static bool GetBuyFailedMessage(int code, out string message)
    {
        // When the table has no text for code, message is empty and the result is false.
        if (_data.IapMessage.TryGetValue(code, out message))
            return true;
        else
            message = string.Empty;
        return false;
    }
    #endregion

    #region 时间
    private static DateTime ZeroTime(DateTime tim)
    {
        // Keeps the date and drops the time of day, so CompareDays counts calendar days. 23:50 one
        // day against 00:10 the next gives 1, and 00:10 against 23:50 on the same day gives 0.
        return new DateTime(tim.Year, tim.Month, tim.Day);
    }

    public static int CompareDays(DateTime tim1, DateTime tim2)
    {
        return (int)(ZeroTime(tim1) - ZeroTime(tim2)).TotalDays;
    }
    #endregion

    #region 埋点
    public static bool IsLoadingFinish => _isLoadingFinish;
    static bool _isLoadingFinish = false;

    public static void OnLoadingFinish()
    {
        _isLoadingFinish = true;
        GDLog.BQAppStart();
    }

    public static void CheckDayChanged()
    {
        // A first run reads DateTime.MinValue, which is always on an earlier day, so the first
        // call counts login day 1. On each new calendar day the login count rises by one and the
        // ad, rating and win counters go back to 0, before the user layer and the retention log
        // see the change.
        var lastTime = UPlayerPrefs.GetDate("SYLARIO_Log_LastLoginTime", DateTime.MinValue);
        if (CompareDays(DateTime.Now, lastTime) > 0)
        {
            var days = UPlayerPrefs.GetInt("SYLARIO_Log_LoginDays", 0) + 1;
            GDDebug.Print("Login days " + days);
            UPlayerPrefs.SetInt("SYLARIO_Log_LoginDays", days);
            UPlayerPrefs.SetDate("SYLARIO_Log_LastLoginTime", DateTime.Now);
            UPlayerPrefs.SetInt("SYLARIO_Log_ADCount", 0);
            UPlayerPrefs.SetInt("SYLARIO_Rate_Num", 0);
            UPlayerPrefs.SetInt("SYLARIO_Rate_WinNum", 0);

            _userlayer.OnDayChanged();

            GDLog.FBUserRemain(_userlayer.InstallDay);
        }
    }
    #endregion

    static bool firstEnterLogin = true;
    public static void TryShowOnLogin(bool ignore)
    {
        // The first call after launch only clears the flag. Later calls try the sale first and,
        // through ||, try the rating prompt only when no sale was shown, so at most one prompt
        // appears. ignore skips both.
        if (firstEnterLogin)
        {
            firstEnterLogin = false;
        }
        else if (!ignore)
        {
            var showTemp = TryShowSale();
            showTemp = showTemp || TryShowRate(1);
        }
    }

    public static void ClickShop()
    {
        GDLog.Clicked("IAP");
        _userlayer.OnOpenShop();
        DialogController.instance.ShowDialog(DialogType.Shop,null);
    }

    public static void OnConsumeCoin(int coins)
    {
        _userlayer.OnConsumeCoin(coins);
    }

    public static T ShowDialog<T>(string path, DialogShow option = DialogShow.STACK) where T: Dialog
    {
        // Loads the prefab from Resources under Dialog/, hands a new instance to DialogController
        // and returns it. Returns null when nothing loads at that path.
        var prefab = Load<T>("Dialog/" + path);
        if (prefab)
        {
            var go = UnityEngine.Object.Instantiate(prefab);
            DialogController.instance.ShowDialog(go, option);
            return go;
        }
        return null;
    }

}
