/*
 * Kinds of hint goods, logged as the item of a guide reward.
 */
public enum GDShopKind
{
    Tip,
    SpecialTip,
    SuperTip,
}
