using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using BetaLog;
using System.Security.Cryptography;
using LitJson;
using System.Text.RegularExpressions;
using System.Linq;
using UnityEngine.Purchasing;
using Firebase;
using Firebase.Database;
using Firebase.Messaging;
using Newtonsoft.Json.Linq;
using Firebase.Storage;
using Firebase.Analytics;
public class ReportDataManager : MonoBehaviour
{
    private void Start()
    {
        if (CUtils.GetDays() == 1)
        {
            TimersManager.SetTimer(this, 30.0f * 60.0f, delegate ()
            {
                Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AddedToWishlist);
            });
        }
    }


    public static void HomeGamePlay()
    {
        GameAnalytics.LogEventWithParameters("main_btn_play",
            new Dictionary<string, string>()
            {
                {
                    "adclass",
                    AppFacade.Instance.GetDataManager().BusinessData.PlayerTag
                }
            });
    }

    public static void ShopItemClick(IapItem itemType)
    {
        GameAnalytics.LogEvent("shop_btn_" + itemType.productId.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty));
    }

    public static void IAPSuccessPopup(IapItem itemType)
    {
        string group = string.Empty;
        int index = 0;
        GameAnalytics.LogEventWithParameters("iapsuccess_popup",
            new Dictionary<string, string>() {
                { "iapType", itemType.productId.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty) }
            });

    }

    public static void IAPSuccessPopup(string id)
    {
        string group = string.Empty;
        int index = 0;
        GameAnalytics.LogEventWithParameters("iapsuccess_popup",
            new Dictionary<string, string>() {
                { "iapType", id.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty) }
            });
    }
    #region 55.Main_Red-Envelope3
    public static void DailyGiftPopup()
    {
        GameAnalytics.LogEvent("main_dailygift_popup");
    }

    public static void DailyGiftGetSuccess(bool isCoin)
    {
        string type = "coin";
        if (!isCoin)
        {
            type = "hint";
        }
        GameAnalytics.LogEventWithParameters("main_dailygift_click",
            new Dictionary<string, string>()
            {
                {
                    "Type",
                    type
                },
            });
    }
    #endregion

    #region 59.Pay-Group
    public static void PurchedInfo()
    {
        GameAnalytics.LogEventWithParameters("pay_group",
            new Dictionary<string, string>() {
                { "paygroup", "Group" + CUtils.GetPlayerADGroup().ToString()}
            });
    }
    #endregion

    #region 60.Wordfound
    public static void WordRight(System.DateTime time, int wrongtimes)
    {
        TimeSpan ts1 = DateTime.Now.Subtract(time);
        int usetime = (int)ts1.TotalSeconds;
        int average = usetime / (wrongtimes + 1);
        int level = 0;
        if (AppFacade.Instance.GetDataManager().LevelData != null)
        {
            level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
        }

        GameAnalytics.LogEventWithParameters("guess_right",
            new Dictionary<string, string>() {
                { "use_time", usetime.ToString()},
                { "wrong_times", wrongtimes + string.Empty},
                { "average", average + string.Empty },
                { "level", level +string.Empty},
            });
    }
    #endregion


    #region 61.Shop tag
    public static void ShopDialogOpenSuccess(string source)
    {
        //shop_popup
        if (SceneManager.GetActiveScene().name == "ButterFlyGameScene")
        {
            GameAnalytics.LogEventWithParameters("shop_popup",
                new Dictionary<string, string>() {
                { "leveltype", "butterfly"},                
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel() },
                { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", CUtils.GetRemainAllHint().ToString() },
                { "usertype", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "source", source},
                });
        }
        else
        {
            GameAnalytics.LogEventWithParameters("shop_popup",
                new Dictionary<string, string>() {
                { "leveltype", "normal"},
                { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString() },
                { "version", CUtils.GetWordVersionInfo() },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", CUtils.GetRemainAllHint().ToString() },
                { "usertype", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "source", source},
                });
        }

        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.ViewedContent);
    }

    public static void ShopDialogClose(string source, bool isAdMatchCondition, bool isAdCached)
    {
        GameAnalytics.LogEventWithParameters("shop_close",
                new Dictionary<string, string>() {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString() },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel() },
                { "usertype", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", CUtils.GetRemainAllHint().ToString() },
                { "video_watchstatus", isAdMatchCondition ? "1" : "0"},
                { "video_fill", isAdCached ? "1" : "0" },
                { "Source", source }
                });
    }

    public static void RewardVideoPopup()
    {
        string level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();
        GameAnalytics.LogEventWithParameters("ad_addgem_popup",
            new Dictionary<string, string>()  {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString() },
                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel() },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "adaddress", StoreDialog.Source.ToString()},
                { "scene",  SceneManager.GetActiveScene().name},
        });
    }

    public static void ShopRewardVideoDigClose()
    {
        GameAnalytics.LogEventWithParameters("ad_addgem_close",
            new Dictionary<string, string>()  {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString() },
                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel() },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "adaddress", StoreDialog.Source.ToString()},
                { "scene",  SceneManager.GetActiveScene().name},
        });
    }



    public static void RewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_addgem",
            new Dictionary<string, string>()  {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString() },
                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel() },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "adaddress", StoreDialog.Source.ToString()},
                { "scene",  SceneManager.GetActiveScene().name},
        });
    }

    public static void RewardVedioPlaySuccess()
    {
        string level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();
        GameAnalytics.LogEventWithParameters("ad_addgem_played",
           new Dictionary<string, string>()  {
               { "abslevel", CUtils.GetCurAbsClassicLevel().ToString() },
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel() },
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "adaddress", StoreDialog.Source.ToString()},
                { "scene",  SceneManager.GetActiveScene().name},
        });
    }
    #endregion



    public static void Loading_level()
    {
        string level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();

        string type = AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel ? "hard" : "normal";
        if (SceneManager.GetActiveScene().name == "ButterFlyGameScene")
        {
            type = "butterfly";
        }
        else if (SceneManager.GetActiveScene().name == "DailyGameScene")
        {
            type = "daily";
        }

        GameAnalytics.LogEventWithParameters("loading_level",
            new Dictionary<string, string>()  {
                { "absLevel", level},
                { "leveltype", type},
                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
        });
    }



    #region 63.Play_Scene
    public static void PlaySceneSortButtonClick(string subWordIndex, string levelIndex)
    {
        string level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();

        GameAnalytics.LogEventWithParameters("gameplay_btn_sort", new Dictionary<string, string>() {
            { "absLevel", level},
        });
    }

    public static void PlaySceneHintButtonClick(HintPayType payType, int completeness, int wrongtimes)
    {
        string levelNum = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();
        string type = string.Empty;
        if (payType == HintPayType.SALE)
        {
            type = "sale";
        }
        else if (payType == HintPayType.COSTCOINS)
        {
            type = "normal";
        }
        else
        {
            type = "free";
        }

        string leveltype = AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel ? "hard" : "normal";
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            if (CUtils.IsHalloweenGame())
            {
                leveltype = "holidays";
                GameAnalytics.LogEventWithParameters("gameplay_btn_hint",
                    new Dictionary<string, string>() {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                        { "leveltype", leveltype},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                    });

                GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                  new Dictionary<string, string>() {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                        { "leveltype", leveltype},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                  });
            }
            else
            {
                leveltype = "butterfly";
                GameAnalytics.LogEventWithParameters("gameplay_btn_hint",
                new Dictionary<string, string>() {
                    { "butterFlyabslevel", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel},
                    { "leveltype", leveltype},
                    { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                    { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                    { "cost_type", type},
                    { "percent", completeness + string.Empty},
                    { "wrongtimes", wrongtimes + string.Empty}
                });

                GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                  new Dictionary<string, string>() {
                        { "butterFlyabslevel", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel},
                        { "leveltype", leveltype},
                        { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                  });
            }

        }
        else
        {
            GameAnalytics.LogEventWithParameters("gameplay_btn_hint",
                new Dictionary<string, string>() {
                    { "absLevel", levelNum},
                    { "cost_type", type},
                    { "leveltype", leveltype},
                    { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                    { "percent", completeness + string.Empty},
                    { "wrongtimes", wrongtimes + string.Empty}
                });

            GameAnalytics.LogEventWithParameters("game_btn_hint_all",
              new Dictionary<string, string>() {
                    { "absLevel", levelNum},
                    { "cost_type", type},
                    { "leveltype", leveltype},
                    { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                    { "percent", completeness + string.Empty},
                    { "wrongtimes", wrongtimes + string.Empty}
              });
        }

        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
        {
            PlayerDailyHint("hint1", completeness, wrongtimes);
        }


    }

    public static void PlaySceneShopButtonClick()
    {
        GameAnalytics.LogEvent("gameplay_btn_shop");
    }


    public static void ADInit()
    {
        GameAnalytics.LogEvent("unityinitadlib");
    }

    public static void FBLogPurchase(string purchaseAmount, string local)
    {
        FacebookAnalytics.LogPurchase(purchaseAmount, local);
    }

    public static void WordLevelWin(string absLevelNum)
    {

        string level = AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel ? "hard" : "normal";
        GameAnalytics.LogEventWithParameters("levelwin_popup",
            new Dictionary<string, string>(){
                          { "abslevel", absLevelNum},
                          { "leveltype", level},
                          { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag }
                        });

        int levelNum = int.Parse(absLevelNum);
        switch (levelNum)
        {
            case 30:
                Facebook.Unity.FB.LogAppEvent(
                    Facebook.Unity.AppEventName.AchievedLevel,
                    null,
                    new Dictionary<string, object>() { {
                        Facebook.Unity.AppEventParameterName.Level, absLevelNum
                   } }
                    );
                break;
            case 2:
                Facebook.Unity.FB.LogAppEvent(
                      Facebook.Unity.AppEventName.CompletedRegistration
                      );
                break;
            case 14:
                Facebook.Unity.FB.LogAppEvent(
                      Facebook.Unity.AppEventName.CompletedTutorial
                      );
                break;
        }
    }

    public static void ExtraWordFindCount(string subWordNum, string levelNum, string absLevelNum, string count)
    {
        GameAnalytics.LogEventWithParameters("extraword_find",
                new Dictionary<string, string>(){
                    { "abslevel", absLevelNum},
                    { "find count", count}
                        });

    }

    public static void Backtogame()
    {
        GameAnalytics.LogEvent("Backtogame");
    }

    public static void InitLocalNotification()
    {
        GameAnalytics.LogEvent("InitLocalNotification");
    }

    public static void PlayerGetGiftCoin()
    {
        GameAnalytics.LogEventWithParameters("fb_inbox_receive",
                new Dictionary<string, string>(){
                        { "GiftType", "send"},
                        });
    }

    public static void FirstNoCoin()
    {
        if (!CPlayerPrefs.GetBool("FirstNoCoin", false))
        {
            string level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();
            GameAnalytics.LogEventWithParameters("Firstnocoin",
                new Dictionary<string, string>()
                {
                    { "abslevel",level}
                });

            CPlayerPrefs.SetBool("FirstNoCoin", true);
        }
    }

    public static void InBoxClick()
    {
        GameAnalytics.LogEvent("fb_btn_inbox");
    }

    /// <summary>
    /// 报告致命级异常.
    /// </summary>
    public static void PostUseExceptoin_new(string errortype, string errorlog)
    {
        Newtonsoft.Json.Linq.JObject jsonData = new Newtonsoft.Json.Linq.JObject(
             new Newtonsoft.Json.Linq.JProperty("appName", Application.identifier),
             new Newtonsoft.Json.Linq.JProperty("version", Application.version),
             new Newtonsoft.Json.Linq.JProperty("errorType", errortype),
             new Newtonsoft.Json.Linq.JProperty("errorLog", errorlog));
        if (!string.IsNullOrEmpty(errortype) && errortype.Contains(":"))
        {
            ReportDataManager.Exception(errortype.Substring(0, errortype.IndexOf(':')));
            ReportDataManager.ExceptionType(CUtils.GetErrorTypeStr(errorlog));
        }

        if (!errortype.Contains("Exception"))
        {
            return;
        }
        jsonData.Add(new Newtonsoft.Json.Linq.JProperty("appOS", "ANDROID"));

        if (AppFacade.Instance.GetDownloadManager() == null)
            return;
#if RELEASE
	jsonData.Add (new Newtonsoft.Json.Linq.JProperty ("buildType", "debug"));
#elif UNITY_EDITOR
        jsonData.Add(new Newtonsoft.Json.Linq.JProperty("buildType", "debug"));
#else  
        if (!ConsoleManager._instacne.AppIsRelease)
        {
            jsonData.Add(new Newtonsoft.Json.Linq.JProperty("buildType", "debug"));
        }
        else
        {
            jsonData.Add(new Newtonsoft.Json.Linq.JProperty("buildType", "release"));
        }
#endif

        string strjsonData = jsonData.ToString();

        WWWForm form = new WWWForm();
        form.AddField("row", jsonData.ToString());
        AppFacade.Instance.GetDownloadManager().PostForm("http://reports.example/words/insertunitylog", form,
        delegate (string text, Dictionary<string, string> responseHeaders)
        {
        },
        delegate (string error)
        {
        });
    }


    public static void PlayerLogin()
    {
        float howmoney = AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums;
        string level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString();
        int coins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;
        string daysgap = AppFacade.Instance.GetDataManager().BusinessData.PlayerDistanceInTwoPay.ToString();
        string day = PlayerInfoUtils.GetLoginDistanceTime().ToString();
        string days = PlayerInfoUtils.GetLoginContinueDay().ToString();
        string lastpasslevel = PlayerInfoUtils.GetNearLoginUnlockLevels().ToString();

        string abType = "A";
        int random = UnityEngine.Random.Range(0, 2);
        if (random == 0)
        {
            abType = "A";
        }
        else
        {
            abType = "B";
        }

        GameAnalytics.LogEventWithParameters("user_active",
            new Dictionary<string, string>() {
                { "abslevel", level},
                { "usergroup", CUtils.GetUserType()},
                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "hint_multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString()},
                { "random_ab", abType},
            });


        float maxpay = AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums;
        string buyiapCostMax = maxpay.ToString();
        GameAnalytics.LogEventWithParameters("Max_Pay",
            new Dictionary<string, string>() {
               { "value", buyiapCostMax },
               { "maxpay", buyiapCostMax },
                  });

        AppFacade.Instance.GetDataManager().ProcessData.BuyiapCostMax_Login = buyiapCostMax;

        Firstopen();
        if (howmoney > 0)
        {
            GameAnalytics.LogEventWithParameters("player_shoped",
                new Dictionary<string, string>() {
                { "abslevel", level},
                { "remaincoins", coins.ToString()},
                { "pay_interval_day",daysgap},
                { "Login_interval_day",day},
                { "login_continue_day",days},
                { "lastday_passlevel", lastpasslevel}
                });
        }
        else
        {
            GameAnalytics.LogEventWithParameters("player_not_shoped",
                new Dictionary<string, string>() {
                { "abslevel", level},
                { "remaincoins", coins.ToString()},
                { "pay_interval_day",daysgap},
                { "Login_interval_day",day},
                { "login_continue_day",days},
                { "lastday_passlevel", lastpasslevel}
                });
        }


        bool isIn = AppFacade.Instance.GetDataManager().BusinessData.EconomicIsAready;
        if (isIn)
        {
            string groupAB = AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB;
            if (DataHepler.IsOldHintPlayer())
            {
                groupAB = "fixed_" + groupAB;
            }

            string ratio = AppFacade.Instance.GetDataManager().BusinessData.EcnomicRewardVideoRatio.ToString();
            //报告
            GameAnalytics.LogEventWithParameters("hint_group_active",
                new Dictionary<string, string>()
                    {
                        { "class", groupAB},
                        { "multiple", "test_price" + ratio},
                    });

        }
    }

    public static void GameTimeSpendLevel(int absLevel, int spend)
    {
        GameAnalytics.LogEventWithParameters("level_time",
                new Dictionary<string, string>()
                {
                    { "abslevel", absLevel.ToString ()},
                    { "time", spend.ToString ()}
                });
    }


    public static void PlayerHintCostMutile()
    {
        GameAnalytics.LogEventWithParameters("user_hint_double",
            new Dictionary<string, string>()
            {
                        { "multiple",AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString()},
                        { "user_type", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag }
            });
    }


    public static void RateDialogOut()
    {
        DataManager dm = AppFacade.Instance.GetDataManager();
        string userType = string.Empty;
        if (dm != null && dm.BusinessData != null)
        {
            userType = dm.BusinessData.PlayerTag;
        }
        GameAnalytics.LogEventWithParameters("rate_popup",
            new Dictionary<string, string>()
            {
                        { "user_type", userType }
            });
    }


    public static void PlayerClickRate()
    {
        DataManager dm = AppFacade.Instance.GetDataManager();
        string userType = string.Empty;
        if (dm != null && dm.BusinessData != null)
        {
            userType = dm.BusinessData.PlayerTag;
        }
        GameAnalytics.LogEventWithParameters("rate_click",
            new Dictionary<string, string>()
            {
                        { "user_type", userType }
            });
    }

    public static void LocalNoticeClick()
    {
        GameAnalytics.LogEvent("local_notice_click");
    }

    public static void LocalNoticeSend()
    {
        GameAnalytics.LogEvent("local_notice_send");
    }

    public static void SendDailyNotification()
    {
    }

    public static void UnityReceivedAndroidVideoChanged(bool bol)
    {
        GameAnalytics.LogEventWithParameters("unity_onRewardedVideoAvailabilityChanged",
            new Dictionary<string, string>() {
                {
                    "value", bol + string.Empty
                }
            });
    }

    public static void PlayerChangePay(string iaptype)
    {
        try
        {
            string passLevelDayAverage = string.Empty;
            try
            {
                passLevelDayAverage = (PlayerInfoUtils.GetPassLevelDay() / PlayerInfoUtils.GetLoginDays()).ToString();
            }
            catch (Exception e)
            {
                Log.Error("PlayerChangePay");
            }
            GameAnalytics.LogEventWithParameters("free_change_pay",
                new Dictionary<string, string>() {
               { "abslevel",AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
               { "firstpay_day",CUtils.GetDays().ToString()},
               {"pay_interval_day",AppFacade.Instance.GetDataManager().BusinessData.PlayerDistanceInTwoPay.ToString()},
               {"IAPTYPE",iaptype},
               {"openshop_num",AppFacade.Instance.GetDataManager().PlayerData.OpenShopTimes.ToString()},
               {"login_continue_day",PlayerInfoUtils.GetLoginContinueDay().ToString()},
               {"passlevel_day_average", passLevelDayAverage},
               {"shop_iap_btn",AppFacade.Instance.GetDataManager().PlayerData.OpenShopTimes.ToString()},
                { "ad_shop", PlayerInfoUtils.Get_ad_video_completedTimes().ToString()}
            });
        }
        catch (Exception e)
        {
            Log.Error("PlayerChangePay2");
        }
    }

    public static void PlayerFreeTransShoped(string iaptype)
    {

        Log.Info("-------------------------------------------------------------------------------------------------------------");

        try
        {
            GameAnalytics.LogEventWithParameters("free_change_pay_1",
                new Dictionary<string, string>() {
                { "firstpay_day",CUtils.GetDays().ToString()},
                { "newlogin_int_date",PlayerInfoUtils.GetLoginDistanceTime().ToString()},
                { "pay_interval_day",AppFacade.Instance.GetDataManager().BusinessData.PlayerDistanceInTwoPay.ToString()},
                { "abslevel",AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "openshop_num",AppFacade.Instance.GetDataManager().PlayerData.OpenShopTimes.ToString()},
                { "IAPTYPE", iaptype},
                { "shop_iap_btn",AppFacade.Instance.GetDataManager().PlayerData.OpenShopTimes.ToString()}
            });
        }
        catch (Exception e)
        {
            GameAnalytics.LogEvent("free_change_pay1_error");
            Log.Error("free_change_pay Error");
            Log.Error(e.StackTrace);
        }

        try
        {
            string passLevelDayAverage = string.Empty;
            try
            {
                passLevelDayAverage = (PlayerInfoUtils.GetPassLevelDay() / PlayerInfoUtils.GetLoginDays()).ToString();
            }
            catch (Exception e)
            {
                //在PlayerInfoUtils.GetLoginDays()可能会出现除0错误
            }
            GameAnalytics.LogEventWithParameters("free_change_pay_2",
                new Dictionary<string, string>() {
               { "install_date",AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime.Date.ToString("yyyy-MM-dd-HH")},

               {"passlevel_day1",PlayerInfoUtils.Get1stWeekPassLevel(1).ToString()},
                {"passlevel_day2",PlayerInfoUtils.Get1stWeekPassLevel(2).ToString()},
                {"passlevel_day3",PlayerInfoUtils.Get1stWeekPassLevel(3).ToString()},
               {"passlevel_day4",PlayerInfoUtils.Get1stWeekPassLevel(4).ToString()},
               {"passlevel_day5",PlayerInfoUtils.Get1stWeekPassLevel(5).ToString()},

               {"login_continue_day",PlayerInfoUtils.GetLoginContinueDay().ToString()},
               {"passlevel_day_average", passLevelDayAverage},
                { "keeplogingamedays",PlayerInfoUtils.keeplogingamedays.ToString()},
                 { "keeplogingamedays_max",PlayerInfoUtils.keeplogingamedays_max.ToString()},
                 { "opengametimes",AppFacade.Instance.GetDataManager().PlayerData.PlaerOpenGameTimes.ToString()},
               { "abslevel",AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
               { "usehint_avg",PlayerInfoUtils.usehint_avg.ToString()},
               { "retrytimes_avg",PlayerInfoUtils.retry_timers_aug.ToString()}
 });
        }
        catch (Exception e)
        {
            GameAnalytics.LogEvent("free_change_pay2_error");
            Log.Error("free_change_pay Error");
        }

    }
    #region 无形式:58.Account
    public static void FacebookLogin()
    {
        GameAnalytics.LogEvent("fb_btn_login");
    }


    public static void RankDialogPop()
    {
        GameAnalytics.LogEvent("game_rank_popup");
    }

    public static void RankGetGift(int ranktype, string num)
    {
        GameAnalytics.LogEventWithParameters("game_rank_reward",
            new Dictionary<string, string>() {
                 { "type", ranktype.ToString() },
                { "num", num }
            });
    }

    public static void FacebookHomeFriend()
    {
        GameAnalytics.LogEvent("fb_btn_rank");
    }

    public static void FacebookLoginSuccess()
    {
        GameAnalytics.LogEvent("fb_loginseccess");
    }

    public static void FacebookInviteFriend()
    {
        GameAnalytics.LogEvent("fb_friendlist_popup");
    }

    public static void FacebookShare(string type)
    {
        GameAnalytics.LogEventWithParameters("fb_btn_share",
                    new Dictionary<string, string>() {
                        { "type", type }
                    });
    }
    #endregion


    public static void PlayerLanGuageError(string language, string language2)
    {
        GameAnalytics.LogEventWithParameters("PlayerLanGuageError",
            new Dictionary<string, string>()
            {
                        { "nativalanguage", language},
                        { "uselanguage",language2 },
            });
    }

    public static void PlayerWordLoadError()
    {
        GameAnalytics.fabridLogEvent("PlayerWordLoadError");
    }

    public static void LanguageMayBeError()
    {
        string FacebookLanguage = string.Empty;
        if (Application.systemLanguage == SystemLanguage.French)
        {
            FacebookLanguage = "FR";
        }
        else if (Application.systemLanguage == SystemLanguage.German)
        {
            FacebookLanguage = "DE";
        }
        else
        {
            FacebookLanguage = "EN";
        }

        int languageType = CPlayerPrefs.GetInt("Player_Languages_info_word");
        string language = string.Empty;
        if (languageType == 1)
        {
            language = "FR";
        }
        else if (languageType == 2)
        {
            language = "DE";
        }
        else if (languageType == 0)
        {
            language = "EN";
        }
        if (language != FacebookLanguage || language != Language.settings.defaultLangCode || FacebookLanguage != Language.settings.defaultLangCode)
        {
            GameAnalytics.LogEventWithParameters("languageMayBeError", new Dictionary<string, string>() { { "Phone_Xml_Cpl", FacebookLanguage + "_" + Language.settings.defaultLangCode + "_" + language} });
        }
    }

    public static void FacebookInviteSend()
    {
        GameAnalytics.LogEvent("fb_btn_send");
    }

    public static void RankPanelOpen()
    {
        GameAnalytics.LogEvent("fb_btn_rank");
    }
    public static void RankOpen()
    {
        GameAnalytics.LogEvent("fb_rank_popup");
    }

    public static void fb_rank_send(string type)
    {
        GameAnalytics.LogEventWithParameters("fb_rank_send",
            new Dictionary<string, string>() {
            { "type", type}
            });
    }

    public static void FacebookInviteSendCount(int count)
    {
        string c = string.Empty;
        if (count <= 50)
        {
            c = "1-50";
        }
        else if (count <= 100)
        {
            c = "51-100";
        }
        else if (count <= 150)
        {
            c = "101-150";
        }
        else if (count <= 200)
        {
            c = "151-200";
        }
        else if (count <= 300)
        {
            c = "201-300";
        }
        else if (count <= 400)
        {
            c = "301-400";
        }
        else if (count <= 500)
        {
            c = "401-500";
        }
        else if (count > 500)
        {
            c = "500+";
        }
        GameAnalytics.LogEventWithParameters("fb_invite_sent",
            new Dictionary<string, string>() {
                { "count", c }
            });
    }



    public static void FBSendGiftSucess()
    {
        GameAnalytics.LogEvent("FB_gift_send_sucessful");
    }

    public static void FBCollectGift(string type)
    {
        string resultType = string.Empty;
        if (type.Equals("2"))
        {
            resultType = "invite";
        }
        else
        {
            resultType = "send";
        }
        GameAnalytics.LogEventWithParameters("FB_gift_collect",
            new Dictionary<string, string>() {
                { "GiftType", resultType}
            });
    }

    public static void FBTotalGift(string count)
    {
        GameAnalytics.LogEventWithParameters("FB_total_gift",
            new Dictionary<string, string>() {
                { "person", count }
            });
    }
    public static void FBFirstLoginCoin()
    {
        GameAnalytics.LogEvent("FB_firstlogin_gift");
    }

    public static void QueryDataBaseError()
    {
        GameAnalytics.LogEvent("query_db_error");
    }


    public static void AdOrganicGroup(string channelKey)
    {
        GameAnalytics.LogEventWithParameters("ad_organicuser_type",
            new Dictionary<string, string>() {
                { "organicuser", channelKey }
            });
    }

    public static void AdNonOrganicGroup()
    {
        GameAnalytics.LogEvent("ad_classtype");
    }


    public static void AdChannelGroup(string channelKey)
    {
        GameAnalytics.LogEventWithParameters("ad_channel_type",
            new Dictionary<string, string>() {
                { "organicuser", channelKey }
            });
    }


    public static void AssetBundleManagerFailed()
    {
        GameAnalytics.LogEvent("AssetBundleManagerFailed");
    }

    public static void GameLibFailed()
    {
        GameAnalytics.LogEvent("GameLibFailed");
    }

    public static void GameLibLoadFailed()
    {
        GameAnalytics.LogEvent("GameLibLoadFailed");
    }

    public static void MainButtonShare()
    {
        GameAnalytics.LogEvent("main_btn_share");
    }


    #region 55.DailyChallenge_Red-Envelope2
    /**
     * daily challenge
     */

    public static void playerClickPlay()
    {
        GameAnalytics.LogEvent("btn_dailychallenge");
    }

    public static void PlayerPlayDaily()
    {
        GameAnalytics.LogEventWithParameters("playchallenge",
            new Dictionary<string, string>() {
                { "date", DateTime.Now.DayOfWeek.ToString() }
            });
    }

    public static void PlayerDailyHint(string type, int completeness, int wrongtimes)
    {
        GameAnalytics.LogEventWithParameters("challengehint",
            new Dictionary<string, string>() {
                { "date", DateTime.Now.DayOfWeek.ToString() },
                { "type", type },
                            { "percent", completeness + string.Empty},
                            { "wrongtimes", wrongtimes + string.Empty}
            });
    }

    public static void PlayerDailygetThreestar()
    {
        GameAnalytics.LogEventWithParameters("challengecomplete",
            new Dictionary<string, string>() {
                { "date", DateTime.Now.ToShortTimeString() }
            });
    }

    public static void PlayerDailywin(int stars)
    {
        GameAnalytics.LogEventWithParameters("challengewin",
            new Dictionary<string, string>() {
                { "date", DateTime.Now.ToShortTimeString() },
                { "star", stars.ToString() }
            });
    }

    public static void PlayerDailyGetStone()
    {
        GameAnalytics.LogEventWithParameters("challengestone",
            new Dictionary<string, string>() {
                { "date", DateTime.Now.ToShortTimeString() }
            });
    }
    #endregion




    public static void AppsFlyerValidateReceipt(bool isValid, string msg)
    {
        if (isValid)
        {
            GameAnalytics.LogEvent("appsflyer_validate_receipt_success");
        }
        else
        {
            GameAnalytics.LogEventWithParameters("appsflyer_validate_receipt_fail",
                new Dictionary<string, string>() { {
                     "error", msg
                 } });
        }
    }

    #region 61.Shop tag
    public static void Specialofferpopup(string campaign, string storeId, IapItem item)
    {
        GameAnalytics.LogEventWithParameters("specialoffer_popup",
            new Dictionary<string, string>() {
                { "campaign", campaign },
                { "storeId", storeId },
                { "productId", item.productId },
                { "scene", SceneManager.GetActiveScene().name }
            });
    }

    public static void ShopItemButtonClick(string campaign, string storeId, IapItem item)
    {
        GameAnalytics.LogEventWithParameters("shop_btn_click",
            new Dictionary<string, string>() {
                { "campaign", campaign },
                { "storeId", storeId },
                { "productId", item.productId },
            });
    }

    public static void PormationShopItemButtonClick(string campaign, string storeId, IapItem item)
    {
        GameAnalytics.LogEventWithParameters("specialoffer_btn_click",
            new Dictionary<string, string>() {
                { "campaign", campaign },
                { "storeId", storeId },
                { "productId", item.productId },
            });
    }
    #endregion

    public static void ShopSuccess(string campaign, string storeId, string productId, string installDays, string unlockLevel)
    {
        GameAnalytics.LogEventWithParameters("shop_success",
            new Dictionary<string, string>() {
                { "campaign", campaign },
                { "storeId", storeId },
                { "productId", productId },
                { "installdays", installDays },
                { "unlockLevel", unlockLevel },
            });
    }

    public static void ShopGroup(string campaign, string storeId)
    {
        GameAnalytics.LogEventWithParameters("shop_group",
            new Dictionary<string, string>() {
                { "campaign", campaign },
                { "storeId", storeId },
            });
    }

    #region 24.日常活动与节日活动

    #region 日常活动-参加日常活动 埋点
    public static void PlayerJoinActivity(string id)
    {
        GameAnalytics.LogEventWithParameters("playerJoinActivity",
              new Dictionary<string, string>()
              {
                { "id", id }
              });
    }

    #endregion

    #region 日常活动-完成日常活动
    public static void PlayerFinishActivity(string typename, string gear)
    {
        GameAnalytics.LogEventWithParameters("PlayerFinishActivity_" + typename,
              new Dictionary<string, string>()
              {
                { "gear", gear }
              });
    }
    #endregion
    #endregion

    #region 86.Gameplay_videotoplay
    public static void GameRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_gameplay",
                new Dictionary<string, string>() {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void GameRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_gameplay_played",
               new Dictionary<string, string>() {
               { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }
    #endregion


    #region 49.extraword
    public static void ExtraWordBoxShow()
    {
        GameAnalytics.LogEventWithParameters("ad_extraword_popup",
                new Dictionary<string, string>() {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
                    { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void ExtraWordBoxClaim(bool adBtnEnable)
    {
        GameAnalytics.LogEventWithParameters("ad_extraword_claim",
                new Dictionary<string, string>() {
                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
                    { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                                             { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
                { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name},
		{ "rewarded_shown", adBtnEnable? "1":"0"},
        });
    }

    public static void BonusWordRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_extraword_gameplay",
               new Dictionary<string, string>() {
                                { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
                 { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                                          { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void BonusWordRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_extraword_played",
               new Dictionary<string, string>() {
                                 { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
                   { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                                            { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void SubWorldWinDialogShow()
    {
        GameAnalytics.LogEventWithParameters("ad_subworld_popup",
               new Dictionary<string, string>() {
               { "abs_subworld", string.Empty + (AppFacade.Instance.GetDataManager().LevelData.TotalSubWordIndex - 1)},
               { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId }
        });
    }

    public static void SubWorldWinDialogClickNext(bool adEnable)
    {
        GameAnalytics.LogEventWithParameters("ad_subworld_next",
               new Dictionary<string, string>() {
                                 { "abs_subworld", string.Empty + (AppFacade.Instance.GetDataManager().LevelData.TotalSubWordIndex - 1)},
                 { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
		{ "rewarded_shown",  adEnable? "1":"0"}
        });
    }

    public static void SubWorldRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_subworld_gameplay",
               new Dictionary<string, string>() {
                                { "abs_subworld", string.Empty + (AppFacade.Instance.GetDataManager().LevelData.TotalSubWordIndex - 1)},

                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId }
        });
    }

    public static void SubWorldRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_subworld_played",
               new Dictionary<string, string>() {
                     { "abs_subworld", string.Empty + (AppFacade.Instance.GetDataManager().LevelData.TotalSubWordIndex - 1)},
                                         { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                   { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId }
        });
    }

    public static void LackCoinRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_lackcoin_gameplay",
               new Dictionary<string, string>() {
               { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void LackCoinRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_lackcoin_played",
               new Dictionary<string, string>() {
               { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void ButterFlyRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_butterfly_life",
               new Dictionary<string, string>() {
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetLastAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void ButterFlyRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_butterflylife_played",
               new Dictionary<string, string>() {
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetLastAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }


    public static void ButterFlyGameRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_butterfly_gameplay",
               new Dictionary<string, string>() {
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void ButterFlyGameRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_butterfly_played",
               new Dictionary<string, string>() {
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }




    public static void HalloweenLifeRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_holidays_life",
              new Dictionary<string, string>() {
               {"holidays_level",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel.ToString()},
                {"holidays_turn",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn.ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                           { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                  { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                     { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void HalloweenLifeRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_holidayslife_played",
                 new Dictionary<string, string>() {
              {"holidays_level",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel.ToString()},
                {"holidays_turn",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn.ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString() },
                          { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                  { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void HalloweenGameRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_holidays_gameplay",
                 new Dictionary<string, string>() {
              {"holidays_level",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel.ToString()},
                {"holidays_turn",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn.ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                           { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                  { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void HalloweenGameRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_holidays_played",
                new Dictionary<string, string>() {
              {"holidays_level",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel.ToString()},
                {"holidays_turn",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn.ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                          { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
                  { "installdays", string.Empty + CUtils.GetDays() },
                { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void AllRewardedVideoDisplay(string type)
    {
        GameAnalytics.LogEventWithParameters("video_displayed",
               new Dictionary<string, string>() {
                   { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "scene",  SceneManager.GetActiveScene().name},
                { "address",  type},
        });
    }

    public static void AllRewardedVideoComplete(string type)
    {
        GameAnalytics.LogEventWithParameters("video_complete",
               new Dictionary<string, string>() {
                    { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
              { "adCount", AppFacade.Instance.GetDataManager().PlayerData.VideoShowTimes.ToString()},
                { "scene",  SceneManager.GetActiveScene().name},
                { "address",  type},
        });
    }
    #endregion


    public static void ShopItemPurchaserSuccess(IapItem item)
    {
        string oldLeftCoins = string.Empty;
        if (XUtils.IsValidInt32(item.productCoins))
        {
            oldLeftCoins = (AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance - int.Parse(item.productCoins)).ToString();
        }
        else
        {
            oldLeftCoins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString();
        }

        string costMax = AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums.ToString();

        GameAnalytics.LogEventWithParameters("buyiap",
               new Dictionary<string, string>()
               {
                   {"iapType",item.productId.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty)},
                   { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString() },
                   { "DayNumber", AppFacade.Instance.GetDataManager().PlayerData.GetDaysGapInstallApp().ToString() },
                   { "remaincoins", oldLeftCoins },
                   { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                   { "pay_group","Group" + CUtils.GetPlayerADGroup() },
                   { "maxpay", costMax }
               });

        AppFacade.Instance.GetDataManager().ProcessData.BuyiapCostMax += costMax + ";";

        float dis = string.IsNullOrEmpty(item.productDollarPrice) ? 0 : float.Parse(item.productDollarPrice);
        if (dis <= 10)
        {
            FirebaseAnalytics.LogEvent("shop_less_10");
        }
        else if (dis <= 20)
        {
            FirebaseAnalytics.LogEvent("shop_10_20");
        }
        else if (dis <= 30)
        {
            FirebaseAnalytics.LogEvent("shop_20_30");
        }
        else if (dis <= 40)
        {
            FirebaseAnalytics.LogEvent("shop_30_50");
        }
        else
        {
            FirebaseAnalytics.LogEvent("shop_more_50");
        }
    }


    public static void FirstPaySuccess(IapItem item)
    {
        GameAnalytics.LogEventWithParameters("FirstPayItem",
               new Dictionary<string, string>() {
                   {"abslevel",AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
               {"iapType",item.productId.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty)},
               {"remaincoins",(AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance - int.Parse(item.productCoins)).ToString()},
               { "DayNumber", AppFacade.Instance.GetDataManager().PlayerData.GetDaysGapInstallApp().ToString() }
        });

        PlayerFreeTransShoped(item.productId.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty));
        PlayerChangePay(item.productId.Replace("com.wordguess.go.wordpuzzle.ios.us.", string.Empty));

        int days = CUtils.GetDays();
        if (days == 1)
        {
            Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AddedPaymentInfo);
        }

        if (days <= 3)
        {
            FBAppEvents.SpentCoins(decimal.ToInt32(item.product.metadata.localizedPrice), item.product.definition.id);
        }


        if (!string.IsNullOrEmpty(item.productDollarPrice) && float.Parse(item.productDollarPrice) > 9.99)
        {
            Dictionary<string, object> par = new Dictionary<string, object>();
            par[Facebook.Unity.AppEventParameterName.ContentID] = item.productId;
            par[Facebook.Unity.AppEventParameterName.ContentType] = "product";
            par[Facebook.Unity.AppEventParameterName.NumItems] = 1;
            par[Facebook.Unity.AppEventParameterName.PaymentInfoAvailable] = 1;
            par[Facebook.Unity.AppEventParameterName.Currency] = item.product.metadata.isoCurrencyCode;
            Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.InitiatedCheckout, float.Parse(item.productCoins), par);
        }


    }

    #region 82.Combo
    public static void Combo(int time)
    {
        if (time < 2)
        {
            return;
        }

        GameAnalytics.LogEventWithParameters("combo",
               new Dictionary<string, string>() {
               {"abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
               { "combo", time.ToString() }
        });

    }
    #endregion

    #region 84.PlayerType Change
    public static void TaggingPlayerPerTagChange()
    {
        GameAnalytics.LogEventWithParameters("user_type_change",
               new Dictionary<string, string>() {
               {
                   "iapType",
                   AppFacade.Instance.GetDataManager().BusinessData.theLastPayProductID
               }, {
                   "configname",
                   AppFacade.Instance.GetDataManager().BusinessData.PlayerTag
               },
               {
                   "abslevel",
                   AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()
               },
               {
                   "installday",
                   CUtils.GetDays () + string.Empty
               }
                            });
    }

    public static void PlayerTagChange(string from, string to)
    {
        GameAnalytics.LogEventWithParameters("player_type_change",
               new Dictionary<string, string>() {
               { "from", from },
               { "to",to },
               { "all",from + "_" + to},
               { "all_install",from + "_" + to + "_" + AppFacade.Instance.GetDataManager().PlayerData.GetDaysGapInstallApp()},
               { "all_login",from + "_" + to + "-" + AppFacade.Instance.GetDataManager().Localinfo.GetTotalLoginDays()}
        });
    }

    public static void AnlyTag(string postion)
    {
        GameAnalytics.LogEventWithParameters("action_change_position",
            new Dictionary<string, string>()
            {
               { "pos", postion},
        });
    }

    public static void PlayerTagChange_wrong(string from, string to)
    {
        GameAnalytics.LogEventWithParameters("player_type_change_wrong",
               new Dictionary<string, string>() {
               { "from", from },
               { "to",to }
        });
    }
    #endregion



    #region 54.Buy Hint
    #region quliac
    public static void GamePlayBtnHint2Success(HintPayType payType, int completeness, int wrongtimes)
    {
        string type = string.Empty;
        string level = string.Empty;

        if (AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel)
        {
            level = "hard";
        }
        else
        {
            level = "normal";
        }

        if (payType == HintPayType.SALE)
        {
            type = "sale";
        }
        else if (payType == HintPayType.COSTCOINS)
        {
            type = "normal";
        }
        else
        {
            type = "free";
        }
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            if (CUtils.IsHalloweenGame())
            {
                level = "holidays";
                GameAnalytics.LogEventWithParameters("gameplay_btn_hint2_success",
                    new Dictionary<string, string>()
                    {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString() },
                        { "leveltype", level},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                    });
            }
            else
            {
                level = "butterfly";
                GameAnalytics.LogEventWithParameters("gameplay_btn_hint2_success",
                    new Dictionary<string, string>() {
                         { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                        { "leveltype", level},
                        { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                    });
            }
        }
        else
        {
            GameAnalytics.LogEventWithParameters("gameplay_btn_hint2_success",
            new Dictionary<string, string>() {
                        { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString() },
                        { "leveltype", level},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
            });
        }


    }
    #endregion


    public static void GamePlayBtnHintConfirm(HintPayType payType, int completeness, int wrongtimes)
    {
        string type = string.Empty;
        string level = string.Empty;

        if (AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel)
        {
            level = "hard";
        }
        else
        {
            level = "normal";
        }

        if (payType == HintPayType.SALE)
        {
            type = "sale";
        }
        else if (payType == HintPayType.COSTCOINS)
        {
            type = "normal";
        }
        else
        {
            type = "free";
        }
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            level = "butterfly";
            GameAnalytics.LogEventWithParameters("gameplay_btn_hint_confirm",
            new Dictionary<string, string>() {

                       { "butterFlyabslevel", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel},
                        { "leveltype", level},
                        { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
            });

            GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                new Dictionary<string, string>() {
                  { "butterFlyabslevel", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel},
                        { "leveltype", level},
                        { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                });
        }
        else
        {


            GameAnalytics.LogEventWithParameters("gameplay_btn_hint_confirm",
            new Dictionary<string, string>() {
                        { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString() },
                        { "leveltype", level},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
            });

            GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                new Dictionary<string, string>() {
                        { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString() },
                        { "leveltype", level},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty}
                });
        }

        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
        {
            PlayerDailyHint("hint2_confirm", completeness, wrongtimes);
        }
    }

    /// <param name="completeness">Completeness.</param>
    /// <param name="wrongtimes">Wrongtimes.</param>
    public static void GamePlayBtnHintSpecific(int completeness, int wrongtimes)
    {
        string level = string.Empty;
        Dictionary<string, string> dic = new Dictionary<string, string>();
        if (AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel)
        {
            level = "hard";
        }
        else
        {
            level = "normal";
        }
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            level = "butterfly";
            WordData wd = AppFacade.Instance.GetDataManager().WordData;
            dic.Add("butterFlyabslevel", wd.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel);
            dic.Add("butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString());
            dic.Add("percent", completeness + string.Empty);
            dic.Add("wrongtimes", wrongtimes + string.Empty);
        }
        else
        {
            dic.Add("absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString());
            dic.Add("multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString());
            dic.Add("percent", completeness + string.Empty);
            dic.Add("wrongtimes", wrongtimes + string.Empty);
        }
        dic.Add("leveltype", level);
        GameAnalytics.LogEventWithParameters("gameplay_btn_hint_specific", dic);

        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
        {
            PlayerDailyHint("hint2", completeness, wrongtimes);
        }
    }

    /// <param name="count">Count.</param>
    /// <param name="payType">Pay type.</param>
    /// <param name="completeness">Completeness.</param>
    /// <param name="wrongtimes">Wrongtimes.</param>
    public static void GamePlayBtnHintMulti(int count, HintPayType payType, int completeness, int wrongtimes, int cost)
    {
        string type = string.Empty;
        string level = string.Empty;

        if (AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel)
        {
            level = "hard";
        }
        else
        {
            level = "normal";
        }

        if (payType == HintPayType.SALE)
        {
            type = "sale";
        }
        else if (payType == HintPayType.COSTCOINS)
        {
            type = "normal";
        }
        else
        {
            type = "free";
        }

        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            if (CUtils.IsHalloweenGame())
            {
                level = "holidays";
                GameAnalytics.LogEventWithParameters("gameplay_btn_hint_multi",
                    new Dictionary<string, string>()
                    {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                        { "leveltype", level},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty},
                        { "cost", cost.ToString()}
                    });

                GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                  new Dictionary<string, string>() {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                        { "leveltype", level},
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty},
                        { "cost", cost.ToString()}
                  });
            }
            else
            {
                level = "butterfly";
                GameAnalytics.LogEventWithParameters("gameplay_btn_hint_multi",
                    new Dictionary<string, string>() {

                       { "butterFlyabslevel", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel},
                        { "leveltype", level},
                        { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty},
                        { "cost", cost.ToString()}
                    });

                GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                    new Dictionary<string, string>() {
                  { "butterFlyabslevel", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.gamelevellist[0].index.ToString() + "_" + AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel},
                        { "leveltype", level},
                        { "butterFlyversion", AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.wordVersion.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty},
                        { "cost", cost.ToString()}
                    });
            }

        }
        else
        {
            GameAnalytics.LogEventWithParameters("gameplay_btn_hint_multi",
                new Dictionary<string, string>() {
                        { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString() },
                        { "leveltype", level},
                        { "multiLetter", count.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type},
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty},
                        { "cost", cost.ToString()}
                    });

            GameAnalytics.LogEventWithParameters("game_btn_hint_all",
                new Dictionary<string, string>() {
                        { "absLevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel.ToString() },
                        { "leveltype", level},
                        { "multiLetter", count.ToString() },
                        { "multiple", AppFacade.Instance.GetDataManager().BusinessData.HintRatio.ToString() },
                        { "cost_type", type },
                        { "percent", completeness + string.Empty},
                        { "wrongtimes", wrongtimes + string.Empty},
                        { "cost", cost.ToString()}
                    });
        }

        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.Daily)
        {
            PlayerDailyHint("hint3", completeness, wrongtimes);
        }
    }
    #endregion

    public static void gameplay_time_statistics(double time)
    {
        int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
        LevelData.GameMode gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode;
        string paySwith = CUtils.GetUserType();
        string mode = GetGameMode(gameMode);

        if (CUtils.IsHalloweenGame())
        {
            GameAnalytics.LogEventWithParameters("gameplay_time_statistics",
           new Dictionary<string, string>() {
                { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                { "time", time.ToString()},
                { "leveltype", mode},
                { "paySwitch", paySwith}
           });
        }
        else
        {
            GameAnalytics.LogEventWithParameters("gameplay_time_statistics",
               new Dictionary<string, string>() {
                { "time", time.ToString()},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "gameMode", mode},
                { "paySwitch", paySwith}
               });
        }

    }

    public static string GetGameMode(LevelData.GameMode mode)
    {
        string m = string.Empty;
        switch (mode)
        {
            case LevelData.GameMode.Classic:
                m = "Classic";
                break;
            case LevelData.GameMode.Daily:
                m = "Daily";
                break;
            case LevelData.GameMode.ButterFly:
                if (CUtils.IsHalloweenGame())
                {
                    m = "holidays";
                }
                else
                {
                    m = "Butterfly";
                }
                break;
            default:
                m = "Error";
                break;
        }
        return m;
    }


    public static void gameplay_slide_num(int count)
    {
        int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
        LevelData.GameMode gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode;
        string paySwith = CUtils.GetUserType();
        string mode = GetGameMode(gameMode);
        if (CUtils.IsHalloweenGame())
        {
            GameAnalytics.LogEventWithParameters("gameplay_slide_num",
                new Dictionary<string, string>() {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                        { "count", count.ToString()},
                        { "leveltype", mode},
                        { "paySwitch", paySwith}
                });

        }
        else
        {
            GameAnalytics.LogEventWithParameters("gameplay_slide_num",
                new Dictionary<string, string>() {
                        { "count", count.ToString()},
                        { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                        { "gameMode", mode},
                        { "paySwitch", paySwith}
                });
        }


    }

    public static void gameplay_time_slide(double averageTime)
    {
        int level = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel;
        LevelData.GameMode gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode;
        string paySwith = CUtils.GetUserType();
        string mode = GetGameMode(gameMode);
        if (CUtils.IsHalloweenGame())
        {
            GameAnalytics.LogEventWithParameters("gameplay_time_slide",
                new Dictionary<string, string>() {
                        { "abslevel", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel + 1).ToString()},
                        { "holidays_turn", (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn + 1).ToString() },
                        { "averageTime", averageTime.ToString()},
                        { "leveltype", mode},
                        { "paySwitch", paySwith}
                });
        }
        else
        {
            GameAnalytics.LogEventWithParameters("gameplay_time_slide",
                new Dictionary<string, string>() {
                        { "averageTime", averageTime.ToString()},
                        { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                        { "gameMode", mode},
                        { "paySwitch", paySwith}
                });
        }
    }
    #endregion


    public static void TaggingPlayerPerLogin()
    {
        GameAnalytics.LogEventWithParameters("user_type",
            new Dictionary<string, string>() {
                { "configname", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                {
                    "abslevel",
                    AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()
                },
                {
                    "firstType",
                    AppFacade.Instance.GetDataManager().BusinessData.FirstTag
                }
                       });
    }


    #region 55.Main_Red-Envelope3
    public static void DailySignClaim(Dictionary<string, string> giftCounts)
    {
        GameAnalytics.LogEventWithParameters("main_dailygift_click", giftCounts);
    }

    public static void DailySignShow()
    {
        GameAnalytics.LogEvent("dailypopup ");
    }

    public static void DailyWheelGift(string type, string param, int value)
    {
        GameAnalytics.LogEventWithParameters("daily_wheel_gift ",
            new Dictionary<string, string>() {
                { "adclass",  AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                {"type",type },
                {param, string.Empty+ value }
            });
    }
    #endregion

    #region 72.首次打开
    public static void Firstopen()
    {
        if (CUtils.CanReportCurrentPoint("Firstopen", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Firstopen");
    }
    #endregion

    #region 73.进入主界面 开始
    public static void Home_loaded_start()
    {
        if (CUtils.CanReportCurrentPoint("Home_loaded_start", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Home_loaded_start");
    }
    #endregion

    #region 74.进入主界面 完成
    public static void Home_loaded_end()
    {
        if (CUtils.CanReportCurrentPoint("Home_loaded_end", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Home_loaded_end");
    }
    #endregion

    #region 75.加载1-1关卡
    public static void Loadlevel1()
    {
        if (CUtils.CanReportCurrentPoint("Loadlevel1", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Loadlevel1");
    }
    #endregion

    #region 76.第一个单词被解出
    public static void Level1_spell1()
    {
        if (CUtils.CanReportCurrentPoint("Level1_spell1", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Level1_spell1");
    }
    #endregion

    #region 77.第二个单词被解出
    public static void Level1_spell2()
    {
        if (CUtils.CanReportCurrentPoint("Level1_spell2", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Level1_spell2");
    }
    #endregion

    #region 78.1-1通关popup
    public static void Level1pass_popup()
    {
        if (CUtils.CanReportCurrentPoint("Level1pass_popup", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Level1pass_popup");
    }
    #endregion

    #region 79.使用提示1
    public static void Hint1_teach()
    {
        if (CUtils.CanReportCurrentPoint("Hint1_teach", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Hint1_teach");
    }
    #endregion

    #region 80.提示2教学选择提示2
    public static void Hint2_teach_use()
    {
        if (CUtils.CanReportCurrentPoint("Hint2_teach_use", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Hint2_teach_use");
    }
    #endregion

    #region 81.提示2教学购买提示2
    public static void Hint2_teach_confirm()
    {
        if (CUtils.CanReportCurrentPoint("Hint2_teach_confirm", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Hint2_teach_confirm");
    }
    #endregion

    #region 82.Ratepopup关闭占比
    public static void Ratepopup_close()
    {
        if (CUtils.CanReportCurrentPoint("Ratepopup_close", true) == false)
        {
            return;
        }
        DataManager dm = AppFacade.Instance.GetDataManager();
        string userType = string.Empty;
        if (dm != null && dm.BusinessData != null)
        {
            userType = dm.BusinessData.PlayerTag;
        }
        GameAnalytics.LogEventWithParameters("Ratepopup_close",
            new Dictionary<string, string>()
            {
                        { "user_type", userType }
            });
    }
    #endregion

    #region 83.去广告行为操作引导弹窗
    public static void Removeads_explain()
    {
        if (CUtils.CanReportCurrentPoint("Removeads_explain", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Removeads_explain");
    }
    #endregion

    #region 84.单词额外奖励行为引导
    public static void Extraword_expain()
    {
        if (CUtils.CanReportCurrentPoint("Extraword_expain", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Extraword_expain");
    }
    #endregion

    #region 85.加载第13关
    public static void Load_level13()
    {
        if (CUtils.CanReportCurrentPoint("Load_level13", true) == false)
        {
            return;
        }
        GameAnalytics.LogEvent("Load_level13");
    }
    #endregion



    #region 91.PlayerWordGroup
    /// <summary>
    /// 取词源
    /// </summary>
    /// <param name="Organic">If set to <c>true</c> organic.</param>
    /// <param name="group">Group.</param>
    public static void PlayerWordGroup(bool Organic, string group)
    {

        string eventname = Organic ? "PlayerWordGroup_Organic" : "PlayerWordGroup_NoOrganic";
        GameAnalytics.LogEventWithParameters(eventname,
            new Dictionary<string, string>()
            {
                { "group", group}
            });
    }



    public static void PlayerLoadMainURLFailed()
    {
        GameAnalytics.fabridLogEvent("PlayerLoadMainURLFailed");
    }

    public static void PlayerWordLogin()
    {
        GameAnalytics.LogEventWithParameters("words_type_new",
            new Dictionary<string, string>()
            {
                { "word_types", string.Format("{0}_{1}", Language.settings.defaultLangCode, AppFacade.Instance.GetDataManager().PlayerData.PlayerWordGroup) },
                { "word_versions",AppFacade.Instance.GetDataManager().WordData.wordLib.wordVersion.ToString() },
            });
    }
    #endregion



    public static void PlayerAllotWordLogin()
    {
        GameAnalytics.LogEventWithParameters("words_group_new",
            new Dictionary<string, string>()
            {
                { "word_type", string.Format("{0}_{1}", Language.settings.defaultLangCode, AppFacade.Instance.GetDataManager().PlayerData.PlayerWordGroup) },
                { "word_versions",AppFacade.Instance.GetDataManager().WordData.wordLib.wordVersion.ToString() },
            });
    }


    #region 92.FB_sync
    public static void UseCloudSyncData()
    {
        GameAnalytics.LogEvent("Fb_use_progress");
        GameAnalytics.LogEventWithParameters("Fb_progresss_cloud",
            new Dictionary<string, string>() {
                { "FBLogin", AppFacade.Instance.GetDataSyncManager().IsFbLoggedIn().ToString()}
            });
    }

    public static void UseLocalSyncData()
    {
        GameAnalytics.LogEventWithParameters("Fb_progresss_local",
            new Dictionary<string, string>() {
                { "FBLogin", AppFacade.Instance.GetDataSyncManager().IsFbLoggedIn().ToString() }
            });
    }


    public static void SyncDataError(string error)
    {
        GameAnalytics.LogEventWithParameters("datasync_sync_error",

            new Dictionary<string, string>() {
                { "error",error}
            });
    }

    public static void DataSyncUpdateEconomicError(string error)
    {
        GameAnalytics.LogEventWithParameters("datasync_update_economic_error",
            new Dictionary<string, string>() {
                { "error", error}
            });
    }

    public static void DataSyncUpdateEconomic(string groupAB, string ratio)
    {
        GameAnalytics.LogEventWithParameters("datasync_update_economic",
            new Dictionary<string, string>() {
                { "class", groupAB},
                { "multiple", "test_price"+ratio},
            });

    }

    public static void UpdateDataError(string error)
    {
        GameAnalytics.LogEventWithParameters("datasync_update_error",
            new Dictionary<string, string>() {
                { "error", error}
            });
    }
    #endregion


    #region 103.各场景进入的进度埋点事件
    public static void PlayerGoToSceneWith1Progress(int progress)
    {
        GameAnalytics.LogEventWithParameters("PlayerGoToSceneWith1Progress",
                new Dictionary<string, string>()
                {
                    {
                        "Progress",
                        string.Format("{0}", progress)
                    }
                });
    }
    #endregion

    public static void PiggybankObtain()
    {
        GameAnalytics.LogEventWithParameters("piggybank_obtain",
            new Dictionary<string, string>()
            {
                {
                    "abslevel",
                    AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()
                },
                {
                    "Round",
                    AppFacade.Instance.GetDataManager().PiggyBankData.Level.ToString()
                },
                {
                    "tag",
                    AppFacade.Instance.GetDataManager().BusinessData.PlayerTag
                },
                {
                    "Times",
                    AppFacade.Instance.GetDataManager().PiggyBankData.PurchaseCount.ToString()
                }
            });
    }

    #region 114. UAC 事件埋点
    /// <summary>
    /// 上报UAC推广渠道
    /// </summary>
    /// <returns><c>true</c>, if UAC channel was reported, <c>false</c> otherwise.</returns>
    /// <param name="campaignid">Campaignid.</param>
    public static bool ReportUACChannel(string campaignid)
    {
        if (string.IsNullOrEmpty(campaignid))
        {
            return false;
        }

        string platform = string.Empty;

        platform = "Android";

        if (Const.UAC_CampaignID.Contains(campaignid))
        {
            GameAnalytics.LogEventWithParameters("uac_users",
                new Dictionary<string, string>()
                {
                    { "platform", platform },
                    { "appVersion",  Application.version  },
                    { "compaignId", campaignid },
                });
            return true;
        }

        return false;
    }

    #endregion

    #region 116.gift card events

    public static void MailCodeClaimClick()
    {
        GameAnalytics.LogEvent("MailSubmit");
    }

    public static void MailCodeClaimed(int coins, string type)
    {
        GameAnalytics.LogEventWithParameters("ReceiveGiftCard",
        new Dictionary<string, string>()
        {
                    { "coins", string.Empty + coins },
                    { "giftcardtype", string.Empty + type },
        });
    }

    public static void MultiHintError(int coins, int ok)
    {
        GameAnalytics.LogEventWithParameters("MultiHint_Error",
            new Dictionary<string, string>()
            {
                    { "coins", string.Empty + coins },
                    { "fixed", string.Empty + ok },
            });
    }


    public static void MailCodePanelShow()
    {
        GameAnalytics.LogEventWithParameters("Mail_Popup",
            new Dictionary<string, string>()
            {
                {
                    "abslevel",
                     AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()
                }
            });
    }
    #endregion

    #region 123.电视广告
    /// <summary>
    ///  订阅：
    /// 1.活动界面
    /// 2.商店界面
    /// 3.弹出界面
    /// 4.成功通知(领取金币，领取道具，一种通知界面)
    /// </summary>


    public static void SubscriptionActivityOnClick(string abslevel, string tag, string storeid, string productId)
    {
        GameAnalytics.LogEventWithParameters("Subscription_Activity_Click",
            new Dictionary<string, string>() {
                { "abslevel", abslevel },
                { "tag", tag },
                { "storeid", storeid },
                { "productId", productId }

            });
    }

    public static void SubscriptionStoreOnClick(string abslevel, string tag, string storeid, string productId)
    {
        GameAnalytics.LogEventWithParameters("Subscription_Shop_Click",
            new Dictionary<string, string>() {
                { "abslevel", abslevel },
                { "tag", tag },
                { "storeid", storeid },
                { "productId", productId }

            });
    }

    public static void SubscriptionPopup(string abslevel, string tag, string storeid, string productId)
    {
        GameAnalytics.LogEventWithParameters("Subscription_Popup",
            new Dictionary<string, string>() {
                { "abslevel", abslevel },
                { "tag", tag },
                { "storeid", storeid },
                { "productId", productId }

            });
    }

    public static void SubscriptionSuccess(string position, string abslevel, string tag, string storeid, string productId)
    {
        GameAnalytics.LogEventWithParameters("Subscription_Success",
            new Dictionary<string, string>() {
                { "position", position },
                { "abslevel", abslevel },
                { "tag", tag },
                { "storeid", storeid },
                { "productId", productId }

            });
    }

    #endregion

    /// <summary>
    /// 小猪活动的button 点击次数
    /// </summary>
    /// <param name="tag">Tag.</param>
    /// <param name="times">Times.</param>
    public static void PiggyBankClaimOnClick(string tag, string times)
    {
        GameAnalytics.LogEventWithParameters("pippybank_free",
            new Dictionary<string, string>() {
                { "tag", tag },
                { "times", times }
            });
    }

    /// <summary>
    /// 埋点 0是活动，1是任务
    /// </summary>
    public static void PlayerClickWindow(int type)
    {
        string name = string.Empty;

        if (type == 0)
        {
            name = "Events_buttun";
        }
        else
        {
            name = "Quests_buttun";
        }

        GameAnalytics.LogEventWithParameters("Map_Activity_buttun",
            new Dictionary<string, string>() {
                { "type", name }
            });
    }

    /// <summary>
    /// 埋点 0:combo,1:coin,2:levels
    /// </summary>
    public static void PlayerClickPlay(int type)
    {
        string name = string.Empty;

        if (type == 0)
        {
            name = "Combo_Played";
        }
        else if (type == 1)
        {
            name = "Coin_Played";
        }
        else if (type == 2)
        {
            name = "Levels_Played";
        }
        else if (type == 4)
        {
            name = "butterFly_Played";
        }

        GameAnalytics.LogEventWithParameters("Activity_gameplay_played",
            new Dictionary<string, string>() {
                { "type", name }
            });

    }


    /// <summary>
    /// combo的GO GO GO
    /// </summary>
    public static void PlayerClickDesDialogGo(int type)
    {
        string name = string.Empty;
        if (type == 0)
        {
            name = "Combo_Map_GO";
        }
        else if (type == 1)
        {
            name = "Coin_Map_GO";
        }
        else if (type == 2)
        {
            name = "Levels_Map_GO";
        }
        else if (type == 3)
        {
            name = "Butterfly_Map_GO";
        }
        GameAnalytics.LogEventWithParameters("Activity_Map_GO",
            new Dictionary<string, string>() {
                { "type", name }
            });

    }


    public static void PlayerClaimDailyQuest(QuestItem item)
    {
        string level = "easy";
        if (item.DifficultDegree == EventQuestItem.DifficultyDegree.Special)
        {
            level = "hard";
        }
        string param = string.Format("{0}{1}", level, item.itemID);

        GameAnalytics.LogEventWithParameters("PlayerFinishDailyQuests1",
            new Dictionary<string, string>() {
                { "argment", param }
            });
    }

    public static void PlayerClaimQuest(QuestItem item)
    {
        GameAnalytics.LogEventWithParameters("PlayerFinishQuests",
            new Dictionary<string, string>() {
                { "itemID", item.itemID }
            });
    }



    public static void QuestControllerOutRange()
    {
        GameAnalytics.LogEvent("QuestInsertOutRange");
    }

    public static void IapBeginInit()
    {
        GameAnalytics.LogEvent("initialize_shop_start");
    }

    public static void IapFailInit()
    {
        GameAnalytics.LogEvent("initialize_shop_failed");
    }

    public static void GiveGift(int progress)
    {
        GameAnalytics.LogEventWithParameters("Player_Rank_GiveGift",
              new Dictionary<string, string>()
              {
                { "progress", progress + string.Empty }
              });
    }

    public static void GiveGift_error(string info)
    {
        GameAnalytics.LogEventWithParameters("Player_Rank_GiveGift_error",
                          new Dictionary<string, string>()
                          {
                { "info", info}
                          });
    }

    public static void ButterflyGuideEvent(string eventName)
    {
        GameAnalytics.LogEvent(eventName);
    }

    #region 5.玩家新加的埋点事件

    #region 玩家购买小猪的埋点
    public static void PiggybankBuySuccess(IapItem item)
    {
        int coin = int.Parse(item.piggybanklimitcoins);
        int currentPiggyBankCoins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
        string state = currentPiggyBankCoins < coin ? "empty" : "full";

        int popuptimes = AppFacade.Instance.GetDataManager().PiggyBankData.Popuptimes;

        GameAnalytics.LogEventWithParameters("piggybank_success",
            new Dictionary<string, string>()
            {
                   { "content", state },
                   { "popuptimes", popuptimes.ToString() },
            });
    }

    #endregion

    #region 玩家打开小猪popup
    public static void PiggybankPopup(IapItem item)
    {
        int coin = int.Parse(item.piggybanklimitcoins);
        int currentPiggyBankCoins = AppFacade.Instance.GetDataManager().PiggyBankData.CurrencyBalance;
        int currentLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        string state = currentPiggyBankCoins < coin ? "empty" : "full";

        GameAnalytics.LogEventWithParameters("piggybank_popup",
        new Dictionary<string, string>()
        {
                   { "content", state },
                   { "abslevel", currentLevel.ToString() },
        });
    }

    #endregion
    #endregion

    #region 玩家超时的埋点

    public static void PlayerTimeUnReach()
    {
        GameAnalytics.LogEvent("PlayerTimeUnReach");
    }

    #endregion

    #region 玩家解锁成就的埋点
    public static void LogUnlockedAchievementEvent(string description)
    {

        var parameters = new Dictionary<string, object>();
        parameters[Facebook.Unity.AppEventParameterName.Description] = description;
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.UnlockedAchievement, parameters: parameters);
    }
    #endregion

    public static void UserGuide_ReduceLife()
    {
        GameAnalytics.LogEvent("UserGuide_ReduceLife_Got");
    }

    public static void Hint2TeachChoose()
    {
        GameAnalytics.LogEvent("Hint2_teach_choose");
    }

    public static void UserGuide_BuyLife()
    {
        GameAnalytics.LogEvent("UserGuide_BuyLife_Got");
    }

    public static void ButterflyGuide_Teach_ToMap()
    {
        GameAnalytics.LogEvent("teach_tomap");
    }
    public static void ButterflyGuide_Butterfly()
    {
        GameAnalytics.LogEvent("teach_butterFly_level1_play");
    }
    public static void ButterflyGuide_Btn_OK()
    {
        GameAnalytics.LogEvent("teach_butterFly_btn_OK");
    }
    public static void ButterflyGuide_Btn_Join()
    {
        GameAnalytics.LogEvent("teach_butterFly_btn_join");
    }
    public static void ButterflyGuide_Btn_Leave()
    {
        GameAnalytics.LogEvent("teach_leave_butterFly");
    }
    #region 副本相关


    public static void Halloween_firstopen(int abslevel, int butterFlyabslevel)
    {
        GameAnalytics.LogEventWithParameters("Halloween_firstopen",
            new Dictionary<string, string>()
            {
                    { "abslevel", abslevel.ToString ()},
                    { "butterFlyabslevel",butterFlyabslevel.ToString() }
            });
    }

    public static void Halloween_sidebar()
    {
        GameAnalytics.LogEvent("Halloween_sidebar");
    }

    public static void Halloween_reward_tips()
    {
        GameAnalytics.LogEvent("Halloween_reward_tips");
    }

    public static void Halloween_introduction_tips()
    {
        GameAnalytics.LogEvent("Halloween_introduction_tips");
    }
    #endregion

    #region 活动相关的和翻牌

    /// <summary>
    /// 活动相关的和翻牌
    /// 点击play
    /// </summary>
    public static void holidaysPlaybutton(int holidays_level, int holidays_turn)
    {
        GameAnalytics.LogEventWithParameters("holidaysPlaybutton",
            new Dictionary<string, string>()
            {
                { "holidays_level", holidays_level.ToString ()},
                { "holidays_turn", holidays_turn.ToString ()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()}
            });
    }

    /// <summary>
    /// holidays的翻牌
    /// </summary>
    /// <param name="lastMoves">Last moves.</param>
    /// <param name="failOutTimes">Fail out times.</param>
    public static void holidayswin_popup(int lastMoves, int failOutTimes)
    {
        GameAnalytics.LogEventWithParameters("holidayswin_popup",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                { "moves", lastMoves + string.Empty },
                { "losepopup", failOutTimes + string.Empty }
            });
    }

    /// <summary>
    /// holidays活动里面发现蝴蝶弹窗
    /// </summary>
    /// <param name="lastButterflys">Last butterflys.</param>
    public static void holidayscomeback_popup(int lastButterflys)
    {
        GameAnalytics.LogEventWithParameters("holidayscomeback_popup",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                { "butterFly", lastButterflys +string.Empty}
            });
    }

    /// <summary>
    /// holidays活动里面复活蝴蝶按钮的埋点
    /// </summary>
    /// <param name="buyRebirthTimes">Buy rebirth times.</param>
    /// <param name="lastButterflys">Last butterflys.</param>
    public static void holidayscomebacksuccess(int buyRebirthTimes, int lastButterflys)
    {
        GameAnalytics.LogEventWithParameters("holidayscomebacksuccess",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                { "comebackSuccess", buyRebirthTimes + string.Empty },
                { "butterFly", lastButterflys + string.Empty }
            });
    }

    /// <summary>
    /// holidays活动里面输局恢复放弃弹窗
    /// </summary>
    /// <param name="lastButterflyTimes">Last butterfly times.</param>
    public static void holidaysgiveup_popup(int lastButterflyTimes)
    {
        GameAnalytics.LogEventWithParameters("holidaysgiveup_popup",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                { "butterFly", lastButterflyTimes + string.Empty }
            });
    }

    /// <summary>
    /// holidays活动里面输局恢复弹窗
    /// </summary>
    /// <param name="loseTime">Lose time.</param>
    /// <param name="lastButterflys">Last butterflys.</param>
    public static void holidayslose_popup(int loseTime, int lastButterflys)
    {
        GameAnalytics.LogEventWithParameters("holidayslose_popup",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                { "losepopup", loseTime + string.Empty },
                { "butterFly", lastButterflys + string.Empty }
            });
    }

    /// <summary>
    /// holidays活动里面获取新的生命复活的弹窗
    /// </summary>
    /// <param name="isAd">If set to <c>true</c> is ad.</param>
    public static void holidayslife_popup(bool isAd)
    {
        GameAnalytics.LogEventWithParameters("ad_holidayslife_popup",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
		            { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "rewarded_shown",  isAd? "1":"0"},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    public static void holidayslifesuccess()
    {
        GameAnalytics.LogEventWithParameters("holidayslifesuccess",
            new Dictionary<string, string>()
            {
                {"holidays_level",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel).ToString()},
                {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn).ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()}
            });
    }


    public static void ad_holidays_close()
    {
        GameAnalytics.LogEventWithParameters("ad_holidays_close",
            new Dictionary<string, string>()
            {
                {"holidays_level",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel.ToString()},
                {"holidays_turn",AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn.ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
		            { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
        });
    }

    #region 翻牌
    public static void holidaysreward(int holidays_level, int holidays_turn)
    {
        PropData currentPropData = AppFacade.Instance.GetDataManager().PropStatisticsData.RewardOnce;
        int totalCoin = currentPropData.coin + currentPropData.hint1 * 50 + currentPropData.hint2 * 100 + currentPropData.hint3 * 280;
        GameAnalytics.LogEventWithParameters("holidaysreward",
            new Dictionary<string, string>()
            {
                {"holidays_level",holidays_level.ToString()},
                {"holidays_turn",holidays_turn.ToString()},
                {"data",AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.ToString()},
                { "hint1",currentPropData.hint1.ToString() },
                { "hint2",currentPropData.hint2.ToString() },
                { "hint3",currentPropData.hint3.ToString() },
                { "coins",currentPropData.coin.ToString() },
		            { "totalcoins", totalCoin.ToString() },
        });
    }
    #endregion
    #endregion
    #region 普通关卡相关的和翻牌
    public static void ButterflyWinPopup(int abslevel, int version, int moves)
    {
        GameAnalytics.LogEventWithParameters("butterFlywin_popup",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
                { "moves", moves + string.Empty },
                { "losepopup", AppFacade.Instance.GetDataManager().LevelData.ButterflyLevelFailedTimes+ string.Empty },
            });
    }

    public static void ButterflyRebirthPopup(int abslevel, int version)
    {
        GameAnalytics.LogEventWithParameters("butterFlycomeback_popup",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
            });
    }

    public static void ButterflyRebirthSuccess(int abslevel, int version, int comebackSuccess)
    {
        GameAnalytics.LogEventWithParameters("butterFlycomebacksuccess",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
                { "comebackSuccess", comebackSuccess+ string.Empty}
            });
    }

    public static void ButterflyGiveupPopup(int abslevel, int version)
    {
        GameAnalytics.LogEventWithParameters("butterFlygiveup_popup",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
            });
    }

    public static void ButterflyLosePopup(int abslevel, int version, int butterfly)
    {
        GameAnalytics.LogEventWithParameters("butterFlylose_popup",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
                { "butterFly", butterfly+ string.Empty}
            });
    }

    public static void ButterflyLifeSuccess()
    {
        GameAnalytics.LogEvent("butterFlylifesuccess");
    }

    public static void ButterflyLifePopup(int version, bool isButterFlyVideoIsAvailable)
    {
        GameAnalytics.LogEventWithParameters("butterFlylife_popup",
            new Dictionary<string, string>()
            {
                {"version",version.ToString()},
                {"butterFlyabslevel",CUtils.GetLastAbsButterflyLevel()},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
		            { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },                { "rewarded_shown", isButterFlyVideoIsAvailable? "1":"0"}
            });
    }

    public static void ButterflyLifeClose()
    {
        GameAnalytics.LogEventWithParameters("ad_butterfly_close",
            new Dictionary<string, string>()
            {
                 {"butterFlyabslevel", CUtils.GetLastAbsButterflyLevel()},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
		            { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId }
            });
    }
    public static void ButterflyPlay(int abslevel, int version)
    {
        GameAnalytics.LogEventWithParameters("butterFlyPlaybutton",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
            });
    }

    public static void ButterflyClaimGiftBox(int subworld, int index)
    {
        GameAnalytics.LogEventWithParameters("butterFlyreward",
            new Dictionary<string, string>()
            {
                {"abslevel",(subworld+1).ToString()+"-"+(index+1).ToString()}
            });
    }

    public static void ButterflyRetry(int abslevel, int version)
    {
        GameAnalytics.LogEventWithParameters("butterFlyretry",
            new Dictionary<string, string>()
            {
                {"abslevel",abslevel.ToString()},
                {"version",version.ToString()},
            });
    }



    #endregion

    #region 48.ButterflyConfig
    public static void ButtrflyConfig(string groupAB)
    {
        string days = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();

        GameAnalytics.LogEventWithParameters("butterfly_config",
            new Dictionary<string, string>()
            {
                { "Groupid", groupAB},
                { "Configid", string.Empty + 10001},
                { "installdays", days},
                { "campaign", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
            });
    }

    public static void ButterflyMapClick(bool isFirst)
    {
        int days = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        if (isFirst)
        {
            GameAnalytics.LogEventWithParameters("butterfly_mapfirst",
            new Dictionary<string, string>()
            {
                { "abslevel", days.ToString()}
            });
        }
        GameAnalytics.LogEventWithParameters("butterfly_map",
            new Dictionary<string, string>()
            {
                { "abslevel", days.ToString()}
            });
    }

    public static void LogAddedToCartEvent(string currency, string price)
    {
        var parameters = new Dictionary<string, object>();
        float p = 0.0f;
        if (price != null)
        {
            p = float.Parse(price);
        }
        parameters[Facebook.Unity.AppEventParameterName.Currency] = currency;
        Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.AddedToCart, valueToSum: p, parameters: parameters);
    }
    #endregion

    public static void FirebaseLogPuchase(string currency, string price)
    {
        if (currency == null)
        {
            currency = string.Empty;
        }

        if (price == null)
        {
            price = string.Empty;
        }

        GameAnalytics.LogEventWithParameters("PurchaseCustomEvent",
            new Dictionary<string, string>()
            {
                {"currency",currency},
                {"price",price}
            });
    }

    internal static void WrongWordRewardVideoDlgPopup()
    {
        GameAnalytics.LogEventWithParameters("ad_wrong_popup",
            new Dictionary<string, string>()
            {
                { "abslevel", CUtils.GetCurAbsClassicLevel ().ToString() },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void WrongWordRewardVideoDlgClose()
    {
        GameAnalytics.LogEventWithParameters("ad_wrong_close",
            new Dictionary<string, string>()
            {
                { "abslevel", CUtils.GetCurAbsClassicLevel ().ToString() },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }
    public static void WrongWordRewardVideoButtonClick()
    {
        GameAnalytics.LogEventWithParameters("ad_wrong_played",
            new Dictionary<string, string>()
            {
                { "abslevel", CUtils.GetCurAbsClassicLevel ().ToString() },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }

    public static void WrongWordRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_wrong_complete",
            new Dictionary<string, string>()
            {
                { "abslevel", CUtils.GetCurAbsClassicLevel ().ToString() },
                { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
		            { "installdays", string.Empty + CUtils.GetDays()},
		            { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
                 { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
            { "scene",  SceneManager.GetActiveScene().name}
        });
    }


    internal static void PiggyBankVideoAdClick()
    {
        GameAnalytics.LogEventWithParameters("ad_piggybank_click",
            new Dictionary<string, string>()
            {
                { "adslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString() },
                { "shoptype", CUtils.GetShopType() },
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
            });
    }

    internal static void PiggyBankRewardVideoComplete()
    {
        GameAnalytics.LogEventWithParameters("ad_piggybank_played",
            new Dictionary<string, string>()
            {

                { "adslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "shoptype", CUtils.GetShopType() },
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
            });
    }

    #region Group1

    public static void GiftPackageActivityEvent(string eventName, string tag, string storeid, string productId)
    {
        GameAnalytics.LogEventWithParameters(eventName,
            new Dictionary<string, string>() {
                { "tag", tag },
                { "storeid", storeid },
                { "productId", productId }

            });
    }
    #endregion


    /// <summary>
    /// Buys the not give.
    /// </summary>
    /// <param name="position">Position.</param>
    public static void BuyNotGive(string position, string id = "")
    {
        GameAnalytics.LogEventWithParameters("buyWithoutCoin",
                new Dictionary<string, string>() {
                { "position", position },
                { "productid",id}
                        });
    }

    #region 51.Data Statistics 9-4

    public static void MapActivityShare(string tag, string installDay)
    {
        GameAnalytics.LogEventWithParameters("map_activity_share",
            new Dictionary<string, string>() {
                { "adslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString() },
                { "adclass", tag },
                { "installday", installDay },

            });
    }

    public static void WinActivityShare(string tag, string installDay)
    {
        GameAnalytics.LogEventWithParameters("win_activity_share",
            new Dictionary<string, string>() {
                { "adslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString() },
                { "adclass", tag },
                { "installday", installDay },

            });
    }
    #endregion

    #region 5/4需求17.google install
    public static void FlurryLogPayment(string productName, string productId, double price, string currency, string transactionId)
    {
        GameAnalytics.FlurryLogPayment(productName, productId, 0, price, currency, transactionId, new Dictionary<string, string>());
    }
    #endregion
    #region 20.支付接入打点
    public static void BuyFailedNotInitialized(string productid)
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_fail_not_init",
            new Dictionary<string, string>()
            {
                { "itemid", productid},
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void BuyFailedNotAvailableToPurchase(string productid)
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_fail_not_available",
            new Dictionary<string, string>()
            {
                { "itemid", productid},
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void BuyStartUnityIap(string productid)
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_start_unityiap",
            new Dictionary<string, string>()
            {
                { "itemid", productid},
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void RestoreFailNotInitilized()
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_restore_not_init",
            new Dictionary<string, string>()
            {
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void RestoreStart()
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_restore_start",
            new Dictionary<string, string>()
            {
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void RestoreFail()
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_restore_no_purchases",
            new Dictionary<string, string>()
            {
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void RestoreFailPlatformError()
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_restore_platform_err",
            new Dictionary<string, string>()
            {
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void ShopInitSuccess()
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_init_success",
            new Dictionary<string, string>()
            {
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo}
            });
    }

    public static void ShopFailed(Product product, PurchaseFailureReason reason)
    {
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_fail_reason",
            new Dictionary<string, string>()
            {
                { "itemid", string.IsNullOrEmpty(product.definition.id) ? string.Empty : product.definition.id },
                { "transactionid", string.IsNullOrEmpty(product.transactionID) ? string.Empty : product.transactionID },
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo},
                { "reason", string.IsNullOrEmpty(reason.ToString()) ? string.Empty : reason.ToString()}
            });
    }

    public static void ShopSuccess(IapItem item)
    {
        if (item == null)
        {
            return;
        }
        string groupInfo = AppFacade.Instance.GetDataManager().ShopData.GroupId;
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        GameAnalytics.LogEventWithParameters("shop_success_custom",
            new Dictionary<string, string>()
            {
                { "itemid", item .product.definition.id},
                { "transactionid",item .product.transactionID},
                { "tag", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                { "storeid", groupInfo},
                { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
                { "installdays", dayInfo},
                { "coins", string.IsNullOrEmpty(item.productCoins)?"0":item.productCoins}
            });
    }
    #endregion
    #region Exception

    public static void PlaySceneEmpty(string position)
    {
        GameAnalytics.LogEventWithParameters("PlaySceneEmpty",
            new Dictionary<string, string>()
            {
                {
                    "position",
                     position
                }
            });
    }
    public static void Exception(string position)
    {
        GameAnalytics.LogEventWithParameters("PlayerException",
            new Dictionary<string, string>()
            {
                {
                    "info",
                     position
                }
            });
    }

    public static void ExceptionType(string position)
    {
        GameAnalytics.LogEventWithParameters("PlayerExceptionType",
            new Dictionary<string, string>()
            {
                {
                    "info",
                     position
                }
            });
    }
    #endregion

    #region 配置文件相关错误

    public static void ShopLoading(string state1, string state2)
    {
        GameAnalytics.LogEventWithParameters("shop_loading",
            new Dictionary<string, string>()
            {
                {
                    "urlstate",state1
                },
                {
                    "textstate",state2
                }
            });
    }
    public static void ShopOpenInitilize()
    {
        GameAnalytics.LogEvent("shop_open_init");
    }
    public static void RequestBusinessStart(string pos)
    {
        GameAnalytics.LogEventWithParameters("request_business_start",
                new Dictionary<string, string>() {
                { "pos", pos },
                        });


    }

    public static void RequestBusinessSuccess()
    {
        GameAnalytics.LogEvent("request_business_success");
    }

    public static void RequestBusinessFail(string pos)
    {
        GameAnalytics.LogEventWithParameters("request_business_fail",
                new Dictionary<string, string>() {
                { "pos", pos },
                        });
    }

    public static void RequestBusinessTimeOut(string pos)
    {
        GameAnalytics.LogEventWithParameters("request_business_timeout",
                new Dictionary<string, string>() {
                { "pos", pos },
                        });
    }
    #endregion

    #region 180.提示统计
    /// <summary>
    /// 统计本次打开商店界面后增加的道具数量
    /// </summary>
    /// <param name="currentPropData">Current property data.</param>
    public static void shop_reword_all(PropData currentPropData, int abslevel = 0)
    {
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        if (abslevel == 0)
        {
            abslevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        }


        int payswitch = AppFacade.Instance.GetDataManager().BusinessData.GetPaySwitch();
        string gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode.ToString();
        string leveltype = AppFacade.Instance.GetDataManager().LevelData.CurrentLevelType.ToString();
        if (CUtils.IsHalloweenGame())
        {
            gameMode = "holidays";
            GameAnalytics.LogEventWithParameters("shop_reword_all1",
                new Dictionary<string, string>()
                {
                    {"abslevel",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                    {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                    {"payswitch",  payswitch.ToString()},
                    {"leveltype",  gameMode},
                    { "leveldifficulty",  "holidays"},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "hint1",  currentPropData.hint1.ToString()},
                    { "hint2",  currentPropData.hint2.ToString()},
                    { "hint3",  currentPropData.hint3.ToString()},
                    { "coin", currentPropData.coin.ToString()}

                });

            GameAnalytics.LogEventWithParameters("shop_reword_all2",
                new Dictionary<string, string>()
                {
                    {"abslevel",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                    {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                    {"payswitch",  payswitch.ToString()},
                    {"leveltype",  gameMode},
                    { "leveldifficulty",  "holidays"},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "coin_all", AppFacade.Instance.GetDataManager().PropStatisticsData.Reward.equivalent_coin_all.ToString()},

                });
        }
        else
        {
            GameAnalytics.LogEventWithParameters("shop_reword_all1",
                new Dictionary<string, string>()
                {
                    {"abslevel",abslevel.ToString()},
                    {"payswitch",  payswitch.ToString()},
                    {"leveltype",  gameMode},
                    { "leveldifficulty",  leveltype},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "hint1",  currentPropData.hint1.ToString()},
                    { "hint2",  currentPropData.hint2.ToString()},
                    { "hint3",  currentPropData.hint3.ToString()},
                    { "coin", currentPropData.coin.ToString()}

                });

            GameAnalytics.LogEventWithParameters("shop_reword_all2",
                new Dictionary<string, string>()
                {
                    {"abslevel",abslevel.ToString()},
                    {"payswitch",  payswitch.ToString()},
                    {"leveltype",  gameMode},
                    { "leveldifficulty",  leveltype},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "coin_all", AppFacade.Instance.GetDataManager().PropStatisticsData.Reward.equivalent_coin_all.ToString()},

                });
        }

    }

    /// <summary>
    /// 统计打开商店界面时消耗的道具数量
    /// </summary>
    /// <param name="currentPropData">Current property data.</param>
    public static void shop_spend_all(PropData currentPropData, int abslevel = 0)
    {
        string dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays.ToString();
        if (abslevel == 0)
        {
            abslevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        }
        int payswitch = AppFacade.Instance.GetDataManager().BusinessData.GetPaySwitch();
        string gameMode = AppFacade.Instance.GetDataManager().LevelData.gameMode.ToString();
        string leveltype = AppFacade.Instance.GetDataManager().LevelData.CurrentLevelType.ToString();
        if (CUtils.IsHalloweenGame())
        {
            gameMode = "holidays";
            GameAnalytics.LogEventWithParameters("shop_spend_all1",
                new Dictionary<string, string>()
                {
                    {"abslevel",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                    {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                    {"payswitch", payswitch.ToString()},
                    {"leveltype",  gameMode},
                    { "leveldifficulty",  "holidays"},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "hint1",  currentPropData.hint1.ToString()},
                    { "hint2",  currentPropData.hint2.ToString()},
                    { "hint3",  currentPropData.hint3.ToString()},
                    { "coin", currentPropData.coin.ToString()}

                });

            GameAnalytics.LogEventWithParameters("shop_spend_all2",
                new Dictionary<string, string>()
                {
                    {"abslevel",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                    {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                    {"payswitch",payswitch.ToString()},
                    {"leveltype", gameMode},
                    { "leveldifficulty","holidays"},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "coin_all", AppFacade.Instance.GetDataManager().PropStatisticsData.Consume.equivalent_coin_all.ToString()},

                });
        }
        else
        {
            GameAnalytics.LogEventWithParameters("shop_spend_all1",
                new Dictionary<string, string>()
                {
                    {"abslevel",abslevel.ToString()},
                    {"payswitch",payswitch.ToString()},
                    {"leveltype", gameMode},
                    { "leveldifficulty",leveltype},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "hint1",  currentPropData.hint1.ToString()},
                    { "hint2",  currentPropData.hint2.ToString()},
                    { "hint3",  currentPropData.hint3.ToString()},
                    { "coin", currentPropData.coin.ToString()}

                });

            GameAnalytics.LogEventWithParameters("shop_spend_all2",
                new Dictionary<string, string>()
                {
                    {"abslevel",abslevel.ToString()},
                    {"payswitch",payswitch.ToString()},
                    {"leveltype", gameMode},
                    { "leveldifficulty",leveltype},
                    { "shop_group",AppFacade.Instance.GetDataManager().BusinessData.PlayerTag},
                    {"installdays", dayInfo},

                    { "coin_all", AppFacade.Instance.GetDataManager().PropStatisticsData.Consume.equivalent_coin_all.ToString()},

                });
        }

    }

    /// <summary>
    /// 打开商店界面时剩余的金币数量
    /// </summary>
    /// <param name="coins">Coins.</param>
    public static void ShopRemainCoins(int coins)
    {
        if (AppFacade.Instance.GetDataManager().LevelData.gameMode == LevelData.GameMode.ButterFly)
        {
            if (CUtils.IsHalloweenGame())
            {
                GameAnalytics.LogEventWithParameters("shop_remaincoins",
                new Dictionary<string, string>()
                {
                        {"abslevel",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+1).ToString()},
                        {"holidays_turn",(AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+1).ToString()},
                    { "remaincoins", coins.ToString() },
                    { "leveldifficulty",  "holidays" }
                });
            }
            else
            {
                GameAnalytics.LogEventWithParameters("shop_remaincoins",
                new Dictionary<string, string>()
                {
                    { "remaincoins", coins.ToString() },
                    { "leveldifficulty",  "butterfly"},
                    { "abslevel",  CUtils.GetCurAbsButterflyLevel()}
                });
            }
        }
        else
        {
            string type = AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel ? "hard" : "normal";
            GameAnalytics.LogEventWithParameters("shop_remaincoins",
            new Dictionary<string, string>()
            {
                { "remaincoins", coins.ToString() },
                { "leveldifficulty",  type},
                { "abslevel",  AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString() }
            });
        }
    }

    /// <summary>
    /// 打开商店频率
    /// </summary>
    public static void shop_pay_frequency()
    {
        double dayInfo = DateTime.Now.Subtract(AppFacade.Instance.GetDataManager().PlayerData.InstallAppTime).TotalDays;
        GameAnalytics.LogEventWithParameters("shop_pay_frequency",
                new Dictionary<string, string>()
                {
                                        { "pay_frequency", (AppFacade.Instance.GetDataManager().ShopData.PurchasedItems.Count / dayInfo) + string.Empty},
                });
    }
    #endregion
    #region 5/14 需求55 打点接入
    public static void PurchaserManagerStart()
    {
        GameAnalytics.LogEvent("purchasermanager_start");
    }

    public static void LoadBusinessCacheFile()
    {
        GameAnalytics.LogEvent("use_business_cache");
    }

    public static void RequestBusinessTimeOutReturn(string pos)
    {   GameAnalytics.LogEventWithParameters("request_business_timeout_back",
            new Dictionary<string, string>() {
                { "pos", pos },
                        });
    }
    #endregion

    #region 5/23 需求64 商店打点
    /// <summary>
    /// 商人点击打点
    /// </summary>
    /// <param name="campaign">Campaign.</param>
    /// <param name="storeId">Store identifier.</param>
    /// <param name="item">Item.</param>
    public static void ShopSaleItemButtonClick(string campaign, string storeId, IapItem item)
    {
        GameAnalytics.LogEventWithParameters("shop_offer_btn_click ",
            new Dictionary<string, string>() {
                { "campaign", campaign },
                { "storeId", storeId },
                { "productId", item.productId },
            });
    }
    #endregion



    #region 6.12需求33 埋点
    /// <summary>
    /// 错误上报
    /// </summary>
    /// <param name="progress">Progress.</param>
    public static void PortError(string progress)
    {
        GameAnalytics.LogEventWithParameters("PostBIError",
            new Dictionary<string, string>()
            {
                {
                    "type",progress
                }
            });
    }



    /// <summary>
    /// 正常上报
    /// </summary>
    /// <param name="progress">Progress.</param>
    public static void PortOK(string progress)
    {
        GameAnalytics.LogEventWithParameters("PostBIOk",
            new Dictionary<string, string>()
            {
                {
                    "type",progress
                }
            });
    }
    #endregion

    public static void NewFeatureUser()
    {
        GameAnalytics.LogEventWithParameters("newuser",
            new Dictionary<string, string>()
            {
                { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
                { "installday",CUtils.GetDays()+string.Empty },
                { "layer",AppFacade.Instance.GetDataManager().PlayerData.AdUserGroup },
            });
    }

    public static void FirstTimeWatchVideo(string address)
    {
        GameAnalytics.LogEventWithParameters("video_first_watch",
               new Dictionary<string, string>() {
                    { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "address",  address},
                { "scene",  SceneManager.GetActiveScene().name},
        });
    }

    public static void FreeUserLogin()
    {
        if (PlayerTagEnum.user_free.ToString().Equals(AppFacade.Instance.GetDataManager().BusinessData.PlayerTag))
        {
            string loginDistance = PlayerInfoUtils.GetLoginDistanceTime().ToString();
            string loginContinueDay = PlayerInfoUtils.GetLoginContinueDay().ToString();
            GameAnalytics.LogEventWithParameters("user_free_active",
            new Dictionary<string, string>()
            {
               {"login_continue_day",loginContinueDay},
               {"installdays",string.Empty+CUtils.GetDays()},
                {"onlinedays",string.Empty+AppFacade.Instance.GetDataManager().PlayerData.LoginDays},
                {"online_history_day",string.Empty+AppFacade.Instance.GetDataManager().PlayerData.MaxLoginConsecutiveDays},
                {"login_interval_day",loginDistance},

               { "abslevel", AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel.ToString()},
               { "butterFlyabslevel", CUtils.GetLastAbsButterflyLevel()},
                 { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString () },
                 { "remainhint", string.Empty + CUtils.GetRemainAllHint()},
            });
        }
    }

    public static void InterstitialAdShow(string levelType)
    {
        int holidaysLevel = -1;
        int holidaysTurn = -1;
        if (CUtils.IsHalloweenGame())
        {
            holidaysLevel = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel;
            holidaysTurn = AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn;
        }

        GameAnalytics.LogEventWithParameters("inter_shown",
        new Dictionary<string, string>()
        {
               { "abslevel", CUtils.GetCurAbsClassicLevel().ToString()},
               { "butterFlyabslevel", CUtils.GetCurAbsButterflyLevel()},
                { "holidays_level", holidaysLevel.ToString()},
                { "holidays_turn", holidaysTurn.ToString()},
               { "remaincoins", AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance.ToString() },
               { "remainhint", string.Empty + CUtils.GetRemainAllHint() },
               { "installdays", string.Empty + CUtils.GetDays() },
               { "onlinedays", string.Empty + AppFacade.Instance.GetDataManager().PlayerData.LoginDays },
               { "adclass", AppFacade.Instance.GetDataManager().BusinessData.PlayerTag },
               { "groupid", AppFacade.Instance.GetDataManager().ShopData.GroupId },
                { "levelType",  levelType},
        });
    }

    #region 分离后的错误
    /// <summary>
    /// 解锁不匹配
    /// </summary>
    /// <param name="unlock1">Unlock1.</param>
    /// <param name="unlock2">Unlock2.</param>
    public static void UnlockWordError(string unlock1, string unlock2)
    {
        GameAnalytics.fabricLogEventWithParameters("unlockword_error",
        new Dictionary<string, string>() {
        { "unlock_cprefs", unlock1 },
        { "unlock_uprefs", unlock2 }
                });
    }
    public static void UnlockSuWordError(string unlock1, string unlock2)
    {
        GameAnalytics.fabricLogEventWithParameters("unlocksubword_error",
        new Dictionary<string, string>() {
        { "unlock_cprefs", unlock1 },
        { "unlock_uprefs", unlock2 }
                });
    }

    public static void UnlockLevelError(string unlock1, string unlock2)
    {
        GameAnalytics.fabricLogEventWithParameters("unlocklevel_error",
        new Dictionary<string, string>() {
        { "unlock_cprefs", unlock1 },
        { "unlock_uprefs", unlock2 }
                });
    }

    /// <summary>
    /// 金币错误
    /// </summary>
    /// <param name="coin1">Coin1.</param>
    /// <param name="coin2">Coin2.</param>
    public static void CurrencyError(string coin1, string coin2)
    {
        GameAnalytics.fabricLogEventWithParameters("currency_error",
        new Dictionary<string, string>() {
        { "coin_cprefs", coin1 },
        { "coin_uprefs", coin2 }
                });
    }

    #endregion

    #region 124
    public static void EconomicGroupAB(string groupAB, string ratio)
    {
        GameAnalytics.LogEventWithParameters("hint_group",
                new Dictionary<string, string>() {
                    { "class", groupAB},
                    { "multiple", "test_price"+ ratio },
                        });

        BQAnalyReport.PlayerTagChange();
    }

    public static void HolidyaLogicCheck(string errorpos)
    {
        GameAnalytics.LogEventWithParameters("HolidyaLogicCheck",
                new Dictionary<string, string>() {
                    { "HolidyaLogicCheck", errorpos },
                });
    }
    #endregion


    public static void InterstitialOfferConflict()
    {
        GameAnalytics.fabridLogEvent("InterstitialOfferConflict");
    }
}
