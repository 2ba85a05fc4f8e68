/*
 * Counts daily dismissals made by the close button or by back press. Play starts the wrong-word
 * video with an empty callback and closes.
 */
using UnityEngine.UI;
using UnityEngine;

public class WrongWordRewardVideoDialog : Dialog
{
	public override void Show()
	{
		base.Show();
	}

	public override void CloseButton()
	{
		base.CloseButton();
		AppFacade.Instance.GetDataManager().PlayerData.WrongWordVideoCloseTimesOneDay++;
	}

	protected override void CloseByBackPress()
	{
		base.CloseByBackPress();
		AppFacade.Instance.GetDataManager().PlayerData.WrongWordVideoCloseTimesOneDay++;
	}

	public void PlayBtnClick()
	{
		AppFacade.Instance.GetAdManager().ShowWrongWordRewardVideo(delegate
		{
		});
		Close();
	}
}
