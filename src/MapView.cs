/*
 * Drives the map screen's overlay UI. Start subscribes to dispatcher events and OnDestroy removes
 * the same handlers. Those handlers fade the rank, pig and celebrity groups and the world name
 * when the map alpha reaches zero or returns, and they move the side buttons and ruby balance
 * between local x 0 and 220. Init and HandleShouldHide move the SlideAniList entries in timed
 * batches sized by SlideSliceNum. When a subworld unlock completes, the butterfly unlock counters
 * in the shared level data are also advanced.
 */
using DG.Tweening;
using EventUtil;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class MapView : MonoBehaviour
{
    public GameObject MapResetObj;

    /// <summary> 排名 </summary>
    public CanvasGroup UIRankGroup;
    /// <summary> 猪猪 </summary>
    public CanvasGroup UIPigGroup;

    /// <summary> 网红 </summary>
    public CanvasGroup UIInternetCelebrityGroup;

    public GameObject ButterflyEnterBtn;

    public Text WorldName;

    public GameObject NewSubworldGuidePrefab;

    public GameObject ButterflyUnlockGuide;

    /// <summary>
    /// Animated in list order, so an entry's position decides which SlideSliceNum batch it belongs
    /// to.
    /// </summary>
    public Transform[] SlideAniList;

    public Transform RubyBalanceTrans;
    public Transform RankButtonTrans;
    public Transform PiggyButtonTrans;
    /// <summary>
    /// Batch sizes for SlideOpt. ResetSlideSlice writes indices 0 to 2, so this array needs at
    /// least three elements.
    /// </summary>
    public int[] SlideSliceNum;

    private SubGuideScript _subGuideScript;

    public Image image_block;

    /// <summary>
    /// On iPhone X these are shifted down 45 units once, from Start.
    /// </summary>
    public Transform[] IphonexTransforms;

    public Dialog ButterflyUnlockDialog;

    /// <summary>
    /// Awake runs before Start, so the scaler and block alpha are set before any event can arrive.
    /// </summary>
    private void Awake()
    {
        SetCameraView();
    }

    private void ReViewIphoneX()
    {
        if (CUtils.IsIphoneX())
        {

            for (int i = 0; i < IphonexTransforms.Length; i++)
            {
                // A zero duration applies the relative offset at once, and the blendable tween
                // lets it combine with other moves on the same transform.
                IphonexTransforms[i].DOBlendableLocalMoveBy(new Vector3(0f, -45f, 0f), 0f);
            }
        }
    }

    private void Start()
    {
        // Each registration must match a removal in OnDestroy with the same type arguments and
        // handler, or the handler stays registered after this object is destroyed.
        EventDispatcher.AddEventListener<float>(GlobalEvents.MapAlphaChange, OnMapAlphaChange);
        EventDispatcher.AddEventListener<SubWorld>(GlobalEvents.SubWorldChanged, OnSubWorldChanged);
        EventDispatcher.AddEventListener<Vector3>(GlobalEvents.UnlockNewSubword, OnNewSubwordGuide);
        EventDispatcher.AddEventListener<bool, bool>(GlobalEvents.RubyBalanceSet, OnSetRubyBalance);
        EventDispatcher.AddEventListener<bool>(GlobalEvents.ActivityPanelShowRubyState, RubyState);
        EventDispatcher.AddEventListener("UnlockNewSubwordComplete", OnUnlockNewSubwordComplete);
        ReViewIphoneX();

        // Init runs after the listeners are attached and after the iPhone X offset.
        Init();
    }

    private void RubyState(bool show)
    {
        BetaLog.Log.Error("=====>" + show);
        ActivityPanelShow(show);
    }

    private void SetCameraView()
    {
        // On iPad the scaler's match value of 1 scales the canvas by height only.
        if (CUtils.IsIpad())
        {
            CanvasScaler cs = GetComponent<CanvasScaler>();
            if (cs)
            {
                cs.matchWidthOrHeight = 1f;
            }
        }
        if (image_block)
        {
            image_block.SetColorAlpha(0.53f);
        }
    }

    private void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<float>(GlobalEvents.MapAlphaChange, OnMapAlphaChange);
        EventDispatcher.RemoveEventListener<SubWorld>(GlobalEvents.SubWorldChanged, OnSubWorldChanged);
        EventDispatcher.RemoveEventListener<Vector3>(GlobalEvents.UnlockNewSubword, OnNewSubwordGuide);
        EventDispatcher.RemoveEventListener<bool, bool>(GlobalEvents.RubyBalanceSet, OnSetRubyBalance);
        EventDispatcher.RemoveEventListener<bool>(GlobalEvents.ActivityPanelShowRubyState, RubyState);
        EventDispatcher.RemoveEventListener("UnlockNewSubwordComplete", OnUnlockNewSubwordComplete);
    }

    private void OnUnlockNewSubwordComplete()
    {
        // The counter is incremented before the comparison. For example, with a total of 5, going
        // from 3 to 4 sets the new-unlock flag, but going from 4 to 5 does not.
        // ButterflyUnlockSubworld is triggered in both cases.
        if (AppFacade.Instance.GetDataManager().PlayerData.IsButterflyStart)
        {
            AppFacade.Instance.GetDataManager().LevelData.ButterflyUnlockSubworld += 1;
            if (AppFacade.Instance.GetDataManager().LevelData.ButterflyUnlockSubworld < AppFacade.Instance.GetDataManager().LevelData.ButterflyTotalSubworlds)
            {
                AppFacade.Instance.GetDataManager().PlayerData.IsButterflyHasNewUnlock = true;
                // The dialog is only shown once the butterfly enter button has been clicked,
                // according to the stored preference.
                if (UPlayerPrefs.GetBool("ButterflyEnterBtnClicked"))
                {
                    if (ButterflyUnlockDialog != null)
                    {
                        ButterflyUnlockDialog.Show();
                    }
                }
            }
            EventDispatcher.TriggerEvent(GlobalEvents.ButterflyUnlockSubworld);
        }
    }

    private void OnSubWorldChanged(SubWorld subWorldInfo)
    {
        // An unchanged name skips the fade, so no needless fade-out and fade-in happens.
        if (WorldName.text.Equals(subWorldInfo.gameinfo.worldName))
        {
            return;
        }

        // The text is swapped only after the half-second fade-out completes, then it fades back
        // in.
        WorldName.DOFade(0, 0.5f).OnComplete(() =>
        {
            WorldName.text = subWorldInfo.gameinfo.worldName;
            WorldName.DOFade(1, 0.5f);
        });
    }

    private void OnMapAlphaChange(float alpha)
    {
        // Only an alpha within float.Epsilon of zero hides the UI. Any other value, negative
        // included, shows it.
        if (Math.Abs(alpha) < float.Epsilon)
        {
            // Interactable is cleared only when the fade ends, so the group can still be used
            // during the 0.5 s fade-out.
            UIRankGroup.DOFade(0, 0.5f).OnComplete(() => { UIRankGroup.interactable = false; });

            if (UIInternetCelebrityGroup != null)
            {
                UIInternetCelebrityGroup.DOFade(0, 0.5f).OnComplete(() => { UIInternetCelebrityGroup.interactable = false; });
            }

            WorldName.DOFade(0, 0.5f);
        }
        else
        {
            // Interactable is restored before the fade-in starts. The pig group below waits for
            // its fade to finish instead.
            UIRankGroup.interactable = true;
            UIRankGroup.DOFade(1, 0.5f);

            if (UIInternetCelebrityGroup != null)
            {
                UIInternetCelebrityGroup.interactable = true;
                UIInternetCelebrityGroup.DOFade(1, 0.5f);
            }

            WorldName.DOFade(1, 0.5f);
        }

        if (Math.Abs(alpha) < float.Epsilon)
        {
            UIPigGroup.DOFade(0, 0.5f).OnComplete(() => { UIPigGroup.interactable = false; });
        }
        else
        {
            UIPigGroup.DOFade(1, 0.5f).OnComplete(() => { UIPigGroup.interactable = true; });
        }

        if (Math.Abs(alpha) < float.Epsilon)
        {
            MapSliderHidden();
        }
        else
        {
            MapSliderShow();
        }

        if (Math.Abs(alpha) < float.Epsilon)
        {
            if (ButterflyEnterBtn != null)
            {
                ButterflyEnterBtn.SetActive(false);
            }
        }
        else
        {
            if (ButterflyEnterBtn != null)
            {
                ButterflyEnterBtn.SetActive(true);
            }
        }
    }

    private void MapSliderShow()
    {
        RankButtonTrans.SetLocalX(0);
        PiggyButtonTrans.SetLocalX(0);
    }

    private void MapSliderHidden()
    {
        // 220 is the hidden x used throughout, matching the ruby balance and the slide list.
        RankButtonTrans.SetLocalX(220);
        PiggyButtonTrans.SetLocalX(220);
    }

    private void OnNewSubwordGuide(Vector3 vec)
    {
        StartCoroutine(GuideCor(vec));
    }

    /// <summary>
    /// atOnce snaps the position. Otherwise it tweens: 0.5 s to show, 0.3 s to hide.
    /// </summary>
    public void OnSetRubyBalance(bool show, bool atOnce = false)
    {
        if (show)
        {
            if (atOnce)
            {
                RubyBalanceTrans.SetLocalX(0);
            }
            else
            {
                RubyBalanceTrans.DOLocalMoveX(0, 0.5f);
            }
        }
        else
        {
            if (atOnce)
            {
                RubyBalanceTrans.SetLocalX(220);
            }
            else
            {
                RubyBalanceTrans.DOLocalMoveX(220, 0.3f);
            }
        }
    }

    private IEnumerator GuideCor(Vector3 vec)
    {
       yield return new WaitForSeconds(0.8f);
    }

    public void Init()
    {
        ShowSlide();

        // Nothing is loaded when the word library or the subworld is missing, but ShowSlide has
        // already run by then.
        ClassicWordLib lib = AppFacade.Instance.GetDataManager().WordData.wordLib;
        if (lib == null)
        {
            return;
        }

        int i = AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld;
        int j = AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld;

        SubWorld subWorld = lib.GetSubWorldByIndex(i, j);

        if (subWorld == null)
        {
            return;
        }
        // This fades the name in from the unlocked world and subworld indices, unless the label
        // already shows it.
        OnSubWorldChanged(subWorld);
    }

    private void ShowSlide()
    {
        // With dailyGetStar at -1 and no daily panel pending, the entries snap out to x 220 and
        // then slide back in after 0.5 s.
        if (AppFacade.Instance.GetDataManager().ProcessData.dailyGetStar == -1 && !AppFacade.Instance.GetDataManager().ProcessData.IntoMapShowDailyPanel)
        {
            SlideOptAtOnce(isIn: false);
            HandleShouldHide(true, 0f);
        }
    }

    public void HandleShouldHide(bool show, float delay = 0f)
    {
        if (!show)
        {
            StartCoroutine(SlideOpt(show, delay));
            return;
        }
        // Showing adds 0.5 s to the caller's delay, while hiding uses the delay as given.
        StartCoroutine(SlideOpt(show, delay + 0.5f));
    }

    public void SlideOptAtOnce(bool isIn)
    {
        if (isIn)
        {
            for (int i = 0; i < SlideAniList.Length; i++)
            {
                SlideAniList[i].SetLocalX(0);
            }
        }
        else
        {
            for (int j = 0; j < SlideAniList.Length; j++)
            {
                SlideAniList[j].SetLocalX(220);
            }
        }
    }

    private void ResetSlideSlice()
    {
        // SlideOpt decrements these counts, so each run restores them to 1, 9 and 5 first.
        SlideSliceNum[0] = 1;
        SlideSliceNum[1] = 9;
        SlideSliceNum[2] = 5;
    }

    /// <summary>
    /// With counts 1, 9 and 5 and 15 entries: entry 0 moves, then 0.15 s pass; entries 1 to 9 start
    /// together, then 0.15 s pass; entries 10 to 14 start, then a final wait. If the list is
    /// longer, the index reaches 3 after fifteen entries and the coroutine stops with the rest
    /// unmoved.
    /// </summary>
    private IEnumerator SlideOpt(bool isIn, float delay = 0f)
    {
        int slideSlideIndex = 0;
        ResetSlideSlice();
        yield return new WaitForSeconds(delay);

        if (isIn)
        {
            int i = 0;
            while (i < SlideAniList.Length)
            {
                if (slideSlideIndex >= SlideSliceNum.Length)
                {
                    yield break;
                }
                SlideSliceNum[slideSlideIndex]--;
                SlideAniList[i].DOLocalMoveX(0, 0.5f);
                // Only when a batch's count runs out does the pause happen and the next batch
                // begin.
                if (SlideSliceNum[slideSlideIndex] <= 0)
                {
                    yield return new WaitForSeconds(0.15f);
                    slideSlideIndex++;
                }
                i++;
            }
        }
        else
        {
            int i = 0;
            while (i < SlideAniList.Length)
            {
                if (slideSlideIndex >= SlideSliceNum.Length)
                {
                    yield break;
                }
                SlideSliceNum[slideSlideIndex]--;
                // Hiding uses the same batching but a shorter 0.3 s tween.
                SlideAniList[i].DOLocalMoveX(220f, 0.3f);
                if (SlideSliceNum[slideSlideIndex] <= 0)
                {
                    yield return new WaitForSeconds(0.15f);
                    slideSlideIndex++;
                }
                i++;
            }
        }
    }

    private void ActivityPanelShow(bool show)
    {
        // This assumes each of the three transforms carries a CanvasGroup. Clicks are blocked and
        // enabled together.
        RubyBalanceTrans.GetComponent<CanvasGroup>().blocksRaycasts = show;
        PiggyButtonTrans.GetComponent<CanvasGroup>().blocksRaycasts = show;
        RankButtonTrans.GetComponent<CanvasGroup>().blocksRaycasts = show;
        RubyBalanceTrans.GetComponent<CanvasGroup>().interactable = show;
        PiggyButtonTrans.GetComponent<CanvasGroup>().interactable = show;
        RankButtonTrans.GetComponent<CanvasGroup>().interactable = show;
    }

    public void MapButterflyGuide()
    {
        StartCoroutine(DoMapButterflyGuide());
    }

    IEnumerator DoMapButterflyGuide()
    {
        // There is a half-second delay before the guide appears and the banner is hidden.
        yield return new WaitForSeconds(0.5f);
        ButterflyUnlockGuide.SetActive(true);
        EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
    }
}
