/*
 * Slides the play screen's panels and the coin balance in and out. Coin events drive the balance:
 * ReadyAddCoin raises it into the top UI group and slides it in, AddCoinAtOnce shows it instantly,
 * and AddCoinFinished schedules a slide-out. WinDialogPopupOpt and StartOpt bundle these moves
 * for the win dialog and for the start of play.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GameAniComp : MonoBehaviour
{
    public AnimationStatus[] animationList;
    public AnimationStatus scoreAnimation;
    public AnimationStatus rubyBalanceAnimation;
    public float animationInterval;
    public GameObject wordRegion;
    public GameObject pan;
    public RawImage _winMask;

    /// <summary>
    /// Listeners added here are removed in OnDestroy so the dispatcher does not call into a
    /// destroyed component.
    /// </summary>
    void Start()
    {
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.ReadyAddCoin, OnReadyAddCoin);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddCoinAtOnce, OnAddCoinAtOnce);
        EventUtil.EventDispatcher.AddEventListener(GlobalEvents.AddCoinFinished, OnAddCoinFinished);
    }

    void OnDestroy()
    {
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.ReadyAddCoin, OnReadyAddCoin);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddCoinAtOnce, OnAddCoinAtOnce);
        EventUtil.EventDispatcher.RemoveEventListener(GlobalEvents.AddCoinFinished, OnAddCoinFinished);
    }

    public void SlideOptAtOnce(bool isIn)
    {
        if (isIn)
        {
            for (int i = 0; i < animationList.Length; i++)
            {
                animationList[i].ShowAtOnce();
            }
        }
        else
        {
            for (int i = 0; i < animationList.Length; i++)
            {
                animationList[i].HideAtOnce();
            }
        }
    }

    /// <summary>
    /// Showing first snaps each panel hidden so the delayed show always starts from the hidden
    /// position; hiding animates from wherever the panel is.
    /// </summary>
    public void HandleSlideOpt(bool show, float delay = 0f)
    {
        if (show)
        {
            for (var i = 0; i < animationList.Length; i++)
            {
                animationList[i].HideAtOnce();
                animationList[i].DelayShow();
            }
        }
        else
        {
            for (var i = 0; i < animationList.Length; i++)
            {
                animationList[i].DelayHide();
            }
        }
    }

    public void RubyBalanceSlideAtOnce(bool isIn)
    {
        if (isIn)
        {
            rubyBalanceAnimation.RubyBalanceShowAtOnce();
        }
        else
        {
            rubyBalanceAnimation.RubyBalanceHideAtOnce();
        }
    }

    /// <summary>
    /// Follows the same pattern for the balance: snap hidden then slide in, or slide out from its
    /// current place.
    /// </summary>
    public void HandleRubyBalanceSlide(bool show)
    {
        if (show)
        {
            rubyBalanceAnimation.RubyBalanceHideAtOnce();
            rubyBalanceAnimation.RubyBalanceShow();
        }
        else
        {
            rubyBalanceAnimation.RubyBalanceHide();
        }
    }

    public void OnReadyAddCoin()
    {
        // The UI-group move is skipped when LevelMaster is absent, but the slide still runs.
        if (LevelMaster.instance != null)
        {
            LevelMaster.instance.JoinHighestUIGroup(rubyBalanceAnimation.transform.parent);
        }
        HandleRubyBalanceSlide(true);
    }

    public void OnAddCoinAtOnce()
    {
        rubyBalanceAnimation.ShowAtOnce();
    }

    public void OnAddCoinFinished()
    {
        // Passes a delay of 2 to Timer.Schedule before the balance slides out, leaving the new
        // total visible for a while.
        Timer.Schedule(this, 2, () => { HandleRubyBalanceSlide(false); });
    }

    /// <summary>
    /// Panels slide out while the word region and pan switch off at once, and the mask is enabled
    /// before fading to 0.4 alpha over 0.2 s.
    /// </summary>
    public void WinDialogPopupOpt()
    {
        HandleSlideOpt(false);
        wordRegion.SetActive(false);
        pan.SetActive(false);
        _winMask.enabled = true;
        _winMask.DOFade(0.4f, 0.2f);
    }

    /// <summary>
    /// Panels slide in while the balance is hidden instantly, so it appears only when a coin event
    /// brings it in.
    /// </summary>
    public void StartOpt()
    {
        HandleSlideOpt(true);
        RubyBalanceSlideAtOnce(false);
    }

}
