/*
 * Holds the player's Facebook profile fields, real and fake friend lists, an inbox gift list and a
 * panel-show counter. Initilize loads each from prefs, and each property setter writes its value
 * back. listFriend returns a fresh merge of real and fake friends. Assigning it first compares
 * against the old list to download changed photos into per-id cache files, then saves only the
 * real friends.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
using Facebook.Unity;

public class FireBaseData {

    private Dictionary<string, FBFriendItem> m_fakeFriends;

    int facebookPanelShowTimes;

    public FireBaseData()
    {

    }
    /// <summary>
    /// Persisted inbox list; Initilize and the giftList getter turn null into an empty list.
    /// </summary>
    List<Gift> GiftList = new List<Gift>();
    string FacebookImageUrl;
    string fBUsername = string.Empty;
    string fBUserID = string.Empty;
    string fBUserEmail = string.Empty;
    /// <summary>
    /// FBUserEmail goes through its setter, which writes the value straight back to prefs; the
    /// other fields are set directly.
    /// </summary>
    public void Initilize()
    {
        m_listFriend = CUtils.GetFireBaseDictionary("FireBaseFriendDictionary");
        m_fakeFriends = CUtils.GetFireBaseDictionary("FireBaseFakeFriendDictionary");
        FacebookImageUrl = CUtils.GetStringPlayerPrefs("FaceBookImageURL", string.Empty);
        facebookPanelShowTimes = CUtils.GetIntPlayerPrefs("PlayerPopFacebookPanelTimes", 0);
        fBUsername = CUtils.GetStringPlayerPrefs("FaceBookName", string.Empty);
        fBUserID = CUtils.GetStringPlayerPrefs("FaceBookID", string.Empty);
        FBUserEmail = CUtils.GetStringPlayerPrefs("FaceBookUserEmail", string.Empty);
        GiftList = JsonConvert.DeserializeObject<List<Gift>>(CUtils.GetStringPlayerPrefs("PlayerRewardGifts_Inbox_Rank", string.Empty));

        if (GiftList == null)
        {
            GiftList = new List<Gift>();
        }




    }

    public List<Gift> giftList
    {
        get
        {
            if (GiftList != null)
            {
                return GiftList;
            }
            else
            {
                GiftList = new List<Gift>();
                return GiftList;
            }

        }

    }

    /// <summary>
    /// Saves under the key Initilize reads, so gifts survive a restart only after this is called.
    /// </summary>
    public void SaveGiftList()
    {
        CPlayerPrefs.SetString("PlayerRewardGifts_Inbox_Rank", JsonConvert.SerializeObject(giftList));

    }



    public String FBUsername
    {
        get
        {
            return fBUsername;
        }
        set
        {
            fBUsername = value;
            CPlayerPrefs.SetString("FaceBookName", fBUsername);

        }
    }

    public String FBUserID
    {
        get
        {
            return fBUserID;
        }
        set
        {
            fBUserID = value;
            CPlayerPrefs.SetString("FaceBookID", fBUserID);

        }
    }



    public String FBUserEmail
    {
        get
        {
            return fBUserEmail;
        }
        set
        {
            fBUserEmail = value;
            CPlayerPrefs.SetString("FaceBookUserEmail", fBUserEmail);

        }
    }


    private Dictionary<string, FBFriendItem> m_listFriend = new Dictionary<string, FBFriendItem>();

    /// <summary>
    /// Each read builds a new dictionary, real friends first and then fake ones. Edits to it leave
    /// the stored lists unchanged, though the item objects are shared.
    /// </summary>
    public Dictionary<string, FBFriendItem> listFriend
    {

        get
        {
            Dictionary<string, FBFriendItem> FriendDictionary = new Dictionary<string, FBFriendItem>();
            (FriendDictionary as IDictionary<string, FBFriendItem>).AddAllKVPFrom(m_listFriend);
            (FriendDictionary as IDictionary<string, FBFriendItem>).AddAllKVPFrom(FakeFriends);
            return FriendDictionary;


        }
        set
        {
            // Must run before m_listFriend is replaced, since it compares against the old
            // dictionary.
            SavePhoto(m_listFriend, value);
            m_listFriend = value;

            string str = JsonConvert.SerializeObject(m_listFriend);
            CPlayerPrefs.SetString("FireBaseFriendDictionary", str);
        }

    }




    /// <summary>
    /// Downloads a photo for each new id and for each kept id whose photoUrl changed; removed
    /// friends keep their cached files. Old {a: u1} and new {a: u2, b: u3} download for both a and
    /// b.
    /// </summary>
    void SavePhoto(Dictionary<string, FBFriendItem> oleDictionary, Dictionary<string, FBFriendItem> newDictionary)
    {
        foreach (string key in newDictionary.Keys)
        {
            if (oleDictionary.ContainsKey(key))
            {
                if (oleDictionary[key].photoUrl != newDictionary[key].photoUrl)
                {
                    SavePhotoCache(newDictionary[key].id, newDictionary[key].photoUrl);
                }

            }
            else
            {
                SavePhotoCache(newDictionary[key].id, newDictionary[key].photoUrl);
            }

        }
    }
    /// <summary>
    /// In-memory flag only; it is not persisted.
    /// </summary>
    public bool FireBaseFriendDownLoadFinished { get; set; }




    /// <summary>
    /// Fetches asynchronously and writes the bytes to a file named fbid + "fb.jpg" once the
    /// download callback runs.
    /// </summary>
    void SavePhotoCache(string fbid, string url)
    {
        AppFacade.Instance.GetDownloadManager().LoadFBPhotoAnsy(url, (byte[] texturestr) =>
        {
            UPlayerPrefs.SaveStringInFileAnsy(texturestr, fbid + "fb.jpg");

        });
    }


    /// <summary>
    /// Memory-only gift list, separate from the persisted giftList; both accessors turn null into
    /// an empty list.
    /// </summary>
    private List<Gift> _Gifts = new List<Gift>();

    public List<Gift> Gifts
    {
        get
        {
            if (_Gifts == null)
            {
                _Gifts = new List<Gift>();
            }

            return _Gifts;
        }

        set
        {
            _Gifts = value;
            if (_Gifts == null)
            {
                _Gifts = new List<Gift>();

            }
        }
    }



    public Dictionary<string, FBFriendItem> FakeFriends
    {

        get
        {
            if (m_fakeFriends == null)
                m_fakeFriends = new Dictionary<string, FBFriendItem>();

            return m_fakeFriends;
        }


        // Null becomes an empty dictionary, which is what gets saved.
        set
        {
            m_fakeFriends = value;
            if (m_fakeFriends == null)
                m_fakeFriends = new Dictionary<string, FBFriendItem>();
            CPlayerPrefs.SetString("FireBaseFakeFriendDictionary", JsonConvert.SerializeObject(m_fakeFriends));
        }




    }




    public int FacebookPanelShowTimes
    {
        get
        {
            return facebookPanelShowTimes;
        }

        // Persists each assignment; Initilize restores it with a default of 0.
        set
        {
            facebookPanelShowTimes = value;
            CPlayerPrefs.SetInt("PlayerPopFacebookPanelTimes", facebookPanelShowTimes);
        }
    }

    public string FaceBookImageUrl
    {
        get
        {
            return FacebookImageUrl;
        }
        set
        {
            FacebookImageUrl = value;
            CPlayerPrefs.SetString("FaceBookImageURL", FacebookImageUrl);
        }

    }


}
