/*
 * Halloween event description dialog. It shows the remaining time pushed through
 * BigActivitysdata.timeCallBack and routes OK and close presses according to whether the
 * HalloweenSlideGuide preference is set.
 */
using UnityEngine;
using UnityEngine.UI;

public class HalloweenDesDialog : Dialog
{

    public Text timeText;
    public GameObject close;
    /// <summary>
    /// Declares its own Start instead of overriding Dialog.Start and does not call it, so the base
    /// camera, mask, back-key and scaler setup does not run here.
    /// </summary>
    void Start()
    {
        AppFacade.Instance.GetDataManager().BigActivitysdata.timeCallBack += ShowTime;
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
        // Until the guide flag is set, the close button is hidden, so OK is the only visible way
        // out.
        if (!UPlayerPrefs.GetBool("HalloweenSlideGuide") && close != null)
        {
            close.SetActive(false);
        }
    }

    private void OnDestroy()
    {
        AppFacade.Instance.GetDataManager().BigActivitysdata.timeCallBack -= ShowTime;
    }

    void ShowTime(string time)
    {
        timeText.text = time;
    }

    public void ClickOK()
    {
        if(!UPlayerPrefs.GetBool("HalloweenSlideGuide"))
        {
            CloseEvent();
        }
        else
        {
            HalloweenMapController.EnterMap();
        }
        
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
    }

    public void CloseDialog()
    {
        if (!UPlayerPrefs.GetBool("HalloweenSlideGuide"))
        {
            CloseEvent();
        }
        else
        {
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ActivitysRewardDialogClose);           
        }
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
    }

    private void CloseEvent()
    {
        
        Close();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.HalloweenSlideGuide);
    }
}
