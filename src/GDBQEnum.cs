/// <summary>
/// Enums with explicit values for ad placements, item kinds, reward sources and shop entry types.
/// Each name keeps a fixed number wherever the values are stored or compared.
/// </summary>
public enum GDBQ_AdType
{
    game_rewarded_video = 0,
    wrong_word_ad = 1,
    bonusword_ao = 2,
    subworld_ad = 3,
    butterfly_buylife_ad = 4,
    game_iap_video = 5,
    game_hint1_video = 6,
    game_hint2_video = 7,
    game_hint3_video = 8,
    game_fail_video = 9,
    game_heart_video = 10,
}

public enum GDBQ_ItemType
{
    hint1 = 0,
    hint2 = 1,
    hint3 = 2,
    freehint1 = 3,
    freehint2 = 4,
    freehint3 = 5,
    buyhearts = 6,
    buymoves = 7,
    /// <summary>
    /// Values jump from 7 to 101, so this enum cannot serve as a set of contiguous array indexes.
    /// </summary>
    hint101 = 101,
    hint102 = 102,
    hint103 = 103,
}

public enum GDBQ_RewardType
{
    buy = 0,
    dailyReward = 1,
    bonusWord = 2,
    fbLogin = 3,
    missionComplete = 4,
    game_rewarded_video = 5,
    wrong_word_ad = 6,
    game_shop_ad = 7,
    bonusword_ao = 8,
    subworld_ad = 9,
    GuidReward = 10,
    Wrong3TV = 11,
    natureRecovery = 12,
    coinRecovery = 13,
    butterfly_buylife_ad = 14,
    other = 15,
}

public enum GDBQ_ShopType
{
    normal = 0,
    normalGift = 1,
    normalTimeGift = 2,
    tipGift = 3,
    tipTimeGift = 4,
    restore = 5,
    package = 6,
    sale_package = 7,
    timeGift = 8,
    sale_timeGift = 9,
}
