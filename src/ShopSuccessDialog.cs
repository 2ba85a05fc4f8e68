/*
 * Shows a purchase confirmation with the coin count from the dialog data. Claiming hides the
 * button and raises ClaimCoinDialogClose before closing.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopSuccessDialog : Dialog {
    public Text description;
	public GameObject claimButton;
	private int giftCoins;

	protected override void Start() {

		base.Start();
	}

	public override void RefreshData() {
		base.RefreshData();
        giftCoins = 25;
        giftCoins = dialogData.coin;

        if (description == null) {
			return;
		}

        // Zero or negative amounts clear the text instead of showing a coin count.
        if (giftCoins > 0) {
            description.text = string.Format(Language.Get("Gift_Coin_Des"), giftCoins);
        }else {
            description.text = string.Empty;
        }
    }

    public void Claim() {
		claimButton.SetActive(false);
		EventUtil.EventDispatcher.TriggerEvent(GlobalEvents.ClaimCoinDialogClose);
		Close();
	}
}
