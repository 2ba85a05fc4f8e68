/*
 * Where a rewarded video is offered; GDAd and GDUserLayer decide and log per place.
 */
public enum RewardAdScene
{
    Game,
    GameChapterDouble,
    GameWrongWord,
    Heart,
    ExtraWord,
    Shop,
}
