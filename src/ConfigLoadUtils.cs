/*
 * Loads a configuration or the server time from the game's server with a coroutine run on the host object's
 * behaviour, and hands the reply to the callback as (ok, text). RemoveCallBack drops the callback, so a reply
 * that comes after its owner went away reaches nobody.
 */
using System;
using System.Collections;
using UnityEngine;

public class ConfigLoadUtils
{
    readonly GameObject host;
    Action<bool, string> callback;

    public ConfigLoadUtils(GameObject host)
    {
        this.host = host;
    }

    /// <summary>Gets url; the reply goes to the callback while owner is alive.</summary>
    public void GetServerConfig(string url, Action<bool, string> callback, GameObject owner)
    {
        Start(() => new WWW(url), callback, owner, 0);
    }

    /// <summary>Gets url; no reply within timeOut seconds answers (false, "timeout").</summary>
    public void GetServerConfigWithTimeOut(string url, Action<bool, string> callback, float timeOut)
    {
        Start(() => new WWW(url), callback, host, timeOut);
    }

    /// <summary>Posts the form to the configuration service (the sandbox one when the console says so).</summary>
    public void PostServerConfig(WWWForm form, Action<bool, string> callback)
    {
        string url = ConsoleManager._instacne.UseTestURL ? Const.TEXTURL : Const.OFFICIALURL;
        Start(() => new WWW(url, form), callback, host, 0);
    }

    public void RemoveCallBack()
    {
        callback = null;
    }

    void Start(Func<WWW> request, Action<bool, string> callback, GameObject owner, float timeOut)
    {
        this.callback = callback;
        MonoBehaviour runner = host != null ? host.GetComponent<MonoBehaviour>() : null;
        if (runner == null)
        {
            Answer(owner, false, "no behaviour on the host to run the request");
            return;
        }
        runner.StartCoroutine(Load(request(), owner, timeOut));
    }

    IEnumerator Load(WWW www, GameObject owner, float timeOut)
    {
        float started = Time.realtimeSinceStartup;
        while (!www.isDone)
        {
            if (timeOut > 0 && Time.realtimeSinceStartup - started > timeOut)
            {
                Answer(owner, false, "timeout");
                www.Dispose();
                yield break;
            }
            yield return null;
        }
        if (string.IsNullOrEmpty(www.error)) Answer(owner, true, www.text);
        else Answer(owner, false, www.error);
    }

    void Answer(GameObject owner, bool ok, string text)
    {
        if (owner == null) return;
        Action<bool, string> call = callback;
        callback = null;
        call?.Invoke(ok, text);
    }
}
