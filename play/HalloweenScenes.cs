// The Halloween event's scene parts: the event map ("HalloweenMap"), whose one sub-world page is used in place with its
// five level buttons and two reward boxes, its in-scene dialogs hidden until the map shows them and its back button
// (HalloweenMapBack) going back to the map, and the butterfly level scene that its levels load, with its win dialog
// (the chapter map's levels load it too). The event's item is a row of the side bar's events panel (MapPanels.cs).
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void HalloweenMap()
    {
        GameObject root = Root("HalloweenMap", typeof(HalloweenMapController));
        var map = root.GetComponent<HalloweenMapController>();
        map.BackBtn.gameObject.AddComponent<Button>().onClick.AddListener(map.BackBtn.QuitToMap);
        var subworld = map.SubWorldPrefab6.AddComponent<HalloweenSubworld>();
        map.SubWorldPrefab6.AddComponent<Animator>();
        subworld.buttons = Enumerable.Range(1, 5).Select(i =>
            Child(map.SubWorldPrefab6, "Level" + i, typeof(Button), typeof(HalloweenLevelButton)).GetComponent<HalloweenLevelButton>()).ToArray();
        subworld.giftBoxs = Enumerable.Range(1, 2).Select(i =>
            Child(map.SubWorldPrefab6, "Box" + i, typeof(Button), typeof(HalloweenGiftBox)).GetComponent<HalloweenGiftBox>()).ToArray();

        // The reward box dialog: a gift icon (DailySignChildGift) per reward, in one of its two gift slots.
        HalloweenRewardDialog reward = map.giftBoxDialog;
        reward.IconNumPrefab = MapPrefab(reward.IconNumPrefab, typeof(DailySignChildGift));
        reward.IconSalePrefab = MapPrefab(reward.IconSalePrefab, typeof(DailySignChildGift));
        reward.GiftContainer = new[] { Child(reward.gameObject, "Gift1"), Child(reward.gameObject, "Gift2") };
        SceneDialog(map.taldaNorDialog);
        SceneDialog(reward);
        foreach (GameObject hidden in new[] { map.nextTurnDialog.gameObject, map.fullWinDialog.gameObject, map.guideMask, map.halloweenBoxGuide, map.halloweenLoseGuide })
            hidden.SetActive(false);
        Build(Camera(), root, Dialogs());
    }

    /// <summary>A butterfly level scene (ButterFlyGameScene, and the event's HalloweenGameScene): the butterfly game,
    /// whose win dialog (ButterFlyWinDialog) waits inactive on its winDialog until the level is won; its ad button fades
    /// with a CanvasGroup, and it shows one of four chapter reward icons (coins, three hints: blank art).</summary>
    static void ButterflyLevel(System.Func<GameObject, GameObject, GameObject> parts)
    {
        Level(parts, typeof(ButterFlyGame), typeof(StatusPanel), typeof(ItemSpawnContainer), typeof(MidItemJudgment));
        var game = UnityEngine.Object.FindObjectOfType<ButterFlyGame>();
        game.winDialog.SetActive(false);
        var win = game.winDialog.AddComponent<ButterFlyWinDialog>();
        UnityEngine.Object.DestroyImmediate(win.butterflyGame.gameObject);
        win.butterflyGame = game;
        win.adButton.gameObject.AddComponent<CanvasGroup>();
        win.rewardSprites = Blank(4);
    }
}
