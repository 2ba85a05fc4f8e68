/*
 * Privacy notice that sets canClose to false before showing. Its link button opens the policy
 * page, and Continue stores PrivacyPolicyShown before closing.
 */
using UnityEngine;

public class PrivacyPolicyDialog : Dialog
{
	private readonly string LinkUrl = "https://privacy.example/policy";

	public override void Show()
	{
		canClose = false;
		base.Show();
	}

	public void OnClickLink()
	{
		Application.OpenURL(LinkUrl);
	}

	public void OnClickContinue()
	{
		UPlayerPrefs.SetBool("PrivacyPolicyShown", value: true);
		Close();
	}
}
