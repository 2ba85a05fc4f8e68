/*
 * Level activity dialog. Start registers ShowTime with MapSlideButton under ActivityEnum.Level,
 * and Close and ClickGo repeat the call with false. While open, the dialog suppresses the
 * daily-sign particles and red dot through events, and Close restores them. ClickGo runs the
 * go-to-scene callback and calls MapActivityCanvas.ShowPanel for Level with false.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class ActivityLevelDialog : Dialog
{

    private MapSlideButton mapslideButton;
    public Text TimeText;
    protected override void Start()
    {
        base.Start();
        mapslideButton = FindObjectOfType<MapSlideButton>();
        // No null check here, so a MapSlideButton must exist in the scene before this dialog
        // starts.
        mapslideButton.AddAction(ActivityEnum.Level, ShowTime, true);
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
        mapslideButton.AddAction(ActivityEnum.Level, ShowTime, false);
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
        // Uses base.Close, so the closed callback and restoring events are skipped, and the
        // unregistering is repeated on the next line.
        base.Close();
        mapslideButton.AddAction(ActivityEnum.Level, ShowTime, false);
        var b = FindObjectOfType<MapActivityCanvas>();
        if (b != null)
        {
            b.ShowPanel(ActivityEnum.Level, false);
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
