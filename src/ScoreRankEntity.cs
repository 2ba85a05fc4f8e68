/*
 * Response envelope and payload for score rankings: the current and last-week lists, the player's
 * two rankings and two time values, each field bound to a JSON key.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

public class ScoreRankData
{
    public ScoreRankDataList data;
    public int code;
}
public class ScoreRankDataList{

    [JsonProperty("currentLists")]
    public List<GloInfoCardModel> gloInfoList;

    [JsonProperty("lastWeekLists")]
    public List<GloInfoCardModel> lastWeekgloInfoList;

	[JsonProperty("time")]
    public int time;

	[JsonProperty("myRanking")]
    public int myRanking;

	[JsonProperty("lastWeekRanking")]
    public int lastWeekRanking;

	[JsonProperty("refersTime")]
    public int refersTime;
}
