/*
 * Shows a Facebook login prompt whose reward is visible only while the player's login gift is
 * unclaimed; the title reads RANK for id 1 and INBOX for any other id, and logging in also hides
 * the sidebar that opened the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using Com.BDFramework.BeatyEliminate;

public class FBLoginPanel : BasePanel {

    public GameObject reward;
    public Text TitleText;
    public MapSidebar MapSidebar;

    private int type=0;

    void Start () {
        base.Start();
        if (!AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed)
        {
            reward.SetActive(true);
        }
        else
        {
            reward.SetActive(false);
        }
       
	}

    public void SetFrom(int id)
    {
        if (id == 1)
        {
            TitleText.text = Language.Get("RANK");
        }
        else
        {
            TitleText.text = Language.Get("INBOX");
        }
        type = id;
    }

    public void SetNecessaryElement(MapSidebar MapSidebar)
    {
        this.MapSidebar = MapSidebar;
    }

    public void LoginFB()
    {
        AppFacade.Instance.GetFaceBookManager().OnLoginClick();
        // Hides a sidebar only if one was passed to SetNecessaryElement or set in the inspector.
        if (MapSidebar)
        {
            MapSidebar.HidePanel();
        }
    }

   
}
