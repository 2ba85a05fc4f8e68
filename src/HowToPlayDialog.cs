/*
 * Help dialog that reopens settings on close unless PlayerData.MainToHowToPlay is set, then clears
 * that flag so the next close reopens settings.
 */
using UnityEngine;

public class HowToPlayDialog : Dialog
{
    public override void Close()
    {
        if(AppFacade.Instance.GetDataManager().PlayerData.MainToHowToPlay)
        {
        }
        else
        {
            MonoSingleton<StaticUI>.Instance.ShowSetting(true, false);
        }
        
        base.Close();
        AppFacade.Instance.GetDataManager().PlayerData.MainToHowToPlay = false;
    }
}
