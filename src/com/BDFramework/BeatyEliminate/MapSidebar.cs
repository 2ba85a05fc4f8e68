/*
 * Drives the map sidebar, which opens one slide-in panel at a time from a row of case buttons and
 * keeps an inbox red dot in line with Firebase gift data. ClickButton toggles a panel. ShowPanel
 * instantiates its prefab under SlideCase and tells the map it is covered. HidePanel plays the
 * hide animation and destroys the panel once the clip ends. Panels requested through
 * ShowPanelAndBanOthers or ForceShowDailySign wait in AutoShowPanelQueue, whose head is the panel
 * on screen. Each hide dequeues that head after 1.5 s and opens the next, keeping the camera
 * raycaster off until the queue drains. Start registers the listeners and OnDestroy removes them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Newtonsoft.Json;
using BetaLog;

using Firebase;
using Firebase.Database;


using Facebook.Unity;

using UnityEngine;
using UnityEngine.Events;

using UniRx;

using UnityEngine.UI;

using EventUtil;

namespace Com.BDFramework.BeatyEliminate
{
    public class MapSidebar : MonoBehaviour, IFireBaseListener
    {
        public Animator Animator;

        /// <summary>
        /// Its length, minus 0.1 s, sets when a closing panel is destroyed and the map is restored.
        /// </summary>
        public AnimationClip HideAnimation;

        public float ButtonAniInterval;

        /// <summary>
        /// Indexed by the same panel id as PanelPrefabList; entry 6 is the daily sign button.
        /// </summary>
        public SlideCaseButton[] SlideCaseButtonList;
        public Transform SlideCase;

        public GameObject FbLoginPanel;

        public GameObject[] PanelPrefabList;

        public GameObject[] FacebookNotLoginTips;

        public GameObject InboxGameObject;

        /// <summary>
        /// Any value change under the registered gift path re-downloads the whole gift list for the
        /// current user, and SetGiftData then recomputes the red dot.
        /// </summary>
        public void OnValueChanged(System.Object sender, ValueChangedEventArgs e)
        {
            Log.Info("FireBase MapSidebarOnValueChanged");
            FireBaseGragh.GetJsonFormFirebaseData($"{"androidGift"}/{AppFacade.Instance.GetDataManager().FireBaseData.FBUserID}", SetGiftData);
        }
        public void OnChildAdded(System.Object sender, ChildChangedEventArgs e)
        {
            Log.Info("FireBase MapSidebarOnValueChanged1");

        }
        public void OnChildChanged(System.Object sender, ChildChangedEventArgs e)
        {
            Log.Info("FireBase MapSidebarOnValueChanged2");

        }

        public void OnChildRemoved(System.Object sender, ChildChangedEventArgs e)
        {
            Log.Info("FireBase MapSidebarOnValueChanged3");

        }
        public void OnChildMoved(System.Object sender, ChildChangedEventArgs e)
        {
            Log.Info("FireBase MapSidebarOnValueChanged4");
        }



        public GameObject BlockObj;
        public GameObject DailySignTip;
        private GameObject _currentPanel;
        private GameObject _tempPanel;
        /// <summary>
        /// -1 means no panel is open. Otherwise it is the open panel's button index, used to flip
        /// that button back and to let the hide timer decide whether to restore the map.
        /// </summary>
        private int _lastCaseIndex = -1;

        /// <summary>
        /// Set for the first 0.5 s after a panel opens from the closed state, so back presses are
        /// ignored while it slides in.
        /// </summary>
        private bool isInShowing = true;
        /// <summary>
        /// Set from HidePanel until the hide timer fires; while true, ClickButton won't open a
        /// panel and back presses are ignored.
        /// </summary>
        private bool isInClosing = false;
        /// <summary>
        /// Set only through ServerTimeReachable; panels 3, 4 and 5 refuse to open while it is
        /// false.
        /// </summary>
        private bool ServerTimeReach = false;

        public UnityEngine.UI.GraphicRaycaster CamGraphicRaycaster;

        private const int DailySignID = 6;

        /// <summary>
        /// Ids of panels opened automatically; the head is the one currently shown and the rest
        /// wait their turn.
        /// </summary>
        private Queue<int> AutoShowPanelQueue = new Queue<int>();
        private bool PlayerCanClickOtherPanelButton = true;
        public GameObject ClickLayer;
        public GameObject ClickLayer_ipad;
        void Awake()
        {

        }
        /// <summary>
        /// Handle to the pending banner coroutine, so each ShowPanel can cancel the previous one
        /// before starting its own.
        /// </summary>
        Coroutine ShowOrCloseBanner;
        public EventQuestWindow EventQuestWindow;

        void Start()
        {
            EventDispatcher.AddEventListener(GlobalEvents.FaceBookLoginedSuccessful, OnFBLogined);
            EventDispatcher.AddEventListener(GlobalEvents.FaceBookNeedRefreshGift, GetGiftDate);
            EventDispatcher.AddEventListener(GlobalEvents.DailySignStateChanged, OnDailySignStateChanged);
            EventDispatcher.AddEventListener(GlobalEvents.FaceBookLoginedAndInfoLoadedSuccessful, FaceBookLoginedAndInfoLoadedSuccessful);



            #region IPAD适配
            ResetIpadView();
            #endregion
            // Registers only when Facebook and Firebase are both logged in and the user id is
            // longer than two characters; FaceBookLoginedAndInfoLoadedSuccessful repeats the check
            // for logins that finish later.
            if (FB.IsLoggedIn && AppFacade.Instance.GetFireBaseManager().isLogIn && !(AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length <= 2))
                FireBaseGragh.RegisterListener(this, AppFacade.Instance.GetFireBaseManager().GetGiftPath());
            SetInboxTips();//设置红点
            // Called directly so the login state at start is applied without waiting for the login
            // event.
            OnFBLogined();

            HandleDailySign();

            AppFacade.Instance.GetDataManager().sliderData.HandleMapUi();

            AppFacade.Instance.GetKeyEventManager().AddBackPressListener(KeyEventManager.Priority.normal, onBackPressed);
        }

        public void ForcetoShowDailySign()
        {
            DailySignTip.SetActive(true);
            Log.Info("强制显示每日领奖");
            StartCoroutine(ForceShowDailySign());
        }





        #region 每日礼包处理
        private void HandleDailySign()
        {
            if (DailySignController.IsValid())
            {
                SlideCaseButtonList[DailySignID].gameObject.SetActive(true);
                //是否需要强制显示
                if (DailySignController.IsDailySignMustShow())
                {
                }
                else
                {
                    DailySignTip.SetActive(DailySignController.isCanClaim());
                }
            }
            else
            {
                SlideCaseButtonList[DailySignID].gameObject.SetActive(false);
            }
        }
        #endregion

        #region IPAD适配
        void ResetIpadView()
        {
            if (CUtils.IsIpad())
            {
                // After this, every ClickLayer check and SetActive call in this class uses the
                // iPad layer instead.
                ClickLayer = ClickLayer_ipad;
            }
        }
        #endregion

        void FaceBookLoginedAndInfoLoadedSuccessful()
        {
            if (FB.IsLoggedIn && AppFacade.Instance.GetFireBaseManager().isLogIn && !(AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length <= 2))
                FireBaseGragh.RegisterListener(this, AppFacade.Instance.GetFireBaseManager().GetGiftPath());
        }
        void OnDestroy()
        {
            MonoSingleton<StaticUI>.Instance.isMapSidebarShowing = false;           
            EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookLoginedSuccessful, OnFBLogined);
            EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookNeedRefreshGift, GetGiftDate);
            EventDispatcher.RemoveEventListener(GlobalEvents.DailySignStateChanged, OnDailySignStateChanged);
            EventDispatcher.RemoveEventListener(GlobalEvents.FaceBookLoginedAndInfoLoadedSuccessful, FaceBookLoginedAndInfoLoadedSuccessful);

            if (FB.IsLoggedIn && AppFacade.Instance.GetFireBaseManager() != null)
                FireBaseGragh.RemoveListener(this, AppFacade.Instance.GetFireBaseManager().GetGiftPath());

            AppFacade.Instance.GetKeyEventManager().RemoveBackPressListener(KeyEventManager.Priority.normal, onBackPressed);

        }

        bool onBackPressed()
        {
            // Back is consumed (returns true) only when the sidebar is open and no show or close
            // animation window is running.
            if (MonoSingleton<StaticUI>.Instance.isMapSidebarShowing && !isInShowing && !isInClosing)
            {
                HidePanel();
                return true;
            }
            return false;
        }
        #region 邀请及信件处理


        private void GetGiftDate()
        {
            FireBaseGragh.GetJsonFormFirebaseData($"{"androidGift"}/{AppFacade.Instance.GetDataManager().FireBaseData.FBUserID}", SetGiftData);
        }
        private void SetGiftData(string result)
        {
            // A null or empty result stores an empty list, so the red dot then depends only on the
            // other gift list.
            if (!string.IsNullOrEmpty(result) && result != string.Empty)
            {
                List<Gift> giftList = new List<Gift>();

                giftList = JsonConvert.DeserializeObject<List<Gift>>(result);
                AppFacade.Instance.GetDataManager().FireBaseData.Gifts = giftList;
                SetInboxTips();
            }
            else
            {
                List<Gift> giftList = new List<Gift>();
                AppFacade.Instance.GetDataManager().FireBaseData.Gifts = giftList;
                SetInboxTips();
            }
        }
        private void OnFBLogined()
        {
            // Any one of the three flags counts as logged in. In the else branch the inbox is
            // hidden, but Update still sets it to red_dot_open on its next one-second tick.
            if (FB.IsLoggedIn || AppFacade.Instance.GetDataManager().PlayerData.FbLogined || AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished)
            {
                SetInboxTips();
                for (int i = 0; i < FacebookNotLoginTips.Length; i++)
                {
                    FacebookNotLoginTips[i].SetActive(false);
                }
            }
            else
            {
                InboxGameObject.SetActive(false);
            }
        }
        private void OnDailySignStateChanged()
        {
            DailySignTip.SetActive(DailySignController.isCanClaim());
        }
        public void SetInboxTips()
        {
            // Sums both gift lists, e.g. 2 Firebase gifts plus 0 others gives 2, so the dot turns
            // on. Only the flag is stored here; Update applies it.
            int rewardCount = 0;
            rewardCount += AppFacade.Instance.GetDataManager().FireBaseData.Gifts.Count;
            rewardCount += AppFacade.Instance.GetDataManager().FireBaseData.giftList.Count;
            red_dot_open = rewardCount > 0;
        }
        #endregion
        private bool red_dot_open = false;
        private float timecd = 0;

        void Update()
        {

            // Accumulates frame time and syncs the inbox once it reaches 1 s, so red dot changes
            // can show up to about a second late.
            timecd += Time.deltaTime;
            if (timecd >= 1)
            {
                if (InboxGameObject.activeSelf != red_dot_open)
                {
                    InboxGameObject.SetActive(red_dot_open);
                }
                timecd = 0;
            }
        }

        public void ClickButton(int i)
        {
            if (i == 3 || i == 4 || i == 5)
            {
                if (!ServerTimeReach)
                {
                    Toast.instance.ShowMessage("No network connection detected,\n try again later.", 3.0f, ToastPositionEnum.middle, 38);
                    return;
                }
            }

            Sound.instance.Play(Sound.Others.MainButton, 1);

            // A toggled button means its panel is already open, so the click closes it.
            if (!SlideCaseButtonList[i].toggle)
            {
                if (!isInClosing)
                    ShowPanel(i);
            }
            else
            {
                HidePanel();
            }
        }
        public void HidePanel()
        {
            Log.Info(">>>> mapsliderbar HidePanel");
            //父UI切换滑块动画和隐藏动画不能共存，可能造成动画错误                      
            EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
            // After 1.5 s this dequeues the auto-shown panel just closed and opens the next queued
            // one, if any.
            StartCoroutine(HidenPanelAndShowAnother());
            StartCoroutine(ShowSlider());
            BlockObj.SetActive(false);
            Animator.ResetTrigger("Show");
            Animator.SetTrigger("Hide");
            EventQuestWindow.Show();
            isInClosing = true;
            if (_lastCaseIndex != -1)
            {
                SlideCaseButtonList[_lastCaseIndex].ChangeButtonStatus();
            }
            EventDispatcher.TriggerEvent(GlobalEvents.RubyBalanceSet, true, true);
            // Reset before the timer runs: if ShowPanel opens another panel in the meantime,
            // _lastCaseIndex is no longer -1 and the timer skips restoring the map.
            _lastCaseIndex = -1;
            // Keeps the closing panel for the timer to destroy, since a new ShowPanel may replace
            // _currentPanel first.
            _tempPanel = _currentPanel;
            // Fires 0.1 s before the hide clip ends, e.g. 0.4 s for a 0.5 s clip.
            Timer.Schedule(this, HideAnimation.length - 0.1f,
                delegate ()
                {
                    isInClosing = false;

                    Destroy(_tempPanel);
                    if (_lastCaseIndex == -1)
                    {
                        EventDispatcher.TriggerEvent(GlobalEvents.MapAlphaChange, 1.0f);
                        MonoSingleton<StaticUI>.Instance.isMapSidebarShowing = false;
                        EventDispatcher.TriggerEvent(GlobalEvents.MapHandGuideShow);
                    }

                });
            Sound.instance.Play(Sound.Others.PanelClose, 1);
        }

        IEnumerator ShowSlider()
        {
            yield return new WaitForSeconds(0.3f);
            EventDispatcher.TriggerEvent(GlobalEvents.SliderEventState, 0, false);
        }
        IEnumerator ShowOrCloseBanners(bool close)
        {
            // Short delay so the banner event fires after the current frame's events.
            yield return new WaitForSeconds(0.008f);
            if (close)
            {
                Log.Info("ShowOrCloseBanners");
                EventDispatcher.TriggerEvent(GlobalEvents.HideBanner);
            }
            else
            {
                Log.Info(">>>> ShowOrCloseBanners123"    );
                EventDispatcher.TriggerEvent(GlobalEvents.ShowBanner);
            }
        }
        public void ShowPanel(int i)
        {

            // No panel opens while ClickLayer is active, including panels opened from the queue.
            if (ClickLayer.activeSelf)
            {
                return;
            }
            // Ids 7 and 8 send slider state 1; every other id sends 0.
            if (i == 7 || i == 8)
                EventDispatcher.TriggerEvent(GlobalEvents.SliderEventState, 1, true);
            else
                EventDispatcher.TriggerEvent(GlobalEvents.SliderEventState, 0, true);

            BlockObj.SetActive(true);
            Animator.ResetTrigger("Hide");
            Animator.SetTrigger("Show");
            EventQuestWindow.Hidden();
            if (ShowOrCloseBanner != null)
            {
                StopCoroutine(ShowOrCloseBanner);
            }
            ShowOrCloseBanner = StartCoroutine(ShowOrCloseBanners(true));
            SlideCaseButtonList[i].ChangeButtonStatus();

            // Switching straight from another panel flips its button back and destroys that panel
            // at once, without the hide animation. The 0.5 s isInShowing window applies only to a
            // first open.
            if (_lastCaseIndex != -1)
            {
                SlideCaseButtonList[_lastCaseIndex].ChangeButtonStatus();
                Destroy(_currentPanel);
            }
            else
            {
                isInShowing = true;
                Timer.Schedule(this, 0.5f,
                    delegate ()
                    {
                        isInShowing = false;
                    });
            }

            // The Facebook login panel is used only for id 999 when none of the three login flags
            // is set; every other id uses its own prefab.
            if (!FB.IsLoggedIn && !AppFacade.Instance.GetDataManager().PlayerData.FbLogined && !AppFacade.Instance.GetDataManager().FireBaseData.FireBaseFriendDownLoadFinished && i == 999)
            {
                if (FbLoginPanel)
                {
                    _currentPanel = Instantiate(FbLoginPanel, SlideCase);
                    _currentPanel.GetComponent<FBLoginPanel>().SetFrom(i);
                    _currentPanel.GetComponent<FBLoginPanel>().SetNecessaryElement(this);
                }
            }
            else
            {
                if (PanelPrefabList[i])
                {
                    _currentPanel = Instantiate(PanelPrefabList[i], SlideCase);
                    _currentPanel.GetComponent<BasePanel>().SetNecessaryElement(this);
                }
                // RubyBalanceSet gets false here and true again in HidePanel.
                EventDispatcher.TriggerEvent(GlobalEvents.RubyBalanceSet, false, true);
            }
            _lastCaseIndex = i;

            //父窗口这时候的状态是显示中
            MonoSingleton<StaticUI>.Instance.isMapSidebarShowing = true;
            // Alpha 0 while a panel covers the map; the hide timer sets it back to 1.
            EventDispatcher.TriggerEvent(GlobalEvents.MapAlphaChange, 0.0f);
            EventDispatcher.TriggerEvent(GlobalEvents.MapHandGuideClose);

            Sound.instance.Play(Sound.Others.PanelShow, 1);
        }


        public void ServerTimeReachable(bool reach)
        {
            ServerTimeReach = reach;
        }

        #region 阻止其他面板点击的控制逻辑
        /// <summary>
        /// While ClickLayer is active the id is only queued. Otherwise it is shown at once only if
        /// the queue is empty. Example: requests 2 then 5 leave [2,5] with 2 shown; closing 2
        /// dequeues it and opens 5.
        /// </summary>
        public void ShowPanelAndBanOthers(int id)
        {
            if (ClickLayer.activeSelf)
                AutoShowPanelQueue.Enqueue(id);
            else
            {
                // The raycaster stays off so the player can't open other panels until the queue
                // drains.
                CamGraphicRaycaster.enabled = false;
                if (AutoShowPanelQueue.Count > 0)
                {
                    AutoShowPanelQueue.Enqueue(id);
                }
                else
                {
                    AutoShowPanelQueue.Enqueue(id);
                    ShowPanel(id);
                }
            }
            Log.Error("" + AutoShowPanelQueue.Count);
        }
        IEnumerator HidenPanelAndShowAnother()
        {
            // Runs 1.5 s after HidePanel started, after the hide animation has had time to finish.
            yield return new WaitForSeconds(1.5f);
            if (AutoShowPanelQueue.Count > 0)
            {
                //把当前执行的出列
                AutoShowPanelQueue.Dequeue();

                if (AutoShowPanelQueue.Count > 0)
                {
                    if (CamGraphicRaycaster)
                    {
                        CamGraphicRaycaster.enabled = false;
                    }
                    // Peek rather than Dequeue, so the shown id stays at the head and the next
                    // hide removes it.
                    int id = AutoShowPanelQueue.Peek();
                    ShowPanel(id);
                }
                else if (CamGraphicRaycaster)
                {
                    CamGraphicRaycaster.enabled = true;
                }
            }
            else if (CamGraphicRaycaster)
            {
                CamGraphicRaycaster.enabled = true;
            }
            Log.Error("HidenPanelAndShowAnother:" + AutoShowPanelQueue.Count);
        }
        #endregion
        IEnumerator ForceShowDailySign()
        {
            yield return new WaitForSeconds(1.5f);

            MapActivityCanvas mapActivityCanvas = FindObjectOfType<MapActivityCanvas>();
            bool MapSceneGuidIsShowing = false;
            if (mapActivityCanvas)
            {
                MapSceneGuidIsShowing = mapActivityCanvas.MapSceneGuidIsShowing;
            }

            // Skipped entirely while a map guide is showing.
            if (MapSceneGuidIsShowing || AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid)
                yield break;
            if (AutoShowPanelQueue != null)
            {
                // Puts the daily sign at the head, e.g. [3] becomes [6,3]; closing the daily sign
                // dequeues 6 and then opens 3.
                AutoShowPanelQueue = new Queue<int>(new[] { DailySignID }.Concat(AutoShowPanelQueue));
            }
            ShowPanel(DailySignID);
            if (ClickLayer)
            {
                // Activated after ShowPanel, which would refuse to open while it is active;
                // ClickLayerClickOn turns it off and closes the panel.
                ClickLayer.SetActive(true);
            }
            yield return new WaitForSeconds(1);

        }

        public void ClickLayerClickOn()
        {
            ClickLayer.SetActive(false);
            HidePanel();
        }
        public void CloseLayer()
        {
            ClickLayer.SetActive(false);
        }
    }
}
