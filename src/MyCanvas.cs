/*
 * Base panel that fades its CanvasGroup over 0.3 seconds with DOTween and notifies both the bound
 * controller and subclass hooks. Show keeps input blocked until the fade-in completes. Hide blocks
 * input immediately and then fades out. Start fetches the CanvasGroup from this object, replacing
 * any value assigned to the field before it runs.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using DG.Tweening;
using BaseFramework;
public class MyCanvas : MonoBehaviour
{
    public Action<MyCanvas> onCanvasOpened;
    public Action<MyCanvas> onCanvasClosed;
    public Action onDialogCompleteClose;
    public Action<MyCanvas> onButtonCloseClicked;
    public MyCanvasType canvasType;
    public BaseController BindController;
    public CanvasGroup canvasGroup;
    protected bool isShowing = false;
    protected virtual void ReActive() { }
    protected virtual void CloseNeedDo() { }

    public virtual void Hide()
    {
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        // Alpha is forced to 1 so the fade-out always starts from fully visible.
        canvasGroup.alpha = 1f;
        canvasGroup.DOFade(0, 0.3f).OnComplete(() =>
         {
         });

        // BindController must be assigned, or this throws after the fade has already started. The
        // controller hook runs before the panel's own hook.
        BindController.CloseNeedDo();
        CloseNeedDo();
        isShowing = false;
    }

    public virtual void Show()
    {
        // Starting from 0 makes the fade-in visible even if the panel was already showing.
        canvasGroup.alpha = 0;
        canvasGroup.DOFade(1, 0.3f).OnComplete(() =>

        {
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        });

        BindController.ReActive();
        ReActive();
        isShowing = true;
    }

    public void ShowAtOnce()
    {
        canvasGroup.alpha = 1;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        // Here the panel's own hook runs before the controller's, the reverse of Show and Hide.
        ReActive();

        BindController.ReActive();

        isShowing = true;
    }

    protected virtual void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }
}
