/*
 * Plays one praise level for a combo: it sets the matching sprite, fires the animator's show
 * trigger, plays the level's music and sound, and spawns that level's particle prefab as a child.
 * ResetComppack reverses this by firing hide and destroying the spawned particle, so it pairs with
 * a previous Show.
 */
using UnityEngine;
using DG.Tweening;
using System;

public class complimentPack : MonoBehaviour {

    public Animator anim;
    public SpriteRenderer sRenderer;
    public Sprite[] sprites;

    public GameObject particleGood;
    public GameObject particleGreat;
    public GameObject particleExcellent;
    public GameObject particleAmazing;
    public GameObject particleUnbelivable;
    public GameObject particleOutstanding;

    /// <summary>
    /// Holds the most recently spawned particle, which is the one ResetComppack destroys.
    /// </summary>
    GameObject particle;
    int type = 0;

    /// <summary>
    /// Values 0–5 line up with the sprites indexes and with the offset that Show computes from the
    /// combo count.
    /// </summary>
    public enum Type {
        Good,
        Great,
        Excellent,
        Amazing,
        Unbelivable,
        Outstanding
    }

    public void Show(int correctTimes) {
        // A count of 2 gives 0 (Good) and 4 gives 2 (Excellent), and any count above 7 is capped
        // at Outstanding. sprites needs six entries in the same order.
        type = correctTimes - 2;
        if (type > 5) type = 5;

        sRenderer.sprite = sprites[type];
        sRenderer.enabled = true;

        // Clearing a pending hide first keeps a queued hide from cancelling this show in the
        // animator.
        anim.ResetTrigger("hide");
        anim.SetTrigger("show");

        // After the cap, type is at most 5, so this check passes for every value from 0 to 5.
        if (Enum.IsDefined(typeof(Type), type)) {

            Type combo = (Type)Enum.ToObject(typeof(Type), type);

            switch (combo) {
                case Type.Good:
                    Sound.instance.Play(Sound.Combo.Good_Music);
                    Sound.instance.Play(Sound.Combo.Good_Sound);
                    SpawParticle(particleGood);
                    break;
                case Type.Great:
                    Sound.instance.Play(Sound.Combo.Great_Music);
                    Sound.instance.Play(Sound.Combo.Great_Sound);
                    SpawParticle(particleGreat);
                    break;
                case Type.Excellent:
                    Sound.instance.Play(Sound.Combo.Excellent_Music);
                    Sound.instance.Play(Sound.Combo.Excellent_Sound);
                    SpawParticle(particleExcellent);
                    break;
                case Type.Amazing:
                    Sound.instance.Play(Sound.Combo.Amazing_Music);
                    Sound.instance.Play(Sound.Combo.Amazing_Sound);
                    SpawParticle(particleAmazing);
                    break;
                case Type.Unbelivable:
                    Sound.instance.Play(Sound.Combo.Unbelievable_Music);
                    Sound.instance.Play(Sound.Combo.Unbelievable_Sound);
                    SpawParticle(particleUnbelivable);
                    break;
                case Type.Outstanding:
                    Sound.instance.Play(Sound.Combo.Outstanding_Music);
                    Sound.instance.Play(Sound.Combo.Outstanding_Sound);
                    SpawParticle(particleOutstanding);
                    break;
            }

        }
        
        
    }

    /// <summary>
    /// Clearing show first keeps a queued show from reopening the pack after it hides.
    /// </summary>
    public void ResetComppack() {
        anim.ResetTrigger("show");
        anim.SetTrigger("hide");
        DestroyObject(particle);
    }

    void SpawParticle(GameObject prefab) {
        particle = Instantiate(prefab);
        // Parenting, moving to last sibling and resetting local position and scale puts the
        // particle at the pack's origin at unit size, last in the child order.
        particle.transform.SetParent(transform);
        particle.transform.SetAsLastSibling();
        particle.transform.localPosition = Vector3.zero;
        particle.transform.localScale = Vector3.one;
    }
}
