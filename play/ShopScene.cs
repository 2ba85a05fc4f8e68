// The shop's scene parts: the map's limited-sale button, and the shop's prefabs as the dialog prefabs hold them: the
// store's row prefabs (listPrefabs), the offer item that each sale dialog carries with its button, the piggy bank's
// items, and the dialogs that the code opens under a type whose name differs from their class. Art is blank.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    /// <summary>Wires the shop's dialog prefabs among the scene's dialog prefabs, by DialogType.</summary>
    static void ShopPrefabs(Dialog[] dialogs)
    {
        void Load(DialogType type, Type dialog)
        {
            dialogs[(int)type] = (Dialog)Resources.Load("Dialog/" + type, dialog);
            dialogs[(int)type].gameObject.AddComponent<Canvas>();
        }
        Load(DialogType.PromotionNormal, typeof(PromoteDialog));
        Load(DialogType.GiftPackageActivityDialog, typeof(GiftPackageActivity));
        Load(DialogType.ShopPiggyBankDialog, typeof(PiggyBankDialog));
        Load(DialogType.PromoteVideoDialog, typeof(RewardVideoDialog));

        // The store's rows by index: 0 coin pack, 1 no-ads pack, 2 and 3 sale packs, 4 sale header, 5 divider after the
        // sale packs, 6 subscription (opens its dialog), 7 festival coin pack.
        var store = (StoreDialog)dialogs[(int)DialogType.Shop];
        store.listPrefabs = new[]
        {
            Row("NormalItem", typeof(ShopNormalItem)), Row("NoAdsItem", typeof(ShopRemoveAdItem)),
            Row("SaleItem", typeof(ShopSaleItem)), Row("SaleItem2", typeof(ShopSaleItem)),
            Engine.NewPrefab("SaleHeader", null), Engine.NewPrefab("Divider", null),
            Row("SubscriptionItem", typeof(ShopSubscriptionOpenDialog)), Row("FestivalItem", typeof(ShopNormalItem)),
        }.ToList();
        store.scrollRect.content = (RectTransform)store.scrollContent;
        store.scrollRect.viewport = (RectTransform)store.scrollRect.transform;
        foreach (ShopSaleItem sale in store.listPrefabs.Select(r => r.GetComponent<ShopSaleItem>()).Where(s => s != null))
            sale.isShopItem = true;

        foreach (PromoteDialog promote in dialogs.OfType<PromoteDialog>())
            promote.promotionItem = Item(promote.promotionItem, promote is LimitSaleDialog ? typeof(ShopLimitSaleItem)
                : promote is SubscriptionDialog ? typeof(ShopSubscriptionItem) : typeof(ShopSaleItem));
        var gift = (GiftPackageActivity)dialogs[(int)DialogType.GiftPackageActivityDialog];
        gift.packages = Children<Toggle>(gift, "Package");
        gift.toggleTriangle = Children<Transform>(gift, "Triangle").Select(t => t.gameObject).ToArray();
        gift.togglePromotion = Children<Transform>(gift, "Promotion").Select(t => t.gameObject).ToArray();
        gift.toggleTexts = Children<Text>(gift, "PackageText");

        // The coin that the sub-world video's reward flies with.
        ((WinVideoRewardDialog)dialogs[(int)DialogType.WinVideoRewardDialog]).rubyFly.AddComponent<RubyFly>();

        var piggy = (PiggyBankDialog)dialogs[(int)DialogType.ShopPiggyBankDialog];
        var pig = (ShopPiggyBankItem)Item(null, typeof(ShopPiggyBankItem), piggy.transform);
        pig.sprites = Enumerable.Range(0, 5).Select(i => Resources.Load<Sprite>("piggybank" + i)).ToArray();
        piggy.promotionItemList = new[] { (ShopBaseItem)pig }.ToList();
        piggy.claimItem = Item(piggy.claimItem, typeof(ShopPiggyBankClaimItem));
    }

    /// <summary>The map's limited-sale button: shown while the sale runs, it opens the sale's dialog.</summary>
    static GameObject LimitSaleButton() => Root("LimitSale", typeof(ShopLimitSaleButton));

    /// <summary>A row prefab: its item, whose button buys (or opens) what it shows.</summary>
    static GameObject Row(string name, Type item) => Engine.NewPrefab(name, null, typeof(Button), item);

    /// <summary>The dialog's offer item with its button, in place of the blank placeholder of the field's type.</summary>
    static ShopBaseItem Item(ShopBaseItem placeholder, Type item, Transform parent = null)
    {
        if (placeholder != null)
        {
            parent = placeholder.transform.parent;
            UnityEngine.Object.DestroyImmediate(placeholder.gameObject);
        }
        return (ShopBaseItem)Engine.NewPrefab(item.Name, parent, typeof(Button), item).GetComponent(item);
    }

    /// <summary>Three children of the dialog named name0..name2, each with the component.</summary>
    static T[] Children<T>(Component dialog, string name) where T : Component =>
        Enumerable.Range(0, 3).Select(i => Engine.NewPrefab(name + i, dialog.transform, typeof(T) == typeof(Transform) ? new Type[0] : new[] { typeof(T) }).GetComponent<T>()).ToArray();
}
