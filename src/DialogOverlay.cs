/*
 * Shows and hides a dimming overlay behind dialogs in response to global events. A stack of
 * sorting ranks keeps the canvas at the rank of the newest dialog still shown. Each show pushes a
 * rank and fades the overlay in. Each hide pops a rank and fades the overlay out, disabling it
 * when the fade ends. Every scene load switches the overlay off.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using EventUtil;
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class DialogOverlay : MonoBehaviour {

    /// <summary>
    /// This is static, so only the first instance to run Start subscribes to the show and hide
    /// events.
    /// </summary>
    static bool finished = false;

    private Image overlay;

    public Canvas overlayCanvas;

    private Tweener tweener;

    /// <summary>
    /// Holds one rank per show that has not yet been hidden. The top rank is the canvas sorting
    /// order.
    /// </summary>
    private Stack<int> rankStack = new Stack<int>();


    void Awake()
    {
        overlay = transform.GetComponent<Image>();
    }

    void Start()
    {
        if (!finished)
        {
            finished = true;
            rankStack.Clear();
            EventDispatcher.AddEventListener<float, int>(GlobalEvents.DialogOverlayShow, OnDialogOverlayShow);

            EventDispatcher.AddEventListener<float>(GlobalEvents.DialogOverlayHide, OnDialogOverlayHide);
        }
    }

    void OnEnable()
    {
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }

    void OnDisable()
    {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }


    void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode)
    {
        //每个场景的开始都不显示黑层
        overlay.enabled = false;
    }
    //  展示覆盖UI
    void OnDialogOverlayShow(float time = 0.3f, int rank = -1)
    {
        rankStack.Push(rank);
        // Ranks are pushed in order: after showing with ranks 5 then 8, the order is 8; one hide
        // restores 5, and a second hide sets -1.
        overlayCanvas.sortingOrder = rankStack.Peek();
        if (tweener != null)
        {
            // Any running fade is stopped first, so two tweens never fight over the alpha.
            tweener.Kill();
        }
        overlay.enabled = true;
        tweener = overlay.DOFade(0.443f, time);
    }

    //  隐藏覆盖UI
    void OnDialogOverlayHide(float time = 0.3f)
    {
        // Each hide must match an earlier show; a Pop on an empty Stack throws
        // InvalidOperationException.
        rankStack.Pop();
        if (rankStack.Count == 0)
        {
            overlayCanvas.sortingOrder = -1;
        }
        else
        {
            overlayCanvas.sortingOrder = rankStack.Peek();
        }
        if (tweener != null)
        {
            tweener.Kill();
        }
        // The fade-out always starts from alpha 0.443, even if the fade-in was interrupted before
        // it got there.
        overlay.SetColorAlpha(0.443f);
        tweener = overlay.DOFade(0f, time).OnComplete(delegate () {
            overlay.enabled = false;
        });
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveEventListener<float, int>(GlobalEvents.DialogOverlayShow, OnDialogOverlayShow);
        EventDispatcher.RemoveEventListener<float>(GlobalEvents.DialogOverlayHide, OnDialogOverlayHide);
    }
}
