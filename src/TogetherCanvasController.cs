/*
 * Drives a shared UI canvas: it slides a ruby balance panel in or out in response to global
 * events, moves a score panel aside, and shows or hides a settings button. Listeners are added in
 * Start and removed in OnDestroy with the same generic signatures, which removal needs in order to
 * match. Awake stores a static instance, so any later instance overwrites it.
 */
using EventUtil;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class TogetherCanvasController : MonoBehaviour
{
    public Transform rubyBalanceTrans;
             public Transform scoreTrans;
             public Vector3 rubyPosition;

             public static TogetherCanvasController instance = null;
             public GameObject ButtonSetting;
             public GameObject settingBtn;
             public GameObject scorePart;

	void Awake ()
	{
		instance = this;
	}
    public void ShowSettingButton()
    {
        // Scaling to one or zero shows or hides the button visually while the object stays active.
        ButtonSetting.transform.localScale = Vector3.one;
    }
    public void HideSettingButton()
    {
        ButtonSetting.transform.localScale = Vector3.zero;
    }
    void Start ()
    {
        EventDispatcher.AddEventListener<float>(GlobalEvents.MapAlphaChange, OnMapAlphaChange);
        EventDispatcher.AddEventListener<bool,bool>(GlobalEvents.RubyBalanceSet, OnSetRubyBalance);
        EventDispatcher.AddEventListener(GlobalEvents.OnHideScoreSlide, OnHideScoreSlide);
    }
	
	void OnDestroy () {
        EventDispatcher.RemoveEventListener<float>(GlobalEvents.MapAlphaChange, OnMapAlphaChange);
        EventDispatcher.RemoveEventListener<bool, bool>(GlobalEvents.RubyBalanceSet, OnSetRubyBalance);
        EventDispatcher.RemoveEventListener(GlobalEvents.OnHideScoreSlide, OnHideScoreSlide);
    }

    void OnMapAlphaChange(float alpha)
    {
        // Any nonzero alpha, even a partly faded map, counts as visible and slides the panel in
        // with animation.
        if (alpha == 0)
        {
           OnSetRubyBalance(false);
        }
        else
        {
           OnSetRubyBalance(true);
        }
    }

    public void OnHideScoreSlide()
    {
        // Snaps without a tween to x = 220, the same local x the ruby panel uses when hidden.
        scoreTrans.SetLocalX(220);
    }

    /// <summary>
    /// Local x = 0 is the shown position and 220 the hidden one; atOnce snaps there, otherwise
    /// showing tweens over 0.5 s and hiding over 0.3 s.
    /// </summary>
    public void OnSetRubyBalance(bool show, bool atOnce = false)
    {
        if (show)
        {
            if (atOnce)
            {
                rubyBalanceTrans.SetLocalX(0f);
            }
            else
            {
                rubyBalanceTrans.DOLocalMoveX(0, 0.5f);
            }
        }
        else
        {
            if (atOnce)
            {
                rubyBalanceTrans.SetLocalX(220);
            }
            else
            {
                rubyBalanceTrans.DOLocalMoveX(220, 0.3f);
            }
        }
    }
  
}
