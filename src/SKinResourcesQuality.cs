/*
 * Skin quality, compared with SkinResourcesManifestData.ThemeQuality.
 */
public enum SKinResourcesQuality
{
    eCommon,
    eRate,
    eEpic,
}
