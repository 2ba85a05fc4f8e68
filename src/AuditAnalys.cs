/*
 * Forwards purchase records and virtual-currency spend records to methods on the current Android
 * activity through Unity's Java bridge. Both public methods do nothing unless
 * ConsoleManager._instacne exists and reports AppIsRelease, and the app is running on Android.
 * They then fetch UnityPlayer.currentActivity and call a Java method by name with string
 * arguments. Any exception is swallowed, for example one caused by the activity lacking that
 * method, so a reporting failure never interrupts the caller.
 */
using UnityEngine;
public static class AuditAnalys
{
    /**
     * 分析玩家的购买记录
     * <p/>
     * <p>用来统计网游运营中，付费用户的金额和付费点的分布。</p>
     *
     * @param price         购买价格
     * @param currencyCode  货币类型
     * @param itemValue     商品名称
     * @param transactionID 订单原始交易ID
     */
    public static void PlayerPurchase(string price, string currencyCode, string itemValue, string transactionID)
    {
        // Checked before the platform test, so editor and non-release builds skip reporting
        // entirely.
        if(ConsoleManager._instacne == null || !ConsoleManager._instacne.AppIsRelease)
            return;
        try
        {
            if (!IsAndroidPlayer()) return;

            // The using blocks release both Java references as soon as the call returns.
            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The activity must declare PlayerPurchase taking three strings; a mismatch throws
                // and is silently caught below.
                jo.Call("PlayerPurchase",price, currencyCode, itemValue);
            }
        }
        catch (System.Exception)
        {
        }
    }

    /**
    * 统计虚拟币消耗情况
    * <p/>
    * <p>用于统计游戏中虚拟币的消耗情况，类似消费理财的记录，告诉玩家虚拟币都花在哪些地方去了，满足玩家对账的需求。</p>
    *
    * @param lastNum 玩家的虚拟币变化之前剩余量
    * @param cost    消耗虚拟币的数量
    */
    public static void PlayerConsume(string lastNum, string cost)
    {
        if (ConsoleManager._instacne == null || !ConsoleManager._instacne.AppIsRelease)
            return;
        try
        {
            if (!IsAndroidPlayer()) return;

            using (AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            using (AndroidJavaObject jo = jc.GetStatic<AndroidJavaObject>("currentActivity"))
            {
                // The activity must declare PlayerConsume taking two strings.
                jo.Call("PlayerConsume", lastNum, cost);
            }
        }
        catch (System.Exception)
        {
        }
    }
    private static bool IsAndroidPlayer()
    {
        return Application.platform == RuntimePlatform.Android;
    }
    private static bool IsIPhonePlayer()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }
}
