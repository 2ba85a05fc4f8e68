/*
 * Holds the player's skin state: the selected skin name, which skins are unlocked or downloaded,
 * and which themed skins are bought. Initilize must be called first. It restores the name and the
 * unlocked and downloaded maps from JSON in player prefs, and builds the bought map from the theme
 * table with one key per theme unityId. Unlock and download flags are saved as whole JSON
 * dictionaries after each change, while bought flags live in one bool pref per theme and are
 * mirrored in memory. GetSkinThemeOpenNum also grants every theme whose open level has been
 * reached before it counts them.
 */
using System;
using System.Collections.Generic;
using BetaLog;
using UnityEngine.Assertions;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Newtonsoft.Json;

public class SkinData : IData
{
    private string m_CurrentSkinName;
    public const string DefaultSkinName = "SkinOriginal";

    const string Key_SkinDownloaded = "SkinDownloadedKey";
    const string Key_SkinUnlocked = "SkinUnlockedkey";

    /// <summary>
    /// Keyed by theme unityId as a string, not by skin name. Entries are added only in Initilize
    /// and SetBoughtSkinThemeStatus.
    /// </summary>
    Dictionary<string, bool> m_BoughtSkinValues = new Dictionary<string, bool>();

    Dictionary<string, bool> m_unlockValues = new Dictionary<string, bool>();
    Dictionary<string, bool> m_downloadValues = new Dictionary<string, bool>();

    bool m_IsCachePreviewBundle;
    bool m_IsFirstLoadSkinTheme;

    public SkinData()
    {
    }

    public void Initilize()
    {
        m_CurrentSkinName = UPlayerPrefs.GetString("CurrentSkinName", DefaultSkinName);
        m_IsCachePreviewBundle = UPlayerPrefs.GetBool("PreviewSkinIsCache", false);
        // Reset to true on every Initilize; this flag is not saved to prefs.
        m_IsFirstLoadSkinTheme = true;

        if (UPlayerPrefs.HasKey(Key_SkinUnlocked))
        {
            m_unlockValues = JsonConvert.DeserializeObject<Dictionary<string, bool>>(UPlayerPrefs.GetString(Key_SkinUnlocked));
        }

        if (UPlayerPrefs.HasKey(Key_SkinDownloaded))
            m_downloadValues = JsonConvert.DeserializeObject<Dictionary<string, bool>>(UPlayerPrefs.GetString(Key_SkinDownloaded));

        //皮肤主题初始化
        foreach (var xlsxTheme in GD.GetAllThemeData())
        {
            // Themes with unityId 0 get no entry. Dictionary.Add throws on a repeated key, so
            // Initilize must not run twice on the same instance.
            if(xlsxTheme.unityId != 0){
                bool boughtSkin = UPlayerPrefs.GetBool("SkinThemeBuyStatus" + xlsxTheme.unityId,false);
                m_BoughtSkinValues.Add(xlsxTheme.unityId.ToString(), boughtSkin);
            }
        }
    }

    // control if is the first cache
    public bool IsCachePreviewBundle
    {
        get
        {
            return m_IsCachePreviewBundle;
        }

        // The setter changes only the in-memory value; the PreviewSkinIsCache key that Initilize
        // reads is not written here.
        set
        {
            m_IsCachePreviewBundle = value;
        }
    }
    // 当前皮肤
    public string CurrentSkinName
    {
        set
        {
            m_CurrentSkinName = value;
            UPlayerPrefs.SetString("CurrentSkinName", value);
        }
        get
        {
            return m_CurrentSkinName;
        }
    }
    // control if is the first load
    public bool IsFirstLoadSkinTheme
    {
        set
        {
            m_IsFirstLoadSkinTheme = value;
        }
        get
        {
            return m_IsFirstLoadSkinTheme;
        }
    }

    public string CurrentSelectedSkinName { get; set; }


    /// <summary>
    /// Marks a skin unlocked and rewrites the whole unlocked map to prefs. A null or empty name is
    /// logged and then ignored, and flags are only ever set to true here.
    /// </summary>
    public void SkinUnlocked(string skinName)
    {
        Log.Info("unlocked skin " + skinName);
        if (string.IsNullOrEmpty(skinName))
            return;

        if (this.m_unlockValues.ContainsKey(skinName))
            this.m_unlockValues[skinName] = true;
        else
            this.m_unlockValues.Add(skinName, true);

        UPlayerPrefs.SetString(Key_SkinUnlocked, JsonConvert.SerializeObject(m_unlockValues));
    }

    public bool IsSkinUnlocked(string skinName)
    {
        if (string.IsNullOrEmpty(skinName))
            return false;

        if (this.m_unlockValues.ContainsKey(skinName))
            return this.m_unlockValues[skinName];

        return false;
    }

    public void SkinDownLoaded(string skinName)
    {
        if (string.IsNullOrEmpty(skinName))
            return;

        if (this.m_downloadValues.ContainsKey(skinName))
            this.m_downloadValues[skinName] = true;
        else
            this.m_downloadValues.Add(skinName, true);

        UPlayerPrefs.SetString(Key_SkinDownloaded, JsonConvert.SerializeObject(m_downloadValues));
    }

    /// <summary>
    /// Returns false for unknown, null or empty names, so a missing entry reads as not downloaded.
    /// </summary>
    public bool IsSkinDownloaded(string skinName)
    {
        if (string.IsNullOrEmpty(skinName))
            return false;

        if (this.m_downloadValues.ContainsKey(skinName))
            return this.m_downloadValues[skinName];

        return false;
    }

    /// <summary>
    /// Reads through the indexer, which throws KeyNotFoundException for any key not added by
    /// Initilize or SetBoughtSkinThemeStatus, such as a unityId of 0.
    /// </summary>
    public bool GetBoughtSkinThemeStatus(string skinName){
        return m_BoughtSkinValues[skinName];
    }

    /// <summary>
    /// Writes the pref first and then the map; the indexer adds the key if it is missing.
    /// </summary>
    public void SetBoughtSkinThemeStatus(string skinName,bool status){
        UPlayerPrefs.SetBool("SkinThemeBuyStatus" + skinName,status);
        m_BoughtSkinValues[skinName] = status;
    }

    //皮肤开启数量
    public int GetSkinThemeOpenNum(){
        // Counts bought themes, and as a side effect marks as bought and saves every theme whose
        // open_level is at or below GD.Level. For example, themes opening at 5, 10 and 20, with
        // GD.Level 12 and none bought, give two grants and a count of 2.
        int num = 0;
        foreach (var xlsxTheme in GD.GetAllThemeData())
        {
            if(xlsxTheme.unityId != 0){
                if (GD.Level >= xlsxTheme.open_level)
                {
                    SetBoughtSkinThemeStatus(xlsxTheme.unityId.ToString(), true);
                }

                // The count reads the pref rather than m_BoughtSkinValues; after the grant above,
                // both hold the same value.
                bool boughtSkin = UPlayerPrefs.GetBool("SkinThemeBuyStatus" + xlsxTheme.unityId.ToString(),false);
                if(boughtSkin){
                    num++;
                }
            }
        }
         
        return num;
    }
}
