/*
 * Base for the event and quest entry buttons. It shows a right badge and a shrink animation when
 * HasFinishedItem, which subclasses may override, returns true. OnActive and Normal scale this
 * button and TargetWindow and set the target's alpha, using smaller scales while isShowing. Show
 * and Hidden set isShowing. ShinkAnimator is not assigned in this class, yet UpdateSymboState,
 * Show and Hidden use it.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;
using BetaLog;

public class EventQuestWindowParent : MonoBehaviour
{
    public GameObject exclamation_point;
    public GameObject right_point;
    public GameObject num_point;

    protected Animator ShinkAnimator;

    public Transform TargetWindow;

    bool isShowing;

    /// <summary>
    /// Clears all badges; RefreshWindowAnim then shows only right_point again if an item is
    /// finished.
    /// </summary>
    public void UpdateSymboState()
    {
        exclamation_point.SetActive(false);
        num_point.SetActive(false);
        if (right_point != null)
        {
            right_point.SetActive(false);
        }
        RefreshWindowAnim();
    }

    public virtual bool HasFinishedItem()
    {
        return false;
    }

    public virtual void OnActive()
    {
        // While showing, the button scales to 0.65 and the target to 0.75; otherwise both scale to
        // 0.9. The target becomes fully opaque.
        float scale = 0.9f;
        if (isShowing)
        {
            scale = 0.75f;
            transform.DOScale(new Vector3(0.65f, 0.65f), 0.3f);
        }
        else
        {
            transform.DOScale(new Vector3(scale, scale), 0.3f);
        }

        TargetWindow.DOScale(new Vector3(scale, scale, scale), 0.3f);
        TargetWindow.GetComponent<CanvasGroup>().alpha = 1;
        Log.Error("OnActive" + gameObject.name + isShowing);
    }

    public virtual void Normal()
    {
        // While showing, the button goes to 0.75 and the target to 0.65; otherwise only the target
        // scales, to 0.75. In both cases the target drops to half alpha.
        float scale = 0.75f;
        if (isShowing)
        {
            scale = 0.65f;
            transform.DOScale(new Vector3(0.75f, 0.75f), 0.3f);
        }
        TargetWindow.DOScale(new Vector3(scale, scale, scale), 0.3f);
        TargetWindow.GetComponent<CanvasGroup>().alpha = 0.5f;
        Log.Error("Normal" + gameObject.name + isShowing);
    }

    /// <summary>
    /// 有完成的未领的任务，是否开启收缩动画
    /// </summary>
    /// <returns></returns>
    public virtual bool EnagleShrinkAnimation()
    {
        return true;
    }

    /// <summary>
    /// The animator is enabled only when an item is finished, the window is not showing and
    /// EnagleShrinkAnimation returns true.
    /// </summary>
    private void RefreshWindowAnim()
    {
        bool finished = HasFinishedItem();
        if (finished)
        {
            if (right_point)
            {
                right_point.SetActive(true);
            }

            if (isShowing)
            {
                ShinkAnimator.enabled = false;
                return;
            }

            if (EnagleShrinkAnimation())
            {
                ShinkAnimator.enabled = true;
            }
            else
            {
                ShinkAnimator.enabled = false;
            }
        }
        else
        {
            ShinkAnimator.enabled = false;
        }
    }

    public void Show()
    {
        isShowing = true;
        ShinkAnimator.enabled = false;
        Log.Error("Show" + gameObject.name + isShowing);
    }

    public void Hidden()
    {
        // Leaving the showing state re-evaluates the animation, which Show had switched off.
        isShowing = false;
        RefreshWindowAnim();
        Log.Error("Hidden" + gameObject.name + isShowing);
    }

}
