/*
 * Fills one row of a global leaderboard and, when the row belongs to the current device, keeps it
 * in sync with a separate pinned copy of the player's own card. Init takes the row model, the
 * pinned card and a rank, sets the text and avatar, and decides whether this row is the player's.
 * CheckSelf then picks the login or share button. While the row is the player's, Update hides the
 * pinned card once this row scrolls up to or above it, and shows the pinned card again once the
 * row moves below it.
 */
using UnityEngine;
using UnityEngine.UI;
using BetaLog;
using Facebook.Unity;

public class RankGloInfoCard : MonoBehaviour
{
    [SerializeField] private Text RankText;
    [SerializeField] private Text name;
    [SerializeField] private Text score;
    [SerializeField] private Text info;

    private RankGloInfoCard selfGameObject;
    private CanvasGroup selfGameObjectCanvasGroup;
    private GloInfoCardModel gloinfo;

    public bool isUserSelf;
    private bool isUserSelfInList;

    [SerializeField] private Photo photo;

    [SerializeField] private GameObject LoginFB;
    [SerializeField] private GameObject Share;

    private Coroutine lateupdate;

    [SerializeField] private GameObject selfImage;

    [SerializeField] private Sprite defaultSprite;
    public void ReInit()
    {
        isUserSelf = false;
        Log.Info("ReInit");
    }

    /// <summary>
    /// A null model returns before anything else, leaving the pinned card and both flags as they
    /// were.
    /// </summary>
    public void Init(GloInfoCardModel info, RankGloInfoCard selfGameObject, int rank)
    {
        if (info == null)
        {
            Log.Info("info is empty");

            return;
        }

        // Resets to the default avatar first so a reused card doesn't keep the previous row's
        // picture while the new one loads.
        photo.photo.texture = defaultSprite.texture;
        RankText.text = rank.ToString();
        if (string.IsNullOrEmpty(info.fbName))
        {
            name.text = info.tempName;
        }
        else
        {
            name.text = info.fbName;
        }

        score.text = info.score;
        gloinfo = info;
        this.selfGameObject = selfGameObject;
        this.selfGameObjectCanvasGroup = selfGameObject.GetComponent<CanvasGroup>();
        // A row is the player's when its device id has more than two characters and equals the
        // stored id. The pinned card is named "Self" and keeps isUserSelf false, so only the list
        // row drives the hiding.
        if (info.deviceId.Length > 2 && info.deviceId == AppFacade.Instance.GetDataManager().RankData.IdfaID)
        {
            if (gameObject.name != "Self")
                isUserSelf = true;
            else
                isUserSelf = false;
            isUserSelfInList = true;
            selfImage.SetActive(true);
        }
        else
        {
            if (isUserSelf)
            {
                selfGameObjectCanvasGroup.blocksRaycasts = true;
                selfGameObjectCanvasGroup.interactable = true;
                selfGameObjectCanvasGroup.alpha = 1;
            }
            isUserSelf = false;
            isUserSelfInList = false;
            selfImage.SetActive(false);
        }
        // Only URLs longer than five characters are loaded; shorter ones keep the default avatar.
        if (info.headUrl.Length > 5)
        {
            photo.url = info.headUrl;
            Log.Info("加载图片" + info.headUrl);
            photo.Load();
        }
        else
            photo.photo.texture = defaultSprite.texture;
        CheckSelf();
    }

    private void CheckSelf()
    {
        if (isUserSelfInList)
        {
            if (AppFacade.Instance.GetDataManager().PlayerData.FbLogined)
            {
                Share.SetActive(true);
                LoginFB.SetActive(false);
            }
            else
            {
                LoginFB.SetActive(true);
                Share.SetActive(false);
            }
        }
        else
        {
            LoginFB.SetActive(false);
            Share.SetActive(false);
        }
    }

    public void LoginFBClick()
    {
        AppFacade.Instance.GetFaceBookManager().OnLoginClick();
        var panel = FindObjectOfType<GlobalRankPanel>();

        if (panel)
        {
            panel.Close();
        }
    }

    public void ShareClick()
    {
        var Data = CUtils.GetOrderedFriendsIncludeSelf();
        // The rank is the list size minus the player's index. With 10 entries and the player at
        // index 7, the dialog gets 3. If the player's id is absent, FindIndex gives -1 and the
        // value becomes 11.
        DialogController.instance.ShowDialog(DialogType.ShareRankDialog, DialogShow.STACK, new DialogData(Data.Count - Data.FindIndex(x => x.id == AppFacade.Instance.GetDataManager().FireBaseData.FBUserID)));
        var panel = FindObjectOfType<GlobalRankPanel>();

        if (panel)
        {
            panel.Close();
        }
    }


    private void Update()
    {
        Selfupdate();
    }

    private void Selfupdate()
    {
        if (isUserSelf)
        {
            // Compares world y positions every frame. The alpha checks make the CanvasGroup writes
            // happen only when the visibility actually flips.
            if (transform.position.y >= selfGameObject.transform.position.y)
            {
                if (selfGameObjectCanvasGroup.alpha != 0)
                {
                    selfGameObject.GetComponent<CanvasGroup>().blocksRaycasts = false;
                    selfGameObject.GetComponent<CanvasGroup>().interactable = false;
                    selfGameObjectCanvasGroup.alpha = 0;
                }
            }
            else
            {
                if (selfGameObjectCanvasGroup.alpha != 1)
                {
                    selfGameObject.GetComponent<CanvasGroup>().blocksRaycasts = true;
                    selfGameObject.GetComponent<CanvasGroup>().interactable = true;
                    selfGameObjectCanvasGroup.alpha = 1;
                }
            }

        }



    }



}
public class GloInfoCardModel
{
    public string fbName;
    public string tempName;
    public string score;
    public string deviceId;
    public string fbId;

    public string headUrl;

    public int time;

    public bool line;


    public GloInfoCardModel()
    {
        line = false;
        deviceId = "0";
    }
}
