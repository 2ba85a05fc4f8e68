/*
 * Runs rewarded video ads through IronSourceAgent and turns them into in-game rewards. A request
 * passes CanReward, opens the video and stores a single callback in static state. The native
 * success, failure and close hooks set flags and read placement info, and the close hook reports
 * both flags on the main thread. Reward wraps this with logging, a note to the user layer and a TV
 * button recheck. GameReward, TryShowShopAdUI and TryShowWrongAdUI grant coins or a hint and open
 * the offer and success dialogs.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Newtonsoft.Json;
using System;

public class GDAd {
    #region INFO

    /// <summary>
    /// Filled from placement_id and placement_name in the native callback JSON. Cleared before each
    /// show, so it stays empty if the JSON lacks those keys.
    /// </summary>
    public static string RewardAdId { get; private set; }
    public static string RewardAdPlatform { get; private set; }

    #endregion

    #region NATIVE

    /// <summary>
    /// Collected by the native hooks between show and close, then reported together when the ad
    /// closes.
    /// </summary>
    static bool isNativeRewarded = false;
    static bool isNativeError = false;

    /// <summary>
    /// Only one pending callback is held, so a second show before close replaces the first
    /// callback.
    /// </summary>
    static GDAdCallback rewardAdCallback;

    static bool NativeIsLoadRewardAd () {

        return IronSourceAgent.IsRewardedVideoAvailable ();
    }
    static void NativeCallRewardAd (GDAdCallback callback) {

        isNativeRewarded = false;
        isNativeError = false;

        // Stored until NativeOnRewardAdClosed, which invokes it and then clears it.
        rewardAdCallback = callback;

        RewardAdId = string.Empty;
        RewardAdPlatform = string.Empty;

        IronSourceAgent.ShowRewardBasedVideo ();
    }

    /// <summary>
    /// Only records success and placement info. The game callback waits for the close hook.
    /// </summary>
    public static void NativeOnRewardAdSuccess (string jsonData) {

        isNativeRewarded = true;

        TryGetAdInfo (jsonData);
    }
    public static void NativeOnRewardAdFailed (string jsonData) {

        isNativeError = true;

        TryGetAdInfo (jsonData);
    }

    /// <summary>
    /// Hops to the main thread through Loom before touching game state. It then clears the callback
    /// and the flags, so a close with no pending show does nothing.
    /// </summary>
    public static void NativeOnRewardAdClosed () {
        Loom.QueueOnMainThread (() => {

            if (rewardAdCallback != null) {
                rewardAdCallback.Invoke (isNativeRewarded, isNativeError);
            }
            rewardAdCallback = null;

            isNativeRewarded = false;
            isNativeError = false;
        });
    }

    public static void NativeInitAd () {
        IronSourceAgent.InitRewardVideo ();
    }
    /// <summary>
    /// A parse failure is only logged as a warning, and the placement fields keep their values,
    /// which are empty after a fresh show.
    /// </summary>
    static void TryGetAdInfo (string jsonData) {
        try {//解析数据格式

            Dictionary<string,string> jsonInfo = JsonConvert.DeserializeObject<Dictionary<string,string>>(jsonData);
            if (jsonInfo != null) {
                if (jsonInfo.TryGetValue("placement_id", out string placementId)) {
                    RewardAdId = placementId;
                }
                if (jsonInfo.TryGetValue("placement_name", out string placementName)) {
                    RewardAdPlatform = placementName;
                }
            }
        } catch (Exception e) {
            GDDebug.PrintWarning (e.Message);
        }
    }

    #endregion

    #region LOGIC

    /// <summary>
    /// True only when a video is loaded and the user layer allows an ad for this scene.
    /// </summary>
    public static bool CanReward (RewardAdScene scene) {

        if (!NativeIsLoadRewardAd ())
            return false;

        if (!GD.UserLayer.CanShowRewardAd (scene))
            return false;

        return true;
    }

    /// <summary>
    /// 视频广告
    /// </summary>
    /// <param name="callback"></param>
    public static void Reward (RewardAdScene scene, GDAdCallback callback) {
        // On close, a watched ad is logged and passed to the user layer. The TV button is always
        // rechecked before the caller's callback runs.
        if (CanReward (scene)) {

            GDLog.RewardAdClicked (scene);

            NativeCallRewardAd (delegate (bool result, bool error) {
                if (result) {
                    GDLog.RewardAdWatched (scene);
                    GD.UserLayer.ShowRewardAd (scene);
                }

                CheckTVButton ();

                callback.Invoke (result, error);
            });


        } else {
            // When no ad can be shown, the callback runs at once with (false, false), and no ad
            // logs are written.
            CheckTVButton ();
            callback.Invoke (false, false);
        }
    }

    /// <summary>
    /// 游戏中看视频加金币
    /// </summary>
    public static void GameReward () {
        Reward (RewardAdScene.Game, delegate (bool result, bool error) {
            // On a display error, the failure is logged and the method returns without the finish
            // log.
            if (error) {//激励视频，展示失败
                GDLog.BQADFailure (GDBQ_AdType.game_rewarded_video);
                return;
            }
            if (result) {
                // RewardAdCoin is read after the ad closes, and the same amount is added, shown
                // and logged.
                int coins = GD.UserLayer.RewardAdCoin;
                GD.Coin += coins;
                ShowAdSuccessUI (coins);

                GDLog.BQRewardCoin (GDBQ_RewardType.game_rewarded_video, coins);
            }
            GDLog.BQADFinish (GDBQ_AdType.game_rewarded_video);
        });
    }

    /// <summary>
    /// 显示特价商品广告
    /// </summary>
    public static void TryShowShopAdUI () {
        if (CanReward (RewardAdScene.Shop)) {
            GDLog.RewardAdPoped (RewardAdScene.Shop);

            // The coin amount is read before the offer dialog opens, so the amount granted matches
            // the amount the dialog showed.
            int coins = GD.UserLayer.RewardAdCoin;
            ShowShopAdUI (coins, delegate (bool result, bool error) {
                if (error) {//激励视频，展示失败
                    GDLog.BQADFailure (GDLog.GetShopAdType ());
                    return;
                }
                if (result) {
                    GD.Coin += coins;
                    ShowAdSuccessUI (coins);

                    GDLog.BQRewardCoin (GDBQ_RewardType.game_shop_ad, coins);
                }

                GDLog.BQADFinish (GDLog.GetShopAdType ());
            });
        }
    }

    /// <summary>
    /// 显示错误后广告
    /// </summary>
    public static bool TryShowWrongAdUI (int num) {
        // Returns true once the offer dialog is shown, whether or not the player later watches the
        // ad.
        if (GD.UserLayer.SatisfyWrongCondition (num)) {
            if (CanReward (RewardAdScene.GameWrongWord)) {

                GDLog.RewardAdPoped (RewardAdScene.GameWrongWord);

                ShowWrongAdUI (delegate (bool result, bool error) {
                    if (error) {//激励视频，展示失败
                        GDLog.BQADFailure (GDBQ_AdType.wrong_word_ad);
                        return;
                    }
                    if (result) {
                        // Grants one Hint1 and then triggers the normal hint click.
                        GD.Hint1++;
                        LevelMaster.instance.gamePtr._skillManager._normalHint.HintClick ();

                        GDLog.BQRewardItem (GDBQ_RewardType.wrong_word_ad, 30201, 1);
                    }
                    GDLog.BQADFinish (GDBQ_AdType.wrong_word_ad);
                });

                return true;
            }
        }
        return false;
    }

    #endregion

    #region AD USER INTERFACE

    /// <summary>
    /// 显示看广告奖励成功
    /// </summary>
    /// <param name="coins"></param>
    static void ShowAdSuccessUI (int coins) {
        Dialog dg = GD.ShowDialog<Dialog> ("Ad/AdSuccessUI", DialogShow.STACK);
        Image coinImage = GD.Seek<UnityEngine.UI.Image> (dg, "Coin");
        Text txt = GD.Seek<Text> (dg, "CoinText");
        // For example, 50 coins shows as "x50".
        txt.text = "x" + coins;

        Button btn = GD.Seek<Button> (dg, "Button");
        btn.SetClick (delegate () {

            // The coin flight starts from the Coin image's position as the dialog closes.
            MonoSingleton<StaticUI>.Instance.CoinsFly(coinImage.rectTransform.position);
            dg.Close ();
        });
    }

    /// <summary>
    /// 显示特价商品广告
    /// </summary>
    /// <param name="coins"></param>
    /// <param name="callback"></param>
    static void ShowShopAdUI (int coins, GDAdCallback callback) {
        Dialog dg = GD.ShowDialog<Dialog> ("Ad/ShopAdUI", DialogShow.STACK);

        Text txt = GD.Seek<Text> (dg, "CoinText");
        // The label's own text is the format pattern, so it must hold a {0} slot for the coin
        // count.
        txt.text = string.Format (txt.text, coins);

        Button btn_ad = GD.Seek<Button> (dg, "AdButton");
        btn_ad.SetClick (delegate () {
            dg.Close ();
            // The dialog closes first. Reward checks CanReward again, so an ad that has since
            // become unavailable yields (false, false).
            Reward (RewardAdScene.Shop, callback);
        });

        Button btn_close = GD.Seek<Button> (dg, "CloseButton");
        btn_close.SetClick (delegate () {
            // Closing without watching never calls the callback, so no finish or failure log is
            // written.
            dg.Close ();
        });
    }

    /// <summary>
    /// 显示错误后广告
    /// </summary>
    /// <param name="callback"></param>
    static void ShowWrongAdUI (GDAdCallback callback) {
        Dialog dg = GD.ShowDialog<Dialog> ("Ad/WrongAdUI", DialogShow.STACK);

        Button btn_ad = GD.Seek<Button> (dg, "AdButton");
        btn_ad.SetClick (delegate () {
            dg.Close ();
            Reward (RewardAdScene.GameWrongWord, callback);
        });

        Button btn_close = GD.Seek<Button> (dg, "CloseButton");
        btn_close.SetClick (delegate () {
            dg.Close ();
        });
    }

    //看完在线礼物检测
    static void CheckTVButton () {

        LevelMaster gameMaster = LevelMaster.instance;
        // Runs only while a LevelMaster exists and has an active game.
        if (gameMaster && gameMaster.gamePtr) {
            GDDebug.Print ("TV CK");

            gameMaster.CheckTVButton ();
        }
    }


    #endregion
}
