/*
 * Plain data holder that a caller passes to Dialog.SetData. Each constructor fills only the fields
 * one kind of dialog reads and leaves the rest at their defaults. giftList and RewarDictionary
 * start empty, but the constructors that take them replace them with the caller's instance, which
 * may be null.
 */
using System;
using System.Collections.Generic;

public class DialogData
{
    public int coin;
    public IapItem iapitem;
    public Action ondialogclosed;
    public Action DialogGoToScene;
    public string RewardDes;
    public int RewardType;
    public PropStatisticsData.RewardLocation location;
    public string Activitytittle;
    public string Activitydes;
    public string para;
    public List<ActivityGiftData> giftList = new List<ActivityGiftData>();
    public Dictionary<string, int> RewarDictionary = new Dictionary<string, int>();

    public DialogData(Action ondialogclosed, Action DialogGoToScene)
    {
        this.ondialogclosed = ondialogclosed;
        this.DialogGoToScene = DialogGoToScene;
    }

    public DialogData(Dictionary<string, int> RewarDictionary, string RewardDes, int RewardType,
        Action ondialogclosed, PropStatisticsData.RewardLocation location)
    {
        this.RewarDictionary = RewarDictionary;
        this.RewardDes = RewardDes;
        this.RewardType = RewardType;
        this.ondialogclosed = ondialogclosed;
        this.location = location;
    }

    /// <summary>
    /// Both parameters are optional, so new DialogData(0) in Dialog resolves here and gives coin 0
    /// with no IAP item.
    /// </summary>
    public DialogData(int _coin = 0, IapItem item = null)
    {
        coin = _coin;
        iapitem = item;
    }

    public DialogData(string tittle, string des)
    {
        Activitytittle = tittle;
        Activitydes = des;
    }

    public DialogData(List<ActivityGiftData> giftList, string des, Action ondialogclosed,
        PropStatisticsData.RewardLocation location)
    {
        this.giftList = giftList;
        this.ondialogclosed = ondialogclosed;
        RewardDes = des;
        this.location = location;
    }

    /// <summary>
    /// A single string argument resolves here as para, not to the two-string title and description
    /// overload.
    /// </summary>
    public DialogData(string para)
    {
        this.para = para;
    }
}
