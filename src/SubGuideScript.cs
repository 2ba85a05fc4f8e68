/*
 * Keeps ProcessData.Show13UserGuid true for this object's lifetime; StartGuide dims the image to
 * 0.35 alpha and shows the guide. Tapping selects classic mode, world 0, sub-world 1, level 0 and
 * loads PlayScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using UnityEngine.UI;

public class SubGuideScript : MonoBehaviour
{
    public Transform maplevel;
    public Image image;
    public GameObject guide;

    void Start()
    {
        AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid = true;
    }

    void OnDestroy()
    {
        AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid = false;
    }

    public void OnClick()
    {
        AppFacade.Instance.GetDataManager().LevelData.gameMode = LevelData.GameMode.Classic;
        AppFacade.Instance.GetDataManager().LevelData.CurrentWorld = 0;
        AppFacade.Instance.GetDataManager().LevelData.CurrentSubWorld = 1;
        AppFacade.Instance.GetDataManager().LevelData.CurrentLevel = 0;
        // Single mode unloads the current scenes when PlayScene loads.
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("PlayScene", LoadSceneMode.Single);
        Sound.instance.PlayButton(Sound.Button.Default);
        UnityEngine.Object.Destroy(gameObject);
        // Cleared after Destroy is queued; the object is removed at frame end, when OnDestroy
        // resets Show13UserGuid.
        MonoSingleton<StaticUI>.Instance.isUserGuideShowing = false;
    }

    public void SetMaplevelPosition(Vector3 vec)
    {
        maplevel.position = vec;
    }

    public void StartGuide()
    {
        image.SetColorAlpha(0.35f);
        guide.SetActive(true);
        MonoSingleton<StaticUI>.Instance.isUserGuideShowing = true;
    }
}
