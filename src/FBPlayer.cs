/*
 * Serializable Facebook player record with its gifts. The constructor snapshots the current score,
 * unlocked level and coin balance as strings, sets the invite count to "0", and starts the gift
 * list with one empty Gift. Gift holds only string fields.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class FBPlayer {
	
	public string fbname;
	public string fbid;
	public string email;
	public string invita_coun;
	public string coins;
	public string abslevel;
	public string score;
	public List<Gift> Gifts;

	public FBPlayer(string fbname,string fbid)
	{
		this.fbname = fbname;
		this.fbid = fbid;
		invita_coun = "0";
		score = ScoreController.Instance.GetScore() + string.Empty;
		abslevel = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel + string.Empty;
		coins = AppFacade.Instance.GetDataManager().CurrencyData.CurrentBalance + string.Empty;
		Gifts = new List<Gift>();
		Gift gift = new Gift();
		Gifts.Add(gift);
	}
}
[Serializable]
public class Gift
{
    public string id;
	public string title;
	public string type;
	public string des;
	public string count;
    public string time;
    public string fromfbid;
    public string fromfbName;
    public string fromfbPhotoUrl;
    public string RankRewardGifts;
}
