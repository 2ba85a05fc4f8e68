/*
 * Runs a multi-hint guide step. SetnecessaryElement unlocks multi-hint, adds three hints and logs
 * the reward statistics. For five seconds it then keeps fakehint on the real hint's position,
 * while raising HideSkills with false. OnDisable raises it with true and triggers the hint's
 * click; OnDestroy kills the tween.
 */
using UnityEngine;
using DG.Tweening;

public class MultiHintGuid : NoviceGuide
{
    public Transform fakehint;
    public Transform mutiHintTransform;
    public Transform imageContent;
	MultiHint multiHint;

    void StartGuid()
    {
		int i = 0;
		bool changedContentPosition = false;
		// Counts 0 to 10 over 5 seconds only so OnUpdate runs each frame; SetTarget(this) lets
		// OnDestroy kill it.
		DOTween.To(() => i, x => i = x, 10, 5f).OnUpdate(() => {
			fakehint.position = mutiHintTransform.position;
			if(!changedContentPosition)
            {
                changedContentPosition = true;
			}
		}).SetTarget(this);

		//image最终显示出来的时机不一样 需要在手点击的时候就关掉技能栏 否则技能栏会覆盖在手指之上
		EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.HideSkills, false);
    }

    private void OnDisable()
    {
        EventUtil.EventDispatcher.TriggerEvent<bool>(GlobalEvents.HideSkills, true);
        multiHint.MultiHintClick();
    }

    public void SetnecessaryElement(Transform mutiHintTransform,MultiHint multiHint)
    {
		GOMultiHintGuid();
        this.mutiHintTransform = mutiHintTransform;
        this.multiHint = multiHint;
        // Needs mutiHintTransform assigned first, since the tween reads it every frame.
        StartGuid();
        multiHint.ResetState();
    }

	void GOMultiHintGuid()
    {
		AppFacade.Instance.GetDataManager().SkillData.UnlockMultiHint();
		AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(3);

		//经分
		AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.GuidReward, 0, 0, 2, 0, false, 0, 0, string.Empty, string.Empty, string.Empty);
		AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.GuidUse, 0, 0, 1, 0, false, 0, 0, string.Empty, string.Empty, string.Empty);

    }

	//给教学按钮添加点击事件
	public void GetIt()
    {
    }

    private void OnDestroy()
    {
        DOTween.Kill(this);
    }
}
