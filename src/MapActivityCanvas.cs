/*
 * Shows one activity pop-up at a time on this canvas and queues later requests until the current
 * one closes. ShowPanel instantiates the matching prefab, parents it here and gives it a
 * back-reference so the panel can call ClosePanel. ClosePanel destroys the panel and opens the
 * next queued type. A guide flag, updated from the MapSceneDailyShow event, lets callers suppress
 * pop-ups while the map guide is up.
 */
using Facebook.Unity;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MapActivityCanvas : MonoBehaviour
{
    public GameObject CombPanel;
    public GameObject CoinPanel;
    public GameObject LevelPanel;
    public GameObject RankPanel;

    GameObject currentPanel;
    bool isShowing = false;

    [SerializeField]
    private GraphicRaycaster graphicRaycaster;

    /// <summary>
    /// Holds types requested while a panel was open; the private ShowPanel replays them in order
    /// after each close.
    /// </summary>
    Queue<ActivityEnum> queue = new Queue<ActivityEnum>();

    public bool MapSceneGuidIsShowing = false;

    // Use this for initialization
    void Start()
    {
        EventUtil.EventDispatcher.AddEventListener<bool>(GlobalEvents.MapSceneDailyShow, MapSceneGuidShow);
    }

    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener<bool>(GlobalEvents.MapSceneDailyShow, MapSceneGuidShow);
    }

    private void MapSceneGuidShow(bool openOrClose)
    {
        MapSceneGuidIsShowing = openOrClose;
    }

    public void ShowPanel(ActivityEnum type, bool banClick = false)
    {
        // Coin, Rank and Level requests are dropped, not queued, until server time has been
        // synchronized.
        if(type == ActivityEnum.Coin || type == ActivityEnum.Rank || type == ActivityEnum.Level)
        {
            if (!AppFacade.Instance.GetDataManager().CurrentActivityData.ServerTimeSynchroed)
            {
                return;
            }
        }
        

        // banClick requests are dropped entirely while either guide flag is set, rather than
        // queued.
        if (banClick)
        {
            if (MapSceneGuidIsShowing || AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid)
            {
                return;
            }
        }
       

        // The banner is closed and the sound played even when the request is only queued.
        CUtils.CloseBanner();
        Sound.instance.Play(Sound.Others.PanelShow);
        if (isShowing)
        {
            queue.Enqueue(type);
        }
        else
        {
            GameObject ins = null;
            switch (type)
            {
                case ActivityEnum.Coin:
                    ins = Instantiate<GameObject>(CoinPanel);
                    ins.transform.SetParent(this.transform, false);
                    ins.GetComponent<ActivityPanel>().SetMapActivityCanvas(this);
                    break;
                case ActivityEnum.Combo:
                    ins = Instantiate<GameObject>(CombPanel);
                    ins.transform.SetParent(this.transform, false);
                    ins.GetComponent<CombPanel>().SetMapActivityCanvas(this);
                    break;
                case ActivityEnum.Level:
                    ins = Instantiate<GameObject>(LevelPanel);
                    ins.transform.SetParent(this.transform, false);
                    ins.GetComponent<ActivityPanel>().SetMapActivityCanvas(this);
                    break;
                case ActivityEnum.Rank:
                    ins = Instantiate<GameObject>(RankPanel);
                    ins.transform.SetParent(this.transform, false);
                    ins.GetComponent<ActivityPanel>().SetMapActivityCanvas(this);
                    break;
            }
            // A type with no case leaves ins null, so isShowing stays false and the next request
            // opens at once.
            if (ins != null)
            {
                isShowing = true;
            }
            currentPanel = ins;
        }

        // This also runs for queued requests, so the raycaster follows the newest call's banClick;
        // replayed requests use the default false and re-enable clicks.
        graphicRaycaster.enabled = !banClick;
    }

    private void ShowPanel()
    {
        if (queue.Count > 0&&!isShowing)
        {
            ShowPanel(queue.Dequeue());
        }
        CUtils.CloseBanner();
    }

    /// <summary>
    /// The queue is checked even when no panel was open; isShowing is cleared only when a panel is
    /// destroyed.
    /// </summary>
    public void ClosePanel()
    {
        if (currentPanel)
        {
            isShowing = false;
            Destroy(currentPanel);
            CUtils.ShowBanner();
        }
        ShowPanel();
    }

    public void ShowRankPanel()
    {
        ShowPanel(ActivityEnum.Rank);
    }
}
