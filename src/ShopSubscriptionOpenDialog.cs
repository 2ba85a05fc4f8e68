/*
 * Turns a sale entry into a button that opens the subscription dialog instead of buying directly.
 * Start initializes the item and attaches ShowDialog to the Button on the same GameObject, and
 * OnDestroy detaches it. ShowDialog records that the dialog was opened from the shop and passes
 * the parsed coin count and the item to the dialog.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSubscriptionOpenDialog : ShopSaleItem
{
    protected override void Start()
    {
        Initialize();
        GetComponent<Button>().onClick.AddListener(ShowDialog);
    }
    protected override void OnDestroy()
    {
        GetComponent<Button>().onClick.RemoveListener(ShowDialog);
    }

    protected virtual void ShowDialog()
    {
        int guide = AppFacade.Instance.GetDataManager().LevelData.CurrentAbsUnlockLevel;
        string tags = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
        string groupName = AppFacade.Instance.GetDataManager().ShopData.GroupId.ToString();
        AppFacade.Instance.GetDataManager().ShopData.SubDialogOpenStyle = PurchaseData.SubscriptionDialogOpenStype.e_shop;
        
        // productCoins must parse as an integer, or int.Parse throws before the dialog opens.
        DialogController.instance.ShowDialog(DialogType.SubscriptionDialog, DialogShow.REPLACE_CURRENT, new DialogData(int.Parse(iapItem.productCoins), iapItem));
    }
}
