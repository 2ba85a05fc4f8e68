// The settings, rating, mail, push and skin parts of the scenes, as their scene and prefab files hold them: the level
// scene's settings button (a SettingButtonScript whose skin, Skin_A_SettingButton, carries the button), the home screen's
// theme button that opens the skin picker, the map's PushLogic, the rate dialog's five star toggles (each calling its
// toggleAction), and the skin picker's three row prefabs (default, unlocked, buy) with a blank picture per theme.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>The level scene's settings button; the skin (built with the scene or loaded with it) holds its art.</summary>
    static void SettingButton()
    {
        Transform skin = SkinManager.instance.transform;
        if (skin.Find(SkinHelper.SettingBtnName) == null)
        {
            GameObject art = Child(skin.gameObject, SkinHelper.SettingBtnName, typeof(Button));
            art.SetActive(false);
        }
        GameObject button = Root("SettingButton", typeof(SkinAttacher), typeof(SettingButtonScript));
        Put(button.GetComponent<SkinAttacher>(), "m_prefabName", SkinHelper.SettingBtnName);
        Build(button);
    }

    /// <summary>The home screen's theme button: it opens the skin picker.</summary>
    static void ThemeButton(GameObject canvas)
    {
        Child(canvas, "Theme", typeof(Button)).GetComponent<Button>().onClick
            .AddListener(() => DialogController.instance.ShowDialog(DialogType.SkinPickDialog));
    }

    /// <summary>The map's PushLogic, which hears the daily sign-in end (SignFinished).</summary>
    static void MapPushLogic()
    {
        Build(Root("PushLogic", typeof(PushLogic)));
    }

    /// <summary>What the rate dialog and the skin picker's prefabs hold beyond their blank fields.</summary>
    static void SettingsDialogs(Dialog[] dialogs)
    {
        var rate = (RateDialog)dialogs[(int)DialogType.rate];
        rate.toggles = Enumerable.Range(1, 5).Select(i =>
        {
            var star = Engine.NewPrefab("Star" + i, rate.transform, typeof(Toggle)).GetComponent<Toggle>();
            star.onValueChanged.AddPersistentListener(rate, "toggleAction" + i);
            return star;
        }).ToArray();

        var pick = (SkinPickDialog)dialogs[(int)DialogType.SkinPickDialog];
        pick.DefalutItemObj = SkinRow(pick.DefalutItemObj, "SkinDefaultItem", typeof(SkinDefaultItem));
        pick.UnlockedItemObj = SkinRow(pick.UnlockedItemObj, "SkinUnlockedItem", typeof(SkinUnlockedItem));
        pick.BuyItemObj = SkinRow(pick.BuyItemObj, "SkinBuyItem", typeof(SkinBuyItem));
    }

    /// <summary>A row prefab of the skin picker in place of the blank one: its item and a picture per theme of the theme table.</summary>
    static GameObject SkinRow(GameObject placeholder, string name, System.Type item)
    {
        Object.DestroyImmediate(placeholder);
        GameObject row = Engine.NewPrefab(name, null, item);
        int themes = Newtonsoft.Json.Linq.JArray.Parse(Resources.Load<TextAsset>("Data/theme").text).Count;
        row.GetComponent<SkinBaseItem>().Sprites = Enumerable.Range(1, themes).Select(i => Resources.Load<Sprite>("theme" + i)).ToArray();
        return row;
    }
}
