/*
 * Plays the loading-screen animator around a scene change. StartAni enables the raycaster, plays
 * the particles and activates the animator object. After the start clip's length it switches to
 * idle, then either loads the scene or calls the given callback. The NewSceneIsLoaded event runs
 * FinishAni, which plays the finish clip and then hides the animator object; GetFinishProgress
 * reports true during that wait.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LoadingScript : MonoBehaviour
{
    public Animator animator;
    public AnimationClip startAnimation;
    public AnimationClip finishAnimation;
    public Material material;
    public ParticleSystem[] parArray;
    [SerializeField]
    private GraphicRaycaster graphRay;
    public List<Image> images;
    public List<LoadingFlowerObjectList> allFlower;
    public Image mask;
    public Text loadingText;
    public float lowFadeTime;
    public float highFadeTime;
    public float lowLightTime;
    public float highLightTime;
    public float lowIntervalTime;
    public float highIntervalTime;
    public float finishlowIntervalTime;
    public float finishhighIntervalTime;
    public float groupIntervalTime;
    public float finishgroupIntervalTime;
    private int time;
    private bool finishProgressIsRunning = false;

    private void Start()
    {
        // Each image gets its own copy of the material, so changing one image's material does not
        // change the others.
        foreach (Image image in images)
        {
            image.material = new Material(material);
        }
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.NewSceneIsLoaded, FinishAni);
    }

    private void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.NewSceneIsLoaded, FinishAni);
    }

    public void SetRayCastEnable(bool enable, int times)
    {
        graphRay.enabled = enable;
    }

    public bool GetRayCastEnable()
    {
        return graphRay.enabled;
    }

    public bool GetFinishProgress()
    {
        return finishProgressIsRunning;
    }

    public void StartAni(string SceneName)
    {
        // Counts started transitions; the count is handed to SetRayCastEnable.
        time++;
        SetRayCastEnable(true, time);
        foreach (ParticleSystem par in parArray)
        {
            par.Play();
        }
        StartCoroutine(StartAniCor(SceneName));
    }

    public void FinishAni()
    {
        StartCoroutine(FinishAniCor(time));
    }

    private IEnumerator StartAniCor(string SceneName)
    {
        animator.gameObject.SetActive(true);
        yield return new WaitForSeconds(startAnimation.length);
        animator.SetTrigger("idle");
        SceneManager.LoadSceneAsync(SceneName);
    }

    private IEnumerator FinishAniCor(int time)
    {
        finishProgressIsRunning = true;
        animator.SetTrigger("finish");
        // Waits the finish clip's length in scaled time before hiding the object and clearing the
        // running flag.
        yield return new WaitForSeconds(finishAnimation.length);
        animator.gameObject.SetActive(false);
        finishProgressIsRunning = false;
    }

    public void StartAni(string SceneName, Action sceneFadeIn)
    {
        time++;
        SetRayCastEnable(true, time);
        foreach (ParticleSystem par in parArray)
        {
            par.Play();
        }
        StartCoroutine(StartAniCor(SceneName, sceneFadeIn));
    }

    /// <summary>
    /// Works like the other StartAniCor except that it loads no scene; sceneFadeIn, if given, is
    /// called once idle begins.
    /// </summary>
    private IEnumerator StartAniCor(string SceneName, Action sceneFadeIn)
    {
        animator.gameObject.SetActive(true);
        yield return new WaitForSeconds(startAnimation.length);
        animator.SetTrigger("idle");
        if (sceneFadeIn != null)
        {
            sceneFadeIn();
        }
    }

}
