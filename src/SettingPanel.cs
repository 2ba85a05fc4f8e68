/*
 * Drives the sliding settings panel and its buttons. ShowOrHide is the central switch: it
 * refreshes the labels and the FAQ or mail button, announces the slide, triggers the animator and
 * sets the mask and CanvasGroup. isShowing records which side the panel went to. Scene loads swap
 * the bottom button icon, and the Facebook login event refreshes the connect buttons and pays a
 * one-time reward. Most button handlers open a dialog or fire OnSettingSlideShow, leaving the
 * closing to listeners of that event.
 */
using DG.Tweening;
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EventUtil;
using UnityEngine.Networking;
using BetaLog;
using LitJson;
using UnityEngine.Events;
using UnityEngine.Purchasing;

public class SettingPanel : BasePanel
{
    public GameObject RestoreButton;

    public Image bottomButtonFatherImage;
    public Image bottomButtonImage;

    public Image maskImage;



    public Sprite backSprite;
    public Sprite homeSprite;
    public Sprite logoSprite;

    public Button bottomButton;

    public Animator ani;
    public AnimationClip closeAniClip;
    public GameObject close_Iphonex;

    public GameObject content;
    private Tweener moveTweener;

    //UI面板宽度;
    private float childContentWidth;
    private float currentPanelWidth;

    public Image OverMask;
    public CanvasGroup canvasGroup;

    bool isShowing;
    bool isAnimPlaying;

    public GameObject ConsoleEntryGameObject;


    public Text VersionText;

    public GameObject EmailGift;


    public GameObject FbLogin;
    public GameObject FbConnect;
    public GameObject FbDisconnect;

    public Text bottomButtonText;

    public GameObject rateButton;
    public GameObject faqButton;
    public GameObject mailButton;


    public Transform tittle;
    public Transform button_team;
    public Transform bottom_Button;

    public Transform buttonlist;

    public override void Start()
    {
        base.Start();
        // Subscribed so the bottom button icon follows every scene change.
        UnityEngine.SceneManagement.SceneManager.sceneLoaded += OnSceneWasLoaded;

        StartCoroutine(InitSettingPanel());
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.FaceBookLoginSuccess, OnFbLogined);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.SettingPanelBottomButtonClick, OnBottomButtonClicked);
    }

    protected override void OnDestroy()
    {
        UnityEngine.SceneManagement.SceneManager.sceneLoaded -= OnSceneWasLoaded;
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookLoginSuccess, OnFbLogined);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.SettingPanelBottomButtonClick, OnBottomButtonClicked);
    }

    // HOME on the map goes to the home screen; BACK in a level goes to the map the level was opened from.
    private void OnBottomButtonClicked()
    {
        switch (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name)
        {
            case SceneDefine.MAP_SCENE:
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.LOGIN_SCENE);
                break;
            case SceneDefine.GAME_SCENE:
            case PreloadDefine.DAILY_SCENE:
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.MAP_SCENE);
                break;
            case PreloadDefine.BUTTERFLY_SCENE:
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(PreloadDefine.MAP_BUTTERFLY_SCENE);
                break;
            case PreloadDefine.COMMON_HALLOWEEN_GAMESCENE:
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(PreloadDefine.COMMON_HALLOWEEN_MAP);
                break;
        }
    }


    private IEnumerator InitSettingPanel()
    {
        // Waiting until the end of the frame lets the layout compute the rect widths that are read
        // next.
        yield return new WaitForEndOfFrame();

        childContentWidth = this.content.GetComponent<RectTransform>().rect.width;
        currentPanelWidth = this.GetComponent<RectTransform>().rect.width;

        isShowing = false;

        CheckOpenConsole();
        SetVersion();

    }

    //显示当前滑动页面是否已经隐藏；
    public bool IsShowing()
    {
        return isShowing;
    }

    //显示当前是否处于滑动过程中
    public bool IsAnimPlaying()
    {
        return isAnimPlaying;
    }

    public void ClickSelectHowToPlay()
    {
        DialogController.instance.ShowDialog(DialogType.SelectHowToPlayDialog);
    }


    private void CheckOpenConsole()
    {
        // The console entry shows only when the app is not a release build.
        ConsoleEntryGameObject.SetActive(!ConsoleManager._instacne.AppIsRelease);
    }

    //显示版本号
    private void SetVersion()
    {
        VersionText.text = string.Format("{0}", IronSourceAgent.GetVersionId());

    }

    public void ClickCommondButton()
    {
        DialogController.instance.ShowDialog(DialogType.ConsoleDialog);
    }

    private void OnSceneWasLoaded(Scene scene, LoadSceneMode mode)
    {
        string currentName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        switch (currentName)
        {
            // The map shows the home icon, Login leaves the button as it was, and every other
            // scene shows the back icon.
            case "Map":
                bottomButtonFatherImage.enabled = true;
                bottomButtonImage.SetColorAlpha(1);
                bottomButtonImage.sprite = homeSprite;
                break;
            case "Login":
                break;
            default:
                bottomButtonFatherImage.enabled = true;
                bottomButtonImage.SetColorAlpha(1);
                bottomButtonImage.sprite = backSprite;
                break;
        }
    }

    private void CheckMask()
    {
        // With additive scenes, the second loaded scene decides: the mini-game scene gets the
        // dialog mask, and anything else gets the general mask.
        if (UnityEngine.SceneManagement.SceneManager.sceneCount > 1)
        {
            string currentName = UnityEngine.SceneManagement.SceneManager.GetSceneAt(1).name;

            if (currentName == "ButterFlyGameScene")
            {
                //小游戏场景
                maskImage.sprite = MonoSingleton<StaticUI>.Instance.dialogMask;
            }
            else
            {
                maskImage.sprite = MonoSingleton<StaticUI>.Instance.exceptGameMask;
            }
        }
        else
        {
            //其他界面
            maskImage.sprite = MonoSingleton<StaticUI>.Instance.exceptGameMask;
        }

    }

    public void ShowOrHide(bool showOrHide, bool immediate = false)
    {
        string currentName = UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
        if (currentName == "Login")
        {
            bottomButtonText.text = "QUIT";
        }
        else
        {
            bottomButtonText.text = "BACK";
        }

        // IsShowFaq must be exactly the string "true" for FAQ to show. A null SourceData or any
        // other value shows the mail button.
        if (AppFacade.Instance.GetDataManager().SourceData != null && AppFacade.Instance.GetDataManager().SourceData.IsShowFaq.Equals("true"))
        {
            faqButton.SetActive(true);
            mailButton.SetActive(false);
        }
        else
        {
            mailButton.SetActive(true);
            faqButton.SetActive(false);
        }

        // Fired on every call, including a hide when the panel is already hidden.
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.OnSettingSlideShow, showOrHide);

        if (moveTweener != null && moveTweener.IsPlaying())
        {
            moveTweener.Kill();
        }

        // Showing needs both a show request and a hidden panel, so a show request while already
        // showing falls into the hide branch.
        if (showOrHide && !isShowing)
        {
            //调整mask;
            CheckMask();

            if (EmailGift != null)
            {
                EmailGift.SetActive(AppFacade.Instance.GetEmailGatherManager().IsEnable());
            }

            // An immediate show skips the mask and does not set isAnimPlaying.
            if (immediate)
            {
                ani.SetTrigger("show");
                isShowing = true;
            }
            else
            {
                maskImage.enabled = true;
                ani.SetTrigger("show");
                isAnimPlaying = true;
                isShowing = true;
            }

            // Both show paths make the panel visible and let OverMask catch clicks; the hide
            // branch turns that off again.
            canvasGroup.alpha = 1;
            OverMask.raycastTarget = true;
            Sound.instance.Play(Sound.Others.PanelShow);

            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.MapHandGuideClose);

        }
        else
        {
            // Only an immediate hide sets the CanvasGroup alpha to zero; the animated hide leaves
            // alpha unchanged.
            if (immediate)
            {
                ani.SetTrigger("hide");
                canvasGroup.alpha = 0;
                isShowing = false;
            }
            else
            {
                maskImage.enabled = false;
                ani.SetTrigger("hide");
                isShowing = false;
            }

            OverMask.raycastTarget = false;
            Sound.instance.Play(Sound.Others.PanelClose);
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.MapHandGuideShow);

        }

        // Runs after either branch so the version text and Facebook buttons match the current
        // state.
        SetVersion();
        SetFbBtnStatus();
    }

    //点击按钮关闭滑动
    public void CloseSetting()
    {
        ShowOrHide(false);
    }
    /// <summary>
    /// SettingClose, OnClickShop and OnClickEmail only raise the slide event with false and do not
    /// call ShowOrHide themselves.
    /// </summary>
    public void SettingClose()
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.OnSettingSlideShow, false);

    }
    //点击按钮进入store
    public void OnClickShop()
    {
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.OnSettingSlideShow, false);
        StoreDialog.Source = StoreDialog.OpenSource.Setting;
        DialogController.instance.ShowDialog(DialogType.Shop, DialogShow.REPLACE_CURRENT);
    }

    //点击按钮给开发者发送邮件；
    public void OnClickEmail()
    {
        XUtils.SendEmail();

        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.OnSettingSlideShow, false);
    }

    //常见问题
    public void OnClickFAQ()
    {
        DialogController.instance.ShowDialog(DialogType.WebDialog);
    }

    //登录facebook
    public void OnClickFaceBook()
    {

        bool isLogin = AppFacade.Instance.GetDataManager().PlayerData.FbLogined;

        // Logging out also raises FaceBookLoginSuccess, so OnFbLogined and other listeners refresh
        // their buttons.
        if (isLogin)
        {
            //登录状态
            FBLogin.FBLogout();
            AppFacade.Instance.GetDataManager().PlayerData.FbLogined = false;
            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.FaceBookLoginSuccess);
        }
        else
        {
            AppFacade.Instance.GetFaceBookManager().OnLoginClick();
        }
    }

    public void OnFbLogined()
    {
        SetFbBtnStatus();

        bool firstLogin = AppFacade.Instance.GetDataManager().PlayerData.FirstFbLogined;
        // The flag is set before the reward, so later login events skip the coins. The amount
        // comes from the "fb_coin" config, and the coins fly from the world origin.
        if (firstLogin == false)
        {
            AppFacade.Instance.GetDataManager().PlayerData.FirstFbLogined = true;
            int coins = GD.Config("fb_coin");

            Vector3 pos = new Vector3(0, 0, 0);
            MonoSingleton<StaticUI>.Instance.CoinsFly(pos, coins);
            GDLog.BQRewardCoin(GDBQ_RewardType.fbLogin, coins);
        }

    }

    /// <summary>
    /// 设置FbBtn的状态
    /// </summary>
    public void SetFbBtnStatus()
    {
        bool islogin = AppFacade.Instance.GetDataManager().PlayerData.FbLogined;

        // Exactly one of the connect and disconnect buttons is active.
        FbConnect.SetActive(!islogin);
        FbDisconnect.SetActive(islogin);

    }

    // 给游戏评分
    public void OnClickRate()
    {
        var config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
        // Each link of the config chain is checked, and any null falls back to the old rate
        // dialog.
        if (config != null && config.ConfigRateDialog != null && config.ConfigRateDialog.IsFilterComment)
        {
            DialogController.instance.ShowDialog(DialogType.rate);
        }
        else
        {
            DialogController.instance.ShowDialog(DialogType.OldRateDialog);
        }
    }


    public void RestoreButtonClick()
    {
        // The panel slides closed before the restore call starts.
        ShowOrHide(false, false);
        AppFacade.Instance.GetPurchaserManager().RestorePurchases();
    }


    public void BottomButtonClick()
    {
        // Hides through StaticUI first, then uploads the level event if a level is running. On the
        // Login scene the app quits; elsewhere the panel closes and SettingPanelBottomButtonClick
        // is raised.
        MonoSingleton<StaticUI>.Instance.ShowSetting(false, true);

        if (LevelMaster.instance != null)
            LevelMaster.instance.gamePtr.UpLoadNotLevelPassEvent();


        if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().name == "Login")
        {
            Application.Quit();
        }

        CloseSetting();
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.SettingPanelBottomButtonClick);
    }

    public void EmailGiftClick()
    {
        AppFacade.Instance.GetEmailGatherManager().ShowPanel();
    }


    //点击隐私按钮

    public void PrivacyPolicyClick()
    {
        DialogController.instance.ShowDialog(DialogType.PrivacyPolicyDialog);
    }

}
