/*
 * Slides one piece of the play screen (a panel, a skill button, the coin balance) between its shown
 * and its hidden place: at once, or moving over duration, the panel moves after its own delay so
 * that the panels come in one after another.
 */
using DG.Tweening;
using UnityEngine;

public class AnimationStatus : MonoBehaviour
{
    public Transform animTransform;
    public Vector3 showLocalPosition;
    public Vector3 hideLocalPosition;
    public float delay;
    public float duration = 0.3f;

    private Tweener moving;

    public void ShowAtOnce()
    {
        MoveAtOnce(showLocalPosition);
    }

    public void HideAtOnce()
    {
        MoveAtOnce(hideLocalPosition);
    }

    public void DelayShow()
    {
        Move(showLocalPosition, delay);
    }

    public void DelayHide()
    {
        Move(hideLocalPosition, delay);
    }

    public void RubyBalanceShowAtOnce()
    {
        MoveAtOnce(showLocalPosition);
    }

    public void RubyBalanceHideAtOnce()
    {
        MoveAtOnce(hideLocalPosition);
    }

    public void RubyBalanceShow()
    {
        Move(showLocalPosition, 0);
    }

    public void RubyBalanceHide()
    {
        Move(hideLocalPosition, 0);
    }

    private void MoveAtOnce(Vector3 target)
    {
        StopMoving();
        animTransform.localPosition = target;
    }

    private void Move(Vector3 target, float wait)
    {
        StopMoving();
        moving = animTransform.DOLocalMove(target, duration).SetDelay(wait);
    }

    private void StopMoving()
    {
        moving.Kill();
        moving = null;
    }
}
