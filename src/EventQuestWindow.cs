/*
 * Animates the event and quest title windows. While not stopped, Update slides the event window
 * out and back every 5 s and swaps its image at the far point. The SliderEventState listener
 * slides or fades the whole group away and back, and EventQuestWindowHiden fades the CanvasGroups
 * in groupEventQuest. Show and Hidden toggle stop, and each hides or shows the two child windows
 * the opposite way.
 */
using System;
using DG.Tweening;
using UnityEngine;

public class EventQuestWindow : MonoBehaviour
{
    Tweener move;
    public EventWindow eventwindow;
    public QuestWindow questWindow;
    float time;

    bool stop = false;

    [SerializeField]
    CanvasGroup cgroup;

    [SerializeField]
    CanvasGroup[] groupEventQuest;
    [SerializeField]
    Transform QuestParent;

    void Start()
    {
        stop = false;
        // Registered before the null checks, whereas the hide listener below is skipped if any
        // check returns early. OnDestroy removes both either way.
        EventUtil.EventDispatcher.AddEventListener<int, bool>(GlobalEvents.SliderEventState, SliderNormal);
        if (AppFacade.Instance == null)
        {
            return;
        }
        if (AppFacade.Instance.GetDataManager() == null)
        {
            return;
        }
        if (AppFacade.Instance.GetDataManager().SourceData == null)
        {
            return;
        }
        // Shrinks the quest part to zero scale only when both daily quests and quests are hidden.
        if (!AppFacade.Instance.GetDataManager().SourceData.DailyQuestShow && !AppFacade.Instance.GetDataManager().SourceData.QuestShow)
        {
            if (QuestParent)
            {
                QuestParent.localScale = Vector3.zero;
            }
        }
        // 滑动界面的时候任务会相应
        EventUtil.EventDispatcher.AddEventListener<bool>(GlobalEvents.EventQuestWindowHiden, HidenWindow);
    }

    void HidenWindow(bool hiden)
    {
        for (var i = 0; i < groupEventQuest.Length; i++)
        {
            groupEventQuest[i].DOFade(hiden ? 0 : 1, 0.5f);
        }
    }

    /// <summary>
    /// With GoOrBack true, type 0 fades this group out and then collapses it, type 1 only slides
    /// the children, and other types do nothing. With GoOrBack false, it restores the window.
    /// </summary>
    private void SliderNormal(int type, bool GoOrBack)
    {
        if (GoOrBack)
        {
            if (type == 0)
            {
                eventwindow.ClickOn();
                transform.GetComponent<CanvasGroup>().DOFade(0, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    transform.localScale = Vector3.zero;
                });
            }
            else if (type == 1)
            {
                DoChildMove(false);
            }
        }
        else
        {
            transform.localScale = Vector3.one;
            // Kills a running fade-out so its OnComplete cannot collapse the window after it has
            // been restored.
            transform.GetComponent<CanvasGroup>().DOKill();
            transform.GetComponent<CanvasGroup>().DOFade(1, 0.5f).SetDelay(0.1f).SetEase(Ease.Linear);
            DoChildMove(true);
        }
    }

    /// <summary>
    /// Holds only the last child's move and is used as a flag that some move has already run.
    /// </summary>
    Tweener tween;
    void DoChildMove(bool inOut)
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            // Once a move has run, each child's earlier move is finished before its new one starts.
            if (tween != null)
            {
                // Completing rather than only killing snaps the child to its previous target
                // first.
                transform.GetChild(i).DOKill(true);
            }
            // Moving in goes to x 0 over 0.8 s; moving out goes to x 30 over 0.1 s.
            tween = transform.GetChild(i).DOLocalMoveX(inOut ? 0 : 30, inOut ? 0.8f : 0.1f);
        }
        if (inOut)
        {
            int number = 10;
            // A dummy 10-to-100 tween serves as a 0.8 s timer, so ClickOff happens when the
            // move-in ends.
            DOTween.To(() => number, x => number = x, 100, 0.8f).OnComplete(() =>
            {
                eventwindow.ClickOff();
            });
        }
        else
        {
            eventwindow.ClickOn();
        }
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener<int, bool>(GlobalEvents.SliderEventState, SliderNormal);
        EventUtil.EventDispatcher.RemoveEventListener<bool>(GlobalEvents.EventQuestWindowHiden, HidenWindow);
    }



    // 标题动画状态
    public void Show()
    {
        stop = false;
        eventwindow.Hidden();
        questWindow.Hidden();
    }

    public void Hidden()
    {
        stop = true;
        eventwindow.Show();
        questWindow.Show();
    }

    private void EventWindowAnim(Action changeImage)
    {
        if (!eventwindow.EventWindowImageChange())
        {
            return;
        }
        eventwindow.ChangeImageStart();
        // Slides out with InBack, swaps the image at -160, slides back with OutBack, then ends the
        // change. It is skipped if EventWindowImageChange returns false.
        eventwindow.transform.DOLocalMoveX(-160, 0.5f).SetEase(Ease.InBack).OnComplete(() =>
        {
            if (changeImage != null)
            {
                changeImage();
            }
            eventwindow.transform.DOLocalMoveX(0, 0.5f).SetEase(Ease.OutBack).OnComplete(() =>
            {
                eventwindow.ChangeImageEnd();
            });
        });
    }

    private void QuestWindowAnim()
    {
        questWindow.transform.DOLocalMoveX(-160, 0.4f).OnComplete(() =>
        {
            questWindow.transform.DOLocalMoveX(0, 0.4f);
        });
    }

    private void Update()
    {
        if (stop)
        {
            return;
        }

        time += Time.deltaTime;
        if (time >= 5f)
        {
            EventWindowAnim(() =>
            {
                eventwindow.ChanedImage();
            });

            // Reset to zero rather than reduced by 5, so any time past 5 s is dropped.
            time = 0;
        }

    }
}
