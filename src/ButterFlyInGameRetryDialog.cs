/*
 * Shows the retry dialog inside the running butterfly game scene, where a retry resets the level
 * in place instead of loading a scene. OnEnable runs each time the dialog becomes active. It sets
 * IsOpen, reopens the click guard, fills the caught/target count from the live game's status panel
 * and the level title, picks the lose or give-up panel and fires "ButterflyGameLose". A retry
 * plays the heart-flight animation and calls butterflyGame.ResetLevel. The dialog closes one
 * second after the flight ends. Close clears IsOpen and deactivates the object once the close
 * animation's length has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using DG.Tweening;
using System;
using EventUtil;

public class ButterFlyInGameRetryDialog : InGameDialog {

    public GameObject PartLose;
    public GameObject PartGiveUp;

    public ButterFlyGame butterflyGame;

    public Text title;
    public Text target;

    public GameObject heartObj;
    public GameObject missHeartObj;

    private LevelData.ButterflyModeQuitType quitType;
    
    /// <summary>
    /// Cleared on the first retry click and restored only by OnEnable, so further taps during one
    /// showing are ignored, even after a tap that only opened the life shop.
    /// </summary>
    private bool canClick = true;
    /// <summary>
    /// Static so other code can ask whether the dialog is up; true from OnEnable until Close.
    /// </summary>
    public static bool IsOpen { get; private set; }

    protected override void OnEnable()
    {
        base.OnEnable();
        canClick = true;
        IsOpen = true;

        // One-based absolute level for the title: index 4 shows "5".
        int level = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex + 1;
        target.text = string.Format("{0}/{1}", AppFacade.Instance.GetDataManager().LevelData.CatchedButterflyCount, butterflyGame.statusPanel.target);
        
        if (quitType == LevelData.ButterflyModeQuitType.Lose)
        {
            PartLose.SetActive(true);
            PartGiveUp.SetActive(false);
        }
        else if (quitType == LevelData.ButterflyModeQuitType.GiveUp)
        {
            PartLose.SetActive(false);
            PartGiveUp.SetActive(true);
        }

        if (title != null)
        {
			title.text = Language.Get ("Common_Text_Level") + " " + level;
        }

        EventUtil.EventDispatcher.TriggerEvent("ButterflyGameLose");
    }

    public void OnRetryClick() {
        if (!canClick) {
            return;
        }

        canClick = false;

        GDAudio.PlaySound("Word Garden_heart");

        int level = AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex;

        int life = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        if(life <= 0){
            DialogController.instance.ShowDialog(DialogType.BuyLifeDialog);
            return;
        }
        AppFacade.Instance.GetLocalNotificationManager().SendButterflyNotify();
        // Spending from a full heart count starts the recovery timer.
        if (life == GD.Config("heart_full"))
        {
            AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime = DateTime.Now;
        }

        // The flight goes from heartObj to missHeartObj, and the close countdown starts only in
        // its completion callback.
        MonoSingleton<StaticUI>.Instance.SubHeartFly(
            heartObj.transform.position, 
            missHeartObj.transform.position, 
            () => {
                StartCoroutine(WaitClose());
            }
        );

        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.ButterFly;
        AppFacade.Instance.GetDataManager().LevelData.ButterFlyLevelIndex = level;

        // Runs right away, while the heart animation is still in flight.
        butterflyGame.ResetLevel();
    }

    IEnumerator WaitClose()
    {
        // A one-second pause after the flight lands, before the hide trigger and close.
        yield return new WaitForSeconds(1f);

        ani.SetTrigger("hide");
        Close();
    }

    public void CloseButtonClick()
    {
        // Leaves the game for the Login scene without closing the dialog first.
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Login");
    }

    public virtual void Close()
    {
        IsOpen = false;
        StartCoroutine(CloseCor());
    }

    protected virtual IEnumerator CloseCor()
    {
        // Waiting for the close clip's length lets the hide animation finish before the object is
        // switched off.
        yield return new WaitForSeconds(closeAnimation.length);
        this.gameObject.SetActive(false);
    }
}
