/*
 * Combo activity dialog. Start registers ShowTime with MapSlideButton under ActivityEnum.Combo,
 * and Close and ClickGo repeat the call with false. While open, the dialog hides the daily-sign
 * particles and red dot; Close restores them after the closed callback. ClickGo runs the
 * go-to-scene callback and then calls MapActivityCanvas.ShowPanel for Combo with false.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class ActivityCombDialog : Dialog
{

    private MapSlideButton mapslideButton;
    public Text TimeText;
    protected override void Start()
    {
        base.Start();
        mapslideButton = FindObjectOfType<MapSlideButton>();
        // Unity's object-to-bool test makes the registration, and the matching removals in Close
        // and ClickGo, optional when the scene has no MapSlideButton.
        if (mapslideButton)
        {
            mapslideButton.AddAction(ActivityEnum.Combo, ShowTime, true);
        }
        EventDispatcher.TriggerEvent(GlobalEvents.DailySignParticleSystemVisible, false);
        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, false);
    }
    void ShowTime(string time)
    {
        if (TimeText)
        {
            TimeText.text = time;
        }
    }
    public override void Close()
    {
        base.Close();
        if (mapslideButton)
        {
            mapslideButton.AddAction(ActivityEnum.Combo, ShowTime, false);
        }
        if (dialogData != null && dialogData.ondialogclosed != null)
        {
            dialogData.ondialogclosed();
        }
        EventDispatcher.TriggerEvent(GlobalEvents.DailySignParticleSystemVisible, true);
        EventDispatcher.TriggerEvent(GlobalEvents.RedDot, true);
    }
    public void ClickGo()
    {

        if (dialogData != null && dialogData.DialogGoToScene != null)
        {
            dialogData.DialogGoToScene();
        }
        // base.Close bypasses this class's Close, so the closed callback and the two restoring
        // events do not run here.
        base.Close();
        if (mapslideButton)
        {
            mapslideButton.AddAction(ActivityEnum.Combo, ShowTime, false);
        }
        var b = FindObjectOfType<MapActivityCanvas>();
        if (b != null)
        {
            b.ShowPanel(ActivityEnum.Combo, false);
        }
    }
    /// <summary>
    /// 给关闭按钮用的
    /// </summary>
    public void CloseActivityDialog()
    {
        EventDispatcher.TriggerEvent(GlobalEvents.ActivitysRewardDialogClose);
    }
}
