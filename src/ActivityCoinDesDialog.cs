/*
 * Coin activity dialog. Start registers ShowTime with the scene's MapSlideButton under
 * ActivityEnum.Coin, so the button can push time strings into TimeText. Close and ClickGo both
 * repeat that call with false to pair it off. While open, the dialog suppresses the daily-sign
 * particles and red dot through events. ClickGo runs the go-to-scene callback, then calls
 * MapActivityCanvas.ShowPanel for Coin with false.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class ActivityCoinDesDialog : Dialog
{

    private MapSlideButton mapslideButton;
    public Text TimeText;
    protected override void Start()
    {
        base.Start();
        mapslideButton = FindObjectOfType<MapSlideButton>();
        // Assumes a MapSlideButton exists in the scene; there is no null check before this call.
        mapslideButton.AddAction(ActivityEnum.Coin, ShowTime, true);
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
        mapslideButton.AddAction(ActivityEnum.Coin, ShowTime, false);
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
        // base.Close skips this class's Close, so the closed callback and the restoring events are
        // not raised from this path.
        base.Close();
        mapslideButton.AddAction(ActivityEnum.Coin, ShowTime, false);
        var b = FindObjectOfType<MapActivityCanvas>();
        if (b != null)
        {
            b.ShowPanel(ActivityEnum.Coin, false);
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
