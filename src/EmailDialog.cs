/*
 * Dialog whose button handler calls XUtils.SendEmail; everything else is standard Dialog
 * behaviour.
 */
using UnityEngine;

public class EmailDialog : Dialog
{
    protected override void Start()
    {
        base.Start();
    }

    public void OnClickEmail()
    {
        XUtils.SendEmail();
    }
}
