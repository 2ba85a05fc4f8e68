// The scene table: what each scene file of the game would hold — its root objects, their components and the
// references the inspector would set. Fields left null are filled with blank placeholders by the engine stand-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

public static partial class SceneTable
{
    public static void RegisterAll()
    {
        Scenes.Register(SceneDefine.LOADIND_SCENE, Init);
        Scenes.Register(SceneDefine.LOGIN_SCENE, Login);
        Scenes.Register("AsyncLoadScene", AsyncLoad);
        Scenes.Register("SelectWorld", SelectWorld);
        Scenes.Register(SceneDefine.MAP_SCENE, () => { Map(); DailyPanel(); MapPushLogic(); });
        Scenes.Register(SceneDefine.GAME_SCENE, () => Level(typeof(ClassicGame)));
        Scenes.Register(PreloadDefine.DAILY_SCENE, DailyLevel);
        Scenes.Register("SkinScene", () => Build(PlayScene.Skin(), Dialogs()));
        Scenes.Register(PreloadDefine.BUTTERFLY_SCENE, () => ButterflyLevel(ButterflyLevelParts));
        Scenes.Register(PreloadDefine.MAP_BUTTERFLY_SCENE, ButterflyMap);
        Scenes.Register(PreloadDefine.COMMON_HALLOWEEN_MAP, HalloweenMap);
        Scenes.Register("TestMain", TestMain);
        Scenes.Register("CheckWord", CheckWordScene);
        Scenes.Register(PreloadDefine.COMMON_HALLOWEEN_GAMESCENE, () => ButterflyLevel(ButterflyGameParts));
    }

    /// <summary>The first scene: the start script and what lives across scenes.</summary>
    static void Init()
    {
        GameObject platform = Root("GDPlatform", typeof(AudioSource), typeof(GDAudio), typeof(GDPlatform));
        GameObject managers = Root("Managers", typeof(ConsoleManager), typeof(KeyEventManager), typeof(Sound), typeof(Toast), typeof(Notice), typeof(UICamera), typeof(MonoUtils), typeof(AppConnectSer));
        UnityEngine.Object.DontDestroyOnLoad(managers);
        Build(
            managers,
            StaticUI(),
            Root("TogetherCanvas", typeof(CanvasGroup), typeof(TogetherCanvasController)),
            Dialogs(),
            platform,
            Root("Launcher", typeof(GameLauncher)));
    }

    /// <summary>The UI kept across scenes: the loading transitions, whose clips' events load the next scene (the
    /// butterfly and Halloween start clips, at their end) or turn the loading screen's raycaster off (its finish clip),
    /// and the coin balance icon that reward coins fly to.</summary>
    static GameObject StaticUI()
    {
        GameObject root = Root("StaticUI", typeof(StaticUI), typeof(PromoteController));
        var ui = root.GetComponent<StaticUI>();
        ui.butterflyMapLoading.ButterFlyLoadingAnimator = LoadingAnimator(ui.butterflyMapLoading, ui.butterflyMapLoading.ButterFlyLoadingAnimator);
        ui.halloweenMapLoading.ButterFlyLoadingAnimator = LoadingAnimator(ui.halloweenMapLoading, ui.halloweenMapLoading.ButterFlyLoadingAnimator);
        var raycaster = ui.loadingScript.transform.Find("graphRay").GetComponent<UnityEngine.UI.GraphicRaycaster>();
        ui.loadingScript.animator.AddClipEvent("finish", ui.loadingScript.finishAnimation.length, () => raycaster.enabled = false);
        var coins = Child(root, "CoinBalance", typeof(CanvasGroup), typeof(AdsOnSaleIconCtrl)).GetComponent<AdsOnSaleIconCtrl>();
        UnityEngine.Object.DestroyImmediate(coins.ShopCoinOverrideTransform.gameObject); // set by the shop while it shows
        coins.ShopCoinOverrideTransform = null;
        return root;
    }

    /// <summary>A transition's animator, on the transition's object as its clip events need: the start clip calls
    /// PlayLoadingStartAnimend when it ends (a state lasts 1 s in the stand-in).</summary>
    static Animator LoadingAnimator(MonoBehaviour transition, Animator placeholder)
    {
        UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        var animator = transition.gameObject.AddComponent<Animator>();
        animator.AddClipEvent("start", 1f, () => transition.SendMessage("PlayLoadingStartAnimend"));
        return animator;
    }

    /// <summary>The home screen; its play button (wired in the scene) opens the classic map, its settings button the settings panel.</summary>
    static void Login()
    {
        GameObject canvas = Root("Canvas", typeof(MyCanvasController), typeof(FirstSceneController));
        var play = new GameObject("Play", typeof(UnityEngine.UI.Button));
        play.transform.SetParent(canvas.transform, false);
        play.GetComponent<UnityEngine.UI.Button>().onClick.AddListener(() => AppFacade.Instance.GetSceneLoadManager().LoadSceneAsync(SceneDefine.MAP_SCENE));
        ThemeButton(canvas);
        SettingButton(canvas);
        Build(Camera(), canvas, Dialogs());
    }

    /// <summary>The canvas's settings button: its click opens the settings panel.</summary>
    static void SettingButton(GameObject canvas)
    {
        GameObject setting = Child(canvas, "Setting", typeof(UnityEngine.UI.Button), typeof(SettingButtonScript));
        setting.GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(setting.GetComponent<SettingButtonScript>(), "SettingButtonClick");
    }

    /// <summary>A scene of its own (started with --scene TestMain): the UIWarpContent list under TestMain, 1920 high,
    /// whose row template shows a Text and the Add and Sub buttons.</summary>
    static void TestMain()
    {
        GameObject root = Root("TestMain", typeof(TestMain));
        var list = Child(root, "UIWarpContent", typeof(RectTransform), typeof(UIWarpContent)).GetComponent<UIWarpContent>();
        ((RectTransform)list.transform).sizeDelta = new Vector2(1080, 1920);
        GameObject row = Child(list.gameObject, "Row");
        Child(row, "Text", typeof(UnityEngine.UI.Text));
        Child(row, "Add", typeof(UnityEngine.UI.Button));
        Child(row, "Sub", typeof(UnityEngine.UI.Button));
        UnityEngine.Object.DestroyImmediate(list.goItemPrefab);
        list.goItemPrefab = row;
        Build(Camera(), root);
    }

    static void Map()
    {
        GameObject canvas = Root("MapCanvas", typeof(MapCanvas), typeof(MapView));
        ButterflyEntry(canvas);
        SettingButton(canvas);
        // The map art of a sub-world path, by its MapNum: the first sub-world's path has 12 level markers, the others 18.
        canvas.AddComponent<MapWorld>().mapList = new[] { MapLocationPrefab("Location12", Const.NUM_FIRSTLEVEL), MapLocationPrefab("Location18", Const.NUM_LEVEL) };
        canvas.GetComponent<MapView>().SlideSliceNum = new int[3];
        GameObject sidebar = Root("MapSidebar", typeof(Com.BDFramework.BeatyEliminate.MapSidebar), typeof(MapSlideButton));
        // The sidebar's seven case buttons (the panels it slides out, daily sign the seventh).
        sidebar.GetComponent<Com.BDFramework.BeatyEliminate.MapSidebar>().SlideCaseButtonList = Enumerable.Range(0, 7)
            .Select(i => Child(sidebar, "Case" + i, typeof(SlideCaseButton)).GetComponent<SlideCaseButton>()).ToArray();
        Build(Camera(),
            canvas,
            sidebar,
            Root("MapActivityCanvas", typeof(MapActivityCanvas), typeof(MapDailySlider), typeof(DailyItem), typeof(DailySelectController)),
            Dialogs());
        MapPanels(sidebar);
        MapSocial();
        Build(LimitSaleButton());
    }

    /// <summary>A path of the world map: its level markers two units apart, joined to its neighbours at its ends.</summary>
    static MapLocation MapLocationPrefab(string name, int levels)
    {
        GameObject location = Engine.NewPrefab(name, null, typeof(MapLocation));
        for (int i = 0; i < levels; i++)
            Engine.NewPrefab("Level" + (i + 1), location.transform, typeof(SpriteRenderer), typeof(MapLevel)).transform.localPosition = new Vector3(0, 2 * i, 0);
        var map = location.GetComponent<MapLocation>();
        map.previousLocationConnector.localPosition = new Vector3(0, -1, 0);
        map.nextLocationConnector.localPosition = new Vector3(0, 2 * levels - 1, 0);
        return map;
    }

    /// <summary>A level scene: the camera, the cell pool, the game and the LevelMaster that starts it, and the skin of
    /// its skill buttons and its dialogs unless a skin scene loaded with it brings them (SkinScene, for the butterfly
    /// game).</summary>
    static void Level(Type game, params Type[] more) => Level(null, game, more);

    /// <summary>A level scene whose parts beyond these the scene's own method adds to the board and the LevelMaster, with a root of their own.</summary>
    static void Level(Func<GameObject, GameObject, GameObject> parts, Type game, params Type[] more)
    {
        GameObject skin = SkinManager.instance == null ? PlayScene.Skin() : null;
        GameObject pool = Root("ObjectPool", typeof(ObjectPool));
        GameObject board = Root("Game", new[] { game, typeof(SkillManager), typeof(ComboManager), typeof(GameAniComp), typeof(ExtraWordComponent) }.Concat(more).ToArray());
        GameObject master = Root("LevelMaster", typeof(LevelMaster), typeof(UserGuide));
        PlayScene.Wire(pool, board, master);
        WireLevelJobs(pool, board, master);
        GameObject own = parts?.Invoke(board, master);
        Build(new[] { skin, Camera(), pool, board, master, own, skin != null ? Dialogs() : null }.Where(r => r != null).ToArray());
        SettingButton();
    }

    static GameObject Camera()
    {
        GameObject camera = Root("Main Camera", typeof(Camera));
        camera.tag = "MainCamera";
        return camera;
    }

    /// <summary>The scene's DialogController with one dialog prefab per DialogType, of the Dialog subclass made for it.</summary>
    static GameObject Dialogs()
    {
        GameObject root = Root("DialogController", typeof(DialogController));
        var controller = root.GetComponent<DialogController>();
        controller.baseDialogs = DialogPrefabs();
        controller.staticDialogTypes = new DialogType[0];
        controller.staticDialogs = new Dialog[0];
        return root;
    }

    static Dialog[] prefabs;

    static Dialog[] DialogPrefabs()
    {
        if (prefabs != null) return prefabs;
        var dialogTypes = typeof(Dialog).Assembly.GetTypes().Where(t => typeof(Dialog).IsAssignableFrom(t) && !t.IsAbstract).ToList();
        var names = Enum.GetNames(typeof(DialogType));
        prefabs = new Dialog[names.Length];
        for (int i = 0; i < names.Length; i++)
        {
            bool plain = plainDialogs.Contains(names[i]);
            Type type = plain ? typeof(Dialog) : DialogFor(names[i], dialogTypes);
            if (type == null) continue;
            prefabs[i] = (Dialog)Resources.Load("Dialog/" + names[i], type);
            if (prefabs[i].GetComponent<Canvas>() == null) prefabs[i].gameObject.AddComponent<Canvas>();
            if (plain) Engine.NewPrefab("CloseButton", prefabs[i].transform, typeof(UnityEngine.UI.Button))
                .GetComponent<UnityEngine.UI.Button>().onClick.AddPersistentListener(prefabs[i], "ClickClose");
        }
        ShopPrefabs(prefabs);
        SettingsDialogs(prefabs);
        return prefabs;
    }

    static readonly Dictionary<string, string> dialogNames = new Dictionary<string, string>
    {
        { "Shop", "StoreDialog" }, { "rate", "RateDialog" }, { "email", "EmailDialog" },
        { "LifeBuyDialog", "BuyLifeDialog" }, { "LifeFullDialog", "LifeStatusDialog" }, { "LifeCollectShowDialog", "LifeStatusDialog" },
        { "FBLoginGift", "GiftDialog" }, // the Facebook login gift: its coins, claimed
        { "BonusWordDialog", "ExtraWordDialog" }, { "SelectHowToPlayDialog", "SelectHowToPlay" },
        { "HalloweenDialog", "HalloweenDesDialog" }, // the map's notice of the open event, whose OK leads to its item
        { "DailyGiftWheel", "DailySignGiftWheelDialog" }, { "ActivityReward", "ActivitysRewardDialog" }, { "ActivityHelpDialog", "ActivitysHelpDialog" },
        { "ActivityLevelDesDialog", "ActivityLevelDialog" }, { "ActivityCombDesDialog", "ActivityCombDialog" },
        { "CommentText", "CommentDialog" },
        { "EmailGiftDialog", "MailGiftDialog" },
        { "EmailCodeDialog", "MailCodeDialog" },
        { "PushDisAbleDialog", "PushDialog" },
        { "PushContinueDialog", "PushDialog" },
    };

    /// <summary>Dialogs that no class is made for: their prefabs are plain Dialogs (a page of art, a message, the FAQ's
    /// web page, which a browser would draw) with a close button.</summary>
    static readonly string[] plainDialogs = { "SpecialLevelDialog", "WebDialog", "FBLoginFail", "HowToPlayGoodScoreDialog" };

    static Type DialogFor(string typeName, List<Type> dialogTypes)
    {
        string wanted = dialogNames.TryGetValue(typeName, out string n) ? n : typeName;
        return dialogTypes.FirstOrDefault(t => string.Equals(t.Name, wanted, StringComparison.OrdinalIgnoreCase))
            ?? dialogTypes.FirstOrDefault(t => string.Equals(t.Name, wanted + "Dialog", StringComparison.OrdinalIgnoreCase));
    }

    /// <summary>An inactive root with its components; Build activates the scene's roots together, as a loaded scene wakes.</summary>
    static GameObject Root(string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.SetActive(false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static GameObject Child(GameObject parent, string name, params Type[] components)
    {
        var go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        foreach (Type t in components) go.AddComponent(t);
        return go;
    }

    static void Build(params GameObject[] roots)
    {
        Wire(roots);
        // Every dialog is drawn on its own Canvas; quest and event windows animate their frame with their own Animator.
        foreach (GameObject root in roots)
        {
            foreach (Dialog dialog in root.GetComponentsInChildren<Dialog>(true))
                if (dialog.GetComponent<Canvas>() == null) dialog.gameObject.AddComponent<Canvas>();
            foreach (EventQuestWindowParent window in root.GetComponentsInChildren<EventQuestWindowParent>(true))
                if (window.GetComponent<Animator>() == null) window.gameObject.AddComponent<Animator>();
        }
        foreach (GameObject root in roots) root.SetActive(true);
    }

    /// <summary>Points each field that refers to an object the scene (or a scene kept loaded) holds on a root at that
    /// object, as the scene file links them, instead of a blank placeholder of its own.</summary>
    static void Wire(GameObject[] roots)
    {
        var rootComponents = Engine.Roots().Concat(roots).Distinct()
            .SelectMany(r => r.GetComponents<MonoBehaviour>()).Where(c => c.GetType().Assembly == typeof(LevelMaster).Assembly).ToList();
        foreach (GameObject root in roots)
            foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true))
                for (Type t = mb.GetType(); t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!typeof(Component).IsAssignableFrom(f.FieldType) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                            || f.IsDefined(typeof(HideInInspector), false)) continue;
                        var value = f.GetValue(mb) as Component;
                        bool placeholder = value != null && value.transform.parent == mb.transform && value.gameObject.name == f.Name;
                        MonoBehaviour linked = rootComponents.FirstOrDefault(c => f.FieldType.IsInstanceOfType(c) && c != mb);
                        if ((value == null || placeholder) && linked != null)
                        {
                            f.SetValue(mb, linked);
                            if (placeholder) UnityEngine.Object.DestroyImmediate(value.gameObject);
                        }
                    }
    }
}
