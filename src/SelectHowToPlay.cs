/*
 * A menu of three help buttons, each opening its own dialog (how to play, special levels, bonus
 * words) in the controller's default show mode.
 */
using EventUtil;
using BetaLog;
using UnityEngine;
using UnityEngine.UI;

public class SelectHowToPlay : Dialog {

	public void OpenHowToPlayDialog()
	{
		DialogController.instance.ShowDialog(DialogType.HowtoPlay);
	}


	public void OpenSpecialLevelDialog()
	{
		DialogController.instance.ShowDialog(DialogType.SpecialLevelDialog);
	}
	public void OpenBonusWorldDialog()
	{
		DialogController.instance.ShowDialog(DialogType.BonusWordDialog);
	}
}
