/*
 * A pick-list entry for one skin. It holds the skin's manifest data and reports its name as
 * "SkinOriginal" when it is the default entry. A click marks the entry selected when it is the
 * default, or when it is both unlocked and downloaded. Download handlers drive a radial Image fill
 * and a percentage label. A finished load reports the theme name to the skin data store and hides
 * the label.
 */
using BetaLog;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class SkinPickItem : MonoBehaviour
{
    public SkinResourcesManifestData MainfestData { get; set; }

    /// <summary>
    /// The default entry returns "SkinOriginal" without reading MainfestData, so it can work
    /// without manifest data. Any other entry needs MainfestData set first.
    /// </summary>
    public string SkinName {
        get {
            if (IsDefaultSkin) {
                return "SkinOriginal";
            }
            return MainfestData.ThemeName;
        }
    }

    public bool IsDefaultSkin { get { return m_isDefaultSkin; } set { m_isDefaultSkin = value; } }
    public bool Selected { get; set; }
    bool m_isDefaultSkin = false;

    private SkinSystem SkSystem {
        get {
            return SystemManager.Instance().FindModule<SkinSystem>();
        }
    }

    public void Initialize()
    {
    }

    private void LoadMaterialSuc(Material aobj)
    {

        Log.Info("material succe " + aobj);
    }

    private void OnLoadSuccess(Sprite s)
    {
        Log.Info("manifestdata nameSuccess " + MainfestData.AssetName);

        if (s != null)
        {
            // The sprite goes to the first Image found on this object or its children.
            this.GetComponentInChildren<Image>().sprite = s;
        }
    }

    public void ClickBtn()
    {
        Log.Info("manifestdata " + MainfestData);
        if (IsDefaultSkin)
        {

            Selected = true;
        }
        else if (MainfestData != null)
        {
            if (m_IsUnlock)
            {
                if (m_IsDownload)
                {

                    Selected = true;
                }
                else
                {
                    progress.enabled = true;
                    var skSystem = SystemManager.Instance().FindModule<SkinSystem>();
                }
            }
            else
            {
                Log.Info("skin go to unlock");
            }
        }

    }

    bool m_IsUnlock = false;
    bool m_IsDownload = false;


    private void Loaded(bool aB)
    {
        Log.Info(string.Format("loaded {0}", MainfestData.ThemeName));
        AppFacade.Instance.GetDataManager().SkinData.SkinDownLoaded(MainfestData.ThemeName);
        progressText.gameObject.SetActive(false);
    }

    private void LoadProgress(float aProgress)
    {
        Log.Info(string.Format("progress for {0} -- {1} ", MainfestData.ThemeName, aProgress));
        // The fill counts down as progress rises. At 0.25 progress the fill is 0.75 and the label
        // reads Downloading:25%, because the int cast truncates.
        progress.fillAmount = 1 - aProgress;
        progressText.text = string.Format("Downloading:{0}%", (int)(aProgress * 100));
    }
    public Image progress;
    public Text progressText;
}
