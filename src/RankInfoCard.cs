/*
 * Builds one friend leaderboard row and handles its button: the player's own row offers sharing,
 * and other rows send a coin gift. SetCardInfo sets the text, avatar, medal and button style, and
 * for the player's own row it also fills the pinned copy at selfTransform. SendCoin starts either
 * an invite or a Firebase gift, but the result comes back only as flags. Update applies that
 * result on a later frame, records the recipient and grays the button. Update also hides the
 * pinned card while the player's row is scrolled at or above it.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;
using Facebook.Unity;
using System.Collections.Generic;

public class RankInfoCard : MonoBehaviour
{
    public MapLocalRankPhoto photo;

    public Text _rankNum;
    public Text _name;
    public Text _score;



    public Image rankPicImage;
    public Image coinsImage;


    public Sprite[] rankPicList;

    public string fbID;
    private bool isSelf = false;

    public Image buttonImage;
    public Text buttonText;
    public Sprite[] buttonTypeList;

    Transform selfTransform;
    CanvasGroup selfCanvasGroup;

    [SerializeField]
    Image selfBG;

    public RawImage selfPhoto;
    public Sprite DefaultSprite;

    string sendIds;

    bool sendok;
    bool sendFailed;

    int backid;

    private bool cansend = true;

    public void SetCardInfo(string url, int rankNum, string name, string score, bool isSelfs, string fbid, string allid, Transform selfTransform)
    {
        photo.fbid = fbid;
        photo.url = url;
        // rankNum is zero-based, so 0 shows "1" and, further down, picks the first medal sprite.
        // Only ranks 0 to 2 get a medal.
        _rankNum.text = (rankNum + 1).ToString();
        _name.text = name;
        _score.text = score;
        fbID = fbid;

        this.selfTransform = selfTransform;

        if (selfPhoto && DefaultSprite)
        {
            selfPhoto.texture = DefaultSprite.texture;
        }
        selfCanvasGroup = selfTransform ? selfTransform.GetComponent<CanvasGroup>() : null;

        if (fbid == AppFacade.Instance.GetDataManager().FireBaseData.FBUserID)
        {
            isSelf = true;
            selfBG.enabled = true;
        }
        else
        {
            isSelf = false;
            selfBG.enabled = false;
        }


        // allid is the joined string of ids already gifted, so this is a substring test. A match
        // marks the row as already sent.
        if (allid.Contains(fbid))
        {
            cansend = false;
        }
        else
        {
            cansend = true;
        }





        photo.Load();

        if (isSelf)
        {
            buttonImage.sprite = buttonTypeList[0];
            buttonText.text =Language.Get("Common_Btn_Share");
            buttonImage.GetComponent<Image>().color = new Color(0.52734375f, 0.80078125f, 0.16796875f);
            coinsImage.enabled = false;
        }
        else
        {
            buttonImage.sprite = buttonTypeList[1];
            buttonText.text = Language.Get("RankSend") + "     ";
            buttonImage.GetComponent<Image>().color = new Color(0.109f, 0.525f, 0.843f);
            coinsImage.enabled = true;
        }

        if (rankNum < 3)
        {
            rankPicImage.sprite = rankPicList[rankNum];
            rankPicImage.SetColorAlpha(1);
        }


        // Already-sent rows get the third sprite and a gray tint. They also set PlayerCanSend
        // false, which makes SendCoin show the cooldown toast instead of sending.
        if (!cansend)
        {
            buttonImage.sprite = buttonTypeList[2];
            coinsImage.enabled = true;
            buttonImage.color = Color.gray;


            PlayerCanSend = false;
            buttonImage.GetComponent<Image>().color = Color.gray;
        }


        if (isSelf && selfTransform)
        {
            SetSelf(url, rankNum, name, score, isSelfs, fbid, allid, selfTransform);
        }

    }


    void SetSelf(string url, int rankNum, string name, string score, bool isSelfs, string fbid, string allid, Transform selfTransform)
    {
        // Stops the recursion: the pinned card must be named "self" so that its own SetCardInfo
        // call does not call SetSelf again.
        if (gameObject.name != "self")
        {
            RankInfoCard selfCard = selfTransform.GetComponent<RankInfoCard>();

            selfCard.SetCardInfo(url, rankNum, name, score, false, fbid, allid, selfTransform);
        }
    }


    string ShareLabel = "Share";
    string SendLabel = "Send     ";

    bool PlayerCanSend = true;

    public void SendCoin()

    {


        if (!PlayerCanSend)
        {
            sendIds = CUtils.GetSendFriend();
            string[] timeAndIds = sendIds.Split('!');
            string sendtime = timeAndIds[0].ToString();
            DateTime.TryParse(sendtime, out DateTime oldDate2);
            // The stored value is split on '!', and the toast shows the time left until six hours
            // after the first part. With 2 h 30 min left, TimeSpan prints "02:30:00.1234567" and
            // Remove(8) keeps "02:30:00".
            Toast.instance.ShowMessage("Send coins!Resets in " + oldDate2.AddHours(6).Subtract(DateTime.Now).ToString().Remove(8), 1.5f, ToastPositionEnum.low, 35);
            return;

        }



        if (isSelf)
        {
            DialogController.instance.ShowDialog(DialogType.ShareRankDialog, DialogShow.STACK, new DialogData(int.Parse(_rankNum.text)));
        }
        else
        {

            // The button stays disabled until Update sees sendok or sendFailed, which blocks
            // repeat taps while a gift is in flight.
            buttonImage.transform.parent.GetComponent<Button>().interactable = false;


            // IDs longer than 30 characters go through the invite call and count as sent at once.
            // Setting realFriend false then skips the gift message in Update.
            if (fbID.Length > 30)
            {
                realFriend = false;

                FBGraph.InvitaFriendWithIDs(new List<string>() { fbID }, false);

                sendok = true;
            }
            else
            {

                // The callback only stores the outcome and the code; the visible changes happen in
                // Update.
                AppFacade.Instance.GetFireBaseManager().SendNormalGift(fbID, "1", (req, codeid) =>
            {
                if (req)
                {
                    sendok = true;
                }
                else
                {
                    sendFailed = true;
                }
                backid = codeid;
            });

            }
        }


    }


    bool realFriend = true;
    void Update()
    {
        if (isSelf && selfTransform)
        {
            if (this.transform.position.y >= selfTransform.position.y)
            {
                if (selfCanvasGroup.alpha == 1)
                {
                    selfCanvasGroup.blocksRaycasts = false;
                    selfCanvasGroup.interactable = false;
                    selfCanvasGroup.alpha = 0;

                }
            }
            else
            {
                if (selfCanvasGroup.alpha == 0)
                {
                    selfCanvasGroup.blocksRaycasts = true;
                    selfCanvasGroup.interactable = true;
                    selfCanvasGroup.alpha = 1;
                }
            }

        }

        if (sendok)
        {
            sendok = false;
            CUtils.SetSendFriend(fbID);

            buttonImage.sprite = buttonTypeList[2];
            buttonImage.color = Color.gray;
            PlayerCanSend = false;
            buttonImage.GetComponent<Image>().color = Color.gray;

            if (realFriend)
            {
                // Skipped when the row went through the invite path.
                FBGraph.SendGiftMessage(fbID);
            }
            Toast.instance.ShowMessage("Send Successful", 1.5f, ToastPositionEnum.low, 35);
            buttonImage.transform.parent.GetComponent<Button>().interactable = true;

        }


        if (sendFailed)
        {
            // Codes 503 and 404 get a toast; any other failure code only re-enables the button.
            if (backid == 503)
            {
                Toast.instance.ShowMessage("Network Connection Timeout!", 1.5f, ToastPositionEnum.low, 35);
            }
            else if (backid == 404)
            {
                Toast.instance.ShowMessage(Language.Get("CHECK_CONNECTION"), 1.5f, ToastPositionEnum.low, 35);
            }
            sendFailed = false;
            buttonImage.transform.parent.GetComponent<Button>().interactable = true;
        }

    }


    private void ShareResult(IShareResult result)
    {
        // Checked in order: an error wins over cancellation, and cancellation wins over a
        // non-empty raw result.
        if (!string.IsNullOrEmpty(result.Error))
        {
            BetaLog.Log.Info("Error Response:\n" + result.Error);
        }
        else if (result.Cancelled)
        {
            BetaLog.Log.Info("Cancelled Response:\n" + result.RawResult);
        }
        else if (!string.IsNullOrEmpty(result.RawResult))
        {
            BetaLog.Log.Info("Success Response:\n" + result.RawResult);
        }
        else
        {
            BetaLog.Log.Info("Empty Response\n");
        }

    }

}
