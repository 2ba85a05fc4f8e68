/*
 * Grants one normal hint when the dialog starts and skips Dialog.Start.
 */
using UnityEngine;
using UnityEngine.UI;
public class HintRewardDialog : Dialog {

    // Use this for initialization
    void Start () {
        AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(1);
    }
}
