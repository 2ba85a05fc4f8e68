/*
 * Dialog that shows the time left until the next life, refreshing every 30 frames, and swaps
 * itself for the life-full dialog once the life count reaches heart_full. The recovery span comes
 * from the same heart_time config as the life display, and the close listener added in Start is
 * removed in OnDestroy.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class LifeStatusDialog : Dialog
{
    public Text timeDisplay;
    public Button ClosenBtn;
    TimeSpan addLifeSpan;

    int framecount = 30;

    protected override void Start()
    {
        base.Start();
        int minute = GD.Config("heart_time");
        addLifeSpan = new TimeSpan(0, minute, 0);
        ClosenBtn.onClick.AddListener(Close);
    }

    protected override void Update()
    {
        // Skips the refresh while timeDisplay is unset; framecount starting at 30 makes the first
        // frame refresh.
        if (framecount >= 30 && timeDisplay != null)
        {
            framecount = 0;
            UpdateCountDownTime();
        }
        framecount++;
    }

    void UpdateCountDownTime()
    {
        TimeSpan interval = AppFacade.Instance.GetDataManager().PlayerData.RecoveryLifeStartTime + addLifeSpan - DateTime.Now;
        // When the span has run out, this method does not credit a life; it shows 00:00 unless the
        // count is already full.
        if (interval <= TimeSpan.Zero)
        {
            int curHeartNum = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
            if (curHeartNum == GD.Config("heart_full"))
            {
                DialogController.instance.ShowDialog(DialogType.LifeFullDialog, DialogShow.REPLACE_CURRENT);
            }
            else
            {
                timeDisplay.text = string.Format("{0:D2}:{1:D2}", 0, 0);
            }
        }
        else
        {
            timeDisplay.text = string.Format("{0:D2}:{1:D2}", interval.Minutes,
                interval.Seconds);
        }
        // Checked again after the display update, so reaching full replaces the dialog even while
        // time still remains.
        int curHeartNum1 = AppFacade.Instance.GetDataManager().PlayerData.LifeCount;
        if (curHeartNum1 == GD.Config("heart_full"))
        {
            DialogController.instance.ShowDialog(DialogType.LifeFullDialog, DialogShow.REPLACE_CURRENT);
        }
    }

    public override void Close()
    {
        base.Close();
    }

    void OnDestroy()
    {
        ClosenBtn.onClick.RemoveListener(Close);
    }
}
