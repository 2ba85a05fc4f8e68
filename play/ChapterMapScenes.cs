// The chapter map's scenes: a start of its own that shows the loading screen (AsyncLoadScene) once the managers are
// up, and "SelectWorld", the scene that loading screen opens, where MapUI lays out the chapters (Resources
// Map/ChapterPanel and Map/LevelPoint) in its scroll view, and whose shop button opens the chapter map's shop (ShopUI,
// Resources Dialog/Shop).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>The first scene's roots, with the loading screen waiting inactive under the launcher, which hands on to it.</summary>
    static void AsyncLoad()
    {
        Init();
        GameObject loading = Child(Object.FindObjectOfType<GameLauncher>().gameObject, "Loading");
        loading.SetActive(false);
        loading.AddComponent<AsyncLoadScene>();
    }

    static void SelectWorld()
    {
        GameObject root = Root("MapUI", typeof(MapUI));
        Child(root, "BackButton", typeof(Button));
        Child(root, "ShopButton", typeof(Button)).GetComponent<Button>().onClick.AddListener(GD.ClickShop);
        var scroll = Child(root, "Chapters", typeof(ScrollRect)).GetComponent<ScrollRect>();
        scroll.content = (RectTransform)Child(scroll.gameObject, "Content").transform;
        // The map's dialogs, its shop being the chapter map's ShopUI, whose list scrolls its Items.
        GameObject dialogs = Dialogs();
        var controller = dialogs.GetComponent<DialogController>();
        controller.baseDialogs = (Dialog[])controller.baseDialogs.Clone();
        var shop = Resources.Load<ShopUI>("Dialog/Shop/ShopUI");
        shop.GetComponentInChildren<ScrollRect>().content = (RectTransform)shop.transform.Find("Content/Scroll/Items");
        controller.baseDialogs[(int)DialogType.Shop] = shop;
        Build(Camera(), root, dialogs);
    }
}
