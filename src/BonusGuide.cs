/*
 * Points an arrow at a target and lifts the target into the top UI group until disabled.
 */
using UnityEngine;

public class BonusGuide : NoviceGuide {

    public Transform ArrowTrans;
    public Transform targetPos;

    public override void SetPos()
    {
        ArrowTrans.position = targetPos.position;
        // Shift down in local units, after copying the world position.
        ArrowTrans.localPosition += new Vector3(0f, -30f, 0f);

        //直接改parent 白底shader左右会全白屏
        //allui上加4canvas用于此处设置
        LevelMaster.instance.JoinHighestUIGroup(targetPos);
    }

    private void OnDisable()
    {
        LevelMaster.instance.ResetToParentNode(targetPos);
    }
}
