/*
 * Intro dialog for the butterfly-map activity. Start hides the daily-sign particles and the red
 * dot by raising both events with false. Close runs the dialog's closed callback and then raises
 * both events with true. ClickGo runs the go-to-scene callback, closes through base.Close, then
 * enters the butterfly map.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class ActivityButterflyDialog : Dialog
{

    private MapSlideButton mapslideButton;
    public Text TimeText;
    protected override void Start()
    {
        base.Start();
        mapslideButton = FindObjectOfType<MapSlideButton>();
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
        // base.Close skips this class's Close, so on this path neither the closed callback nor the
        // two restoring events run.
        base.Close();
        ButterflyMapNewController.EnterMap();
    }
    /// <summary>
    /// 给关闭按钮用的
    /// </summary>
    public void CloseActivityDialog()
    {
        // Only raises ActivitysRewardDialogClose; this dialog is not closed here.
        EventDispatcher.TriggerEvent(GlobalEvents.ActivitysRewardDialogClose);
    }

}
