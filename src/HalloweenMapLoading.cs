/*
 * Follows the same start, load and end sequence as the butterfly map transition, without the
 * butterfly: the effect object shows from PlayLoadingStart until the start animation ends, and
 * HalloweenMapLoadingFinished fires the end trigger.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class HalloweenMapLoading : MonoBehaviour
{
    [SerializeField]
    public Animator ButterFlyLoadingAnimator;
    public GameObject effect;
    public Camera CurrentCamera;
    private string currentScene = null;
    public bool Inloading;

    private void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.HalloweenMapLoadingFinished, PlayLoadingEnd);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.HalloweenMapLoadingFinished, PlayLoadingEnd);
        
    }

    public void PlayLoadingStart(string sceneName)
    {
        Inloading = true;
        effect.SetActive(true);
        currentScene = sceneName;
        ButterFlyLoadingAnimator.SetTrigger("start");
    }

    public void PlayLoadingStartAnimend()
    {
        effect.SetActive(false);
        // If a scene is pending, it is loaded and its name cleared; otherwise, if still loading,
        // the end is played.
        if (!string.IsNullOrEmpty(currentScene))
        {
            SceneManager.LoadSceneAsync(currentScene);
            currentScene = string.Empty;
        }
        else
        {
            if (Inloading)
            {
                PlayLoadingEnd();
            }
        }
    }

    private void PlayLoadingEnd()
    {
        Inloading = false;
        ButterFlyLoadingAnimator.SetTrigger("end");
    }

    public void TestButterflyLoading()
    {
    }
}
