/*
 * Rating prompt that can offer a one-time coin reward. Start reads the reward from the remote
 * config and shows it only while the rateGiveCoin flag is unset. It also reads an optional
 * callback from the dialog parameters, plus a flag that stops the settings panel opening. Rating
 * opens the store page, marks the game as rated and may replace this dialog with a gift dialog.
 * Every close runs the callback.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class OldRateDialog : Dialog
{
	public Text rateNumber;

	public GameObject rewardCoins;

	private bool GiveCoin;

	private int GiveCoinNumber;

	private int CurrentToggleIndex = -1;

	private const int toggleNoselectState = -1;

	public const int goodCount = 4;

	private int starCount;

	public Toggle[] toggles;

	private Action callback;

	private bool notPopSetting;

	protected override void Start()
	{
		canClose = false;
		base.Start();
		UserConfigData configData = AppFacade.Instance.GetDataManager().BusinessData.ConfigData;
		if (configData != null && configData.ConfigRateDialog != null)
		{
			GiveCoinNumber = configData.ConfigRateDialog.RewardCoin;
			GiveCoin = GiveCoinNumber > 0;
		}
		// The reward shows only when the configured amount is positive and no earlier grant has
		// been recorded.
		if (GiveCoin && !CPlayerPrefs.GetBool("rateGiveCoin"))
		{
			rewardCoins.SetActive(value: true);
			rateNumber.text = $"x{GiveCoinNumber}";
		}
		else
		{
			rewardCoins.SetActive(value: false);
		}
		if (dialogParams != null)
		{
			notPopSetting = dialogParams.getExtraBool("GDNotSetting");
			callback = (dialogParams.getExtraObject("GDCallback") as Action);
		}
	}

	public void OnClickRate()
	{
		UPlayerPrefs.SetBool("SYLARIO_Rate_IsRate", value: true);
		Application.OpenURL("https://play.google.com/store/apps/details?id=APP_ID_PLACEHOLDER");
		if (GiveCoin && !CPlayerPrefs.GetBool("rateGiveCoin"))
		{
			DialogController.instance.ShowDialog(DialogType.RateGiftDialog, DialogShow.REPLACE_CURRENT, new DialogData(GiveCoinNumber));
			// Setting the flag after the gift dialog opens stops later rating clicks from granting
			// the reward again.
			CPlayerPrefs.SetBool("rateGiveCoin", value: true);
		}
		AppFacade.Instance.GetDataManager().PlayerData.RateGame = true;
		PlayButton();
		Close();
	}

	public override void CloseButton()
	{
		if (!notPopSetting)
		{
			MonoSingleton<StaticUI>.Instance.ShowSetting(true, false);
		}
		Close();
	}

	public override void Close()
	{
		base.Close();
		// The callback runs after the base close, on each path that reaches Close, including
		// CloseButton and OnClickRate.
		if (callback != null)
		{
			callback();
		}
	}
}
