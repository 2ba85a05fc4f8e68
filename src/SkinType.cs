/*
 * How a skin is obtained, as SkinResourcesManifestData.SkinType numbers it.
 */
public enum SkinType
{
    Buy,
    Collect,
    LimitCollect,
}
