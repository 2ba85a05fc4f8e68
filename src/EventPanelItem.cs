/*
 * Shows one event quest row. SetInfo fills the text, the progress bar, the reward icons, the time
 * text, the New and Finished badges, the button choice and the icon from an EventItem, and stores
 * the panel's callback. GetReward claims through the item, detaches the time text, destroys the
 * row and calls the callback so the panel rebuilds, then requests a tip refresh.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using BetaLog;

public class EventPanelItem : MonoBehaviour
{

    public Text des;// 活动任务描述

    public Text ButtonDes;// 按钮

    public Image progressbar;

    public Text TimeText;

    EventItem eventitem;

    bool canUpdate;

    public Transform Content;// 奖励的content

    public Text ProgressText;// 进度

    [SerializeField]
    GameObject New;
    [SerializeField]
    GameObject Finished;
    [SerializeField]
    GameObject GetRewardButton;
    [SerializeField]
    GameObject GoButton;

    Action<string> addNew;

    [SerializeField]
    Image iconImage;

    bool clicked = false;


    public void SetInfo(EventItem eventitem, Action<string> addNew)
    {
        this.eventitem = eventitem;
        this.addNew = addNew;

        des.text = eventitem.DES;
        ButtonDes.text = eventitem.ButtonText;
        ProgressText.text = string.Format("{0}/{1}",eventitem.CurrentSubTaskFinishCount,eventitem.totalSubTaskCount);// 进度text设置
        // For example, 3 finished of 5 gives 0.6. A total of zero gives float NaN or infinity
        // rather than an exception.
        progressbar.fillAmount = (float)eventitem.CurrentSubTaskFinishCount /(float)eventitem.totalSubTaskCount;// 进度条设置

        canUpdate = true;

        SetReward();

        eventitem.SetTimeText(TimeText);

        // The badge is decided before ShowUI is called, so it reflects the state from before this
        // showing.
        if(eventitem.showState == EventQuestItem.ShowingState.NotShowed)
        {
            New.SetActive(true);
        }
        eventitem.ShowUI();

        // Only ClaimedReward shows the Finished badge; the buttons are chosen separately in
        // ButtonCheck.
        if (eventitem.itemState == global::EventQuestItem.EventQuestItemState.ClaimedReward)
        {
            Finished.SetActive(true);
        }
        ButtonCheck();
        SetItemIcon();
    }

    void SetItemIcon()
    {
        // Loads the icon from "Activitys/" and builds a centre-pivot sprite covering the whole
        // texture. If no texture is found, the prefab's sprite stays.
        string iconName = CUtils.GetEventQuestImageName(eventitem.itemType.ToString(), string.Empty);
        var eventIcon = AppFacade.Instance.GetResourceManager().LoadLocalAsset<Texture2D>("Activitys/" + iconName, iconName);
        if (eventIcon != null)
        {
            iconImage.sprite = Sprite.Create(eventIcon, new Rect(0, 0, eventIcon.width, eventIcon.height), new Vector2(0.5f,0.5f));
        }
    }

    /// <summary>
    /// Only the Finished state shows the claim button; every other state shows Go.
    /// </summary>
    void ButtonCheck()
    {
        if (eventitem.itemState == EventQuestItem.EventQuestItemState.Finished)
        {
            GetRewardButton.SetActive(true);
            GoButton.SetActive(false);
        }
        else
        {
            GetRewardButton.SetActive(false);
            GoButton.SetActive(true);
        }
    }

    /// <summary>
    /// Adds one reward object per key, parsing each key as an int id, and never clears Content.
    /// Calling SetInfo twice would therefore append the rewards twice.
    /// </summary>
    public void SetReward()// 奖励的设置
    {
        Dictionary<string, int> reward = eventitem.GetRewarDictionary();
        GameObject obj;
        foreach (string key in reward.Keys)
        {
            obj = RewardUtils.Instance.GetRewardObj(int.Parse(key), reward[key]);
            obj.transform.SetParent(Content, false);
        }
    }

    /// <summary>
    /// 跳转
    /// </summary>
    public void ClickGo()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        // clicked is never reset here, so only the first click navigates, while the sound plays on
        // every click.
        if (clicked)
        {
            return;
        }
        clicked = true;
        CUtils.Go(eventitem.ClickGoID);
    }

    /// <summary>
    /// 获取奖励
    /// </summary>
    public void GetReward()
    {
        Sound.instance.PlayButton(Sound.Button.Default);
        // 领取奖励 原来的消失
        string itemName = eventitem.ClickGetReward();
        // Detaches this row's TimeText from the item before the row is destroyed.
        eventitem.SetTimeText(null);
        Destroy(gameObject);
        AddNew(itemName);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReflashTips);
    }


    void AddNew(string itemName)
    {
        if (addNew != null)
        {
            addNew(itemName);
        }
    }
}
