/*
 * Routes downloaded config text to the object that asked for it. LoadServerAsset registers an
 * IConfigData under a DataAssetEvent and sends the event's byte value as the request key; the
 * callbacks convert that key back and notify the registered object. It also offers
 * player-classification checks based on saved flags and the unlocked level.
 */
using System.Collections.Generic;
using UnityEngine;

public static class DataHepler
{
    #region ConfigData
    static IDictionary<DataAssetEvent, IConfigData> m_CofigData;

    static DataHepler ()
    {
        m_CofigData = new Dictionary<DataAssetEvent, IConfigData> ();
    }

    public static void RegisterEvent (IConfigData data, DataAssetEvent eventname)
    {
        // A duplicate is ignored rather than replacing the existing entry, so while one object is
        // registered for an event, results for that event still go to it.
        if (!m_CofigData.ContainsKey (eventname))
        {
            m_CofigData.Add (eventname, data);
        }
    }

    public static void UnRegisterEvent (DataAssetEvent eventname)
    {
        if (m_CofigData.ContainsKey (eventname))
        {
            m_CofigData.Remove (eventname);
        }
    }
    #endregion

    #region Load
    public static TextAsset LoadLocalAsset (string abname, string assetname)
    {
        return AppFacade.Instance.GetResourceManager ().LoadLocalAsset<TextAsset> (abname, assetname);
    }

    public static void LoadServerAsset (IConfigData data, DataAssetEvent eventname, string url, WWWForm form, string fileId)
    {
        RegisterEvent (data, eventname);

        AppFacade.Instance.GetDownloadManager ()
             .WebRequestGetString (((byte)eventname).ToString (), url, form, fileId,
            OnLoadSuccess, OnLoadError);
    }
    static void OnLoadError (string key, string error)
    {
        // Convert.ToByte reverses the key built in LoadServerAsset; a result for an event with no
        // registration is dropped.
        DataAssetEvent eventname = (DataAssetEvent)(System.Convert.ToByte (key));
        if (m_CofigData.ContainsKey (eventname))
        {
            m_CofigData[eventname].OnLoadError (error);
        }
    }

    static void OnLoadSuccess (string key, string text, Dictionary<string, string> responseHeaders)
    {
        DataAssetEvent eventname = (DataAssetEvent)(System.Convert.ToByte (key));
        if (m_CofigData.ContainsKey (eventname))
        {
            m_CofigData[eventname].OnLoadSuccess (text);
        }
    }
    #endregion

    //=========================================
    public static bool IsOldHintPlayer ()
    {
        // Checks run in order and the first match wins. An install before the cutoff date or the
        // double-hint key gives true, then one economy flag gives false and another gives true.
        // Without FirstInstallDay the install date is now, so the first check fails, and any
        // exception counts as true.
        try
        {
            System.DateTime firstInstallDate = System.DateTime.Now, hintCurrencyDate = new System.DateTime (2018, 9, 29); ;

            if (CPlayerPrefs.HasKey ("FirstInstallDay"))
            {
                firstInstallDate = AppFacade.Instance.GetDataManager ().PlayerData.InstallAppTime;
            }

            if (firstInstallDate < hintCurrencyDate)
                return true;

            if (CPlayerPrefs.HasKey ("PlayerHintDouble"))
                return true;

            if (UPlayerPrefs.GetBool ("EconomicIsAready_V1", false))
                return false;

            if (UPlayerPrefs.GetBool ("EconomicVersion_V2", false))
                return true;

            return false;
        }
        catch (System.Exception e)
        {
            BetaLog.Log.Exception (e);
            return true;
        }
    }

    public static bool IsNewPlayer ()
    {
        return AppFacade.Instance.GetDataManager ().LevelData.CurrentAbsUnlockLevel <= 1;
    }

}
