/*
 * Animates the post-level friend leaderboard. Start decides whether the panels show. StartFunc
 * stores the old and new ranks with the friend list and lays out the first cards.
 * StartOverAnimation slides header left while MoveUpdate, run on each tween update, recycles cards
 * and counts the player's rank down. Ranks come from the slots of indexArray, which holds the
 * friends plus the player: slot s has rank Length - s, so rank 1 is the top. arrayIndex,
 * firstIndex and optInfoCard carry state from SetStartStatus into the slide, so StartFunc must run
 * first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using EventUtil;
using Facebook.Unity;
using BetaLog;

public class winFriendComp : MonoBehaviour
{

    [Header("面板组件")]
    public GameObject loginPanel;
    public GameObject notLoginPanel;
    public GameObject selfWinInfo;

    [Space]
    public Transform header;
    public winInfoScripts selfInfo;
    public winInfoScripts[] winInfoList;

    public Animator selfAnimation;
    public ParticleSystem selfWinPar;

    public RawImage bgImage;

    /// <summary>
    /// overCount is the number of friends passed; firstIndex counts slide steps, starting from 0.
    /// </summary>
    int overCount;
    int firstIndex;
    int infoCardIndex;
    /// <summary>
    /// Local x of header, recorded in Start. MoveUpdate's thresholds are offsets from it, so Start
    /// must run before the slide.
    /// </summary>
    float startX;
    List<FBFriendItem> _friend;
    int _startRank;
    int _endRank;
    const int cardCount = 4;
    
    void Start()
    {
        if (FB.IsLoggedIn || AppFacade.Instance.GetFireBaseManager().isLogIn)
        {
            // The panels show only after the friend download has finished, and only when the
            // finished level is the newest unlocked one.
            if (AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished && AppFacade.Instance.GetDataManager().LevelData.CurrentAbsLevel == AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel)
            {
                loginPanel.SetActive(true);
                notLoginPanel.SetActive(false);
                selfWinInfo.SetActive(true);
                startX = header.localPosition.x;
                if (CUtils.IsIpad())
                {
                    EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
                }
            }
            else
            {
                loginPanel.SetActive(false);
                notLoginPanel.SetActive(false);
                selfWinInfo.SetActive(false);
            }
        }
        else
        {
            loginPanel.SetActive(false);
            notLoginPanel.SetActive(false);
            selfWinInfo.SetActive(false);
        }
    }

    public void FBButtonClick()
    {
        ButtonClickFB.Instance.OnButtonClick();
    }
    int[] indexArray;
    int arrayIndex;
    winInfoScripts optInfoCard;
    private bool isBreak;
    private Tweener selfTween;
    private Tweener friendsTween;
    private Vector3 selfOriginPos;
    private Vector3 headerOriginPos;
    private Vector3[] friendInfoCardOriginPos;

    /// <summary>
    /// Each time header moves another 200 units past startX (10 units early), that is one step.
    /// Every card pulses, and the card at firstIndex % cardCount is refilled or hidden for slot arrayIndex
    /// and moved to the far right. With 5 friends and ranks 4 to 2, the steps hide card 0, then
    /// show friend[4] as rank 1, then hide card 2, while the self rank goes 4, 3, 2.
    /// </summary>
    void MoveUpdate()
    {
        if (header.transform.localPosition.x < startX - (firstIndex + 1) * 200 + 10)
        {
            for (int i = 0; i < winInfoList.Length; i++)
            {
                winInfoList[i].ScaleAni();
            }
            infoCardIndex = firstIndex % cardCount;
            // Length - arrayIndex + 2 falls by one each step and equals _endRank on the last step,
            // given four cards.
            selfInfo.SetNo(indexArray.Length - arrayIndex + 2);
            // Slot Length - _endRank is the player's final place, so no friend shows there.
            if (arrayIndex == indexArray.Length - _endRank)
            {
                winInfoList[infoCardIndex].gameObject.SetActive(false);
            }
            else if (arrayIndex > indexArray.Length - _endRank)
            {
                // Beyond the final place, friend[arrayIndex - 1] is shown with rank Length -
                // arrayIndex. At arrayIndex == Length no friend is left, and the card hides.
                if (indexArray.Length - arrayIndex > 0)
                {
                    winInfoList[infoCardIndex].gameObject.SetActive(true);
                    winInfoList[infoCardIndex].SetInfo(_friend[arrayIndex - 1].score.ToString(), _friend[arrayIndex - 1].photoUrl, indexArray.Length - arrayIndex);
                }
                else
                {
                    winInfoList[infoCardIndex].gameObject.SetActive(false);
                }
            }
            else
            {
                // A friend still to be passed keeps rank Length - arrayIndex - 1. The last such
                // card is renumbered to _endRank + 1 when the slide ends.
                winInfoList[infoCardIndex].gameObject.SetActive(true);
                winInfoList[infoCardIndex].SetInfo(_friend[arrayIndex].score.ToString(), _friend[arrayIndex].photoUrl, indexArray.Length - arrayIndex - 1);
                optInfoCard = winInfoList[infoCardIndex];
            }
            // For example, 800 on the first step and 1000 on the second.
            winInfoList[infoCardIndex].transform.localPosition = new Vector3(600 + (firstIndex + 1) * 200, 0, 0);

            arrayIndex++;
            firstIndex++;
        }
    }

    /// <summary>
    /// A null or one-entry list hides all panels. Without a login or a finished download, nothing
    /// is stored and the panels stay as Start left them.
    /// </summary>
    public void StartFunc(int startRank, int endRank, List<FBFriendItem> friend)
    {
        if (friend == null)
        {
            DisableCompUI();
            return;
        }

        if (friend.Count <= 1)
        {
            DisableCompUI();
            return;
        }

        if (FB.IsLoggedIn || AppFacade.Instance.GetFireBaseManager().isLogIn)
        {
            if (AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished)
            {
                _startRank = startRank;
                _endRank = endRank;
                _friend = friend;
                SetStartStatus();
            }
        }
    }

    void DisableCompUI()
    {
        loginPanel.SetActive(false);
        notLoginPanel.SetActive(false);
        selfWinInfo.SetActive(false);
    }

    /// <summary>
    /// The player sits at slot index = Length - _startRank of an array one longer than _friend.
    /// Card 0 shows the friend below, card 1 stays hidden, and later cards show the friends above.
    /// For example, with 5 friends and rank 4, index is 2 and card 0 shows friend[1] as rank 5.
    /// </summary>
    void SetStartStatus()
    {
        selfInfo.SetInfo(AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString(), AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl, _startRank);
        if (_friend == null)
        {
            StartCoroutine(BackGroundMove(0.3f));
            for (int i = 0; i < winInfoList.Length; i++)
            {
                winInfoList[i].gameObject.SetActive(false);
            }
        }
        else
        {
            // Unchanged rank: there is no slide, only the background scroll. Index 0 means no
            // friend below, and index + 1 >= Length means rank 1 with none above.
            if (_startRank == _endRank)
            {
                StartCoroutine(BackGroundMove(0.3f));
                indexArray = new int[_friend.Count + 1];
                indexArray[indexArray.Length - _startRank] = 1;
                int index = System.Array.IndexOf(indexArray, 1);
                if (index == 0)
                {
                    winInfoList[0].gameObject.SetActive(false);
                    winInfoList[1].gameObject.SetActive(false);
                    winInfoList[2].SetInfo(_friend[index].score.ToString(), _friend[index].photoUrl, _startRank - 1);
                }
                else
                {
                    winInfoList[0].SetInfo(_friend[index - 1].score.ToString(), _friend[index - 1].photoUrl, _startRank + 1);
                    winInfoList[1].gameObject.SetActive(false);
                    if (index + 1 >= indexArray.Length)
                    {
                        winInfoList[2].gameObject.SetActive(false);
                    }
                    else
                    {
                        winInfoList[2].SetInfo(_friend[index].score.ToString(), _friend[index].photoUrl, _startRank - 1);
                    }
                }

            }
            else
            {
                // Improved rank: cards 2 and 3 are filled upward from slot index, and are hidden
                // past the array end or at the final place. arrayIndex is left at the slot that
                // the first step fills.
                indexArray = new int[_friend.Count + 1];
                indexArray[indexArray.Length - _startRank] = 1;
                int index = System.Array.IndexOf(indexArray, 1);
                if (index == 0)
                {
                    winInfoList[0].gameObject.SetActive(false);
                }
                else
                {
                    winInfoList[0].SetInfo(_friend[index - 1].score.ToString(), _friend[index - 1].photoUrl, _startRank + 1);
                }

                winInfoList[1].gameObject.SetActive(false);
                arrayIndex = index;
                for (int i = 2; i < winInfoList.Length; i++)
                {

                    if (arrayIndex >= indexArray.Length)
                    {
                        winInfoList[i].gameObject.SetActive(false);
                    }
                    else if (arrayIndex == indexArray.Length - _endRank)
                    {
                        winInfoList[i].gameObject.SetActive(false);
                    }
                    else if (arrayIndex > indexArray.Length - _endRank)
                    {
                        winInfoList[i].SetInfo(_friend[arrayIndex].score.ToString(), _friend[arrayIndex].photoUrl, indexArray.Length - arrayIndex);
                    }
                    else
                    {
                        winInfoList[i].SetInfo(_friend[arrayIndex].score.ToString(), _friend[arrayIndex].photoUrl, indexArray.Length - arrayIndex - 1);
                        optInfoCard = winInfoList[i];
                    }
                    Log.Error("start func" + arrayIndex);
                    arrayIndex++;
                }
            }
        }
    }

    /// <summary>
    /// 开始超越动画
    /// </summary>
    public void StartOverAnimation()
    {
        // Runs only when the rank number fell; equal ranks get no slide.
        if (_endRank < _startRank)
        {
            StartCoroutine(StartMove());
        }
    }

    /// <summary>
    /// After 1.3 s, adds 0.01 to bgImage's UV x offset each frame until it reaches distance, which
    /// takes 30 frames for 0.3.
    /// </summary>
    IEnumerator BackGroundMove(float distance)
    {
        yield return new WaitForSeconds(1.3f);
        float delta = 0;
        while (true)
        {
            delta = delta + 0.01f;
            if (delta >= distance)
            {
                delta = distance;
            }
            yield return null;
            bgImage.uvRect = new Rect(delta, 0, 1f, 1f);
        }
    }

    IEnumerator StartMove()
    {
        // Each friend passed adds 0.2 s and 200 units, plus 200 units for one extra step. Passing
        // 2 friends slides 600 units in 0.4 s over three steps.
        overCount = _startRank - _endRank;
        float spendTime = overCount * 0.2f;
        int distance = overCount * 200 + 200;

        yield return new WaitForSeconds(1f);
        Sound.instance.Play(Sound.Others.PassFriend,1f);
        selfAnimation.enabled = true;
        selfAnimation.SetTrigger("Show");
        // A single pass finishes the self animation first and lengthens the slide by 0.2 s.
        if (overCount <= 1)
        {
            yield return new WaitForSeconds(0.3f);
            selfAnimation.SetTrigger("Finish");
            yield return new WaitForSeconds(0.4f);
            selfWinPar.Play();

            // Final ranks: the player at _endRank, and the last friend passed at _endRank + 1.
            friendsTween = header.DOLocalMoveX(header.transform.localPosition.x - distance, spendTime + 0.2f).OnUpdate(MoveUpdate).SetEase(Ease.Linear).OnComplete(
                () => { selfInfo.SetNo(_endRank);
                        optInfoCard.SetNo(_endRank + 1);
                      });
        }
        else
        {
            yield return new WaitForSeconds(0.5f);
            friendsTween = header.DOLocalMoveX(header.transform.localPosition.x - distance, spendTime).OnUpdate(MoveUpdate).SetEase(Ease.Linear).OnComplete(
                () => { selfInfo.SetNo(_endRank);
                        optInfoCard.SetNo(_endRank + 1);
                      });
            selfAnimation.SetTrigger("Shink");
            selfWinPar.Play();
            // Finish fires 0.3 s before the slide ends, e.g. after 0.3 s for 3 passes.
            yield return new WaitForSeconds(spendTime - 0.3f);
            selfAnimation.SetTrigger("Finish");
            selfWinPar.Stop();
            selfWinPar.Play();
        }
    }
}
