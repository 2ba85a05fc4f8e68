/*
 * Map button for one Halloween level. Start turns off its Animator and its Button component, and
 * only Unlock turns the button back on. SetLevelBtnState sets the look for locked, current and
 * passed states. Unlock makes the level current, shows BoxPar and clicks the level by itself after
 * one second unless it was tapped first. Clicks pass the zero-based level to the listener given to
 * SetClickListener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class HalloweenLevelButton : MonoBehaviour
{
    public GameObject ImageUnlocked;
    public GameObject ImageLocked;
    public GameObject currentTag;
    public Text levelIndexText;
    public GameObject BoxPar;
    public Image[] dotImage;
    public HW_LevelBtnState levelState;

    private int level;
    private Action<int> onLevelClick;
    private Button btn;
    private bool tappedSinceUnlock;

    private void Start()
    {
        Animator anim = gameObject.GetComponent<Animator>();
        if (anim != null)
        {
            anim.enabled = false;
        }
        btn = gameObject.GetComponent<Button>();
        btn.onClick.AddListener(OnLevelClick);
        btn.enabled = false;
    }

    public void updateBtnState()
    {
    }

    public void SetLevel(int level)
    {
        this.level = level;
        // The level is stored zero-based and displayed one-based, so level 0 reads "1".
        levelIndexText.text = (level + 1).ToString();
    }

    public void SetClickListener(Action<int> onClick)
    {
        this.onLevelClick = onClick;
    }

    private void OnLevelClick()
    {
        tappedSinceUnlock = true;
        if (onLevelClick != null)
        {
            onLevelClick(level);
        }
        // BoxPar is hidden on click for every level except the first.
        if (level > 0)
        {
            BoxPar.SetActive(false);
        }
    }

    /// <summary>
    /// With doimage false the dots are hidden; with true they keep their current state.
    /// </summary>
    public void SetLevelBtnState(HW_LevelBtnState state, bool doimage)
    {
        if (!doimage)
        {
            setDotState(false);
        }

        levelState = state;
        if (state == HW_LevelBtnState.locked)
        {
            ImageUnlocked.SetActive(false);
            levelIndexText.color = new Color32(0xA6, 0xA5, 0xA5, 0xFF);
        }
        else
        {
            ImageUnlocked.SetActive(true);
            levelIndexText.color = new Color32(0x85, 0x24, 0x03, 0xFF);
            if (state == HW_LevelBtnState.current)
            {
                Animator ani = ImageUnlocked.gameObject.GetComponent<Animator>();
                if (ani != null)
                {
                    ani.Play("UI_Butterfly_LvBtn_Ani_Idle");
                }
            }
            else
            {
                // Only passed levels, neither locked nor current, get their Shadow child moved to
                // local y -55.
                Transform imgShadow = gameObject.transform.Find("Shadow");
                if (imgShadow != null)
                {
                    imgShadow.SetLocalY(-55);
                }
            }
        }
        updateBtnState();
    }

    public void setDotState(bool isopen)
    {
        if (dotImage.Length > 0)
        {
            for (int i = 0; i < dotImage.Length; i++)
            {
                dotImage[i].gameObject.SetActive(isopen);
            }
        }
    }

    public void Unlock(float landWaitTime = 0)
    {
        levelState = HW_LevelBtnState.current;
        tappedSinceUnlock = false;
        ImageUnlocked.SetActive(true);

        // If Start has not run yet, btn is still null, and the state is set without enabling the
        // button or scheduling the auto click.
        if (btn == null)
        {
            return;
        }
        btn.enabled = true;

        BoxPar.SetActive(true);
        // A newly unlocked level clicks itself after one second, unless it was tapped before.
        Timer.Schedule(this, 1f, () => {
            if (!tappedSinceUnlock)
                OnLevelClick();
        });
    }
}
