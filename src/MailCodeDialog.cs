/*
 * Redeems a gift code. Show fills in a code passed as the "code" extra param and shows the stored
 * email and the coin reward. OnClaim rejects codes shorter than two characters and sends the rest
 * to GetCodeGift with success and error callbacks. Errors appear as a toast, and a coin result
 * opens the Gift dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class MailCodeDialog : Dialog
{
	public InputField CodeEditor;

	public Text EmailText;

	public Text RewardCoinText;

	public override void Show()
	{
		string text = null;
		if (dialogParams != null)
		{
			text = dialogParams.getExtraString("code");
		}
		if (text != null)
		{
			CodeEditor.text = text;
		}
		if (EmailText != null)
		{
			EmailText.text = AppFacade.Instance.GetEmailGatherManager().GetEmail();
		}
		if (RewardCoinText != null)
		{
			RewardCoinText.text = "x" + AppFacade.Instance.GetEmailGatherManager().GetRewardCoins();
		}
		base.Show();
	}

	public void OnClaim()
	{
		string text = CodeEditor.text;
		if (text == null || text.Length < 2)
		{
			Toast.instance.ShowMessage("Please input valid code!", 1.5f, ToastPositionEnum.low);
			return;
		}
		// Only a coins result is handled; other code types do nothing here.
		AppFacade.Instance.GetEmailGatherManager().GetCodeGift(text, delegate(CodeType codetype, int number)
		{
			if (codetype == CodeType.coins)
			{
				// REPLACE_CURRENT closes this dialog and puts the Gift dialog in its stack slot.
				DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.REPLACE_CURRENT, new DialogData(number));
				AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.code_exchange, 0, 0, 0, number);
			}
		}, delegate(string error)
		{
			Toast.instance.ShowMessage(error, 1.5f, ToastPositionEnum.low);
		});
	}
}
