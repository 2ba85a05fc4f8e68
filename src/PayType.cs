/*
 * How an in-app purchase was offered; IapItem.payType carries it from the shop item to the purchase.
 */
public enum PayType
{
    unknown,
    normal,
    shopsale,
    limitsale,
    promotionsale,
    piggybank,
    piggybankAccount,
    piggybankClaim,
    shopsubscription,
    activitysubscription,
}
