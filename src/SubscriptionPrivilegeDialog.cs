/*
 * Buttons on the privilege dialog open the privacy policy and the terms of service in the external
 * browser.
 */
using UnityEngine;

public class SubscriptionPrivilegeDialog : Dialog
{
    public void OpenPrivacyPilicyUrl()
    {
        Application.OpenURL("https://policies.example/privacy");
    }

    public void OpenTermsOfServiceUrl()
    {
        Application.OpenURL("https://policies.example/terms");
    }
}
