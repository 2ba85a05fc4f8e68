/*
 * Confirmation dialog whose OK button plays a click, runs the optional onOkClick callback, and
 * then closes.
 */
using System;

public class OkDialog : Dialog
{
	public Action onOkClick;

	public virtual void OnOkClick()
	{
		Sound.instance.PlayButton();
		if (onOkClick != null)
		{
			onOkClick();
		}
		Close();
	}
}
