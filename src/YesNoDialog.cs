/*
 * Runs the optional yes or no callback first, then plays the click sound and closes.
 */
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class YesNoDialog : Dialog
{
	public Action onYesClick;

	public Action onNoClick;

	public virtual void OnYesClick()
	{
		if (onYesClick != null)
		{
			onYesClick();
		}
		Sound.instance.PlayButton(Sound.Button.Default);
		Close();
	}

	public virtual void OnNoClick()
	{
		if (onNoClick != null)
		{
			onNoClick();
		}
		Sound.instance.PlayButton(Sound.Button.Default);
		Close();
	}
}
