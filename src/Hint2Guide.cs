/*
 * Points an arrow at a skill button, raises it above the overlay and grants one specific hint when
 * SetPos runs. A click ends the guide through InitUserGuide(None). OnDisable re-enables the
 * button, looking it up if SetPos never ran, and returns it to its parent.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hint2Guide : NoviceGuide
{
    public Transform ArrowTrans;
    public Transform targetTrans;
    private Button button;

    public override void SetPos()
    {
        ArrowTrans.position = targetTrans.position;
        LevelMaster.instance.JoinHighestUIGroup(targetTrans);
        button = targetTrans.GetComponent<Button>();
        button.onClick.AddListener(OnClickSkill);

        AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(1);
        GDLog.BQRewardItem(GDBQ_RewardType.GuidReward, (int) GDShopKind.SpecialTip, 1);
    }

    private void OnClickSkill()
    {
        LevelMaster.instance.userGuide.InitUserGuide(UserGuide.GuideType.None);
    }

    private void OnDisable()
    {
        if (button != null)
        {
            button.interactable = true;
            button.onClick.RemoveListener(OnClickSkill);
        }
        else
            targetTrans.GetComponent<Button>().interactable = true;
        LevelMaster.instance.ResetToParentNode(targetTrans);
    }
}
