/*
 * Loads the main (ads) config that the managers read from DataManager.SourceData: first the copy
 * shipped in the local bundle "config/<name>", then the server's (Const.OFFICIALURL, or Const.TEXTURL
 * when the console uses the test servers), which replaces it and marks ProcessData.GetMainConfig.
 * GetReportWordConfig loads the settings of the found-words report into DataManager.ReportWordData.
 * Each callback is called once, with false when there is no config or no answer, so the start goes on.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ServerConfigLoadUtils
{
    public void GetLocalServerConfig(string name, Action<bool> callback)
    {
        TextAsset asset = AppFacade.Instance.GetResourceManager().LoadLocalAsset<TextAsset>("config/" + name, name);
        bool ok = asset != null && ApplyMainConfig(asset.text);
        callback(ok);
    }

    public void GetServerConfig(WWWForm form, Action<bool> callback)
    {
        Post(UseTestURL() ? Const.TEXTURL : Const.OFFICIALURL, form, delegate (string text)
        {
            bool ok = ApplyMainConfig(text);
            if (ok)
            {
                AppFacade.Instance.GetDataManager().ProcessData.GetMainConfig = true;
            }
            return ok;
        }, callback);
    }

    public void GetReportWordConfig(Action<bool> callback)
    {
        Post(UseTestURL() ? Const.TEXT_REPORT_WORD_URL : Const.OFFICIAL_REPORT_WORD_URL, WWWFormUtils.GetMainForm(), delegate (string text)
        {
            ReportWordEntity entity = JsonConvert.DeserializeObject<ReportWordEntity>(text);
            if (entity == null || entity.data == null)
            {
                return false;
            }
            AppFacade.Instance.GetDataManager().ReportWordData = entity.data;
            return true;
        }, callback);
    }

    static bool UseTestURL()
    {
        return ConsoleManager._instacne != null && ConsoleManager._instacne.UseTestURL;
    }

    static void Post(string url, WWWForm form, Func<string, bool> apply, Action<bool> callback)
    {
        AppFacade.Instance.GetDownloadManager().PostForm(url, form, delegate (string text, Dictionary<string, string> responseHeaders)
        {
            bool ok;
            try
            {
                ok = apply(text);
            }
            catch (Exception ex)
            {
                BetaLog.Log.Error("config answer unreadable from " + url + ": " + ex.Message);
                ok = false;
            }
            callback(ok);
        }, delegate (string error)
        {
            BetaLog.Log.Error("config request failed " + url + ": " + error);
            callback(false);
        });
    }

    /// <summary>The config is the answer's "data" object, or the whole text when it has none.</summary>
    static bool ApplyMainConfig(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return false;
        }
        JObject json = JObject.Parse(text);
        JToken data = json["data"] is JObject ? json["data"] : json;
        IronSourceData config = data.ToObject<IronSourceData>();
        if (config == null)
        {
            return false;
        }
        AppFacade.Instance.GetDataManager().SourceData = config;
        return true;
    }
}
