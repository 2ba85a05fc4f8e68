/*
 * Drives one level button on a butterfly subworld page. The owner sets the level index, a click
 * listener and a state through SetLevelBtnState, or calls Unlock for a level the player has just
 * reached. The state picks which image shows and whether the Button component is enabled, and
 * clicks pass the zero-based level index to the listener. Unlock plays a drop-in animation and
 * lights the button after landWaitTime. 1.1 s later it opens the level by itself, unless the
 * player has already tapped it.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class ButterFlyMapLevelBtn : MonoBehaviour {

    public GameObject ImageUnlocked;
    public GameObject ImageLocked;

    public GameObject currentTag;
    public Text levelIndexText;
    private BF_LevelBtnState levelState = BF_LevelBtnState.locked;
    private int level;
    Action<int> onLevelClick;
    private Button btn;
    /// <summary>
    /// Set by any tap and cleared by Unlock; it stops the delayed auto-open once the player has
    /// tapped.
    /// </summary>
    private bool tappedSinceUnlock;
    // Use this for initialization
    void Start () {
        // The root animator stays off until Unlock turns it on, so the drop animation does not
        // play on placed buttons.
        var animator = gameObject.GetComponent<Animator>();
        if(animator != null)
        {
            animator.enabled = false;
        }
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnLevelClick);
        updateBtnState();
	}

    private void updateBtnState()
    {
        // btn is only found in Start, so a state set earlier is applied when Start calls this
        // again.
        if(btn == null)
        {
            return;
        }
        btn.enabled = (levelState != BF_LevelBtnState.locked);
    }
	
    public void SetLevel(int level)
    {
        this.level = level;
        // Stored zero-based, shown one-based: level 0 reads "1".
        levelIndexText.text = (level + 1).ToString();
    }

    public void SetClickListener(Action<int> onClick)
    {
        onLevelClick = onClick;
    }

    void OnLevelClick()
    {
        tappedSinceUnlock = true;
        if (onLevelClick != null)
        {
            onLevelClick(level);
        }
    }

    public void SetLevelBtnState(BF_LevelBtnState state)
    {
        levelState = state;
        switch (state)
        {
            case BF_LevelBtnState.locked:
                {
                    ImageLocked.SetActive(true);
                    ImageUnlocked.SetActive(false);
                }
                break;
            // The current level shows its tag and loops the idle animation.
            case BF_LevelBtnState.current:
            {
                ImageLocked.SetActive(false);
                ImageUnlocked.SetActive(true);
                currentTag.SetActive(true);

                var animator = ImageUnlocked.gameObject.GetComponent<Animator>();
                if(animator != null)
                {
                    animator.Play("UI_Butterfly_LvBtn_Ani_Idle");
                }

            }
                break;
            // Every state other than locked and current shows the unlocked image and drops the
            // shadow to local y -55.
            default:
                {
                    ImageLocked.SetActive(false);
                    ImageUnlocked.SetActive(true);

                    var shadow = gameObject.transform.Find("Shadow");
                    if (shadow != null)
                    {
                        shadow.SetLocalY(-55);
                    }
                }
                break;
        }

        updateBtnState();
    }

    public void Unlock(float landWaitTime)
    {
        //当前关卡
        levelState = BF_LevelBtnState.current;
        // Reset so the auto-open below fires unless a tap comes in after this point.
        tappedSinceUnlock = false;

        var animator = gameObject.GetComponent<Animator>();
        if(animator != null)
        {
            animator.enabled = true;
            animator.Play("");
        }
        
        //播放下落动画
        Timer.Schedule(this, landWaitTime, () =>
        {
            //停住，播放亮起动画
            ImageLocked.SetActive(false);
            ImageUnlocked.SetActive(true);
            currentTag.SetActive(true);

            Sound.instance.Play(Sound.Others.Butterfly_Map_Fall);

            var btnAnimator = ImageUnlocked.gameObject.GetComponent<Animator>();

            if (btnAnimator != null)
            {
                btnAnimator.Play("UI_Butterfly_LvBtn_Ani_Pass");
            }

            // 1.1 s after the light-up starts, the level opens for the player unless they already
            // tapped.
            Timer.Schedule(this, 1.1f, () => 
            {
                if (onLevelClick != null && !tappedSinceUnlock)
                {
                    onLevelClick(level);
                }

                return;
            });
        
            return;
        });
        
        // Runs at once, so the button is clickable while it is still falling.
        updateBtnState();
    }
}
