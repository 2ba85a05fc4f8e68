/*
 * Collects a player's written feedback after a star rating and posts it to a comments endpoint.
 * Show reads the star count from the dialog parameters and whether rating gifts are on.
 * OnClickComment builds a JSON object of device info, rating and text and sends it as a form
 * field. It then either replaces itself with the rate gift dialog or closes.
 */
using System;
using BetaLog;
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json.Linq;
using UnityEngine.SceneManagement;
using DG.Tweening;

public class CommentDialog : Dialog {

	#region 变量
    public InputField input;
	private String comment = "app is bad, too much ad";

	int startCount;

    bool GiveCoin;
	//用于上传信息
	static EventHandlerHTTPString eh = (string text, System.Collections.Generic.Dictionary<string,string> responseHeaders) =>{BetaLog.Log.Info(text + " ==>>>>=== " + responseHeaders);};
	static EventHandlerOnError eh2 = (string error) =>{BetaLog.Log.Info("==>>>>===" + error);};
	#endregion

	public override void Show()
	{
		// Defaults to 0 when no rateStarCount is passed, which never qualifies for the gift.
		this.startCount = this.dialogParams.getExtraInt("rateStarCount", 0);

        if(AppFacade.Instance.GetDataManager().SourceData!=null)
        {
            // Gifts are on only when the source flag is exactly the string "true"; without source
            // data, GiveCoin stays false.
            GiveCoin = AppFacade.Instance.GetDataManager().SourceData.IsRateGiveCoins.Equals("true");
        }

        base.Show();
	}

	#region 点击事件
	/// <summary>
	/// 点击提交信息按钮
	/// </summary>
	public void OnClickComment()
	{
		//获取平台信息
		string platform = string.Empty;
		// The appVersion field carries the value returned by the ad SDK agent's GetVersionId.
		string sdkVersion = IronSourceAgent.GetVersionId();
        string model = UnityEngine.SystemInfo.deviceType.ToString();
		string osVersion = UnityEngine.SystemInfo.operatingSystem;

        comment = input.text;
        // The platform is always sent as android, whatever the device.
        platform = "android";
        Log.Info(">>>> " + model + "-- " + osVersion + "-- " + startCount + "-- " + sdkVersion + "platform " + platform + "-- " + comment);

		//组装json数据
        JObject j = new JObject(
			new JProperty("appVersion",sdkVersion),
			new JProperty("model",model),
			new JProperty("osVersion",osVersion),
			new JProperty("platform",platform),
			new JProperty("rate", startCount.ToString()),
			new JProperty("comment",comment)
        );

		WWWForm wf = new WWWForm ();
		// The whole JSON object is sent as one form field named row.
		wf.AddField ("row", j.ToString ());
		AppFacade.Instance.GetDownloadManager ().PostForm ("http://comments.example/words/insert/comment", wf, eh, eh2);

        Log.Info("give coin >>>> "+GiveCoin);
        // The gift needs gifts enabled, a rating of 4 or more and the rateGiveCoin flag unset.
        // Setting the flag afterwards stops the gift from being given again while the flag is
        // stored.
        if (GiveCoin && !CPlayerPrefs.GetBool("rateGiveCoin", false) && startCount >= 4)
        {
            // REPLACE_CURRENT swaps this dialog for the gift dialog, so this branch makes no Close
            // call.
            DialogController.instance.ShowDialog(DialogType.RateGiftDialog, DialogShow.REPLACE_CURRENT, new DialogData(Const.RATE_REWARD, null));
            CPlayerPrefs.SetBool("rateGiveCoin", true);
        }
        else {
            Close();
        }
    }
	#endregion
}
