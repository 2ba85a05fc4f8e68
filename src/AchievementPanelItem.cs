/*
 * Fills one row of the achievement list from a QuestItem and makes its button either claim a
 * reward or go to the quest's target. SetInfo must run first: it stores the quest and the owner's
 * refresh callback, sets the texts, progress bar and new badge, then builds the reward icons and
 * the item picture. GoClick later uses the same quest to choose between claiming, which calls the
 * owner back and raises ReflashTips, and navigating through CUtils.Go.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;

public class AchievementPanelItem : MonoBehaviour
{
	public Text des;
	public Text ButtonDes;
	public Image buttonBG;
	public Color butonBGColor;
	public Image progressbar;
	public Text TimeText;
	private QuestItem questItem;

	private bool canUpdate = false;
	public Transform Content;
	public Text ProgressText;
	[SerializeField]private GameObject New;
	[SerializeField]private Image itemIcon;
	private Action ItemChanged;


	#region init
	public void SetInfo(QuestItem qt,Action OnItemChanged)
	{
		questItem = qt;
		ItemChanged = OnItemChanged;
		des.text = qt.DES;
		if(qt.EventQuestItemFinished())
		{
			ButtonDes.text = Language.Get("Common_Btn_Claim_Small");
			buttonBG.color = butonBGColor;
		}
		else
		{
			ButtonDes.text = Language.Get("Common_Btn_Go");
		}
		//进度条
		ProgressText.text = string.Format ("{0}/{1}", qt.CurrentSubTaskFinishCount, qt.totalSubTaskCount);
		// The fill is finished over total; for example 2 of 5 fills 0.4 of the bar.
		progressbar.fillAmount = (float)(qt.CurrentSubTaskFinishCount) / (float)(qt.totalSubTaskCount);
		canUpdate = true;
		SetReward();
		if(questItem.showState == EventQuestItem.ShowingState.NotShowed )
		{
			New.SetActive (true);
		}
		SetItemIcon ();
	}

	void SetItemIcon()
	{
		string name = CUtils.GetEventQuestImageName(questItem.itemType.ToString(),questItem.ComboName.ToString());
		Texture2D tex = AppFacade.Instance.GetResourceManager ().LoadLocalAsset<Texture2D>("Activitys/" + name, name);
		if (tex != null) {
			itemIcon.sprite = Sprite.Create (tex, new Rect (0, 0, tex.width, tex.height), new Vector2(0.5f,0.5f));
		}
	}

	public void SetReward()
	{
		Dictionary<string,int> reward = questItem.GetRewarDictionary();

		foreach(string key in  reward.Keys)
		{
			// Each reward key is a numeric string parsed to an id, so a non-numeric key throws
			// FormatException; every created object is appended under Content.
			GameObject reward_item = RewardUtils.Instance.GetRewardObj(int.Parse(key),reward[key]);
			reward_item.transform.SetParent(Content,false);
		}
	}

	public void GoClick()
	{
		Sound.instance.PlayButton(Sound.Button.Default);
		if(questItem.EventQuestItemFinished())
		{
			questItem.ClickGetReward();
			if(ItemChanged != null)
			{
				ItemChanged();
			}
			else
			{
				BetaLog.Log.Info(">>>> 没有刷新panel 界面的回调");
			}
			EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ReflashTips);
		}
		else
		{
		    CUtils.Go(questItem.ClickGoID);
		}
	}
	#endregion



}
