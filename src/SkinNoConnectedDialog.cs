/*
 * Dialog shown when a skin download fails. DownLoadAgain triggers a theme shop refresh and then
 * closes. The isClose flag, reset in Start, lets DownLoadAgain act at most once and never after
 * Close has begun.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkinNoConnectedDialog : Dialog {
    public bool isClose=false;
	// Use this for initialization
    protected override void Start()
    {
        base.Start();
        isClose = false;
    }
    public override void Close()
    {
        isClose = true;
        base.Close();
    }
    public void DownLoadAgain()
    {
        if (!isClose)
        {
            isClose = true;

            EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ThemeShopRefresh, true);
            base.Close();
        }
    }
    void OnDestroy()
    { 
        
    }
}
