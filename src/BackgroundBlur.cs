/*
 * Drives the blur effect on this object in response to the global BlurEffect event, either
 * animating the blur strength or setting it at once. Start subscribes and OnDestroy unsubscribes,
 * so the handler never outlives the object. Animated blur raises BlurSpreadSize and DownSampleRate
 * by blurSpeed each frame up to 8. Animated removal lowers both to 0. Each coroutine invokes its
 * completion callback once it finishes.
 */
using UnityEngine;
using System.Collections;
using System;

public class BackgroundBlur : MonoBehaviour {

    /// <summary>
    /// Enabling goes through GetComponent, while strength changes go through this field, so both
    /// should reference the same component.
    /// </summary>
    public RapidBlurEffect blurEffectScript;

    /// <summary>
    /// Added once per frame and not scaled by time: at 0.5, blur goes from 0 to 8 in 16 frames. It
    /// must be positive for either coroutine to finish.
    /// </summary>
    public float blurSpeed;

    void Start()
    {
        EventUtil.EventDispatcher.AddEventListener<BlurType, Action>(GlobalEvents.BlurEffect, BlurEffectOpt);
    }
    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener<BlurType, Action>(GlobalEvents.BlurEffect, BlurEffectOpt);
    }

    private void BlurEffectOpt(BlurType type,Action OptComplete) {
        switch (type)
        {
            case BlurType.Blur: { SetBlur(OptComplete); break; }
            case BlurType.DisBlur: { DisBlur(OptComplete); break; }
            // The instant cases never invoke the completion callback.
            case BlurType.BlurAtOnce: { SetBlurAtOnce(); break; }
            case BlurType.DisBlurAtOnce:{ DisBlurAtOnce(); break; }
            default: break;
        }
    }

    public void SetBlur(Action act) {
        this.GetComponent<RapidBlurEffect>().enabled=true;
        StartCoroutine(BlurProgress(act));
    }

    public void SetBlurAtOnce()
    {
        this.GetComponent<RapidBlurEffect>().enabled = true;
        blurEffectScript.DownSampleRate = 8;
        blurEffectScript.BlurSpreadSize = 8;
    }

    public void DisBlurAtOnce() {
        this.GetComponent<RapidBlurEffect>().enabled = false;
        blurEffectScript.DownSampleRate = 0;
        blurEffectScript.BlurSpreadSize = 0;
    }

    IEnumerator BlurProgress(Action act)
    {
        
        while (blurEffectScript.BlurSpreadSize < 8)
        {
            yield return null;
            blurEffectScript.BlurSpreadSize += blurSpeed;
            blurEffectScript.DownSampleRate += blurSpeed;
        }
        // Snaps any overshoot back to 8: with blurSpeed 3, the values go 0, 3, 6, 9 and then 8.
        blurEffectScript.BlurSpreadSize = 8;
        blurEffectScript.DownSampleRate = 8;
        if (act != null)
            act();
    }

    public void DisBlur(Action act)
    {
        StartCoroutine(DisBlurProgress(act));
    }
    IEnumerator DisBlurProgress(Action act)
    {
        // Stepping a local copy and writing it to both values keeps DownSampleRate equal to
        // BlurSpreadSize, whatever its earlier value was.
        float tempBlurSpreadSize = blurEffectScript.BlurSpreadSize;
        while (blurEffectScript.BlurSpreadSize > 0)
        {
            yield return null;
            tempBlurSpreadSize -= blurSpeed;
            blurEffectScript.BlurSpreadSize = tempBlurSpreadSize;
            blurEffectScript.DownSampleRate = tempBlurSpreadSize;
        }
        // The component stays enabled at zero strength here, whereas DisBlurAtOnce disables it.
        blurEffectScript.BlurSpreadSize = 0;
        blurEffectScript.DownSampleRate = 0;

        if (act != null)
            act();
    }

}
