using UnityEngine;

/// <summary>
/// Sound effect clip names. GDAudio looks each one up by clip name among the clips loaded from
/// Sound, and a name it lacks plays nothing.
/// </summary>
public class SoundName {
    public const string Play = "Word Garden_HitPlay";
    public const string Catch = "Word Garden_Catch";
    public const string CollectMove = "Word Garden_collectmove";
    public const string CollectCoin = "Word Garden_collectcoin";
    public const string ItemLocked = "Word Garden_itemlock";
    public const string Reward = "Word Garden_reward";
    public const string HitCoin = "Word Garden_coin";
    public const string Retry = "Word Garden_heart";
    public const string BuyMoves = "Word Garden_buymoves";
}
