/*
 * Builds the theme skin list shown under four category tabs: all, special, common and owned. Each
 * toggle handler recolours its tab label and, when switched on, empties the content transform and
 * instantiates one row per skin from the skin manifest. The row prefab is chosen by the player's
 * unlock state and the skin type. The manifest is read from the SkinSystem module in Start, and
 * every handler returns early until it is set. A ThemeShopRefresh event rebuilds the full list,
 * and re-enabling the dialog rebuilds whichever tab is on.
 */
using DG.Tweening;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SkinPickDialog : Dialog
{
    public Transform ContentTrans;
    public GameObject DefalutItemObj;
    public GameObject UnlockedItemObj;
    public GameObject BuyItemObj;
    public GameObject CollectObj;
    public GameObject LimitCollectObj;

    public Toggle ToggleAll;
    public Toggle ToggleSpecial;
    public Toggle ToggleCommon;
    public Toggle ToggleOwned;

    public Text LableAll;
    public Text LableSpecial;
    public Text LableCommon;
    public Text LableOwned;

    /// <summary>
    /// Label colour for a tab that is off: RGB 224, 136, 218 scaled into Unity's 0 to 1 range.
    /// </summary>
    Color m_OldColor = new Color(224 / 255f, 136 / 255f, 218 / 255f, 1);

    SkinResouresManifest m_ResouresManifest;

    protected override void Start()
    {
        ToggleAll.onValueChanged.AddListener(ShowAllSkinList);
        ToggleSpecial.onValueChanged.AddListener(ShowSpecialSkinList);
        ToggleCommon.onValueChanged.AddListener(ShowCommonSkinList);
        ToggleOwned.onValueChanged.AddListener(ShowOwnedSkinList);
        int total = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance;
        // A ThemeShopRefresh event always rebuilds the full list as if the All tab were on,
        // whichever tab is selected.
        EventUtil.EventDispatcher.AddEventListener<bool>(GlobalEvents.ThemeShopRefresh, ShowAllSkinList);

        base.Start();

        var systemManager = SystemManager.Instance();
        var skinSystem = systemManager.FindModule<SkinSystem>();
        // The handlers wired above return early until this is assigned, so the first real build
        // comes only after this line.
        m_ResouresManifest = skinSystem.ResouresManifest;

        ShowAllSkinList(true);

        // Saves the current open theme count under SkinOpenNewNum, then raises
        // NewSkinStatusRefresh so listeners can read it again.
        int newnum = AppFacade.Instance.GetDataManager().SkinData.GetSkinThemeOpenNum();
        UPlayerPrefs.SetInt("SkinOpenNewNum", newnum);
        EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.NewSkinStatusRefresh);
    }

    void OnDestroy()
    {
        ToggleAll.onValueChanged.RemoveListener(ShowAllSkinList);
        ToggleSpecial.onValueChanged.RemoveListener(ShowSpecialSkinList);
        ToggleCommon.onValueChanged.RemoveListener(ShowCommonSkinList);
        ToggleOwned.onValueChanged.RemoveListener(ShowOwnedSkinList);
        EventUtil.EventDispatcher.RemoveEventListener<bool>(GlobalEvents.ThemeShopRefresh, ShowAllSkinList);
    }

    void OnEnable()
    {
        // Unity calls OnEnable before Start, so on the first activation the manifest is still null
        // and only the label colour changes; later activations rebuild the tab that is on.
        if (ToggleAll.isOn)
            ShowAllSkinList(true);
        else if (ToggleSpecial.isOn)
            ShowSpecialSkinList(true);
        else if (ToggleCommon.isOn)
            ShowCommonSkinList(true);
        else if (ToggleOwned.isOn)
            ShowOwnedSkinList(true);
    }

    public override void Close()
    {
        base.Close();
    }

    /// <summary>
    /// Shows the default item first, then epic, rate and common skins in that order. When switched
    /// off it only recolours the label and leaves the content to the tab being switched on.
    /// </summary>
    public void ShowAllSkinList(bool isOn)
    {
        if (!isOn)
        {
            LableAll.color = m_OldColor;
            return;
        }

        LableAll.color = Color.white;

        if (m_ResouresManifest == null)
        {
            return;
        }       

        var epicList = m_ResouresManifest.GetSkinListByQuality(SKinResourcesQuality.eEpic);
        var rateList = m_ResouresManifest.GetSkinListByQuality(SKinResourcesQuality.eRate);
        var normalList = m_ResouresManifest.GetSkinListByQuality(SKinResourcesQuality.eCommon);

        // Clear only schedules destruction, so the old rows stay until the end of the frame
        // alongside the new ones.
        Clear();

        var go1 = GameObject.Instantiate(DefalutItemObj, ContentTrans);
        var itemBase1 = go1.GetComponent<SkinDefaultItem>();        

        ShowSkinList(epicList);
        ShowSkinList(rateList);
        ShowSkinList(normalList);
    }

    /// <summary>
    /// Epic and rate skins only, with no default item.
    /// </summary>
    public void ShowSpecialSkinList(bool isOn)
    {
        if (!isOn)
        {
            LableSpecial.color = m_OldColor;
            return;
        }

        LableSpecial.color = Color.white;

        if (m_ResouresManifest == null)
        {
            return;
        }

        var epicList = m_ResouresManifest.GetSkinListByQuality(SKinResourcesQuality.eEpic);
        var rateList = m_ResouresManifest.GetSkinListByQuality(SKinResourcesQuality.eRate);
      
        Clear();

        ShowSkinList(epicList);
        ShowSkinList(rateList);        
    }

    public void ShowCommonSkinList(bool isOn)
    {
        if (!isOn)
        {
            LableCommon.color = m_OldColor;
            return;
        }

        LableCommon.color = Color.white;

        if (m_ResouresManifest == null)
        {
            return;
        }

    
        // Common skins, preceded by the default item.
        Clear();
        var normalList = m_ResouresManifest.GetSkinListByQuality(SKinResourcesQuality.eCommon);       


        var go1 = GameObject.Instantiate(DefalutItemObj, ContentTrans);
        var itemBase1 = go1.GetComponent<SkinDefaultItem>();  
        
        ShowSkinList(normalList);
    }

    public void ShowOwnedSkinList(bool isOn)
    {
        // Clears before checking isOn, so, unlike the other tabs, switching this tab off also
        // empties the list.
        Clear();

        if (!isOn)
        {
            LableOwned.color = m_OldColor;
            return;
        }

        LableOwned.color = Color.white;

        if (m_ResouresManifest == null)
        {
            return;
        }

        var go1 = GameObject.Instantiate(DefalutItemObj, ContentTrans);
        var itemBase1 = go1.GetComponent<SkinDefaultItem>();

        // Walks the whole manifest rather than the quality lists and does not skip Theme_skin_01
        // as ShowSkinList does; only unlocked entries get a row.
        foreach (var item in m_ResouresManifest.Data)
        {
            if (item.AssetName == null)
                continue;

            bool unlocked = AppFacade.Instance.GetDataManager().SkinData.IsSkinUnlocked(item.ThemeName);
            if (unlocked)
            {
                var go = GameObject.Instantiate(UnlockedItemObj, ContentTrans);
                var item2 = go.GetComponent<SkinUnlockedItem>();
                item2.Data = item;
            }
        }
    }

    /// <summary>
    /// Adds one row per entry, skipping entries with no asset name and the Theme_skin_01 asset.
    /// Unlocked skins get the unlocked row. Locked skins of type Buy, Collect or LimitCollect get
    /// the BuyItemObj, CollectObj or LimitCollectObj row, and any other type gets none.
    /// </summary>
    void ShowSkinList(List<SkinResourcesManifestData> list)
    {
        foreach (var item in list)
        {
            if (item.AssetName == null || item.AssetName.Equals("Theme_skin_01"))
                continue;

            bool unlocked = AppFacade.Instance.GetDataManager().SkinData.IsSkinUnlocked(item.ThemeName);
            if (unlocked)
            {
                var go = GameObject.Instantiate(UnlockedItemObj, ContentTrans);
                var item2 = go.GetComponent<SkinUnlockedItem>();
                item2.Data = item;
                continue;
            }

            switch ((SkinType)item.SkinType)
            {
                case SkinType.Buy:
                    var go1 = GameObject.Instantiate(BuyItemObj, ContentTrans);
                    var item1 = go1.GetComponent<SkinBaseItem>();
                    item1.Data = item;
                    break;

                case SkinType.Collect:
                    var go2 = GameObject.Instantiate(CollectObj, ContentTrans);
                    var item2 = go2.GetComponent<SkinBaseItem>();
                    item2.Data = item;
                    break;

                case SkinType.LimitCollect:
                    var go3 = GameObject.Instantiate(LimitCollectObj, ContentTrans);
                    var item3 = go3.GetComponent<SkinBaseItem>();
                    item3.Data = item;
                    break;

                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Destroy is deferred to the end of the frame, so childCount and the indices stay stable while
    /// the loop runs.
    /// </summary>
    void Clear()
    {
        for (int i = 0; i < ContentTrans.childCount; i++)
        {
            Transform child = ContentTrans.GetChild(i);
            Destroy(child.gameObject);
        }
    }
}
