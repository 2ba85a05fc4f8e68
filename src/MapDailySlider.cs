/*
 * Slides the daily-challenge panel in from the right and back out, and keeps the rest of the map
 * in step with it. Showing the panel hides the map world, banner, event window and red dot;
 * closing restores all of them. On Start it measures the panel after layout and opens it
 * automatically when process data requests it or a daily star result is pending. It may also
 * activate the first-time guide. The back button closes the panel only while it is shown and not
 * animating.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;
using UnityEngine.SceneManagement;

using UnityEngine.UI;
using LitJson;
using DG.Tweening;

public class MapDailySlider : MonoBehaviour
{
    public Transform content;
    public MapView mapView;
    public MapWorld MapWorld;

    private float childContentWidth;
    private float currentPanelWidth;
    private float targetMovePositionX;
    private Tweener MoveInOutTweener;
    public GameObject MapDailyGuid;

    public GameObject MapDailyGuidParent;
    private bool isAnimPlaying;

    IEnumerator InitDailyPanelPosition()
    {
        yield return new WaitForEndOfFrame();
        childContentWidth = content.GetComponent<RectTransform>().rect.width;
        currentPanelWidth = this.GetComponent<RectTransform>().rect.width;
        // The off-screen X is half of content plus panel width. For example, content 800 and panel
        // 1000 give 900, placing the content just past the right edge. Widths are read at end of
        // frame so layout has already run.
        targetMovePositionX = (childContentWidth + currentPanelWidth) / 2;
        content.localPosition = new Vector3(targetMovePositionX, content.localPosition.y, content.localPosition.z);
    }

    /// <summary>
    /// Any running slide is killed first, so a reversal starts from the current position instead of
    /// competing with the old tween.
    /// </summary>
    void DoMoveShowOrDisable(bool showOrDisable)
    {
        if(MoveInOutTweener != null)
        {
            MoveInOutTweener.Kill();
        }


        // isMapDailyShowing becomes true at the start of a show but false only when a hide
        // completes; isAnimPlaying blocks the back button during either slide.
        isAnimPlaying = true;
        if(showOrDisable) {
            MonoSingleton<StaticUI>.Instance.isMapDailyShowing = true;
            content.gameObject.SetActive(true);
            MoveInOutTweener = content.DOLocalMoveX(0, 0.8f).OnComplete(()=> {
                isAnimPlaying = false;
            });
        }
        else {
            MoveInOutTweener = content.DOLocalMoveX(targetMovePositionX, 0.8f).OnComplete(() =>
            {
                isAnimPlaying = false;
                MonoSingleton<StaticUI>.Instance.isMapDailyShowing = false;
                content.gameObject.SetActive(false);
            });
        }
    }

    public void ShowDailyPanel()
    {
        //小于31先条用户引导
        if(AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel < Const.DailyUnlockLevel)
        {
            Toast.instance.ShowMessage(Language.Get("Guide_DailyUnlock"), 2.5f, ToastPositionEnum.high);
            return;
        }

        // Reached only from absolute unlock level 31 upward; lower levels see just the toast and
        // nothing else changes.
        DoMoveShowOrDisable(true);
        mapView.HandleShouldHide(false);
        this.MapWorld.ShowOrHidenMap(false);

        Sound.instance.Play(Sound.Others.PanelShow);


        // The banner and event-window events are fired from coroutines 0.01 seconds later rather
        // than within this call; closing fires its matching events immediately.
        StartCoroutine(hideBanenr());


        StartCoroutine(HideEventWindow());
    }

    IEnumerator hideBanenr()
    {
        yield return new WaitForSeconds(0.01f);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
    }

    IEnumerator HideEventWindow()
    {
        yield return new WaitForSeconds(0.01f);
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.EventQuestWindowHiden, true);

        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.RedDot, false);
    }

    public void CloseDailyPanel()
    {
        BetaLog.Log.Info(">>>> CloseDailyPanel");
        DoMoveShowOrDisable(false);
        mapView.HandleShouldHide(true);
        this.MapWorld.ShowOrHidenMap(true);

        Sound.instance.Play(Sound.Others.PanelShow);

        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);

        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.EventQuestWindowHiden, false);

        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.RedDot, true);
    }



    // Use this for initialization
    void Start()
    {
        StartCoroutine(InitDailyPanelPosition());
        StartCoroutine(DoFlyStarAnim());
        StartCoroutine(IntoMapShowDailyPanel());
        CheckMapDailyGuid();
        AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.normal, onBackPressed);
    }

    void OnDestroy()
    {
        AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.normal, onBackPressed);
    }

    /// <summary>
    /// Returns true to consume the back press only when the panel is open and idle; otherwise it
    /// returns false and does nothing.
    /// </summary>
    private bool onBackPressed()
    {
        if (MonoSingleton<StaticUI>.Instance.isMapDailyShowing&&!isAnimPlaying)
        {
            CloseDailyPanel();
            return true;
        }
        return false;
    }
    

    /// <summary>
    /// Waits a frame before reading the flag, then clears it so each request opens the panel only
    /// once.
    /// </summary>
    IEnumerator IntoMapShowDailyPanel()
    {
        yield return new WaitForEndOfFrame();

        if (AppFacade.Instance.GetDataManager().ProcessData.IntoMapShowDailyPanel)
        {
            AppFacade.Instance.GetDataManager().ProcessData.IntoMapShowDailyPanel = false;
            ShowDailyPanel();
        }
    }

    IEnumerator DoFlyStarAnim()
    {
        switch (AppFacade.Instance.GetDataManager().ProcessData.dailyGetStar)
        {
            case -1: //have no get star
                break;
            case 0: //reget star = ep 0star
                ShowDailyPanel();
                break;
            case 1:
            case 2:
            case 3://normal get star
                DailySelectController.instance.DoGetStarEffect(AppFacade.Instance.GetDataManager().ProcessData.dailyGetStar);
                ShowDailyPanel();
                break;
        }

        // Reset to -1 a frame later so the result is handled once. Values outside -1 to 3 are
        // cleared without any action.
        yield return new WaitForEndOfFrame();
        AppFacade.Instance.GetDataManager().ProcessData.dailyGetStar = -1;
    }


    /// <summary>
    /// Skips the guide while the butterfly entry is unlocked but its button has never been clicked.
    /// Otherwise the guide appears once, for English players at level 31 or above who have not seen
    /// it. The MapSceneDailyShow event makes MapActivityCanvas hold back banClick pop-ups.
    /// </summary>
    void CheckMapDailyGuid()
    {
        // For example, FirstUnlockLevel 20 and CurrentAbsUnlockLevel 21 give 20 >= 20, so while
        // the button is unclicked the guide waits.
        if (AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel - 1 >= AppFacade.Instance.GetDataManager().ButterflyData.FirstUnlockLevel && !UPlayerPrefs.GetBool("ButterflyEnterBtnClicked", false))
        {
            return;
        }

        if (!AppFacade.Instance.GetDataManager().PlayerData.MapDailyGuidIsShowed && AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel >= Const.DailyUnlockLevel && Language.settings.defaultLangCode == "EN")
        {
            MapDailyGuid.SetActive(true);
            CPlayerPrefs.SetInt("MapDailyGuid", 1);
            EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.MapSceneDailyShow, true);
            MonoSingleton<StaticUI>.Instance.isUserGuideShowing = true;
        }
    }


    void Update()
    {
    }

    public void ClickHelp()
    {
        DialogController.instance.ShowDialog(DialogType.SpecialLevelDialog, DialogShow.STACK, null);
    }
}
