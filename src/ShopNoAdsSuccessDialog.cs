/*
 * Confirms ad removal; the OK button only closes the dialog.
 */
using EventUtil;
using UnityEngine;

public class ShopNoAdsSuccessDialog : Dialog
{
    public void OnOK() {

		Close();
    }
}
