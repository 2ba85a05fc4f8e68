/*
 * Base for the guide overlays: CloseBaseBoard plays the board's close animation and hides the
 * object once the clip's length has passed. Subclasses override SetPos and use the mask image
 * given to SetImage.
 */
using UnityEngine;
using UnityEngine.UI;

public class NoviceGuide : MonoBehaviour
{
    public Animator BaseBoardAni;
    public AnimationClip hidingAnimation;
    protected RawImage maskImage;

    public virtual void CloseBaseBoard()
    {
        BaseBoardAni.SetTrigger("close");

        Timer.Schedule(this, hidingAnimation.length,
            () => { gameObject.SetActive(false); });
    }

    public virtual void SetPos()
    {
    }

    public void SetImage(RawImage image)
    {
        maskImage = image;
    }
}
