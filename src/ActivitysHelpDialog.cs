/*
 * On Start, after the base Dialog setup, copies the event title and description from dialogData
 * into the two text fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class ActivitysHelpDialog : Dialog
{
    public Text tittle;
    public Text des;

    protected override void Start()
    {
        base.Start();
        BetaLog.Log.Info("ActivitysHelpDialog" + dialogData.Activitydes);
        tittle.text = dialogData.Activitytittle;
        des.text = dialogData.Activitydes;
    }
}
