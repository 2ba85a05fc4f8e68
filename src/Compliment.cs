/*
 * Shows one combo praise effect and plays its matching music and sound for a run of correct
 * answers. Show switches off the previous effect, clamps the count into the 2–7 range and picks
 * the effect by index, so comboEffect needs at least six entries ordered from the lowest combo
 * upward.
 */
using System.Collections.Generic;
using UnityEngine;

public class Compliment:MonoBehaviour {

    public List<complimentPack> complimentPackList;
    public List<GameObject> comboEffect;
    public complimentPack currentPack;
    public Sprite[] comboNumSpritesList;
    public Transform addScoreParentTrans;
    public Transform scoreFlowerTrans;
    /// <summary>
    /// Remembers the active effect so the next Show can switch it off before enabling another.
    /// </summary>
    GameObject currentComboEffect;

    public void Show(int correctTimes) {

        if (currentComboEffect != null) {
            currentComboEffect.SetActive(false);
        }

        // Clamping maps counts onto indexes 0–5: for example, 1 becomes 2 and picks index 0, while
        // 9 becomes 7 and picks index 5.
        if(correctTimes < 2) {
            correctTimes = 2;
        } else if(correctTimes > 7) {
            correctTimes = 7;
        }

        currentComboEffect = comboEffect[correctTimes-2];
        currentComboEffect.SetActive(true);

        playComboSound(correctTimes);
    }

    void playComboSound(int correcTimes) {
        // The input is already clamped to 2–7, so this yields 0–5. A count of 4 gives 2 and plays
        // the Excellent pair.
        correcTimes = Mathf.Min(5, correcTimes - 2);

        switch (correcTimes) {
            case 0:
                Sound.instance.Play(Sound.Combo.Good_Music);
                Sound.instance.Play(Sound.Combo.Good_Sound);
                break;
            case 1:
                Sound.instance.Play(Sound.Combo.Great_Music);
                Sound.instance.Play(Sound.Combo.Great_Sound);
                break;
            case 2:
                Sound.instance.Play(Sound.Combo.Excellent_Music);
                Sound.instance.Play(Sound.Combo.Excellent_Sound);
                break;
            case 3:
                Sound.instance.Play(Sound.Combo.Amazing_Music);
                Sound.instance.Play(Sound.Combo.Amazing_Sound);
                break;
            case 4:
                Sound.instance.Play(Sound.Combo.Unbelievable_Music);
                Sound.instance.Play(Sound.Combo.Unbelievable_Sound);
                break;
            case 5:
                Sound.instance.Play(Sound.Combo.Outstanding_Music);
                Sound.instance.Play(Sound.Combo.Outstanding_Sound);
                break;
        }
    }
}
