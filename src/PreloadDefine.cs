/*
 * Scene names of the daily, butterfly and Halloween modes, as SceneLoadManager switches on them.
 */
public static class PreloadDefine
{
    public const string DAILY_SCENE = "DailyGameScene";
    public const string BUTTERFLY_SCENE = "ButterFlyGameScene";
    public const string MAP_BUTTERFLY_SCENE = "ButterFlyGameMap";
    public const string COMMON_HALLOWEEN_MAP = "HalloweenMap";
    public const string COMMON_HALLOWEEN_GAMESCENE = "HalloweenGameScene";
}
