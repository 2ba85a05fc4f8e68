/// <summary>
/// Kinds of the shop goods (IAPData.type): base coin packs, one-time combo packages, and gifts
/// sold for a limited time after the first launch (GD.GetItemOverTime).
/// </summary>
public class GDIAP
{
    public enum IAPType
    {
        Default = 1,
        ComboPackage = 2,
        TimeGift = 3,
    }
}
