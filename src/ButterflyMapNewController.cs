/*
 * Builds and runs the butterfly map scene. It creates one scrollable page per unlocked subworld,
 * handles the page buttons and the level start and retry dialogs, and shows a tip dialog past the
 * last page. EnterMap sets the static IsFromEnter flag, which Init uses to choose the starting
 * page and AfterSceneLoaded passes to that page's Show. Init fills the page view, jumps to the
 * current subworld and locks paging. 1.3 s later the page is shown and a retry dialog appears for
 * a Lose or GiveUp result, and after 4 s the back button is enabled. OnPageChanged writes the page
 * index back to LevelData.ButterflyCurrentSubworld.
 */
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ButterflyMapNewController : MonoBehaviour {

    public Button prevBtn;
    public Button nextBtn;

    public ButterFlyStartDialog taldaNorDialog;
    public ButterFlyGameRetryDialog gameRetryDialog;

    public GiftShowDialog giftBoxDialog;

    public Dialog unlockTipDialog;
    public Dialog commingSoonDialog;

    public GameObject SubWorldPrefab3;
    public GameObject SubWorldPrefab6;
    public GameObject SubWorldPrefab9;

    public PageScrollView pageView;

    public Text subworldText;

    public ButterflyMapBack BackBtn;


    public Animator pageAnimator;

    /// <summary>
    /// Static so it survives the scene load; EnterMap sets it and AfterSceneLoaded clears it after
    /// the first page show.
    /// </summary>
    public static bool IsFromEnter = true;

    private int totalSubworldCount;
    /// <summary>
    /// Clamped in Init to the last subworld, so it also gives the index of the last page built.
    /// </summary>
    private int unlockedSuworldIndex;


    private List<ButterflySubworld> subWorldObjects;

    public static void EnterMap()
    {
        IsFromEnter = true;

        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("ButterFlyGameMap");
    }

    void Start()
    {
        BackBtn.SetEnable(false);

        Init();



    }

    void Update()
    {

    }

    void Init()
    {
        if(IsFromEnter && AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType != LevelData.ButterflyModeQuitType.Win)
        {
            // From the entry button, jump to the subworld to play next instead of the last page
            // viewed; a win not shown yet is shown first on the page it was won on.
            AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentSubworld = AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentNeedPlaySubworld;

        }

        totalSubworldCount = AppFacade.Instance.GetDataManager().LevelData.ButterflyTotalSubworlds;
        unlockedSuworldIndex = AppFacade.Instance.GetDataManager().LevelData.ButterflyUnlockSubworld;
        if (unlockedSuworldIndex >= totalSubworldCount)
        {
            // With 5 subworlds and an unlock index of 7 this becomes 4, so 5 pages are built.
            unlockedSuworldIndex = totalSubworldCount - 1;
        }

        pageView.Init();

        var pageSize = pageView.GetComponent<RectTransform>().sizeDelta;

        subWorldObjects = new List<ButterflySubworld>();

        ButterflyData data = AppFacade.Instance.GetDataManager().ButterflyData;


        // Running absolute index of each subworld's first level: with 3 and 6 levels, the second
        // subworld starts at 3.
        int levelIndex = 0;
        for (int subworldIndex = 0; subworldIndex <= unlockedSuworldIndex; subworldIndex++)
        {
            ButterflySubworldData subworldData = data.GetSubworld(subworldIndex);

            GameObject subWorldObject = CreateSubworld(subworldData.levelCount);
            var subworld = subWorldObject.GetComponent<ButterflySubworld>();
            var rect = subWorldObject.GetComponent<RectTransform>();
            rect.sizeDelta = pageSize;
            pageView.AddPage(subWorldObject);
            // Scale and z are reset after AddPage so the page sits flat at normal size inside the
            // view.
            rect.localScale = Vector3.one;
            rect.localPosition = new Vector3(rect.localPosition.x, rect.localPosition.y,0);
            subworld.Init(this, subworldIndex, OnClickLevel, giftBoxDialog, unlockedSuworldIndex, levelIndex, subworldData.levelCount);

            subWorldObjects.Add(subworld);
            levelIndex += subworldData.levelCount;
        }

        pageView.OnPageChanged = OnPageChanged;
        pageView.OnReachedEdge = OnReachedEdge;



        int curPage = AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentSubworld;




        pageView.pageTo(curPage);

        // Called directly so the page counter and prev button match the starting page.
        OnPageChanged(curPage);

        // Paging stays locked here; the buttons are hidden and the view is disabled.
        EnablePageView(false);

        StartCoroutine(AfterSceneLoaded());

        StartCoroutine(setBackButton());
    }

    GameObject CreateSubworld(int subworldLevelCount)
    {
        GameObject subWorldObject;
        // Only 3 and 6 have their own prefabs; any other level count uses the nine-level prefab.
        switch (subworldLevelCount)
        {
            case 3:
                subWorldObject = GameObject.Instantiate(SubWorldPrefab3);
                break;
            case 6:
                subWorldObject = GameObject.Instantiate(SubWorldPrefab6);
                break;
            case 9:
            default:
                subWorldObject = GameObject.Instantiate(SubWorldPrefab9);
                break;
        }
        return subWorldObject;
    }

    IEnumerator AfterSceneLoaded()
    {
        yield return new WaitForSeconds(1.3f);

        int subWorldIndex = AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentSubworld;

        // Uses whichever subworld is current after the 1.3 s wait.
        var subworld = subWorldObjects[subWorldIndex];
        subworld.Show(IsFromEnter);

        LevelData.ButterflyModeQuitType quitType = AppFacade.Instance.GetDataManager().LevelData.butterflyModeQuitType;

        if (quitType == LevelData.ButterflyModeQuitType.GiveUp ||
            quitType == LevelData.ButterflyModeQuitType.Lose)
        {
            if (gameRetryDialog != null)
            {
                gameRetryDialog.Show(quitType);
            }
        }

        IsFromEnter = false;

    }

    IEnumerator setBackButton()
    {
        yield return new WaitForSeconds(4);

        BackBtn.SetEnable(true);
    }

    void OnReachedEdge(bool endEdge)
    {
        // Only the end edge raises a tip, 0.3 s later; the start edge does nothing.
        if (endEdge)
            Timer.Schedule(this, 0.3f, () =>
            {
                ShowTipDialog();
                return;
            });
    }

    void OnPageChanged(int pageIndex)
    {
        AppFacade.Instance.GetDataManager().LevelData.ButterflyCurrentSubworld = pageIndex;

        if (prevBtn != null)
        {
            prevBtn.gameObject.SetActive(pageIndex > 0);
        }

        if(subworldText != null)
        {
            subworldText.text = (pageIndex + 1) + " /" + totalSubworldCount;
        }
    }

    void OnClickLevel(int level, int subWorld, int subWorldLevel)
    {
        int life = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        if(life <= 0){
            DialogController.instance.ShowDialog(DialogType.BuyLifeDialog);
            return;
        }

        taldaNorDialog.Show(level, subWorld, subWorldLevel);

        Sound.instance.Play(Sound.Others.Butterfly_Level_Select);
    }

    public void EnablePageView(bool enable)
    {
        if (prevBtn != null)
        {
            // The prev button appears only when enabled and not on the first page.
            prevBtn.gameObject.SetActive((pageView.CurPageIndex > 0) && enable);
        }
        if (nextBtn != null)
        {
            nextBtn.gameObject.SetActive(enable);
        }

        pageView.SetEnable(enable);
    }

    /// <summary>
    /// Unlike EnablePageView, this leaves the buttons visible and only toggles whether they
    /// respond.
    /// </summary>
    private void EnablePageBtn(bool enable)
    {

        if (prevBtn != null)
        {
            prevBtn.interactable = enable;
        }
        if (nextBtn != null)
        {
            nextBtn.interactable = enable;
        }

        pageView.SetEnable(enable);
    }

    private void ClickPageBtn()
    {
        EnablePageBtn(false);
        // A 0.5 s lockout after each page click that stops double taps from skipping pages.
        Timer.Schedule(this, 0.5f, () => {
            EnablePageBtn(true);
            return;
        });
    }

    public void ClickPrev()
    {
        Sound.instance.PlayButton();
        pageView.PrevPage();

        ClickPageBtn();

        pageAnimator.SetBool("left", true);

        // The prev button is hidden on page 0, and the page just left is one above the new current
        // page.
        var toSubWorld = subWorldObjects[pageView.CurPageIndex];
        var fromSubWorld = subWorldObjects[pageView.CurPageIndex + 1];
        toSubWorld.runPageAnim();
        fromSubWorld.runPageAnim();
    }

    public void ClickNext()
    {
        Sound.instance.PlayButton();


        // On the last page built, the tip dialog shows instead of a page turn.
        if (pageView.CurPageIndex == (pageView.PageCount -1))
        {
            ShowTipDialog();

            ClickPageBtn();
            return;
        }


        pageView.NextPage();
        ClickPageBtn();

        pageAnimator.SetBool("right", true);

        var toSubWorld = subWorldObjects[pageView.CurPageIndex];
        // After NextPage, the page just left is one below the new current page.
        var fromSubWorld = subWorldObjects[pageView.CurPageIndex - 1];
        toSubWorld.runPageAnim();
        fromSubWorld.runPageAnim();

    }

    /// <summary>
    /// Past the last page built: the next subworld unlocks at a later classic level, or none is
    /// left to unlock yet.
    /// </summary>
    void ShowTipDialog()
    {
        // With unlock index 2 of 5 subworlds the unlock tip shows; at index 4 of 5 the coming-soon
        // dialog shows.
        Dialog tipDialog = unlockedSuworldIndex < totalSubworldCount - 1 ? unlockTipDialog : commingSoonDialog;
        if (tipDialog != null)
        {
            tipDialog.Show();
        }
    }




}
