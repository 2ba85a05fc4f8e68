/*
 * Drives the daily-quest entry window. On Start it counts the current daily quests, shows that
 * number in eventNumText after a short delay, and subscribes to ReflashTips to redraw later;
 * OnDestroy removes the subscription. It also hooks SlideCaseButton states and tells its parent
 * class whether either quest list has a finished item.
 */
using UnityEngine;
using System.Collections;
using EventUtil;
using BetaLog;
using UnityEngine.UI;
using System.Collections.Generic;

public class QuestWindow :EventQuestWindowParent
{

    private List<QuestItem> questItem;

    public Text eventNumText;

    public GameObject CircleItemGameObject;
    public GameObject CircleItemContent;


    private int currentEventNums;

    private int currentImagePos;

    private SlideCaseButton slideCaseButton;

    private List<Image> circleList = new List<Image>();

    [SerializeField]
    private List<Sprite> tipsImages = new List<Sprite>();

    private void Start()
    {
        ShinkAnimator = this.GetComponent<Animator>();
        questItem = AppFacade.Instance.GetEventQuestManager().GetCurrentDailyQuest();
        MakeWindowCircle();
        StartCoroutine(CreatWindowTips(0.02f));
        ChanedImage();
        // This listener is paired with the removal in OnDestroy.
        EventDispatcher.AddEventListener(GlobalEvents.ReflashTips, RefreshTips);
        slideCaseButton = GetComponent<SlideCaseButton>();
        // Unity's bool conversion is false for a missing component, so the state handlers are
        // wired only when a SlideCaseButton is attached.
        if (slideCaseButton)
        {
            slideCaseButton.act_normal += Normal;
            slideCaseButton.act_onfouce += OnActive;
        }
    }

    /// <summary>
    /// 画圈 表示数量
    /// </summary>
    private void MakeWindowCircle()
    {
        // A null list counts as zero quests.
        if (questItem == null)
        {
            currentEventNums = 0;
        }
        else
        {
            currentEventNums = questItem.Count;
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener(GlobalEvents.ReflashTips, RefreshTips);
    }

    private void RefreshTips()
    {
        StartCoroutine(CreatWindowTips(0.5f));
    }

    private IEnumerator CreatWindowTips(float time)
    {
        yield return new WaitForSeconds(time);
        // The count comes from the list fetched once in Start; refreshes after 0.5 or 1 second
        // show that same number and call UpdateSymboState again.
        eventNumText.text = currentEventNums + string.Empty;
        UpdateSymboState();
    }

    public void Click()
    {
        StartCoroutine(CreatWindowTips(1));
    }

    public void ChanedImage()
    {
    }

    /// <summary>
    /// Only index pos turns blue and the rest white; a pos outside the list leaves every circle
    /// white.
    /// </summary>
    private void SetWindowCircleColor(int pos)
    {
        for (int i = 0; i < circleList.Count; i++)
        {
            if (i == pos)
            {
                circleList[i].color = Color.blue;
            }
            else
            {
                circleList[i].color = Color.white;
            }
        }
    }
    
    public override bool HasFinishedItem()
    {
        bool dailyQuestFlag =  AppFacade.Instance.GetEventQuestManager().HasDailyFinished();
        bool questFlag = AppFacade.Instance.GetEventQuestManager().HasQuestFinished();
        Log.Info(">>>>dailyQuestFlag " + dailyQuestFlag + " questFlag " + questFlag);
        // Both flags are fetched and logged before the OR, so both checks always run.
        return dailyQuestFlag || questFlag;
    }

    public override bool EnagleShrinkAnimation()
    {
        return false; 
    }
}
