/// <summary>
/// Activity kinds with fixed values: combo, coin, level and rank.
/// </summary>
public enum ActivityEnum
{
    Combo = 0,
    Coin = 1,
    Level = 2,
    Rank = 3,
}
