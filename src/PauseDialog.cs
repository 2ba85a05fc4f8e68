/*
 * Pause menu that fills its labels with localized strings on Awake. Each button plays a click and
 * closes the dialog, except how-to-play, which opens a help dialog on top. Quit first calls
 * ShowCanvas for the map world canvas.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseDialog : Dialog
{
	[SerializeField]
	private Text[] ChangeLanguageTexts;

	protected override void Awake()
	{
		base.Awake();
		// ChangeLanguageTexts needs at least three entries, in this order: title, continue, quit.
		ChangeLanguageTexts[0].text = Language.Get("PausePanel_title");
		ChangeLanguageTexts[1].text = Language.Get("PausePanel_Continue");
		ChangeLanguageTexts[2].text = Language.Get("PausePanel_Quit");
	}

	protected override void Start()
	{
		base.Start();
	}

	public void OnContinueClick()
	{
		Sound.instance.PlayButton();
		Close();
	}

	public void OnQuitClick()
	{
		MyCanvasController.instance.ShowCanvas(MyCanvasType.MapWorld, value: false);
		Sound.instance.PlayButton();
		Close();
	}

	public void OnShareClick()
	{
		Sound.instance.PlayButton();
		Close();
	}

	public void OnHowToPlayClick()
	{
		Sound.instance.PlayButton();
		DialogController.instance.ShowDialog(DialogType.HowToPlayGoodScoreDialog);
	}
}
