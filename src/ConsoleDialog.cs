/*
 * Builds a tester console for the game. Start gathers diagnostic values into strContentList from
 * the data manager, the ad and asset-bundle wrappers and scene objects. It pairs each value with
 * the label at the same index of strTitles, writes the lines into ConfigText, and then starts a
 * coroutine that refreshes AbloadProgressText twice a second. ClickCommond reads commondText and
 * uses Unity's SendMessage to call the method of that name on this GameObject's components,
 * passing at most one string argument. Many handlers parse that string, change level, skill,
 * currency, rank, sign-in or shop data, and then close the dialog.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.UI;


public class ConsoleDialog : Dialog
{
	public Text commondText;
	public Text ConfigText;
	/// <summary>
	/// Static, so the value chosen by Tag outlives this dialog and can be read without an instance;
	/// it stays empty until a Tag command with a known code runs.
	/// </summary>
	public static string targetTag = string.Empty;
	public Text AbloadProgressText;

	/// <summary>
	/// Entry i is printed in front of strContentList[i], so a label added here needs its value
	/// added at the same position in Start; both currently hold 38 entries.
	/// </summary>
	readonly string[] strTitles = new string[]
	{
		"玩家标签:", "玩家点击购买次数:", "词库号:", "词库资源号:", "视频剩余次数:", "插屏总次数:", "appsflyer收到数据?:","appsflyerID:",
		"appsflyerGroupID:","用户总花费:","用户随机分组id:","初始化内购数量:","已经购买过的内购id:", "是否有动态关卡:","动态关卡最低持有金币LevelDifficultyAdjustCoins:","动态关卡LevelDifficultyAdjustIndex:","上一个动态关卡：", "新购买过的最大内购id:",
		"用户词库分层","有没有困难关卡","guidLevel:","MapSceneGuidIsShowing:","是否是自然量","词库分组区间","Email:","是否是pad","用户请求的version号","当前模式",
		"本周得分","配置文件情况：","上传分数情况","商业化版本号:","商业化AB:","配置相关","蝴蝶AB配置: ","经济配置：","经济配置随机数：", "同步设备ID："
	};
	public List<string> strContentList = new List<string>();

	protected override void Start()
	{
		base.Start();
		// Remaining rewarded videos are the configured maximum minus the videos already shown,
		// e.g. 10 − 3 = 7; nothing clamps the result, so it is negative if more were shown than
		// the maximum.
		var adsDataAdVideoShowTime = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.VideoMaxCount -
		                             AppFacade.Instance.GetDataManager().PlayerData.VideoShowTimes;


		bool appsFlyerDataHasArrived = AppFacade.Instance.GetDataManager().AdData.IsHasConversionData;
		string appsFlyerID = AppFacade.Instance.GetDataManager().AdData.ChannelConversion;
		string appsFlyerGroupID = AppFacade.Instance.GetDataManager().AdData.ChannelGroupId;
		float allMoneyNum = AppFacade.Instance.GetDataManager().BusinessData.PlayerCostAllMoneyNums;
		// Both difficulty values fall back to 0 when no LevelDifficultyConfig is loaded, so the
		// readout still shows a number.
		var LevelDifficultyAdjustCoins = 0;
		if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData.LevelDifficultyConfig != null)
		{
			LevelDifficultyAdjustCoins = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.LevelDifficultyConfig.LevelDifficultyAdjustCoins;
		}
		
		var LevelDifficultyAdjustIndex = 0;
		if (AppFacade.Instance.GetDataManager().BusinessData.ConfigData.LevelDifficultyConfig != null)
		{
			LevelDifficultyAdjustIndex = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.LevelDifficultyConfig.LevelDifficultyAdjustIndex;
		}
		
		// These are the first 17 values, in the order of the first 17 titles; some entries, such
		// as the first and the fourth, join several values into one line.
		strContentList.AddRange(new List<string>
		{
			AppFacade.Instance.GetDataManager().BusinessData.PlayerTag+"hint倍率："+AppFacade.Instance.GetDataManager().BusinessData.HintDouble+"NormalHint:"+AppFacade.Instance.GetDataManager().SkillData.NormalHintCost,
			AppFacade.Instance.GetDataManager().BusinessData.PlayerClickItemTimes.ToString(),
			AppFacade.Instance.GetDataManager().WordData.wordLib.wordVersion.ToString(),
			$"{MonoSingleton<zcode.AssetBundlePacker.AssetBundleManager>.Instance.Version.ToString()}号：{IronSourceForAndroid.GetAndroidId()}:{IronSourceForAndroid.GetImeiData()}",
			adsDataAdVideoShowTime.ToString(),
			AppFacade.Instance.GetDataManager().BusinessData.ConfigData.ADsConfig.InterstitialMaxCount.ToString(),
			appsFlyerDataHasArrived.ToString(),
			appsFlyerID,
			appsFlyerGroupID,
			allMoneyNum.ToString(),
			AppFacade.Instance.GetDataManager().ShopData.GroupId,
			AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore.GetIapItems().Count.ToString(),
			JsonConvert.SerializeObject(AppFacade.Instance.GetDataManager().ShopData.PurchasedItems),
			(AppFacade.Instance.GetDataManager().WordData.AttatchWordLib != null).ToString(),
			LevelDifficultyAdjustCoins.ToString(),
			LevelDifficultyAdjustIndex.ToString(),
			AppFacade.Instance.GetDataManager().LevelData.DynamicLevel.ToString(),
		});


		var iapStore = AppFacade.Instance.GetDataManager().BusinessData.ConfigData.IapStore;
		string shopGroupId = AppFacade.Instance.GetDataManager().ShopData.GroupId;
		// A null or empty result falls back to the store's default limited-offer id, and "无" is
		// shown only when that id is null as well.
		string maxPriceIapItem = AppFacade.Instance.GetDataManager().GetMaxPriceIapItem();
		if (string.IsNullOrEmpty(maxPriceIapItem))
		{
			maxPriceIapItem = iapStore.GetDefaultLimitedOfferIapItem().id;
		}


		if (maxPriceIapItem == null)
		{
			strContentList.Add("无");
		}
		else
		{
			strContentList.Add(maxPriceIapItem);
		}

		strContentList.Add(AppFacade.Instance.GetDataManager().PlayerData.PlayerWordGroup);

		strContentList.Add(AppFacade.Instance.GetDataManager().WordData.AttatchWordLib == null ? "没有" : "有Unity的唯一标志:" + SystemInfo.deviceUniqueIdentifier);

		strContentList.Add(AppFacade.Instance.GetDataManager().ProcessData.Show13UserGuid.ToString());
		// FindObjectOfType finds only active objects, so the line reads "null" when no active
		// MapActivityCanvas is in the loaded scenes; the second call repeats the search instead of
		// reusing the first result.
		strContentList.Add(FindObjectOfType<MapActivityCanvas>() != null ? FindObjectOfType<MapActivityCanvas>().MapSceneGuidIsShowing.ToString() : "null");
		strContentList.Add(WordStockUtils.CheckPlayerIsOrganic().ToString());
		// Organic players show "AB" and all others "ABC", from the same check as the line before.
		strContentList.Add(WordStockUtils.CheckPlayerIsOrganic() ? "AB" : "ABC");
		strContentList.Add(AppFacade.Instance.GetDataManager().FireBaseData.FBUserEmail);
		strContentList.Add(CUtils.IsIpad().ToString()+"排行榜第几周："+ AppFacade.Instance.GetDataManager().RankData.Currentweek);
		strContentList.Add(string.Format("主版本号{0}活动版本号{1}",17,11));
		strContentList.Add(string.Format("{0},--{1}",AppFacade.Instance.GetDataManager().LevelData.gameMode.ToString(),AppFacade.Instance.GetDataManager().ProcessData.LevelTemp));
		// PreviousScore is stored as a string and must hold an integer for int.Parse here; the
		// total score minus that value goes through GetCurrentWeekScore before it is shown.
		strContentList.Add(string.Format("{0}",CUtils.GetCurrentWeekScore(AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore- int.Parse(AppFacade.Instance.GetDataManager().RankData.PreviousScore)) ));
		strContentList.Add(string.Format("主配置{0}活动{1}", AppFacade.Instance.GetDataManager().ProcessData.GetMainConfig, AppFacade.Instance.GetDataManager().ProcessData.GetActivityConfig));
		strContentList.Add("关卡数:"+AppFacade.Instance.GetDataManager().RankData.Previouslevel+"分数:"+AppFacade.Instance.GetDataManager().RankData.PreviousScore+"上传情况:"+AppFacade.Instance.GetDataManager().ProcessData.rankUploadInfo);
		strContentList.Add(17.ToString()+"蝴蝶玩法词库:"+AppFacade.Instance.GetDataManager().ProcessData.currentButterfly+ "闪电道具价格:" +     CPlayerPrefs.GetInt("multihint_cost"));
		strContentList.Add(shopGroupId+":fbID"+AppFacade.Instance.GetDataManager().FireBaseData.FBUserID+":用户FB信息:"+ AppFacade.Instance.GetDataManager().ProcessData.tempFBInfo);
		strContentList.Add("HighiapToCampaign"+AppFacade.Instance.GetDataManager().SourceData.HighiapToCampaign+"SuperhighiapToCampaign"+AppFacade.Instance.GetDataManager().SourceData.SuperhighiapToCampaign);
		strContentList.Add(AppFacade.Instance.GetDataManager().ButterflyData.GroupAB + "用户ID："+IronSourceAgent.GetIDFA()+ "UnityID"+SystemInfo.deviceUniqueIdentifier);
		strContentList.Add(AppFacade.Instance.GetDataManager().BusinessData.EconomicGroupAB + "万圣节活动关卡："+AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.playedLevel+" 轮数："+AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.turn+"rewardindex:"+ AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.rewardBoxIndex+" 当天总轮数："+ AppFacade.Instance.GetDataManager().BigActivitysdata.localHalloweenData.bainfo.levelGropuIndex.Length+" 总关卡数："+AppFacade.Instance.GetDataManager().BigActivitysdata.bActivitysData.data.levelGroup.Count);
		strContentList.Add(AppFacade.Instance.GetDataManager().BusinessData.RandId.ToString());
		strContentList.Add(DataSyncManager.DeviceId);

		StringBuilder sb = new StringBuilder();
		// The loop runs over strTitles, so strContentList must have at least as many entries;
		// label and value are joined with no separator, and each pair ends its own line.
		for (int i = 0; i < strTitles.Length; i++)
		{
			sb.Append(strTitles[i]).Append(strContentList[i]).AppendLine();
		}

		ConfigText.text = sb.ToString();
		StartCoroutine(ABloadProgress());
	}
	/// <summary>
	/// Loops forever and rewrites the progress text every 0.5 s; Unity stops it when this
	/// component's GameObject is destroyed or deactivated.
	/// </summary>
	private IEnumerator ABloadProgress()
	{
		while (true)
		{
			yield return new WaitForSeconds(0.5f);
			AbloadProgressText.text = AppFacade.Instance.GetDataManager().ProcessData.ABLoadProgress.ToString();

		}
	}

	/// <summary>
	/// Typing "Addcoin,500" calls Addcoin("500"), and typing "Showanswer" calls the parameterless
	/// Showanswer. SendMessage reaches private methods by name, and with its default options it
	/// logs an error when no component has a matching method. Empty text does nothing.
	/// </summary>
	public void ClickCommond()
	{
		string commond = commondText.text;
		if (commond.Length > 0)
		{
			if (commond.Contains(","))
			{
				// Only the text before the first comma and the piece after it are used, so
				// "Rankinfo,12-340,x" passes "12-340".
				string[] commondSplit = commond.Split(',');
				gameObject.SendMessage(commondSplit[0],commondSplit[1]);
			}
			else
				gameObject.SendMessage(commond);
		}
	}


	/// <summary>
	/// This and the six Add/Set handlers after it parse the argument with int.Parse, which throws
	/// on non-numeric text before any data changes or the dialog closes.
	/// </summary>
	private void AddNormalHintTime(string time)
	{
		AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(int.Parse(time), 0);
		Close();
	}

	private void AddSpecificHintTime(string time)
	{
		AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintHalfTime(int.Parse(time), 0);
		Close();
	}

	private void AddMultiHintTime(string time)
	{
		AppFacade.Instance.GetDataManager().SkillData.AddMultiHintHalfTime(int.Parse(time), 0);
		Close();
	}

	private void AddNormalHintCount(string count)
	{
		AppFacade.Instance.GetDataManager().SkillData.AddNormalHintCount(int.Parse(count));
		Close();
	}

	private void AddSpecificHintCount(string count)
	{
		AppFacade.Instance.GetDataManager().SkillData.AddSpecificHintCount(int.Parse(count));
		Close();
	}

	private void AddMultiHintCount(string count)
	{
		AppFacade.Instance.GetDataManager().SkillData.AddMultiHintCount(int.Parse(count));
		Close();
	}




	private void SetMultiHintCost(string count)
	{
		AppFacade.Instance.GetDataManager().SkillData.MultiHintCost = int.Parse(count);
		Close();
	}


	static EventHandlerHTTPString httpSuccessHandler;
	static EventHandlerOnError httpErrorHandler;

	static Dictionary<string, int> responseValues;
	/// <summary>
	/// The parsed value is stored first, and only then is CurrentAbsUnlockLevel copied into
	/// UnlockedMapLevel. Then IsDynamicLevel is cleared, the dialog closes and quest items refresh;
	/// activity data is reapplied only when ProcessData holds some.
	/// </summary>
	private void Unlockworld(string level)
	{
		AppFacade.Instance.GetDataManager().LevelData.UnlockedWorld = int.Parse(level);
		AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
		AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = false;
		Close();
		AppFacade.Instance.GetEventQuestManager().RefreshItem();
		if (AppFacade.Instance.GetDataManager().ProcessData.ActivityData != null)
		{
			AppFacade.Instance.GetDataManager().CurrentActivityData.ChangeActivityData(AppFacade.Instance.GetDataManager().ProcessData.ActivityData);
		}
	}
	/// <summary>
	/// Same steps as Unlockworld, but the value goes to UnlockedSubWorld.
	/// </summary>
	private void Unlocksubworld(string level)
	{
		AppFacade.Instance.GetDataManager().LevelData.UnlockedSubWorld = int.Parse(level);
		AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
		AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = false;
		Close();
		AppFacade.Instance.GetEventQuestManager().RefreshItem();
		if (AppFacade.Instance.GetDataManager().ProcessData.ActivityData != null)
		{
			AppFacade.Instance.GetDataManager().CurrentActivityData.ChangeActivityData(AppFacade.Instance.GetDataManager().ProcessData.ActivityData);
		}
	}
	/// <summary>
	/// Same steps as Unlockworld, but the value goes to UnlockedLevel.
	/// </summary>
	private void Unlocklevel(string level)
	{
		AppFacade.Instance.GetDataManager().LevelData.UnlockedLevel = int.Parse(level);
		AppFacade.Instance.GetDataManager().LevelData.UnlockedMapLevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
		AppFacade.Instance.GetDataManager().LevelData.IsDynamicLevel = false;
		Close();
		AppFacade.Instance.GetEventQuestManager().RefreshItem();
		if (AppFacade.Instance.GetDataManager().ProcessData.ActivityData != null)
		{
			AppFacade.Instance.GetDataManager().CurrentActivityData.ChangeActivityData(AppFacade.Instance.GetDataManager().ProcessData.ActivityData);
		}
	}

	/// <summary>
	/// The argument is the coin amount passed to CreditBalance, e.g. "500" credits 500.
	/// </summary>
	private void Addcoin(string level)
	{
		AppFacade.Instance.GetDataManager().CurrencyData.CreditBalance(int.Parse(level));
		Close();
	}

	private void Showanswer()
	{
		ConsoleManager._instacne.ShowAssistAnswer = true;
		Close();
	}

	/// <summary>
	/// Makes one gift call per value in listFriend using its id; unlike most handlers, it leaves
	/// the dialog open.
	/// </summary>
	private void SendGifts()
	{
		foreach (var key in AppFacade.Instance.GetDataManager().FireBaseData.listFriend.Values)
		{
			AppFacade.Instance.GetFireBaseManager().SendNormalGift_OtherToMe(key.id);
		}
	}

	/// <summary>
	/// Recursively renders a JSON object. A value that is a nested JSON object is parsed again, and
	/// any other value becomes a cloned Text beside ConfigText.
	/// </summary>
	private void SetHashTableText(string strConfig)
	{
		Debug.Log(strConfig);
		Hashtable hashTable = JsonConvert.DeserializeObject<Hashtable>(strConfig);
		foreach (var i in hashTable.Keys)
		{
			// When the target is a Hashtable, Newtonsoft turns nested objects into JObject, so
			// only those recurse; arrays arrive as JArray and are shown whole as text, like plain
			// values.
			if (!(hashTable[i] is JObject))
			{
				Text text = Instantiate(ConfigText, ConfigText.transform.parent);
				text.text = hashTable[i].ToString();
			}
			else
			{
				SetHashTableText(hashTable[i].ToString());
			}
		}
	}

	/// <summary>
	/// Moves the last claim date back by the given number of days, e.g. "3" sets it three days
	/// earlier, and zeroes the stored panel show count.
	/// </summary>
	private void RollBackSignDateDays(string days)
	{
		DateTime dateTime = AppFacade.Instance.GetDataManager().PlayerData.LastDailySignClaimDate;
		AppFacade.Instance.GetDataManager().PlayerData.LastDailySignClaimDate = dateTime.Add(new TimeSpan(-int.Parse(days),0,0,0));

		CPlayerPrefs.SetInt("PlayerDailySignPanelShowTimes", 0);
		Close();
	}

	private void UnlockHint3()
	{
		AppFacade.Instance.GetDataManager().SkillData.UnlockMultiHint();
		Close();
	}

	/// <summary>
	/// Stores the entered day minus one as the claim count, so "5" writes 4, and zeroes the panel
	/// show count as RollBackSignDateDays does.
	/// </summary>
	private void SetSignDay(string day)
	{
		AppFacade.Instance.GetDataManager().PlayerData.DailySignClaimCount = int.Parse(day)-1;

		CPlayerPrefs.SetInt("PlayerDailySignPanelShowTimes", 0);
		Close();
	}

	private void ShowToast()
	{
		Toast.instance.ShowMessage("Facebook Login Success!", 2, ToastPositionEnum.low, 35);
	}

	/// <summary>
	/// The group is written before LoadWordLib is called, and the dialog stays open.
	/// </summary>
	private void SetwordGroup(string group)
	{
		AppFacade.Instance.GetDataManager().PlayerData.PlayerWordGroup = group;
		Debug.LogError("tester setwordgroup");
		WordStockUtils.LoadWordLib();
	}

	/// <summary>
	/// Expects "level-score": "12-340" sets Previouslevel to 12 and PreviousScore to the string
	/// "340". Only the level is parsed here; Start later parses the score with int.Parse.
	/// </summary>
	private void Rankinfo(string info)
	{
		var infos = info.Split('-');
		AppFacade.Instance.GetDataManager().RankData.Previouslevel = int.Parse(infos[0]);
		AppFacade.Instance.GetDataManager().RankData.PreviousScore = infos[1];
	}

	/// <summary>
	/// Posts 100 generated score rows, one request per pass, without waiting for replies; the
	/// callbacks only log the response text or the error.
	/// </summary>
	private void Rank()
	{
		for (int i = 0; i < 100; i++)
		{
			// Each field adds i so that rows built at the same clock reading still differ. Names
			// are the player's Facebook name with i appended, and the score adds i and 0x270f to
			// the total before GetCurrentWeekScore.
			JObject newUser = new JObject(
				new JProperty("deviceId", (DateTime.Now.Millisecond + DateTime.Now.Ticks + i)),
				new JProperty("fbId", (DateTime.Now.Millisecond + i)),
				new JProperty("headUrl", AppFacade.Instance.GetDataManager().FireBaseData.FaceBookImageUrl),
				new JProperty("fbName", AppFacade.Instance.GetDataManager().FireBaseData.FBUsername + i),
				new JProperty("tempName", (DateTime.Now.Millisecond + i)),
				new JProperty("lastScore", DateTime.Now.Second),
				new JProperty("score", CUtils.GetCurrentWeekScore(AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore + i + 0x270f).ToString()));
			// The row is sent as JSON text in a single form field named "row".
			var tempLogindata = new WWWForm();
			tempLogindata.AddField("row", newUser.ToString());

			AppFacade.Instance.GetDownloadManager().PostForm("https://scores.example/uploadScoreSandbox",
				tempLogindata,
				(text, responseHeaders) => { BetaLog.Log.Info("上传分数成功:" + text); },
				(error) => { BetaLog.Log.Error("上传分数失败:" + error); }
			);
		}
	}

	private void AddScore(string score)
	{
		AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore += int.Parse(score);
	}

	private void UnlockBFlevel(string level)
	{
		AppFacade.Instance.GetDataManager().LevelData.ButterFlyUnLockedLevel = int.Parse(level);
	}

	/// <summary>
	/// Codes "1" to "11" pick a tag string. Any other text leaves targetTag as it was, yet
	/// TaggingPlayer still runs and the dialog still closes.
	/// </summary>
	private void Tag(string tag)
	{
		switch (tag)
		{
			case "1":
				targetTag = "user_free";
				break;
			case "2":
				targetTag = "campaign";
				break;
			case "3":
				targetTag = "highiap";
				break;
			case "4":
				targetTag = "superhighiap";
				break;
			case "5":
				targetTag = "lowcampaign";
				break;
			case "6":
				targetTag = "pay_low";
				break;
			case "7":
				targetTag = "pay_mid";
				break;
			case "8":
				targetTag = "pay_high";
				break;
			case "9":
				targetTag = "pay_superhigh";
				break;
			case "10":
				targetTag = "pay_huge";
				break;
			case "11":
				targetTag = "pay_superhuge";
				break;
		}
		AppFacade.Instance.GetDataManager().BusinessData.TaggingPlayer();
		Close();
	}

	private void ButterflyClose()
	{
	}
	private void RankSelf()
	{
	}



	/// <summary>
	/// Makes the same call as UnlockHint3 but leaves the dialog open.
	/// </summary>
	private void UnlockMulti()
	{
		AppFacade.Instance.GetDataManager().SkillData.UnlockMultiHint();
	}



	private void ResetShopRefreshTime()
	{
		// DateTime.MinValue is the earliest possible time, so the last refresh looks as old as it
		// can be.
		AppFacade.Instance.GetDataManager().ShopData.LastOnceOfferRefreshTime = DateTime.MinValue;
		Close();
	}

	private void Deviceid(string id)
	{
		// Overwrites the static device id that the last line of the readout shows.
		DataSyncManager.DeviceId = id;
		Close();
	}

	/// <summary>
	/// Takes "M.D-M.D" in the current year and calls SetDailyStars with 2 for each day from the
	/// start up to, but not including, the end: "3.1-3.5" covers days 1 to 4 of month 3. If the end
	/// is not after the start, only the start day is set, since the check follows the first call;
	/// the 10000 cap bounds the loop.
	/// </summary>
	private void DailyPlay(string times)
	{
		string[] s1 = times.Split('-');
		string[] s2 = s1[0].Split('.');
		string[] s3 = s1[1].Split('.');
		DateTime d1 = new DateTime(DateTime.Now.Year, int.Parse(s2[0]), int.Parse(s2[1]));
		DateTime d2 = new DateTime(DateTime.Now.Year, int.Parse(s3[0]), int.Parse(s3[1]));
		for (int i = 0; i < 10000; ++i)
		{
			CUtils.SetDailyStars(d1.Year, d1.Month, d1.Day, 2);
			d1 = d1.AddDays(1);
			if (d1 >= d2)
			{
				break;
			}
		}
	}
}
