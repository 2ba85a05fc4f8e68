/*
 * Keeps a Text label showing the player's total score, filling it in Start and again on each
 * score-changed event. On each change it also uploads the total when Facebook is logged in and the
 * stored user ID is longer than two characters. OnDestroy removes the listener.
 */
using UnityEngine;
using UnityEngine.UI;
using EventUtil;
using Facebook.Unity;

public class Score : MonoBehaviour
{
    
    private Text txt;

	void Start()
    {
        EventDispatcher.AddEventListener(GlobalEvents.PlayerScoreChanged, OnValueChanged);
        txt = GetComponent<Text>();
        // With no Text component, labels are skipped, but the listener stays and uploads still
        // run.
        if (txt)
            txt.text = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString();
    }

    private void OnValueChanged()
    {
        if (txt)
            txt.text = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString();
        if (FB.IsLoggedIn && AppFacade.Instance.GetDataManager().FireBaseData.FBUserID.Length > 2)
            AppFacade.Instance.GetFireBaseManager().UploadScore(AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore.ToString());
    }

	protected virtual void OnDestroy()
	{
		EventDispatcher.RemoveEventListener(GlobalEvents.PlayerScoreChanged, OnValueChanged);
	}
}
