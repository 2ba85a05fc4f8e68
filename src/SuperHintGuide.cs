/*
 * Points an arrow at the super-hint button, raises it above the overlay and grants one multi hint
 * in SetPos. A click while the guide is active ends the guide and locks the button. OnDisable
 * unlocks it, removes the listener and returns it to its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuperHintGuide : NoviceGuide
{
    public Transform selfArrow;
    public Transform targetPos;
    private Button button;

    public override void SetPos()
    {
        selfArrow.transform.position = targetPos.position;
        LevelMaster.instance.JoinHighestUIGroup(targetPos);
        button = targetPos.GetComponent<Button>();
        button.onClick.AddListener(OnClickSkill);

        AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(1);
        GDLog.BQRewardItem(GDBQ_RewardType.GuidReward,  (int) GDShopKind.SuperTip, 1);
    }

    private void OnClickSkill()
    {
        if (isActiveAndEnabled)
        {
            LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.None);
            button.interactable = false;
        }
    }

    private void OnDisable()
    {
        // Looks the button up from targetPos when SetPos never ran.
        if (button != null)
            button.interactable = true;
        else
            targetPos.GetComponent<Button>().interactable = true;
        if (button != null)
            button.onClick.RemoveListener(OnClickSkill);
        LevelMaster.instance.ResetToParentNode(targetPos);
    }
}
