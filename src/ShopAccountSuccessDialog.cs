/*
 * Confirms a purchase with a localized coin message; claiming closes it and then raises
 * PiggyBankFinish.
 */
using EventUtil;
using UnityEngine;
using UnityEngine.UI;

public class ShopAccountSuccessDialog : Dialog {
    public Text TextDescription;
    public GameObject ButtonClaim;

    public override void RefreshData() {
        base.RefreshData();
        // Returns before formatting when no text component is assigned.
        if (TextDescription == null) {
            return;
        }

        TextDescription.text = string.Format(Language.Get("Gift_Coin_Des"), dialogData.coin);
    }

    public void Claim() {
        ButtonClaim.SetActive(false);
		Close();
        EventDispatcher.TriggerEvent(GlobalEvents.PiggyBankFinish);
    }
}
