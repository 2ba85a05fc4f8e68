/*
 * Guides the player to the shuffle and hint buttons side by side: SetPos points an arrow at each,
 * raises both above the overlay, hooks both clicks to OnClickSkill and grants one normal hint.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShuffleHintGuide : NoviceGuide
{
    public Transform leftArrow;
    public Transform rightArrow;
    public Transform leftTarget;
    public Transform rightTarget;

    private Button shuffleButton, hintButton;

    public override void SetPos()
    {
        leftArrow.position = leftTarget.position;
        rightArrow.position = rightTarget.position;
        LevelMaster.instance.JoinHighestUIGroup(leftTarget);
        LevelMaster.instance.JoinHighestUIGroup(rightTarget);
        shuffleButton = leftTarget.GetComponent<Button>();
        hintButton = rightTarget.GetComponent<Button>();
        shuffleButton.onClick.AddListener(OnClickSkill);
        hintButton.onClick.AddListener(OnClickSkill);

        AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(1);
        GDLog.BQRewardItem(GDBQ_RewardType.GuidReward, (int) GDShopKind.Tip, 1);
    }

    private void OnClickSkill()
    {
        // A click on either button ends the guide and locks both buttons until OnDisable runs; the
        // isActiveAndEnabled check makes clicks do nothing once the overlay is inactive.
        if (isActiveAndEnabled)
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.None);
            shuffleButton.interactable = false;
            hintButton.interactable = false;
        }
    }

    /// <summary>
    /// Re-enables both buttons, fetching each from its target if SetPos never ran, removes the
    /// click listeners and returns both targets to their parents.
    /// </summary>
    private void OnDisable()
    {
        if (shuffleButton != null)
            shuffleButton.interactable = true;
        else
            leftTarget.GetComponent<Button>().interactable = true;
        if (hintButton != null)
            hintButton.interactable = true;
        else
            rightTarget.GetComponent<Button>().interactable = true;
        if (shuffleButton != null)
            shuffleButton.onClick.RemoveListener(OnClickSkill);
        if (hintButton != null)
            hintButton.onClick.RemoveListener(OnClickSkill);
        LevelMaster.instance.ResetToParentNode(leftTarget);
        LevelMaster.instance.ResetToParentNode(rightTarget);
    }
}
