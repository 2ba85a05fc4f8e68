/*
 * Holds the butterfly feature's unlock levels, coin values and per-subworld gifts, and keeps them
 * in step with a cached file and a server copy. The constructor restores the cache id, A/B group
 * and a 1-100 random id from UPlayerPrefs. Initilize applies the cache or the bundled asset
 * through SetButterflyData, then requests the server config. OnLoadSuccess applies and caches the
 * reply, and both reply handlers end with the unlock check that sets the level data's subworld
 * offset.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class ButterflyData : IConfigData{	


	System.String m_CacheFileId;
	public string GroupAB="A";

	/// <summary>
	/// UnlockLevel the unlock check last ran for; it starts at 0, so the first check does nothing
	/// when UnlockLevel is also 0.
	/// </summary>
	int tempTag;

	readonly string CacheFileName="butterflyconfig.json";


	public  ButterflyData()
	{
        m_CacheFileId = UPlayerPrefs.GetString("ButtflyCacheFileId");
        if (UPlayerPrefs.HasKey("ButtflyGroupAB"))
            GroupAB = UPlayerPrefs.GetString("ButtflyGroupAB");
        // A stored value is read into the field so it is not written back. Otherwise the RandId
        // setter saves a fresh roll from 1 to 100, since Random.Range excludes its int upper
        // bound.
        if (UPlayerPrefs.HasKey("ButtflyABRand"))
        {
            m_RandId = UPlayerPrefs.GetInt("ButtflyABRand");
        }
        else
        {
            RandId = UnityEngine.Random.Range(1, 101);
        }
    }


    [JsonProperty("UnlockLevel")]
    public int UnlockLevel { get; set; }

    [JsonProperty("FirstUnlockLevel")]
    public int FirstUnlockLevel { get; set; }

    [JsonProperty("LifeCoin")]
    public int LifeCoin { get; set; }

    [JsonProperty("MoveCoin")]
    public int MoveCoin { get; set; }

    [JsonProperty("Gift")]
    public  List<ButterflySubworldData> Gift { get; set; }



	/// <summary>
	/// Copies only the five JSON-backed values, so the prefs-backed cache id, group and random id
	/// stay as they are. Gift is shared by reference, and null input is ignored. Deserializing a
	/// ButterflyData also runs the constructor, which rereads those prefs.
	/// </summary>
	public void SetButterflyData(ButterflyData data)
	{
        if (data == null) return;

        UnlockLevel = data.UnlockLevel;
		FirstUnlockLevel = data.FirstUnlockLevel;
        LifeCoin = data.LifeCoin;
        MoveCoin = data.MoveCoin;
        Gift = data.Gift;
	}

	/// <summary>
	/// Takes a zero-based index and returns the entry whose subworld number is index + 1. It tries
	/// Gift[index] first, then scans, so index 2 with Gift[2].subworld 4 returns the first entry
	/// numbered 3. With no match the positional entry is returned, and an index of Count or more
	/// gives null.
	/// </summary>
	public ButterflySubworldData GetSubworld(int subworld)
	{

        if (Gift.Count <= subworld)
            return null;

        ButterflySubworldData data = Gift[subworld];

        if (data.subworld != subworld+1)
        {
            foreach (var item in Gift)
            {
                if (item.subworld == subworld+1)
                {
                    data = item;
                    break;
                }
            }
        }

        return data;

    }

    /// <summary>
    /// Finds the subworld entry the same way as GetSubworld, then returns its gift at the
    /// zero-based index, or null if either index is past the end of its list.
    /// </summary>
    public ButterFlyGiftItem GetGift(int subworld, int index)
    {
        if (Gift.Count <= subworld)
            return null;

        ButterflySubworldData data = Gift[subworld];
        if (data.subworld != subworld + 1)
        {
            foreach (var item in Gift)
            {
                if (item.subworld == subworld + 1)
                {
                    data = item;
                    break;
                }
            }
        }

        if(data.GiftItems.Count <= index)
            return null;

        return data.GiftItems[index];

    }


    /// <summary>
    /// The file callback queues the apply and then the server request on the main thread, so cached
    /// values are in place before the request. Null content, or content of 20 characters or fewer,
    /// is skipped, but the request still goes out.
    /// </summary>
    public void Initilize()
	{
        if (UPlayerPrefs.HasFile(CacheFileName))
        {
            UPlayerPrefs.LoadFileAnsy(CacheFileName, (string content) => {
                if (content != null&&content.Length>20)
                {
                    Loom.QueueOnMainThread(() =>
                    {
                        var t = JsonConvert.DeserializeObject<ButterflyData>(content);
                        SetButterflyData(t);
                    });

                }
                Loom.QueueOnMainThread(() =>
                {
                    LoadOnloneConfig();

                });
            });
        }
        else
        {
            string path = string.Format("{0}/{1}", "config", "butterflyconfig");
            var asset = DataHepler.LoadLocalAsset(path, "butterflyconfig");
            var config = JsonConvert.DeserializeObject<ButterflyData>(asset.text);
            SetButterflyData(config);
            LoadOnloneConfig();

        }

        
	}



	 /// <summary>
	 /// Picks the release or sandbox endpoint from IronSourceAgent.GetAppIsRelease, and passes this
	 /// object as the handler together with the stored cache id.
	 /// </summary>
	 void LoadOnloneConfig()
	{

        bool isRelease = IronSourceAgent.GetAppIsRelease();




        if (isRelease)
		{
			DataHepler.LoadServerAsset(this, DataAssetEvent.ButtflyAssetEvent, "http://api.live.example/api/wordMania/initConfig", WWWFormUtils.GetButtflyForm(),m_CacheFileId);
		}
		else
		{
			DataHepler.LoadServerAsset(this, DataAssetEvent.ButtflyAssetEvent, "http://api.sandbox.example/api/wordMania/initConfig", WWWFormUtils.GetButtflyForm(),m_CacheFileId);
		}

	}



	/// <summary>
	/// Text that is not valid JSON throws from JObject.Parse before any state changes. A missing or
	/// empty data field routes to OnLoadError. Otherwise gid and abid are saved, a changed abid is
	/// reported through BQAnalyReport, and the data is applied, checked and written to the cache
	/// file that Initilize reads next time.
	/// </summary>
	public void OnLoadSuccess(string text)
	{
        

		JObject jsonObject = JObject.Parse(text);
		string async_str = Convert.ToString (jsonObject ["data"]);
		if (string.IsNullOrEmpty (async_str)) {
			OnLoadError ("data error");
			return;
		}
		CacheFileId = Convert.ToString (jsonObject ["gid"]);
        string abid = Convert.ToString(jsonObject["abid"]);
        if (GroupAB != abid)
        {
            BQAnalyReport.PlayerTagChange();
        }
        GroupAB= Convert.ToString (jsonObject ["abid"]);
        UPlayerPrefs.SetString("ButtflyGroupAB", GroupAB);
		SetButterflyData (JsonConvert.DeserializeObject<ButterflyData> (async_str));
		CheckUnlockButterfly ();

        UPlayerPrefs.SaveStringInFileAnsy(async_str, CacheFileName);

    }

    /// <summary>
    /// Still runs the unlock check, so values from the cache or the bundled asset take effect.
    /// </summary>
    public void OnLoadError(string error)
	{
        CheckUnlockButterfly();

    }


	public  String CacheFileId{
		get{
			return m_CacheFileId;
		}

		set{
			m_CacheFileId = value;
            UPlayerPrefs.SetString ("ButtflyCacheFileId", value);
		}
	}


	/// <summary>
	/// Recomputes only when UnlockLevel differs from the value it last ran for, so repeated loads
	/// with the same level skip the work.
	/// </summary>
	void CheckUnlockButterfly()
	{
		if (tempTag == UnlockLevel)
			return;

		tempTag = UnlockLevel;
		CheckToUnlockSubworld ();

	}

    /// <summary>
    /// 检查是否到达蝴蝶开启关卡
    /// </summary>
	public  void CheckToUnlockSubworld()
	{
        DataManager dataManager  = AppFacade.Instance.GetDataManager ();
		int level = dataManager.LevelData.CurrentAbsUnlockLevel;



		if (level > UnlockLevel) {


			if (!dataManager.PlayerData.IsButterflyStart)
				dataManager.PlayerData.IsButterflyStart = true;

			// Converts UnlockLevel and the current level to subworld counts: 0 up to
			// NUM_FIRSTLEVEL, then one per NUM_LEVEL levels, rounded up. If NUM_FIRSTLEVEL were 10
			// and NUM_LEVEL 12, UnlockLevel 40 gives 30 and so 3, and level 60 gives 50 and so 5,
			// making ButterflyUnlockSubworld 5 - 3 - 1 = 1.
			int subOfUnlockLevel = 0;
            // 解锁关卡数过去了12。
			int time1 = UnlockLevel - Const.NUM_FIRSTLEVEL;
			int time2 = time1 % Const.NUM_LEVEL;
			if (time1 > Const.NUM_LEVEL) {  
				subOfUnlockLevel = time1 / Const.NUM_LEVEL + (time2 > 0 ?1: 0);
			} else if (time1 > 0) {
				subOfUnlockLevel = 1;
			}

			int subOfCurLevel = 0;
			time1 = level - Const.NUM_FIRSTLEVEL;
			time2 = time1 % Const.NUM_LEVEL;
			if (time1 > Const.NUM_LEVEL) {  
				subOfCurLevel = time1 / Const.NUM_LEVEL + (time2 > 0?1: 0);
			} else if (time1 > 0) {
				subOfCurLevel = 1;
			}

			// Comes out as -1 when both levels fall in the same subworld.
			dataManager.LevelData.ButterflyUnlockSubworld = subOfCurLevel -subOfUnlockLevel - 1;



			// Adds one when FirstUnlockLevel is at or after UnlockLevel, already passed, and
			// before the last level of the unlock subworld from GetSubEndLevel. With the numbers
			// above, that end is 10 + 3 * 12 = 46.
			if (FirstUnlockLevel >= UnlockLevel && FirstUnlockLevel<level&&FirstUnlockLevel<GetSubEndLevel(subOfUnlockLevel)) {

				dataManager.LevelData.ButterflyUnlockSubworld++;

			}
	
		}
	}

	int GetSubEndLevel(int sub)
	{
		if (sub == 0) {

			return Const.NUM_FIRSTLEVEL;

		} else {
			return Const.NUM_FIRSTLEVEL + sub * Const.NUM_LEVEL;

		} 
	}


	/// <summary>
	/// A per-install roll kept across sessions; the setter persists each assignment.
	/// </summary>
	private int m_RandId;
	public int RandId
	{
		get
		{
			return m_RandId;
		}
		set
		{
			m_RandId = value;
			UPlayerPrefs.SetInt("ButtflyABRand", value);
		}
	}



}
