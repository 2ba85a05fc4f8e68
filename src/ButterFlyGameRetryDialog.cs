/*
 * Shows the map-side dialog after a butterfly level is lost or given up, and lets the player spend
 * one life to replay that level. Show(quitType) stores the quit type, then the parameterless Show
 * picks the lose or give-up panel, fills the caught/target count and the subworld-level title,
 * opens the dialog and fires "ButterflyGameLose". OnRetryClick either sends the player to the life
 * shop or spends a life and reloads the butterfly game scene with the same level index.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ButterFlyGameRetryDialog : Dialog {

    public GameObject PartLose;
    public GameObject PartGiveUp;
    public Text title;
    public Text target;

    /// <summary>
    /// Set only through Show(quitType); calling the parameterless Show first leaves it at the
    /// enum's default value.
    /// </summary>
    private LevelData.ButterflyModeQuitType quitType;

    public void Show(LevelData.ButterflyModeQuitType quitType)
    {
        this.quitType = quitType;

        Show();
    }

    public override void Show()
    {
        // Subworld and level are zero-based and the title adds 1 to each, so subworld 0, level 2
        // reads "1-3" after the level label.
        int subWorld = AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentSubworld;
        int subWorldLevel = AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentLevel;
        int level = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex;
        
        if (quitType == LevelData.ButterflyModeQuitType.Lose)
        {
            PartLose.SetActive(true);
            PartGiveUp.SetActive(false);

            // The target comes from the word library entry for the absolute level index; 4 caught
            // against a target of 10 shows "4/10".
            var gameLevel = AppFacade.Instance.GetDataManager().WordData.ButterFlyWordLib.GetGameLevel(level);
            target.text = string.Format("{0}/{1}", AppFacade.Instance.GetDataManager().LevelData.CatchedButterflyCount, gameLevel.target);
        }
        else if (quitType == LevelData.ButterflyModeQuitType.GiveUp)
        {
            PartLose.SetActive(false);
            PartGiveUp.SetActive(true);
        }

        // For any other quit type both panels keep their current state, but the title is still
        // set.
        if (title != null)
        {
            title.text = string.Format("{0} {1}-{2}", Language.Get("Common_Text_Level"), (subWorld + 1), (subWorldLevel + 1));
        }

        base.Show();
        
        EventUtil.EventDispatcher.TriggerEvent("ButterflyGameLose");

    }

    public void OnRetryClick() {
        PlayButton();

        int level = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex;

        int life = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        // With zero or fewer lives the shop dialog opens and this one closes without spending
        // anything.
        if(life <= 0){
            DialogController.instance.ShowDialog(DialogType.BuyLifeDialog);
            Close();
            return;
        }
        AppFacade.Instance.GetLocalNotificationManager().SendButterflyNotify();
        // Spending from a full heart count is the first drop below full, so the recovery timer
        // starts now.
        if(life == GD.Config("heart_full")){
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now;
        }
        // Life is at least 1 here, so the count never goes below zero.
        AppFacade.Instance.GetDataManager().PlayerData.LifeCount = life - 1;

        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.ButterFly;
        AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex = level;
        Close();

        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("ButterFlyGameScene");
    }


}
