/*
 * Lets the player pick one to five stars and then routes the rating. One to three stars go to a
 * written comment dialog; four or more open the store page and may grant a one-time coin gift.
 * Every star tap goes through changeToggleState, which lights each star up to the tapped one and
 * stores the count in starCount for OnClickRate. A positive configured reward enables the gift,
 * and a persisted rateGiveCoin flag keeps the gift dialog to a single appearance across sessions.
 */
using BetaLog;
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class RateDialog : Dialog
{
	

	public GameObject rewardCoins;
	private bool GiveCoin;
	private int GiveCoinNumber;

	/// <summary>
	/// Holds -1 except while changeToggleState runs. Setting isOn on the other toggles fires their
	/// callbacks, and this guard makes those nested calls do nothing.
	/// </summary>
	private int CurrentToggleIndex = toggleNoselectState;
	private const int toggleNoselectState = -1;

	/// <summary>
	/// Lowest star count treated as a good rating, so 4 or 5 stars.
	/// </summary>
	public const int goodCount = 4;
	
	private int starCount = 0;
	public Toggle[] toggles;
	public Text rateMessage;


	protected override void Start()
	{
		// Set before base.Start runs.
		canClose = false;
		base.Start();
		var config = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
		if (config != null && config.ConfigRateDialog != null)
		{
			GiveCoinNumber = config.ConfigRateDialog.RewardCoin;
			// With no config, or a reward of 0 or less, GiveCoin stays false and every coin offer
			// stays hidden.
			GiveCoin = GiveCoinNumber > 0;
		}

		if (GiveCoin && !CPlayerPrefs.GetBool("rateGiveCoin", false)) {
			rateMessage.text = "Receive gift coins for giving us 5 stars.";
		}
		
		rewardCoins.SetActive(false);
	}

    public void OnClickRate()
	{
		if (starCount == 0)
		{
			Log.Info("Please rate our game first");
			Toast.instance.ShowMessage("Please rate our game first", 1.5f, ToastPositionEnum.low, 35);
		} else if (starCount < goodCount) {
			// One to three stars open the comment dialog, which receives the count under
			// rateStarCount.
			RateToEmail();
		}
		else if (starCount >= goodCount)
		{
			Application.OpenURL("https://play.google.com/store/apps/details?id=com.connect.crossword.scramble.word.garden.games");
			if (GiveCoin && !CPlayerPrefs.GetBool("rateGiveCoin", false))
			{
				// The reward amount travels in DialogData; the flag is set right after, so later
				// good ratings skip the gift.
				DialogController.instance.ShowDialog(DialogType.RateGiftDialog, DialogShow.REPLACE_CURRENT, new DialogData(GiveCoinNumber));
				CPlayerPrefs.SetBool("rateGiveCoin", true);
			}

			AppFacade.Instance.GetDataManager().PlayerData.RateGame = true;
			PlayButton();
			base.Close();
		}
	}

	void RateToEmail()
	{
		PlayButton();
		DialogController.instance.ShowDialog(DialogType.CommentText, DialogShow.REPLACE_CURRENT, new DialogParams().putExtraInt("rateStarCount", starCount));
	}


	//All toggle actions
	public void toggleAction1(bool flag) {
		if (CurrentToggleIndex == toggleNoselectState) //未选中状态
		{
			CurrentToggleIndex = 0;
			changeToggleState(CurrentToggleIndex);
		}
	}

	public void toggleAction2(bool flag)
	{
		if (CurrentToggleIndex == toggleNoselectState)
		{
			CurrentToggleIndex = 1;
			changeToggleState(CurrentToggleIndex);
		}
	}

	public void toggleAction3(bool flag)
	{
		if (CurrentToggleIndex == toggleNoselectState)
		{
			CurrentToggleIndex = 2;
			changeToggleState(CurrentToggleIndex);
		}

	}

	public void toggleAction4(bool flag)
	{
		if (CurrentToggleIndex == toggleNoselectState)
		{
			CurrentToggleIndex = 3;
			changeToggleState(CurrentToggleIndex);
		}

	}

	public void toggleAction5(bool flag)
	{
		if (CurrentToggleIndex == toggleNoselectState)
		{
			CurrentToggleIndex = 4;
			changeToggleState(CurrentToggleIndex);
		}

	}



	void changeToggleState(int toggleIndex)
	{
		// Set on any star selection, whatever the count.
		CPlayerPrefs.SetBool("fiveRatedKey", true);

		Log.Info(">>>> givecoin" + GiveCoin +  " rateGiveCoin " + CPlayerPrefs.GetBool("rateGiveCoin", false));
		// The coin badge shows only for a gift not yet claimed and 4 or more stars; tapping the
		// fourth star gives index 3, and 3 + 1 >= 4.
		if (GiveCoin && !CPlayerPrefs.GetBool("rateGiveCoin", false) && toggleIndex + 1 >= goodCount) {
			rewardCoins.SetActive(true);
		} else {
			rewardCoins.SetActive(false);
		}
		
		for (int i = 0; i < toggles.Length; i++)
		{
			Toggle tog = toggles[i];

			// Tapping star three (index 2) turns on toggles 0 to 2 and turns off 3 and 4, giving
			// starCount 3, which OnClickRate sends to the comment dialog.
			if (toggleIndex >= i)
			{
				tog.isOn = true;
			}
			else {
				tog.isOn = false;
			}
		}

		starCount = toggleIndex + 1;
		CurrentToggleIndex = toggleNoselectState;

	}


}
