// The butterfly mode's scenes and the parts of other scenes that lead into it, as their scene files hold them: the
// entry on the classic map (ButterflyEnter with its unlock guide), the butterfly map (ButterFlyGameMap: one page
// prefab per sub-world size with its level buttons, gift boxes and butterfly, the map's dialogs and the lives), and
// the butterfly level's own dialogs (fail, retry, give up), its back button and lives.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>The classic map's butterfly entry where MapView keeps it: its first child, shown once the mode has
    /// started, is the button with the sub-world counts and the new-unlock badge; the unlock guide that MapView shows
    /// when the mode opens, whose OK button flies to the entry; the dialog that tells of a new sub-world.</summary>
    static void ButterflyEntry(GameObject canvas)
    {
        var view = canvas.GetComponent<MapView>();
        var enter = view.ButterflyEnterBtn.AddComponent<ButterflyEnter>();
        GameObject button = Child(view.ButterflyEnterBtn, "Button", typeof(Button));
        button.transform.SetAsFirstSibling();
        OnClick(button, enter.Click);
        foreach (GameObject part in new[] { enter.unlockSubworld.gameObject, enter.totalSubworld.gameObject, enter.newUnlockFlag })
            part.transform.SetParent(button.transform, false);
        button.SetActive(false);
        enter.newUnlockFlag.SetActive(false);
        enter.GuideObject.SetActive(false);

        var guide = view.ButterflyUnlockGuide.AddComponent<ButterflyUnlockGuide>();
        UnityEngine.Object.DestroyImmediate(guide.targetObject);
        guide.targetObject = view.ButterflyEnterBtn;
        guide.ParticleObject.SetActive(false);
        guide.HandObject.SetActive(false);
        OnClick(Child(view.ButterflyUnlockGuide, "OK", typeof(Button)), guide.okClick);
        view.ButterflyUnlockGuide.SetActive(false);

        view.ButterflyUnlockDialog = SceneDialog<ButterflySubworldUnlockTipDialog>(canvas, view.ButterflyUnlockDialog);
    }

    /// <summary>The butterfly map: the controller with its page view, page buttons and back button, the page prefab of
    /// each sub-world size, its dialogs (start, retry, gift, unlock tip, coming soon) and the lives.</summary>
    static void ButterflyMap()
    {
        GameObject root = Root("ButterflyMap", typeof(ButterflyMapNewController), typeof(ButterflyLocation));
        var map = root.GetComponent<ButterflyMapNewController>();
        ((RectTransform)map.pageView.transform).sizeDelta = new Vector2(1080, 1920);
        OnClick(map.prevBtn, map.ClickPrev);
        OnClick(map.nextBtn, map.ClickNext);
        map.BackBtn.gameObject.AddComponent<Button>().onClick.AddListener(map.BackBtn.QuitButterFly);
        foreach (GameObject placeholder in new[] { map.SubWorldPrefab3, map.SubWorldPrefab6, map.SubWorldPrefab9 })
            UnityEngine.Object.DestroyImmediate(placeholder);
        map.SubWorldPrefab3 = SubWorldPrefab(3);
        map.SubWorldPrefab6 = SubWorldPrefab(6);
        map.SubWorldPrefab9 = SubWorldPrefab(9);

        SceneDialog(map.taldaNorDialog);
        OnClick(Child(map.taldaNorDialog.gameObject, "Play", typeof(Button)), map.taldaNorDialog.OnPlayClick);
        SceneDialog(map.gameRetryDialog);
        OnClick(Child(map.gameRetryDialog.gameObject, "Retry", typeof(Button)), map.gameRetryDialog.OnRetryClick);
        SceneDialog(map.giftBoxDialog);
        OnClick(Child(map.giftBoxDialog.gameObject, "Claim", typeof(Button)), map.giftBoxDialog.ClickClose);
        // The gift icons, each a reward slot.
        UnityEngine.Object.DestroyImmediate(map.giftBoxDialog.IconNumPrefab);
        UnityEngine.Object.DestroyImmediate(map.giftBoxDialog.IconSalePrefab);
        map.giftBoxDialog.IconNumPrefab = Engine.NewPrefab("IconNum", null, typeof(DailySignChildGift));
        map.giftBoxDialog.IconSalePrefab = Engine.NewPrefab("IconSale", null, typeof(DailySignChildGift));
        map.unlockTipDialog = SceneDialog<ButterflyUnlockTipDialog>(root, map.unlockTipDialog);
        map.commingSoonDialog = SceneDialog<ButterflyWaitNewLevelsDialog>(root, map.commingSoonDialog);
        Build(Camera(), root, Lives(), Dialogs());
    }

    /// <summary>A sub-world page: its level buttons up the page, a gift box after every third level, and the map
    /// butterfly, hidden until the page places it.</summary>
    static GameObject SubWorldPrefab(int levels)
    {
        GameObject page = Engine.NewPrefab("SubWorld" + levels, null, typeof(CanvasGroup), typeof(ButterflySubworld));
        var subworld = page.GetComponent<ButterflySubworld>();
        subworld.buttons = Enumerable.Range(0, levels).Select(i =>
        {
            GameObject level = Engine.NewPrefab("Level" + (i + 1), page.transform, typeof(Button), typeof(ButterFlyMapLevelBtn));
            level.transform.localPosition = new Vector3(0, 200 * i, 0);
            var button = level.GetComponent<ButterFlyMapLevelBtn>();
            Art(button.ImageLocked, button.ImageUnlocked, button.currentTag);
            button.currentTag.SetActive(false);
            return button;
        }).ToArray();
        subworld.giftBoxs = Enumerable.Range(0, levels / 3).Select(i =>
        {
            GameObject box = Engine.NewPrefab("GiftBox" + (i + 1), page.transform, typeof(Button), typeof(ButterflyGiftBox));
            box.transform.localPosition = new Vector3(150, 200 * (3 * i + 2) + 100, 0);
            var gift = box.GetComponent<ButterflyGiftBox>();
            Art(gift.closedBox, gift.openedBox);
            return gift;
        }).ToArray();
        subworld.butterFly.gameObject.SetActive(false);
        return page;
    }

    /// <summary>The butterfly level's parts beyond the level scene's (whose win dialog ButterflyLevel adds): the fail
    /// dialog and its in-game retry dialog, inactive until the level ends; the give-up dialog, which the level's back
    /// button opens; the timing of the butterflies' flights in the LevelMaster's art asset, the skill buttons that the
    /// guides point at; and the lives.</summary>
    static GameObject ButterflyLevelParts(GameObject board, GameObject master)
    {
        ButterflyGameParts(board, master);
        return Lives();
    }

    /// <summary>What the butterfly game's board and LevelMaster carry in both scenes that play it (the butterfly level
    /// and the Halloween event's level).</summary>
    static GameObject ButterflyGameParts(GameObject board, GameObject master)
    {
        ArtParam art = master.GetComponent<LevelMaster>().artParam;
        art.EnterTime = art.RotateTime = 0.5f;
        // The guides of the skills point at the skill buttons.
        var guide = master.GetComponent<UserGuide>();
        var skills = board.GetComponent<SkillManager>();
        foreach (Transform placeholder in new[] { guide.normalHintTransform, guide.specificHintTrans, guide.MultiHinTransform, guide.shuffleTransform })
            UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        guide.normalHintTransform = skills._normalHint.transform;
        guide.specificHintTrans = skills._specificHint.transform;
        guide.MultiHinTransform = skills._multiHint.transform;
        guide.shuffleTransform = skills._ShuffleSkill.transform;
        var game = board.GetComponent<ButterFlyGame>();
        game.failDialog.InGameRetryDialog.AddComponent<ButterFlyInGameRetryDialog>();
        game.failDialog.InGameRetryDialog.SetActive(false);
        game.failDialog.gameObject.SetActive(false);
        GameObject giveUp = Child(board, "GiveUpDialog", typeof(ButterflyGiveUpDialog));
        giveUp.GetComponent<ButterflyGiveUpDialog>().ButterflyFailDialog = game.failDialog.gameObject;
        giveUp.SetActive(false);
        OnClick(Child(board, "Back", typeof(Button)), () => giveUp.SetActive(true));
        return null;
    }

    /// <summary>The lives: their count and countdown, and the heart button that opens the dialog for the count (the
    /// lives-full dialog is the status dialog without its countdown).</summary>
    static GameObject Lives()
    {
        var full = (LifeStatusDialog)DialogPrefabs()[(int)DialogType.LifeFullDialog];
        if (full.timeDisplay != null) UnityEngine.Object.DestroyImmediate(full.timeDisplay.gameObject);
        GameObject root = Root("Life", typeof(LifeComponent));
        var life = root.GetComponent<LifeComponent>();
        life.heartObj.AddComponent<Animator>();
        OnClick(life.BuyLifeButton, life.OpenBuyLifeDialog);
        return root;
    }

    /// <summary>Blank art for the images of a page, each named after its object, so the screen tells them apart.</summary>
    static void Art(params GameObject[] images)
    {
        foreach (GameObject image in images) image.AddComponent<Image>().sprite = Resources.Load<Sprite>(image.name);
    }

    /// <summary>A dialog that the scene holds, waiting inactive; shown again after each close.</summary>
    static T SceneDialog<T>(GameObject parent, Dialog placeholder) where T : Dialog
    {
        if (placeholder != null) UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        var dialog = Child(parent, typeof(T).Name, typeof(T)).GetComponent<T>();
        SceneDialog(dialog);
        return dialog;
    }

    static void SceneDialog(Dialog dialog)
    {
        dialog.isStatic = true;
        dialog.gameObject.SetActive(false);
    }

    static void OnClick(Component button, UnityEngine.Events.UnityAction action)
    {
        button.GetComponent<Button>().onClick.AddListener(action);
    }

    static void OnClick(GameObject button, UnityEngine.Events.UnityAction action) => OnClick(button.transform, action);
}
