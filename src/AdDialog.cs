/*
 * A dialog whose play action opens a fixed store page through Application.OpenURL; Start only runs
 * the base dialog setup.
 */
using UnityEngine;
using BetaLog;

public class AdDialog : Dialog
{
    protected override void Start()
    {
        base.Start();
    }

    /// <summary>
    /// Clicks the play.
    /// </summary>
    public void OnClickPlay()
    {
        Log.Info("Click AdDialog");
        Application.OpenURL("https://play.google.com/store/apps/details?id=com.elrorix.wordswipe.search");
    }
}
