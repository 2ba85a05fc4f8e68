/*
 * Collects the player's email twice for a coin reward. Both entries must match the pattern and be
 * equal with case-sensitive Equals. The email is then stored, this dialog is replaced by the Gift
 * dialog showing the reward, and the reward is recorded.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Text.RegularExpressions;

public class MailGiftDialog : Dialog
{
	public InputField Email1Editor;

	public InputField Email2Editor;

	public Text RewardCoinText;

	public override void Show()
	{
		if (RewardCoinText != null)
		{
			RewardCoinText.text = "x" + AppFacade.Instance.GetEmailGatherManager().GetRewardCoins();
		}
		base.Show();
	}

	public void OnConfirm()
	{
		string eMail = Email1Editor.text;
		string eMail2 = Email2Editor.text;
		if (!CheckEMailValidly(eMail) || !CheckEMailValidly(eMail2))
		{
			Toast.instance.ShowMessage(Language.Get("System_Tips_InputEmail"), 1.5f, ToastPositionEnum.low);
			return;
		}
		if (!eMail.Equals(eMail2))
		{
			Toast.instance.ShowMessage("Different eMail address, please check!", 1.5f, ToastPositionEnum.low);
			return;
		}
		AppFacade.Instance.GetEmailGatherManager().SetUserEmail(eMail);
		DialogController.instance.ShowDialog(DialogType.Gift, DialogShow.REPLACE_CURRENT, new DialogData(AppFacade.Instance.GetEmailGatherManager().GetRewardCoins()));
		AppFacade.Instance.GetDataManager().PropStatisticsData.AddReward(PropStatisticsData.RewardLocation.input_email, 0, 0, 0, AppFacade.Instance.GetEmailGatherManager().GetRewardCoins());
	}

	private bool CheckEMailValidly(string eMail)
	{
		if (eMail == null || eMail == string.Empty)
		{
			return false;
		}
		string pattern = "^([\\w-\\.]+)@((\\[[0-9]{1,3}\\.[0-9]{1,3}\\.[0-9]{1,3}\\.)|(([\\w-]+\\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\\]?)$";
		if (!Regex.IsMatch(eMail, pattern))
		{
			return false;
		}
		return true;
	}
}
