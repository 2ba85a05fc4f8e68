/*
 * Base of the dialogs that the butterfly game shows on its own canvas (win, fail, retry): they
 * open by being enabled, play the panel sound, and close through their animator's "hide" clip.
 */
using UnityEngine;

public class InGameDialog : MonoBehaviour
{
    public Animator ani;
    public AnimationClip closeAnimation;

    protected virtual void OnEnable()
    {
        Sound.instance.Play(Sound.Others.PanelShow);
    }
}
