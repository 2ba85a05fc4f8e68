/*
 * Runs a scene transition driven by an Animator. PlayLoadingStart stores the target scene, fires
 * the start trigger and sends the butterfly flying out. PlayLoadingStartAnimend, when called at
 * the end of the start animation, loads that scene. The end trigger fires either on the
 * ButterflyMapLoadingFinished event or on a later PlayLoadingStartAnimend call made while still
 * loading.
 */
using Spine;
using Spine.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ButterflyMapLoading : MonoBehaviour
{
    [SerializeField]
    public Animator ButterFlyLoadingAnimator;
    public GameObject ButterflyGameObject;
    public SkeletonGraphic ButterflySkeletonGraphic;
    public Camera CurrentCamera;
    private string currentScene = null;
    public bool Inloading;

    private void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.ButterflyMapLoadingFinished, PlayLoadingEnd);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.ButterflyMapLoadingFinished, PlayLoadingEnd);
        
    }

    public void PlayLoadingStart(string sceneName)
    {
        currentScene = sceneName;
        ButterFlyLoadingAnimator.SetTrigger("start");
        Inloading = true;
        ButterflyOut();
    }


    public void PlayLoadingStartAnimend()
    {
        if (!string.IsNullOrEmpty(currentScene))
        {
            SceneManager.LoadSceneAsync(currentScene);
            // Emptied so that the next PlayLoadingStartAnimend takes the end branch instead of
            // loading again.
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

    /// <summary>
    /// Places the butterfly at the ButterflyLocation's screen point, converted through
    /// CurrentCamera, and plays fly_map once on track 1. When that finishes, the butterfly is
    /// pushed back to z -100, idle_map loops and its x scale drops to 0. Does nothing if no
    /// ButterflyLocation exists.
    /// </summary>
    public void ButterflyOut()
    {
        ButterflyLocation location = FindObjectOfType<ButterflyLocation>();
        if (location)
        {
            Vector2 screenPos = location.GetScreenPos();
            Vector2 worldPos = (Vector2)CurrentCamera.ScreenToWorldPoint(screenPos);
            ButterflyGameObject.transform.position = new Vector3(worldPos.x, worldPos.y, 0);
            ButterflyGameObject.transform.SetLocalZ( 0);
            ButterflyGameObject.SetActive(true);
            ButterflyGameObject.transform.SetLocalScaleX(1);
            ButterflySkeletonGraphic.AnimationState.SetAnimation(1, "fly_map", false).Complete += delegate(TrackEntry entry)
            {
                ButterflyGameObject.transform.SetLocalZ(-100);
                ButterflySkeletonGraphic.AnimationState.SetAnimation(1, "idle_map", true);
                ButterflyGameObject.transform.SetLocalScaleX(0);
            };
        }
    }


    private void PlayLoadingEnd()
    {
        Inloading = false;
        ButterFlyLoadingAnimator.SetTrigger("end");
    }

    public void TestButterflyLoading()
    {
        ButterflyOut();
    }
}
