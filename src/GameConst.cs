/*
 * Item ids of the three free hints that purchases and sales hand out (the hint items of GD.AddItem).
 */
public static class GameConst
{
    public static class Item
    {
        public const int FREE_HINT1 = 30201;
        public const int FREE_HINT2 = 30301;
        public const int FREE_HINT3 = 30401;
    }
}
