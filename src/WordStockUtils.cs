/*
 * Loads the word libraries into WordData at start: from the packed asset bundles (LoadWordLib) or, when
 * the bundles fail, from Resources (LoadResourceWordLib), in the folder CheckWord uses ("data/Daily"...);
 * the classic and butterfly libraries come through CUtils, the Halloween one later through GameLevelData.
 * The hard library is "wordlib_<language>_hard", the butterfly levels "ButterflyLevel".
 * HandlePlayerWordGroup gives a new player his word group once: organic players draw from groups "AB",
 * the others from "ABC" (Const.WordGroups).
 */
using System;
using UnityEngine;

public static class WordStockUtils
{
    const string BundleFolder = "Assets/Resources/data/";
    const string ResourceFolder = "data/";

    public static void LoadWordLib()
    {
        Fill(true);
    }

    public static void LoadResourceWordLib()
    {
        Fill(false);
    }

    static void Fill(bool fromBundle)
    {
        WordData wd = AppFacade.Instance.GetDataManager().WordData;
        // The classic library loads again, through CUtils, on its next read.
        wd.wordLib = null;
        wd.AttatchWordLib = Load<ClassicWordLib>(fromBundle, "wordlib_" + Language.settings.defaultLangCode.ToLower() + "_hard");
        wd.DailyWordLib = Load<DailyWordLib>(fromBundle, "Daily");
        wd.ButterFlyWordLib = CUtils.GetButterFlyWordLib();
        wd.butterflyLevelData = Load<ButterflyLevelData>(fromBundle, "ButterflyLevel");
    }

    static T Load<T>(bool fromBundle, string name) where T : WordLib
    {
        return fromBundle
            ? zcode.AssetBundlePacker.ResourcesManager.Load<T>(BundleFolder + name + ".asset")
            : Resources.Load<T>(ResourceFolder + name);
    }

    /// <summary>AppsFlyer's af_status, kept in AdData.ChannelGroupId; no attribution counts as organic.</summary>
    public static bool CheckPlayerIsOrganic()
    {
        string status = AppFacade.Instance.GetDataManager().AdData.ChannelGroupId;
        return string.IsNullOrEmpty(status) || status.Equals("Organic", StringComparison.OrdinalIgnoreCase);
    }

    public static void HandlePlayerWordGroup()
    {
        PlayerData player = AppFacade.Instance.GetDataManager().PlayerData;
        if (player.PlayerWordGroup != Const.DefaultWordGroups)
        {
            return;
        }
        bool organic = CheckPlayerIsOrganic();
        string groups = organic ? Const.WordGroups.Substring(0, 2) : Const.WordGroups;
        string lang = Language.settings.defaultLangCode;
        string group = Const.DEAndFRForceGroup && (lang == "DE" || lang == "FR")
            ? Const.DEAndFRForceGroupName
            : groups[UnityEngine.Random.Range(0, groups.Length)].ToString();
        player.PlayerWordGroup = group;
        ReportDataManager.PlayerWordGroup(organic, group);
        AppFacade.Instance.GetDataManager().WordData.wordLib = null;
    }
}
