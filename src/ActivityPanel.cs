/*
 * Base for map event panels: subclasses fill gearTargetList with reward tiers, then grant them,
 * shift chosen transforms for notched screens, and close through a MapActivityCanvas that must be
 * set first.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ActivityPanel : BasePanel {

    public Transform[] IphonexReViewTransforms;
    public int IphoneAddYNum;
    protected MapActivityCanvas MapActivityCanvas;

    protected float IncreaseDistanceTime = 0.04f;
    protected int IncreaseDistance = 3;
    protected List<ActivityItemGearData> gearTargetList = new List<ActivityItemGearData>();

    protected void RewardGifts()
    {
        for (int i = 0; i < gearTargetList.Count; i++)
        {
            // A reward ID of -1 marks an empty slot, so each tier grants zero, one or two rewards.
            if (gearTargetList[i].gearReward1 != -1)
                CUtils.ActivitysRewardGifts(gearTargetList[i].gearReward1, gearTargetList[i].gearReward1Num, PropStatisticsData.RewardLocation.activity_level);
            if (gearTargetList[i].gearReward2 != -1)
                CUtils.ActivitysRewardGifts(gearTargetList[i].gearReward2, gearTargetList[i].gearReward2Num, PropStatisticsData.RewardLocation.activity_level);
        }
    }

    protected void ResetIphonexView()
    {
        for (int i = 0; i < IphonexReViewTransforms.Length; i++)
        {
            // The offset is added rather than assigned, so each call moves the transforms again.
            IphonexReViewTransforms[i].localPosition += new Vector3(0, IphoneAddYNum, 0);
        }
    }

    public void SetMapActivityCanvas(MapActivityCanvas MapActivityCanvas)
    {
        this.MapActivityCanvas = MapActivityCanvas;
    }

    public void CloseButton()
    {
        MapActivityCanvas.ClosePanel();
    }
   
}
