/*
 * The follow button opens a Facebook page, built from a page id, through Application.OpenURL.
 */
using UnityEngine;

public class PromotionIPhoneXDialog : Dialog {
	public void OnClickFollowUs()
	{
		string pageId = "YOUR_FACEBOOK_PAGE_ID";
		string url = "https://www.facebook.com/" + pageId;
		Application.OpenURL(url);
	}
}
