/*
 * Shows the ranking preview list in a pooled scroll view, along with the player's rank from last
 * week. InitSelf supplies the list and sets the rank label. OnEnable fades the panel in and, 0.1 s
 * later, sizes the scroll content to the list count. onInitializeItem then fills each recycled row
 * with its entry and a 1-based rank. InitSelf has to run before that delay ends, because the count
 * is read then.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using BetaLog;
using DG.Tweening;
using System.Collections.Generic;

public class PreViewPanel : MonoBehaviour {

    [SerializeField]
    private UIWarpContent warpContent;
    [SerializeField]
    private Text SelfText;

    private List<GloInfoCardModel> PreviewlistItem;

    [SerializeField]
    private GameObject scrowviewContent;
    public CanvasGroup cgroup;
    [SerializeField]
    private GameObject[] myRankObjects;
    void Start () {

		Sound.instance.Play (Sound.Others.PanelShow);
   
        // In week 0 or week 1, the my-rank objects are hidden.
        if (AppFacade.Instance.GetDataManager().RankData.Currentweek == 1 || AppFacade.Instance.GetDataManager().RankData.Currentweek == 0)
        {
            for (int i = 0; i < myRankObjects.Length; i++)
            {
                myRankObjects[i].SetActive(false);
            }
        }
    }

    public void InitSelf( List<GloInfoCardModel> PreviewlistItem)
    {
        this.PreviewlistItem = PreviewlistItem;

        PreviewViewPanelCheck();
    }

    void PreviewViewPanelCheck()
    {
        string temp = "1000+";

        // A last-week ranking of zero is shown as "1000+".
        if(AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.lastWeekRanking != 0)
        {
            temp = AppFacade.Instance.GetDataManager().RankData.ScoreRankData.data.lastWeekRanking.ToString();
        }

        SelfText.text = Language.Get("Common_Text_MyRank") + ": " + temp;
    }


    void OnEnable()
    {
        StartCoroutine(InitListView());
    }

    IEnumerator InitListView()
    {
        ShowPanel();
        yield return new WaitForSeconds(0.1f);
        warpContent.onInitializeItem = (onInitializeItem);
        warpContent.Init(PreviewlistItem.Count);
        yield return new WaitForSeconds(0.8f);
    }

    void ShowPanel()
    {
        cgroup.DOFade(1, 0.3f);
    }

    private void onInitializeItem(GameObject go, int dataIndex)
    {
        var item = go.GetComponent<PreviewItem>();
        if (item)
        {
            // Rank comes from list position, so the list is expected in rank order.
            item.Init(PreviewlistItem[dataIndex], dataIndex + 1);
        }
    }

    public void Close()
    {

		Sound.instance.Play (Sound.Others.PanelClose);
		cgroup.DOFade (0, 0.5f);
            // Destroys the parent object 0.3 s into the 0.5 s fade.
            Timer.Schedule(this, 0.3f, () =>
            {
                Destroy(transform.parent.gameObject);
            });
    }

}
