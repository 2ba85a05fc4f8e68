using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's start: adds the managers and the skin system, starts Facebook and the loading of bundles, word
/// libraries and configs, then moves on to the home scene once AppConnectSer reports them loaded and the save is synced.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    IEnumerator Start()
    {
        yield return AppSDK.Init();
        SystemManager.Instance();
        AppSDK.InitFB();
        FindObjectOfType<AppConnectSer>().StartLoad(OnLoadFinished, null);
    }

    void OnLoadFinished()
    {
        AppFacade.Instance.GetDataSyncManager().OnAppStart(() =>
        {
            GD.OnLoadingFinish();
            AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.LOGIN_SCENE);
        });
    }
}
