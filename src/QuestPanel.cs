/*
 * Builds the quest list UI under Content from the event quest manager's daily quests and regular
 * quests. MakePanel waits one frame, fetches both lists and orders them by state. For each section
 * enabled in SourceData it adds a header, then either a coming-soon placeholder or one row per
 * quest, and passes OnItemChanged so a row can trigger a full rebuild. After building, it tells
 * the manager that the items were shown.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using BetaLog;

public class QuestPanel : BasePanel
{

    public GameObject EventItem;
    public GameObject DailyQuestComingsoon;
    public GameObject QuestsComingsoon;
    
    public GameObject DailyQuest;
    public GameObject QuestTittle;

    public GameObject AchivementItem;

    [SerializeField]
    private Transform Content;

    private List<QuestItem> eventItemList = new List<QuestItem>();

    private List<QuestItem> questItemList = new List<QuestItem>();

    private void Start()
    {
        StartCoroutine(MakePanel());
    }

    private IEnumerator MakePanel()
    {
        // On a rebuild, Destroy in OnItemChanged takes effect at the end of the frame, so waiting
        // a frame keeps the old rows from mixing with the new ones.
        yield return null;
        Log.Info(">>>> QuestPanel MakePanel");
        eventItemList = AppFacade.Instance.GetEventQuestManager().GetCurrentDailyQuest();
        eventItemList = CUtils.OrderByState(eventItemList);
        questItemList = AppFacade.Instance.GetEventQuestManager().GetDailyQuest();
        questItemList = CUtils.OrderByState(questItemList);
        // Only the daily list is checked; when it is null nothing is built and ItemShowed is not
        // called.
        if (eventItemList == null)
        {
            Log.Info(">>>> QuestPanel异常，未获取到数据");
            yield break;
        }

        GameObject item;

        if (AppFacade.Instance.GetDataManager().SourceData.DailyQuestShow)
        {
            item = GameObject.Instantiate(DailyQuest);
            item.transform.SetParent(Content.transform, false);
            if (eventItemList.Count == 0)
            {
                item = GameObject.Instantiate(DailyQuestComingsoon);
                item.transform.SetParent(Content.transform, false);
            }
            else
            {

                foreach (QuestItem qt in eventItemList)
                {
                    item = GameObject.Instantiate(EventItem);
                    item.transform.SetParent(Content.transform, false);
                    QuestPanelItem EventPanelItem = item.GetComponent<QuestPanelItem>();
                    EventPanelItem.SetInfo(qt, OnItemChanged);
                    // Each quest is tagged with the reward location of the section it appears in.
                    qt.type = PropStatisticsData.RewardLocation.daily_quest;
                }
            }
        }

        if (AppFacade.Instance.GetDataManager().SourceData.QuestShow)
        {
            item = GameObject.Instantiate(QuestTittle);
            item.transform.SetParent(Content.transform, false);
            if (questItemList.Count == 0)
            {
                item = GameObject.Instantiate(QuestsComingsoon);
                item.transform.SetParent(Content.transform, false);
            }
            else
            {
                foreach (QuestItem qt in questItemList)
                {
                    item = GameObject.Instantiate(AchivementItem);
                    item.transform.SetParent(Content.transform, false);
                    AchievementPanelItem achivementPanelItem = item.GetComponent<AchievementPanelItem>();
                    achivementPanelItem.SetInfo(qt, OnItemChanged);
                    // Regular quests get the quest location, unlike the daily rows above.
                    qt.type = PropStatisticsData.RewardLocation.quest;
                }
            }
        }

        // This runs even when both sections are disabled in SourceData.
        AppFacade.Instance.GetEventQuestManager().ItemShowed();
    }

    /// <summary>
    /// The panel is rebuilt from scratch rather than patched, so ordering by state is reapplied
    /// after a claim.
    /// </summary>
    public void OnItemChanged()
    {
        foreach (Transform child in Content.transform)
        {
            GameObject.Destroy(child.gameObject);
        }
        StartCoroutine(MakePanel());
    }

}
