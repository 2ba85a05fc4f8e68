/*
 * Holds one player's offer tag as a string. SetPlayerTag stores it, and GetPlayerTag returns it,
 * or the name of Tags.campaign while it is unset. TaggingPlayer reassigns it from the accumulated
 * payment, and paying players get a band tag from Tagging_PayUser. Init fills the condition tables
 * and can run only once, because Dictionary.Add throws on the repeated Tags.user_free key.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 标签发决策器
/// </summary>
public class TagDecider
{
    /// <summary>
    /// 默认用户Tag
    /// </summary>
    private const string DefaultTag = "campaign";
    /// <summary>
    /// 当前用户Tag
    /// </summary>
    private string PlayerTag = string.Empty;
    /// <summary>
    /// 累计充值金额，刚进入游戏该金额为0
    /// </summary>
    private float PayMoneyCount = 0;


    /// <summary>
    /// Condition strings keyed by tag, each a semicolon-terminated list of name:value pairs; Init
    /// fills them.
    /// </summary>
    private Dictionary<Tags, string> campaignTransformCondition = new Dictionary<Tags, string>();
    private Dictionary<Tags, string> highiapTransformCondition = new Dictionary<Tags, string>();
    private Dictionary<Tags, string> superhighiapTransformCondition = new Dictionary<Tags, string>();
    private Dictionary<Tags, string> lowcampaignTransformCondition = new Dictionary<Tags, string>();

    public void Init()
    {
        campaignTransformCondition.Add(Tags.user_free, "level:70;installDays:3;openShopTimes:20;");
        highiapTransformCondition.Add(Tags.user_free, "level:150;installDays:7;openShopTimes:40;");
        superhighiapTransformCondition.Add(Tags.user_free, "level:610;installDays:30;openShopTimes:150;");
        lowcampaignTransformCondition.Add(Tags.user_free, "level:70;installDays:3;openShopTimes:20;");
    }

    #region 对外操作接口
    /// <summary>
    /// 标记用户初始Tag
    /// </summary>
    /// <param name="tag"></param>
    public void SetPlayerTag(string tag)
    {
        this.PlayerTag = tag;
    }

    /// <summary>
    /// 获取用户Tag
    /// </summary>
    /// <returns></returns>
    public string GetPlayerTag()
    {
        if (string.IsNullOrEmpty(PlayerTag))
        {
            return Tags.campaign.ToString();
        }
        return PlayerTag;
    }

    /// <summary>
    /// 标签用户
    /// </summary>
    public void TaggingPlayer()
    {
        // Exactly zero counts as unpaid; any other amount goes to the band lookup.
        if (PayMoneyCount == 0)
        {
            Tagging_NotPayUser();
        }
        else
        {
            Tagging_PayUser(PayMoneyCount);
        }
    }
    #endregion

    #region 对内处理
    /// <summary>
    /// 打标签,未充值用户
    /// </summary>
    private void Tagging_NotPayUser()
    {
        switch (this.PlayerTag)
        {
            case "user_free":
                break;
            case DefaultTag:
                break;
            case "highiap":
                break;
            case "superhighiap":
                break;
            case "lowcampaign":
                break;
        }
    }

    /// <summary>
    /// 打标签，付费用户
    /// </summary>
    private void Tagging_PayUser(float money)
    {
        // Each band is name:min,max and matches min <= money < max. So 15 gives pay_mid, 14.99
        // gives pay_low, and 99999 or more matches no band, which leaves the tag unchanged.
        string s = "pay_low:0,15;pay_mid:15,40;pay_high:40,99999;";
        string[] payMoney = s.Split(';');
        for (int i = 0; i < payMoney.Length; i++)
        {
            // The trailing semicolon yields an empty last entry, which this check skips.
            if (payMoney[i].Length > 0)
            {
                
                string[] transformMarks = payMoney[i].Split(':');
                string[] moneys = transformMarks[1].Split(',');
                float step1 = 0, step2 = 0;
                float.TryParse(moneys[0], out step1);
                float.TryParse(moneys[1], out step2);
                if (money >= step1 && money < step2)
                {
                    this.SetPlayerTag(transformMarks[0]);
                }
            }
        }
    }
    #endregion
}
