/*
 * A piggy bank offer variant that shows ShopAccountSuccessDialog on success, tags purchases as
 * piggybankAccount and records no player click.
 */
using UnityEngine;
public class ShopPoggyBankAccountItem : ShopPiggyBankItem
{
    protected override void ShowSuccessDialog()
    {
        int coins = AppFacade.Instance.GetDataManager().PiggyBankData.CreditBalance;
        AppFacade.Instance.GetDataManager().PiggyBankData.CreditBalance = 0;
        DialogController.instance.ShowDialog(DialogType.ShopAccountSuccessDialog,
            DialogShow.REPLACE_CURRENT, new DialogData(coins, iapItem));
    }

    /// <summary>
    /// Left empty, so clicks on this item are not recorded.
    /// </summary>
    protected override void RecordPlayerClick()
    {
    }

    protected override void InitilizeSource()
    {
        iapItem.payType = PayType.piggybankAccount;
    }


}
