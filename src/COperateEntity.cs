/*
 * Remote config entities for email code rewards, extra-word rewards, invite rewards and daily
 * rewards. Each constructor sets defaults that Json.NET keeps for any property missing from the
 * server JSON, and the JsonProperty names match the property names. Several settings are packed
 * into strings: comma lists for levels and invite tiers, and numbers and a boolean as text in
 * DailyRewardData.
 */
using UnityEngine;
using Newtonsoft.Json;

public class EmailCodeConfig
{
    public EmailCodeConfig()
    {
        this.Enable = true;
        // A comma-separated level list; the defaults are levels 15 and 25.
        this.Levels = "15,25";
        this.RewardCoins = 1000;
    }
    [JsonProperty("Enable")]
    public bool Enable { get; set; }
    [JsonProperty("Levels")]
    public string Levels { get; set; }
    [JsonProperty("RewardCoins")]
    public int RewardCoins { get; set; }
}

public class ExtraWordData
{
    public ExtraWordData()
    {
        // Three staged targets of 5, 10 and 20, each paired with a reward of 25, sit beside a
        // normal target of 30 that has the same reward.
        NormalTargetCount = 30;
        NormalReward = 25;

        FirstTargetCount = 5;
        FirstReward = 25;

        SecondTargetCount = 10;
        SecondReward = 25;

        ThirdTargetCount = 20;
        ThirdReward = 25;
    }

    [JsonProperty("NormalTargetCount")]
    public int NormalTargetCount { get; set; }

    [JsonProperty("NormalReward")]
    public int NormalReward { get; set; }

    [JsonProperty("FirstTargetCount")]
    public int FirstTargetCount { get; set; }

    [JsonProperty("FirstReward")]
    public int FirstReward { get; set; }

    [JsonProperty("SecondTargetCount")]
    public int SecondTargetCount { get; set; }

    [JsonProperty("SecondReward")]
    public int SecondReward { get; set; }

    [JsonProperty("ThirdTargetCount")]
    public int ThirdTargetCount { get; set; }

    [JsonProperty("ThirdReward")]
    public int ThirdReward { get; set; }
}

public class FacebookScoreData
{
    public FacebookScoreData()
    {
        // The two lists pair by position: 5 invites with 25, 10 with 50, 20 with 80, 40 with 100
        // and 80 with 250, so both lists need the same number of entries.
        InviteFriendCount = "5,10,20,40,80";
        InviteFriendReward = "25,50,80,100,250";
    }

    [JsonProperty("InviteFriendReward")]
    public string InviteFriendReward { get; set; }

    [JsonProperty("InviteFriendCount")]
    public string InviteFriendCount { get; set; }
}

public class DailyRewardData
{
    public DailyRewardData()
    {
        showDailyReward = "true";

        // The coin rates default to 50, 35 and 15, which add up to 100, with coin values of 10, 20
        // and 30; Rate_HintHalf is set separately at 40.
        Rate_HintHalf = "40";
        Rate_Coin1 = "50";
        Rate_Coin2 = "35";
        Rate_Coin3 = "15";
        Coin1_value = "10";
        Coin2_value = "20";
        Coin3_value = "30";
    }

    [JsonProperty("showDailyReward")]
    public string showDailyReward { get; set; }

    [JsonProperty("Rate_HintHalf")]
    public string Rate_HintHalf { get; set; }

    [JsonProperty("Rate_Coin1")]
    public string Rate_Coin1 { get; set; }
    [JsonProperty("Rate_Coin2")]
    public string Rate_Coin2 { get; set; }
    [JsonProperty("Rate_Coin3")]
    public string Rate_Coin3 { get; set; }

    [JsonProperty("Coin1_value")]
    public string Coin1_value { get; set; }
    [JsonProperty("Coin2_value")]
    public string Coin2_value { get; set; }
    [JsonProperty("Coin3_value")]
    public string Coin3_value { get; set; }
}
