/*
 * Map button for the Halloween event. Start subscribes TimeShow to the activity's time callback,
 * shows the tip dot when its conditions hold, works out the button state, and shows the "new"
 * marker when the stored lastTime text differs from the current one. PlayClick clears the markers
 * and records that the player has seen them. It enters the event map only in state 0, and only
 * once per instance.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

#pragma warning disable
#pragma warning disable 618

// 更新时间显示
// 跳转

public class OnLineHalloweenItem : MonoBehaviour
{
    public Text TimeText;
    public Text PlayButtonText;
    public GameObject TipDot;
    public GameObject NewGameObject;
    /// <summary>
    /// 0 means playable. 1 means the last date is two days after the server date, and 2 covers
    /// every other non-playable case. States 1 and 2 grey out the button.
    /// </summary>
    int halloweenState = 0;
    public Image buttonImage;
    public GameObject HalloweenGuidItem;
    bool TouchOnce = false;
    /// <summary>
    /// Start replaces both labels with the same localized key, so all three states show the same
    /// text.
    /// </summary>
    string TommorrowComeBack = "Play";
    string HalloweenEnd = "Play";

    #region Unity Funcations
    private void Start()
    {
        TommorrowComeBack = Language.Get("Common_Btn_Play");
        HalloweenEnd = Language.Get("Common_Btn_Play");
        AppFacade.Instance.GetDataManager().BigActivitysdata.timeCallBack += TimeShow;
        TipDot.SetActive(false);
        // The tip dot needs lives left, halloweenDot still at 0, and fewer than 5 levels played.
        if (AppFacade.Instance.GetDataManager().PlayerData.HalloweenLifeCount > 0
            && AppFacade.Instance.GetDataManager().ProcessData.halloweenDot == 0
            && AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel < 5
            )
        {
            TipDot.SetActive(true);
        }
        halloweenState = GetButtonShow();

        ShowNew();
    }
	
	
    public void StartGuid()
    {
        HalloweenGuidItem.SetActive(true);
    }

    public int GetButtonShow()
    {
        // Plays the button sound on every call, including the call from Start.
        Sound.instance.PlayButton(Sound.Button.Default);
        int chooseTag = 0;
        if (AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.isCanPlayHalloween())
        {
            PlayButtonText.text = Language.Get("Common_Btn_Play");
        }
        else
        {
            System.DateTime lastEndTime = AppFacade.Instance.GetDataManager().BigActivitysdata.lastTime.Date;

            // Compares dates only. Example: a server date of the 10th and a lastTime on the 12th
            // give state 1.
            if (lastEndTime.Equals(AppFacade.Instance.GetDataManager().BigActivitysdata.ServerTime.Date.AddDays(2)))
            {
                chooseTag = 1;
                PlayButtonText.text = TommorrowComeBack;
            }
            else
            {
                chooseTag = 2;
                PlayButtonText.text = HalloweenEnd;
            }
            buttonImage.color = Color.gray;
          
        }
        return chooseTag;
    }

    private void ShowNew()
    {
       string showText= UPlayerPrefs.GetString("HalloweenActivityNew",string.Empty);
       // The marker is keyed on lastTime's string form, so a new lastTime shows it again.
       if (showText != AppFacade.Instance.GetDataManager().BigActivitysdata.lastTime.ToString())
       {
           NewGameObject.SetActive(true);
       }
       else
       {
           NewGameObject.SetActive(false);
       }
    }
    private void OnDestroy()
    {
        AppFacade.Instance.GetDataManager().BigActivitysdata.timeCallBack -= TimeShow;
    }
    public void TimeShow(string time)
    {
        TimeText.text = time;
    }

    public void PlayClick()
    {
        TipDot.SetActive(false);
        if (!UPlayerPrefs.GetBool("HalloweenSlideGuide", false))
        {
            UPlayerPrefs.SetBool("HalloweenSlideGuide", true);
        }
        // Once halloweenDot is above zero, Start will not show the tip dot again.
        AppFacade.Instance.GetDataManager().ProcessData.halloweenDot++;
        NewGameObject.SetActive(false);
        UPlayerPrefs.SetString("HalloweenActivityNew",AppFacade.Instance.GetDataManager().BigActivitysdata.lastTime.ToString());
        if (halloweenState!=0 )
        {
            return;
        }
        // TouchOnce is never reset in this class, so later taps after the first map entry do
        // nothing.
        if (TouchOnce)
        {
            return;
        }
        TouchOnce = true;
        HalloweenMapController.EnterMap();
    }
    #endregion
    
}
