/*
 * Slides an element along its local x axis between startPositionX and endPositionX, and fades its
 * CanvasGroup between 0 and 1, each over its own inspector duration. Moves share one tween handle
 * and fades share another. A new call kills the running tween of its own kind, while a move and a
 * fade can run together.
 */
using DG.Tweening;
using UnityEngine;

public class BaseElementUI : MonoBehaviour,ISliderBehavior
{
    /// <summary>
    /// Panel type set in the inspector; this class never reads it.
    /// </summary>
    [SerializeField] public PanelType type;
    [Header("进入后的目标位置")]
    [SerializeField] protected int endPositionX;
    [SerializeField] protected CanvasGroup SelfCanvasGroup;
    
    [Header("移动的时间")]
    [SerializeField] protected float movedruTime=1f;
    [Header("渐变的时间")]
    [SerializeField] protected float fadedruTime=1f;
    private Tween moveTween;
    private Tween fadeTween;
        
    [Header("进入前的起始位置")]
    [SerializeField]protected int startPositionX=220;
    
    /// <summary>
    /// 进行X轴平移动画, 目标为endPositionX
    /// </summary>
    public virtual void MoveIn()
    {
        // A move that is still playing is killed first, so two tweens never drive x at once; a
        // finished tween is simply replaced.
        if (moveTween != null && moveTween.IsPlaying())
        {
            moveTween.Kill();
        }
        moveTween = transform.DOLocalMoveX(endPositionX, movedruTime);
    }

    /// <summary>
    /// 进行X轴平移动画，过渡到startPositionX
    /// </summary>
    public virtual void MoveOut()
    {
        if (moveTween != null && moveTween.IsPlaying())
        {
            moveTween.Kill();
        }
        moveTween = transform.DOLocalMoveX(startPositionX, movedruTime);
    }

    public virtual void FadeIn()
    {
        // Same kill-then-replace rule as the moves, applied to the fade handle.
        if (fadeTween != null && fadeTween.IsPlaying())
        {
            fadeTween.Kill();
        }
        fadeTween = SelfCanvasGroup.DOFade(1, fadedruTime);
    }

    public virtual void FadeOut()
    {
        if (fadeTween != null && fadeTween.IsPlaying())
        {
            fadeTween.Kill();
        }
        fadeTween = SelfCanvasGroup.DOFade(0, fadedruTime);
    }
}
