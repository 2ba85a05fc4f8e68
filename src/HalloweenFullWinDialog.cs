/*
 * Win screen for a full Halloween run, driven by its own Animator rather than the Dialog base.
 * Close triggers "hide" and deactivates the object after the hiding clip's length, or at once when
 * either is missing. The isShowing flag stops Close from running twice. Continuing loads the Map
 * scene and deactivates the screen directly.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using EventUtil;
using System.Collections.Generic;

public class HalloweenFullWinDialog : MonoBehaviour
{
    public Animator anim;
    public AnimationClip hidingAnimation;
    public DialogType dialogType;
    protected bool isShowing = false;
    protected AnimatorStateInfo info;

    public RawImage winMask;
    public GameObject winFlowerPar;
    public Text levelText;
    public Text TotalScoreText;

    //动画过程分值
    protected int oldScore;
    protected int newScore;
    protected int endScore;
    //按钮点击记录
    protected bool isPlayOnButtonClicked = false;

    protected virtual void Start()
    {  
    }

    protected virtual IEnumerator winCor()
    {
        yield return new WaitForSeconds(1.7f);
        winFlowerPar.SetActive(true);
    }

    /// <summary>
    /// The click flag is never reset here, so only the first tap loads the scene and later taps are
    /// ignored.
    /// </summary>
    public virtual void PlayOnButtonClick()
    {
        if (isPlayOnButtonClicked)
        {
            return;
        }
        isPlayOnButtonClicked = true;
        Sound.instance.PlayButton(Sound.Button.Default);
        AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync("Map");
        DoClose();
    }

    protected virtual IEnumerator DoProgressBarIncrease()
    {
        yield return new WaitForSeconds(2.8f);
    }

    public virtual void Close()
    {
        if (!isShowing)
        {
            return;
        }
        isShowing = false;
        if (anim != null && hidingAnimation != null)
        {
            anim.SetTrigger("hide");
            // The delay equals the clip length, so deactivation waits until the hide animation has
            // played.
            Timer.Schedule(this, hidingAnimation.length, DoClose);
        }
        else
        {
            DoClose();
        }
    }

    protected virtual void DoClose()
    {
        isShowing = false;
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Reports true when layer 0 is in a state named "Idle", or when there is no Animator at all.
    /// </summary>
    public virtual bool IsIdle()
    {
        if (anim != null)
        {
            info = anim.GetCurrentAnimatorStateInfo(0);
            return info.IsName("Idle");
        }
        return true;
    }

    private void CloseUserGuide()
    {
    }
}
