/*
 * Drives one theme tile in the skin picker. It shows price, unlock level, preview sprite, download
 * progress and selection state for its manifest entry, and wires the tile's button either to a
 * preview dialog or to a download. Start subscribes to the static SkinSystem load events and to a
 * per-theme download-failure event, then calls Initilize; OnDestroy undoes those subscriptions. A
 * null Data stands for the original theme, which has no price or download. Progress events update
 * the bar and m_Progress, and a successful load marks the skin downloaded and broadcasts a shop
 * refresh.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinBaseItem : MonoBehaviour {

    public Button SButton;
    public Image ThemeImage;
    public GameObject EpicObj;
    public GameObject RateObj;
    public GameObject OnOffObj;
    public GameObject DownObj;
    public GameObject SelectObj1;
    public GameObject BuyDesObj;
    public Text LableLevel;
    public Text LableCoin;
    public Sprite[] Sprites;

    //进度
    public Image ProgressImage1;
    public Text ProgressText1;
    /// <summary>
    /// -1 means idle. A value in [0, 1) means a download is running, which blocks new download
    /// clicks and keeps the download icon hidden.
    /// </summary>
    private float m_Progress;
    private string m_DownloadingText;
    private SkinResourcesManifestData m_data;
    private string m_UseKey = "Collect_Theme_Use";
    private string m_BuyKey = "Collect_Theme_Buy";
    private string m_DownLoadKey = "Collect_Theme_DownLoad";
    private string m_DownLoadingKey = "Collect_Theme_DownLoading";
    private string m_LimitKey = "Collect_Theme_Limtime";
    private string m_CollectKey = "Collect_Theme_Colllect";
    private string m_Extension = ".png";

    public SkinResourcesManifestData Data 
    {
        get { return m_data; }
        set { m_data = value; }
    }

    /// <summary>
    /// Looked up from the SystemManager on every access rather than cached.
    /// </summary>
    public SkinSystem SkSystem
    {
        get
        {
            SystemManager sm = SystemManager.Instance();
            return sm.FindModule<SkinSystem>();            
        }
    }

    /// <summary>
    /// Resolves the store item by the manifest's Productid on each access. It returns null when
    /// there is no Data or no loaded store config.
    /// </summary>
    public IapItem Item {
        get {
            if (m_data != null)
            {
                UserConfigData ccd = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
                if(ccd != null && ccd.IapStore != null)
                {
                    IapItem item = ccd.IapStore.GetIapItemById(m_data.Productid);
                    return item;
                }
            }
            return null;
        }
    }

    void Start() {

        // The events are static, so the handlers must be removed in OnDestroy, or the event would
        // keep a reference to this destroyed tile.
        SkinSystem.OnAssetbundleLoadEvent += OnAssetbundleLoadResult;

        SkinSystem.OnAssetbundleLoadProgress += OnAssetbundleLoadProgress;
        string downloadFail = GlobalEvents.SkinDownLoadFail;
        if(m_data != null)
        {
            // The failure event name is suffixed with the theme name, so each tile hears only
            // failures for its own theme. Data must already be set here and stay unchanged,
            // because OnDestroy rebuilds the same name to unsubscribe.
            downloadFail = GlobalEvents.SkinDownLoadFail + m_data.ThemeName;
        }
        EventUtil.EventDispatcher.AddEventListener<string>(downloadFail, OnDownloadButtonClick);
        m_DownloadingText = Language.Get(m_DownLoadingKey);
        // Marks the tile idle before Initilize reads the value.
        m_Progress = -1;
        Initilize();
    }

    private void OnDestroy()
    {
        SkinSystem.OnAssetbundleLoadEvent -= OnAssetbundleLoadResult;

        SkinSystem.OnAssetbundleLoadProgress -= OnAssetbundleLoadProgress;
        string downloadFail = GlobalEvents.SkinDownLoadFail;
        if (m_data != null)
        {
            downloadFail = GlobalEvents.SkinDownLoadFail + m_data.ThemeName;
        }
        EventUtil.EventDispatcher.RemoveEventListener<string>(downloadFail, OnDownloadButtonClick);
        SButton.onClick.RemoveListener(OnClick); 
        SButton.onClick.RemoveListener(() => { OnDownloadButtonClick(null); });
    }

    public virtual void Initilize()
    {
        if (m_Progress >= 0 && m_Progress < 1f)
        {//下载中
            DownObj.SetActive(false);
        }

        // Null Data is the original theme. Its button opens the preview dialog with null data, and
        // the tile shows as selected and disabled while the original skin is current.
        if (m_data == null)
        {//原始主题
            if (BuyDesObj)
            {
                BuyDesObj.SetActive(false);
            }
            SButton.onClick.AddListener(() => { OnClick(); });
            if (AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName.Equals(BaseDataName.SkinOriginal))
            {
                SelectObj1.SetActive(true);
                SButton.interactable = false;
            }
            else
            {
                SelectObj1.SetActive(false);
                SButton.interactable = true;
            }
            return;
        }
        // ThemeName must be a numeric theme id, because it keys both GD.ThemeConfig and the
        // Sprites array.
        LableCoin.text = GD.ThemeConfig(int.Parse(m_data.ThemeName)).price.ToString();
        LableLevel.text = "Reach Level " + GD.ThemeConfig(int.Parse(m_data.ThemeName)).open_level.ToString();

        bool BuyStatus = AppFacade.Instance.GetDataManager().SkinData.GetBoughtSkinThemeStatus(m_data.ThemeName);

        int level = GD.ThemeConfig(int.Parse(m_data.ThemeName)).open_level;
        // The buy hint hides once the theme is bought or the player's level reaches the open
        // level. For example, open_level 20 with GD.Level 20 hides it.
        if (BuyStatus || GD.Level >= level)
        {
            BuyDesObj.SetActive(false);
        }else{
            BuyDesObj.SetActive(true);
        }
        // Theme id n uses Sprites[n-1], so theme "3" shows Sprites[2].
        ThemeImage.sprite = Sprites[int.Parse(m_data.ThemeName)-1];

        bool isCaching = SkSystem.IsCachingSkin(m_data.ThemeName);
        ProgressImage1.gameObject.SetActive(isCaching==false);
        // A cached skin gets the preview handler and, if it is the current skin, is shown selected
        // and disabled. An uncached skin shows the download controls, and its button starts a
        // download with null so the tile's own theme is used.
        if (isCaching)
        {
            bool isUsingSkin = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName.Equals(m_data.ThemeName);
            if (isUsingSkin)
            {
                OnOffObj.SetActive(false);
                DownObj.SetActive(false);
                SelectObj1.SetActive(true);
                SButton.interactable = false;
            }
            else
            {
                OnOffObj.SetActive(false);
                DownObj.SetActive(false);
                SelectObj1.SetActive(false);
            }
            SButton.onClick.AddListener(OnClick);
        }
        else
        {
            OnOffObj.SetActive(true);
            DownObj.SetActive(true);
            SelectObj1.SetActive(false);
            SButton.onClick.AddListener(() => { OnDownloadButtonClick(null); });
        }
    }

    private void OnPurchaseSucceed(IapItem item)
    {
        if(item == null)
        {
            return;
        }
        
        // The button switches to download only when the purchased product id matches this tile's
        // store item.
        if (item.productId.Equals(Item.productId))
        {
            SwitchDownloadState();
        }
    }
    private void OnPurchaseFailed()
    {

    }

    private void OnLoadSuccess(Sprite s)
    {
        BetaLog.Log.Info("sprite load success " + s.name);
        if (s != null && ThemeImage != null)
        {
            ThemeImage.sprite = s;
        }
    }

    protected virtual void OnClick()
    {
        if(Data != null)
        {
            // Pads the theme id to two digits, so theme "3" loads "skin_03_preview" from its own
            // bundle. The video dialog opens only in the load callback.
            string pre = string.Format("{0:D2}", int.Parse(m_data.ThemeName));
            string prefabName = "skin_" + pre + "_preview";
            SkSystem.LoadAsset<GameObject>(SkinHelper.GetPrefabPath(prefabName, m_data.ThemeName), prefabName, (obj) =>
            {
                Debug.Log((obj != null ? obj.name : "null") + "load success");

                DialogParams dialogParams = new DialogParams();
                dialogParams.putExtraObject(DialogType.SkinVideoDialog.ToString(), Data);
                DialogController.instance.ShowDialog(DialogType.SkinVideoDialog, DialogShow.REPLACE_CURRENT, dialogParams);
            ;}, null);
        }
        else
        {
            DialogParams dialogParams = new DialogParams();
            dialogParams.putExtraObject(DialogType.SkinVideoDialog.ToString(), Data);
            DialogController.instance.ShowDialog(DialogType.SkinVideoDialog, DialogShow.REPLACE_CURRENT, dialogParams);
        }
        // The button sound plays right away, without waiting for the asset load.
        Sound.instance.PlayButton(Sound.Button.Default);
    }

    public virtual void Toggle() { 
    
    }

    private void OnUseButtonClick() {

        SetCurrentSkin(m_data.ThemeName);
    }

    /// <summary>
    /// Only a non-empty name that differs from the current skin changes the setting, and in that
    /// case the play scene also reloads its skin scene. The pick dialog is shown either way.
    /// </summary>
    private void SetCurrentSkin(string skinName) {

        string themeName = skinName;
        string curSkinName = AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName;
        if (!string.IsNullOrEmpty(themeName) && !themeName.Equals(curSkinName))
        {
            AppFacade.Instance.GetDataManager().SkinData.CurrentSkinName = themeName;
            if (AppFacade.Instance.GetSceneLoadManager().SceneName == BaseDataName.PlayScene)
            {
                SkSystem.LoadMainSkinScene(null); // 对于play场景，需要刷新主题
            }
            BetaLog.Log.Info("you selected " + themeName);
        }
        DialogController.instance.ShowDialog(DialogType.SkinPickDialog, DialogShow.REPLACE_CURRENT);
    }

    private void OnDownloadButtonClick(string Name)
    {
        // Refuses while a download is running, as tracked by m_Progress.
        if(m_Progress >= 0 && m_Progress < 1f)
        {
            BetaLog.Log.Info("正在下载...");
            return;
        }
        string themeName = m_data.ThemeName; 
        // A non-empty Name, which the per-theme failure event supplies, overrides the tile's
        // theme, so that event retries the download. The button passes null.
        if (!string.IsNullOrEmpty(Name))
        {
            themeName = Name;    
        }
        SkSystem.DownloadAssetBundle(themeName, OnConnectedError); // 打开下载包
    }

    /// <summary>
    /// Shows the no-connection dialog with the failed theme name as its extra data.
    /// </summary>
    private void OnConnectedError(string themeName)
    { 
        BetaLog.Log.Info("下载失败...");
        DialogParams dialogParams = new DialogParams();
        dialogParams.putExtraObject(DialogType.SkinNoConnectedDialog.ToString(), themeName);
        DialogController.instance.ShowDialog(DialogType.SkinNoConnectedDialog, dialogParams);
    }

    private void OnAssetbundleLoadProgress(string skinName,float progress) {
        
        // Events for other themes are ignored.
        if (m_data == null)
            return;
        if (!m_data.ThemeName.Equals(skinName))
            return;
        ProgressImage1.transform.parent.gameObject.SetActive(true);
        DownObj.SetActive(false);
        ProgressImage1.fillAmount = progress;
        // Shows the progress as a percentage with two decimals, so 0.5 becomes "50.00%".
        ProgressText1.text = string.Format("{0:N2}", progress * 100) + "%";
        m_Progress = progress;
        if (progress == 1)
        {
            BetaLog.Log.Info("下载完成..." + m_data.ThemeName);
        }
    }

    private void OnAssetbundleLoadResult(string skinName, bool result)
    {
        if (m_data == null || !m_data.ThemeName.Equals(skinName))
            return;
        SkinResourcesManifestData data = m_data;
        float progress = m_Progress;
        // Resets to idle for both outcomes, so a failed download can be started again. Only
        // success records the skin and broadcasts the refresh.
        m_Progress = -1;
        if (result)
        {
            SwitchUseState(skinName);
        }
    }

    private void SwitchDownloadState()
    {
        // Removes every button handler, including the preview handler, before adding the download
        // handler.
        SButton.onClick.RemoveAllListeners();
        SButton.onClick.AddListener(() => { OnDownloadButtonClick(null);  });
    }

    private void SwitchDownloadingState() {
        SButton.onClick.RemoveAllListeners();
        SButton.onClick.AddListener(() => { OnDownloadButtonClick(null); });
    }

    private void SwitchUseState(string skinName)
    {
        // Records the download in SkinData before broadcasting ThemeShopRefresh with true.
        AppFacade.Instance.GetDataManager().SkinData.SkinDownLoaded(skinName);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ThemeShopRefresh, true);
    }
}
