/*
 * Entry for a coin, level or combo activity. SetInfo records the type and puts this item's
 * TimeText into the matching slot of the shared CurrentActivityData, where countdown text can be
 * written. OnDestroy empties that slot so no destroyed Text stays referenced there. The effect
 * object follows ActivityPanelShow. ClickGo opens the activity panel only after the network and
 * data checks pass.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable
#pragma warning disable 618

// 更新时间显示
// 跳转

public class OnLineActivityItem : MonoBehaviour
{
    /// <summary>
    /// Holds the enum's default member until SetInfo is called.
    /// </summary>
    ActivityEnum type;
	public Text TimeText;
	public GameObject effect;

    #region Unity Funcations
    private void Start()
    {
        EventUtil.EventDispatcher.AddEventListener<bool>(GlobalEvents.ActivityPanelShow, ShowEffect);
    }


    private void ShowEffect(bool show)
    {
        if (effect)
        {
            effect.SetActive(show);
        }
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener<bool>(GlobalEvents.ActivityPanelShow, ShowEffect);
        // Each type has a single shared slot. If two items register the same type, the later one
        // overwrites the earlier, and destroying either empties the slot.
        switch (type)
        {
            case ActivityEnum.Coin:
                AppFacade.Instance.GetDataManager().CurrentActivityData.CoinText = null;
                break;
            case ActivityEnum.Level:
                AppFacade.Instance.GetDataManager().CurrentActivityData.LevelText = null;
                break;
            case ActivityEnum.Combo:
                AppFacade.Instance.GetDataManager().CurrentActivityData.CombText = null;
                break;
            default:
                break;
        }
    }
    #endregion
    public void SetInfo(ActivityEnum type)
    {
        this.type = type;
        switch (type)
        {
            case ActivityEnum.Coin:
                AppFacade.Instance.GetDataManager().CurrentActivityData.CoinText = TimeText;
                break;
            case ActivityEnum.Level:
                AppFacade.Instance.GetDataManager().CurrentActivityData.LevelText = TimeText;
                break;
            case ActivityEnum.Combo:
                AppFacade.Instance.GetDataManager().CurrentActivityData.CombText = TimeText;
                break;
            default:
                break;
        }
    }

    public void ClickGo()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        // Both checks show the same message: the time server cannot be reached, or CUtils has no
        // data for this type. Either one stops the panel from opening.
        if (!AppFacade.Instance.GetDataManager().ProcessData.TimeServerReachAble)
        {
            Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3.0f, ToastPositionEnum.middle);
            return;
        }
        if (CUtils.GetNecessaryData(type) == null)
        {
            Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3.0f, ToastPositionEnum.middle);
            return;
        }

        BetaLog.Log.Info("Type:" + type.ToString());
        MapActivityCanvas mapEventsidebar = FindObjectOfType<MapActivityCanvas>();
        if (mapEventsidebar)
        {
            mapEventsidebar.ShowPanel(type, false);
        }
    }
    private void OnBecameInvisible()
    {
        BetaLog.Log.Info("OnBecameInvisible");
    }
    private void OnBecameVisible()
    {
        BetaLog.Log.Info("OnBecameVisible");
    }
}
