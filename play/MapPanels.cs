// The Map scene's side bar and activity canvas beyond their root components, as the scene file holds them: the case
// buttons (a Button each, calling MapSidebar.ClickButton(i); the event and quest windows are cases 7 and 8), the
// panels they open (MapSidebar.PanelPrefabList by the index their callers use: 0 worlds list, 1 friends rank,
// 6 daily sign-in, 7 events, 8 quests, each with its BasePanel; 2, the inbox, and the activity canvas's rank panel are
// SocialScene's), the activity canvas's coin, combo and level panels with the rows and gifts they build, the lucky
// wheel's slots, the CanvasGroups that the side bar and the panels fade, the Halloween row's guide, and the sub-world
// guide, which the scene holds inactive until the first sub-world's last level is won (WinDialog).
using System;
using System.Linq;
using Com.BDFramework.BeatyEliminate;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void MapPanels(GameObject sidebar)
    {
        Root("SubGuide", typeof(SubGuideScript));
        // The guide that lifts the Halloween row of the events panel above its mask, the first time it shows.
        GameObject halloweenGuide = Root("HalloweenGuid", typeof(HalloweenGuid));
        halloweenGuide.GetComponent<HalloweenGuid>().mask.SetActive(false);
        halloweenGuide.SetActive(true);

        var bar = sidebar.GetComponent<MapSidebar>();
        sidebar.AddComponent<CanvasGroup>();
        bar.EventQuestWindow.gameObject.AddComponent<CanvasGroup>();
        // The layers that block the map while a panel shows by itself: hidden until then; a tap on one closes it.
        foreach (GameObject layer in new[] { bar.ClickLayer, bar.ClickLayer_ipad })
        {
            layer.SetActive(false);
            layer.AddComponent<Button>().onClick.AddListener(bar.ClickLayerClickOn);
        }
        EventWindow events = bar.EventQuestWindow.eventwindow;
        QuestWindow quests = bar.EventQuestWindow.questWindow;
        bar.SlideCaseButtonList = bar.SlideCaseButtonList
            .Concat(new[] { events.gameObject.AddComponent<SlideCaseButton>(), quests.gameObject.AddComponent<SlideCaseButton>() }).ToArray();
        for (int i = 0; i < bar.SlideCaseButtonList.Length; i++)
        {
            int index = i;
            bar.SlideCaseButtonList[i].gameObject.AddComponent<Button>().onClick.AddListener(() => bar.ClickButton(index));
        }
        events.GetComponent<Button>().onClick.AddListener(events.Click);
        quests.GetComponent<Button>().onClick.AddListener(quests.Click);
        // The window a case's tab scales and dims as its panel opens and closes.
        events.TargetWindow.gameObject.AddComponent<CanvasGroup>();
        quests.TargetWindow.gameObject.AddComponent<CanvasGroup>();

        bar.PanelPrefabList = new GameObject[bar.SlideCaseButtonList.Length];
        bar.PanelPrefabList[0] = WorldsListPrefab();
        bar.PanelPrefabList[1] = MapPanel<RankPanel>("RankPanel", p => p.infoCardPrefab = FriendRow(MapPrefab(p.infoCardPrefab, typeof(Button), typeof(RankInfoCard))));
        bar.PanelPrefabList[6] = DailySignPrefab();
        bar.PanelPrefabList[7] = EventsPrefab();
        bar.PanelPrefabList[8] = QuestsPrefab();
        WheelSlots((DailySignGiftWheelDialog)DialogPrefabs()[(int)DialogType.DailyGiftWheel]);
        ActivityPanelPrefabs(UnityEngine.Object.FindObjectOfType<MapActivityCanvas>());
    }

    /// <summary>The worlds list: a card per world of the word library.</summary>
    static GameObject WorldsListPrefab()
    {
        return MapPanel<WorldsPanel>("WorldsPanel", p =>
        {
            p.infocard_worlds = MapPrefab(p.infocard_worlds, typeof(WorldsInfoCard));
            var card = p.infocard_worlds.GetComponent<WorldsInfoCard>();
            card.fbFriendObj = MapPrefab(card.fbFriendObj, typeof(ButtonFbFriend));
        });
    }

    /// <summary>The panels of the server's activities, each with its rows of reward tiers and the gift prefabs that show a
    /// reward by its type (CUtils.ActivitysRewardGifts: 0 coins ... 7).</summary>
    static void ActivityPanelPrefabs(MapActivityCanvas canvas)
    {
        // The map's buttons that an activity panel makes untouchable while it shows (MapView.ActivityPanelShow).
        var map = UnityEngine.Object.FindObjectOfType<MapView>();
        foreach (Transform button in new[] { map.RubyBalanceTrans, map.PiggyButtonTrans, map.RankButtonTrans }) button.gameObject.AddComponent<CanvasGroup>();
        GameObject[] gifts = Enumerable.Range(0, 8).Select(i => Engine.NewPrefab("Gift" + i, null, typeof(GiftItem))).ToArray();
        canvas.LevelPanel = MapPanel<LevelPanel>(DropPlaceholder(canvas.LevelPanel), p =>
        {
            p.ActivityItmes = MapPrefab(p.ActivityItmes, typeof(LevelPanelContent));
            p.ActivityItmes.GetComponent<LevelPanelContent>().Getbutton.AddComponent<Button>();
            p.ActivityGiftItmes = gifts;
        }, typeof(Animator));
        canvas.CoinPanel = MapPanel<CoinsPanel>(DropPlaceholder(canvas.CoinPanel), p =>
        {
            p.ActivityItmes = MapPrefab(p.ActivityItmes, typeof(CoinPanelContent));
            p.ActivityItmes.GetComponent<CoinPanelContent>().Getbutton.AddComponent<Button>();
            p.ActivityGiftItmes = gifts;
        }, typeof(Animator));
        canvas.CombPanel = MapPanel<CombPanel>(DropPlaceholder(canvas.CombPanel), p =>
        {
            p.Comb_imageItem_content = MapPrefab(p.Comb_imageItem_content, typeof(CombPanelContent));
            var box = p.Comb_imageItem_content.GetComponent<CombPanelContent>();
            box.Getbutton.AddComponent<Button>();
            box.ProgressBar.length = new[] { 0, 100 }; // the span of its bar, from empty to full
            p.Gift_Item = gifts;
        }, typeof(Animator));
    }

    /// <summary>The daily sign-in: its list of days, each showing its gifts, and the dialogs that show a claimed day's gifts
    /// (the day that unlocks the multi-hint has its own).</summary>
    static GameObject DailySignPrefab()
    {
        GameObject panel = Engine.NewPrefab("DailySign", null, typeof(BasePanel), typeof(DailySignController));
        var sign = panel.GetComponent<DailySignController>();
        sign.DailySignItemPrefabs = MapPrefab(sign.DailySignItemPrefabs, typeof(DailySignItem));
        var day = sign.DailySignItemPrefabs.GetComponent<DailySignItem>();
        day.IconNumPrefab = MapPrefab(day.IconNumPrefab, typeof(DailySignChildGift));
        day.IconSalePrefab = MapPrefab(day.IconSalePrefab, typeof(DailySignChildGift));
        day.GiftHint3Lock = MapPrefab(day.GiftHint3Lock);
        day.Claimed.sprite = Resources.Load<Sprite>("Claimed"); // the mark of a claimed day
        sign.GiftDialog = MapPrefab(sign.GiftDialog, typeof(Canvas), typeof(DailyGiftClaimDialog));
        var claim = sign.GiftDialog.GetComponent<DailyGiftClaimDialog>();
        claim.IconNumPrefab = MapPrefab(claim.IconNumPrefab, typeof(DailySignChildGift));
        claim.IconSalePrefab = MapPrefab(claim.IconSalePrefab, typeof(DailySignChildGift));
        sign.Hint3UnlockDialog = MapPrefab(sign.Hint3UnlockDialog, typeof(Canvas), typeof(DailyGiftDialog));
        var unlock = sign.Hint3UnlockDialog.GetComponent<DailyGiftDialog>();
        unlock.IconNumPrefab = MapPrefab(unlock.IconNumPrefab, typeof(DailySignChildGift));
        unlock.IconSalePrefab = MapPrefab(unlock.IconSalePrefab, typeof(DailySignChildGift));
        return panel;
    }

    /// <summary>The daily sign-in's lucky wheel: its eight slots around the wheel, each showing the count of its award.</summary>
    static void WheelSlots(DailySignGiftWheelDialog wheel)
    {
        if (wheel.Awards.Length > 0) return;
        wheel.Awards = Enumerable.Range(0, 8).Select(i => Engine.NewPrefab("Award" + i, wheel.RotationView)).ToArray();
        wheel.WheelItemText = wheel.Awards.Select(a => Engine.NewPrefab("Count", a.transform, typeof(Text)).GetComponent<Text>()).ToArray();
    }

    /// <summary>The events: a row per timed event quest, and the rows of the server's activities and offers.</summary>
    static GameObject EventsPrefab()
    {
        return MapPanel<EventPanel>("EventPanel", p =>
        {
            p.EventItem = MapPrefab(p.EventItem, typeof(EventPanelItem));
            p.EventTittleItem = MapPrefab(p.EventTittleItem);
            p.Comingsoon = MapPrefab(p.Comingsoon);
            p.CoinActivityItem = MapPrefab(p.CoinActivityItem, typeof(OnLineActivityItem));
            p.LevelActivityItem = MapPrefab(p.LevelActivityItem, typeof(OnLineActivityItem));
            p.CombActivityItem = MapPrefab(p.CombActivityItem, typeof(OnLineActivityItem));
            p.HalloweenActivityItem = MapPrefab(p.HalloweenActivityItem, typeof(OnLineHalloweenItem));
            p.DailyItem = MapPrefab(p.DailyItem, typeof(DailyItem));
            p.SubscriptionItem = MapPrefab(p.SubscriptionItem, typeof(ShopBaseItem));
            p.GiftPackageActivityItem = MapPrefab(p.GiftPackageActivityItem, typeof(GiftPackagePanelItem));
        });
    }

    /// <summary>The quests: the day's quests under their title, then the achievements under theirs.</summary>
    static GameObject QuestsPrefab()
    {
        return MapPanel<QuestPanel>("QuestPanel", p =>
        {
            p.EventItem = MapPrefab(p.EventItem, typeof(QuestPanelItem));
            p.AchivementItem = MapPrefab(p.AchivementItem, typeof(AchievementPanelItem));
            p.DailyQuest = MapPrefab(p.DailyQuest);
            p.QuestTittle = MapPrefab(p.QuestTittle);
            p.DailyQuestComingsoon = MapPrefab(p.DailyQuestComingsoon);
            p.QuestsComingsoon = MapPrefab(p.QuestsComingsoon);
        });
    }

    /// <summary>A panel prefab with its component T (and more components), whose prefab fields the action sets.</summary>
    static GameObject MapPanel<T>(string name, Action<T> prefabs, params Type[] more) where T : Component
    {
        GameObject panel = Engine.NewPrefab(name, null, more.Prepend(typeof(T)).ToArray());
        prefabs(panel.GetComponent<T>());
        return panel;
    }

    /// <summary>A prefab with the components, in place of the blank child that the field's placeholder made in its owner.</summary>
    static GameObject MapPrefab(GameObject placeholder, params Type[] components)
    {
        return Engine.NewPrefab(DropPlaceholder(placeholder), null, components);
    }

    /// <summary>Removes a field's blank placeholder from its owner and answers its name.</summary>
    static string DropPlaceholder(GameObject placeholder)
    {
        UnityEngine.Object.DestroyImmediate(placeholder);
        return placeholder.name;
    }
}
