using System.Collections;
using UnityEngine;

/// <summary>
/// The first scene's start: sets the app up (AppConfig: frame rate, crash reports), adds the managers and the skin
/// system, starts Facebook and the loading of bundles, word libraries and configs, then moves on to the home scene (or
/// its own loading screen) once AppConnectSer reports them loaded and the save is synced.
/// </summary>
public class GameLauncher : MonoBehaviour
{
    IEnumerator Start()
    {
        AppConfig.Init();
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
            // A start that shows its own loading screen (AsyncLoadScene, waiting inactive under the launcher) hands on to
            // it, and it opens its scene; else the home scene opens.
            AsyncLoadScene loading = gameObject.GetComponentInChildren<AsyncLoadScene>(true);
            if (loading != null)
                loading.gameObject.SetActive(true);
            else
                AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.LOGIN_SCENE);
        });
    }
}
