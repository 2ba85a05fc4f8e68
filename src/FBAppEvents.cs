using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// Facebook app events the game sends itself.
/// </summary>
public static class FBAppEvents
{
    /// <summary>
    /// Credits spent on an item: the amount is summed, the item id goes as the content id.
    /// </summary>
    public static void SpentCoins(int coins, string item)
    {
        FB.LogAppEvent(AppEventName.SpentCredits, coins,
            new Dictionary<string, object> { { AppEventParameterName.ContentID, item } });
    }
}
