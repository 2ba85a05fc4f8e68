/*
 * Fixed names the skin code compares with: the classic play scene and the original skin.
 */
public static class BaseDataName
{
    public const string PlayScene = "PlayScene";
    public const string SkinOriginal = "SkinOriginal";
}
