/*
 * Holds a snapshot of the player's progress, currency, hints, purchases and settings as
 * JSON-mapped properties, for exchange with a sync server. InitByLocal fills the snapshot from the
 * local data manager, CPlayerPrefs and static fields, and Apply writes a snapshot back into those
 * same stores, overwriting local values and then triggering the refreshes that depend on them.
 * Apply is the only caller of UpdateEconomicData, which parses the embedded economic config
 * string. The remaining methods are helpers that work only on the snapshot's own fields.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;using UnityEngine;

    public class SyncData
    {
        //FB id
        [JsonProperty("FbUserId")]
        public string FbUserId { get; set; }

        [JsonProperty("DeviceId")]
        public string DeviceId { get; set; }

        /// <summary>
        /// Filled by InitByLocal from XUtils.DateTimeToTimeStamp of the device's current local
        /// time; Apply does not read it.
        /// </summary>
        [JsonProperty("SyncDateTime")]
        public long SyncDateTime { get; set; }

        [JsonProperty("UnLockedWorld")]
        public int UnLockedWorld { get; set; }

        [JsonProperty("UnlockedSubWorld")]
        public int UnlockedSubWorld { get; set; }
        [JsonProperty("UnlockedLevel")]
        public int UnlockedLevel { get; set; }
        [JsonProperty("UnlockedMapLevel")]
        public int UnlockedMapLevel { get; set; }
        
        [JsonProperty("UserScore")]
        public int UserScore { get; set; }

        [JsonProperty("ButterflySubworldUnlockLevel")]
        public Dictionary<int, int> ButterflySubworldUnlockLevel { get; set; }
        
        [JsonProperty("ButterflyClaimedBox")]
        public Dictionary<int, int> ButterflyClaimedBox { get; set; }
        
        /// <summary>
        /// InitByLocal always sets this to -1, and Apply never reads it.
        /// </summary>
        [JsonProperty("DynamicLevelEnableGroup")]
        public int DynamicLevelEnableGroup { set; get; }
        
        /// <summary>
        /// Read from the CPlayerPrefs key "PlayerDailySignRoundConfig", defaulting to -1 when the
        /// key is absent.
        /// </summary>
        [JsonProperty("PlayerDailySignRound")]
        public int PlayerDailySignRound { get; set; }
        [JsonProperty("PlayerDailySignRoundData")]
        public string PlayerDailySignRoundData { get; set; }
        /// <summary>
        /// Kept as text; Apply turns it back into a DateTime through CUtils.ConvertTime, passing
        /// 1970-01-01 as the second argument.
        /// </summary>
        [JsonProperty("LastDailySignClaimDate")]
        public string LastDailySignClaimDate { get; set; }
        [JsonProperty("DailySignClaimCount")]
        public int DailySignClaimCount { get; set; }
        
        [JsonProperty("DailyChallengeStars")]
        public int DailyChallengeStars { get; set; }
        [JsonProperty("MultiHintUnlock")]
        public bool MultiHintUnlock { get; set; }
        [JsonProperty("PlayerTag")]
        public string PlayerTag { get; set; }
        
        [JsonProperty("PurchaseRecord")]
        public Dictionary<string,int> PurchaseRecord { get; set; }
        
        //cash
        [JsonProperty("Coin")]
        public int Coin { get; set; }
        [JsonProperty("Hint1")]
        public int Hint1 { get; set; }
        [JsonProperty("Hint2")]
        public int Hint2 { set; get; }
        [JsonProperty("Hint3")]
        public int Hint3 { set; get; }
        
        /// <summary>
        /// Raw JSON string; Apply reparses it only when it is at least 10 characters long and
        /// differs from the locally stored copy.
        /// </summary>
        [JsonProperty("EconomicConfigData")]
        public string EconomicConfigData { set; get; }
        
        [JsonProperty("ShopRandId")]
        public int ShopRandId { set; get; }

        /// <summary>
        /// Turns the world, subworld and level triple into one 1-based level number. For world 0
        /// and subworld 0 it is UnlockedLevel + 1, so level index 4 gives 5.
        /// </summary>
        public int ClassicAbsUnlockedLevel()
        {
           
            if (this.UnLockedWorld == 0 && UnlockedSubWorld == 0)
            {
                return this.UnlockedLevel + 1;
            }
            else
            {
                // The subworld counts from 1, so 1 is subtracted. For example, world 1, subworld
                // 2, level 3 gives (NUM_SUBWORLD + 1) * NUM_LEVEL + NUM_FIRSTLEVEL + 4.
                return (UnLockedWorld * Const.NUM_SUBWORLD + UnlockedSubWorld - 1) * Const.NUM_LEVEL + Const.NUM_FIRSTLEVEL + UnlockedLevel + 1;
            }
        }

        /// <summary>
        /// Adds value to a running per-key total and creates the dictionary on first use. After
        /// InitByLocal or Apply, this dictionary is the same object as ShopData.PurchasedItems, so
        /// changes here also change the local shop data.
        /// </summary>
        public void AddPurchaseRecord(string key, int value)
        {
            if (PurchaseRecord == null)
            {
                PurchaseRecord = new Dictionary<string, int>();
                PurchaseRecord.Add(key,value);
                return;
            }
            if (PurchaseRecord.ContainsKey(key))
            {
                PurchaseRecord[key] += value;
            }
            else
            {
                PurchaseRecord.Add(key,value);
            }
        }

        /// <summary>
        /// Sums the values of every subworld entry. A null or empty dictionary gives 0.
        /// </summary>
        public int ButterflyAllUnlockLevelCount()
        {
            if (ButterflySubworldUnlockLevel == null)
            {
                return 0;
            }
            int butterflySubworldUnlockLevelAll = 0;
            try
            {
                Dictionary<int, int> tempButterflySubworldUnlockLevel = ButterflySubworldUnlockLevel;
                foreach (int TempLevel in tempButterflySubworldUnlockLevel.Keys)
                {
                    butterflySubworldUnlockLevelAll += tempButterflySubworldUnlockLevel[TempLevel];
                }
            }catch(Exception e)
            {
                
            }
            return butterflySubworldUnlockLevelAll;
        }

        public SyncData()
        {
        }

        /// <summary>
        /// Each dictionary is assigned by reference, so the snapshot shares its butterfly and
        /// purchase dictionaries with LevelData and ShopData instead of holding copies.
        /// </summary>
        public virtual void InitByLocal()
        {
            var dataManager = AppFacade.Instance.GetDataManager();
            this.FbUserId = DataSyncManager.FBUserID;
            this.DeviceId = DataSyncManager.DeviceId;
            this.SyncDateTime = XUtils.DateTimeToTimeStamp(DateTime.Now);

            this.UnLockedWorld = dataManager.LevelData.UnlockedWorld;
            this.UnlockedSubWorld = dataManager.LevelData.UnlockedSubWorld;
            this.UnlockedLevel = dataManager.LevelData.UnlockedLevel; //level on level_map
            this.UnlockedMapLevel = dataManager.LevelData.UnlockedMapLevel; //level on title
            
            this.ButterflySubworldUnlockLevel = dataManager.LevelData.ButterflyUnlockLevelDic;
            this.ButterflyClaimedBox = dataManager.LevelData.ButterflyClaimBoxDic;
            
            this.PlayerDailySignRound = CPlayerPrefs.GetInt("PlayerDailySignRoundConfig",-1);
            this.PlayerDailySignRoundData = CPlayerPrefs.GetString("PlayerDailySignRoundData", string.Empty);            
            this.DailySignClaimCount = dataManager.PlayerData.DailySignClaimCount;
            // Invariant culture keeps the stored text independent of the device's regional
            // settings.
            this.LastDailySignClaimDate = dataManager.PlayerData.LastDailySignClaimDate.ToString(CultureInfo.InvariantCulture);
            this.MultiHintUnlock = dataManager.SkillData.MultiHintUnlock;
            this.UserScore = AppFacade.Instance.GetDataManager().ScoreData.All_PlayerScore;
            this.DailyChallengeStars = CUtils.DailyChallengeStarts;
            // player tag 
            this.PlayerTag = AppFacade.Instance.GetDataManager().BusinessData.PlayerTag;
            this.PurchaseRecord = dataManager.ShopData.PurchasedItems;
            this.Coin = dataManager.CurrencyData.CurrentBalance;
            this.Hint1 = dataManager.SkillData.NormalHintRemainCount;
            this.Hint2 = dataManager.SkillData.SpecificHintRemainCount;
            this.Hint3 = dataManager.SkillData.MultiHintRemainCount;
            this.DynamicLevelEnableGroup = -1;
            this.EconomicConfigData = dataManager.PlayerData.EconomicConfigData;
            this.ShopRandId = dataManager.ShopData.RandId;
        }

        /// <summary>
        /// Overwrites local state with the snapshot. Each current world, subworld and level is set
        /// equal to its unlocked value, so play resumes at the furthest unlocked point.
        /// </summary>
        public virtual void Apply()
        {
            var dataManager = AppFacade.Instance.GetDataManager();
            LevelData levelData = dataManager.LevelData;
            dataManager.LevelData.UnlockedWorld = this.UnLockedWorld;
            levelData.CurrentWorld = this.UnLockedWorld;
            dataManager.LevelData.UnlockedSubWorld = this.UnlockedSubWorld;
            levelData.CurrentSubWorld = this.UnlockedSubWorld;
            dataManager.LevelData.UnlockedLevel = this.UnlockedLevel;
            levelData.CurrentLevel = this.UnlockedLevel;
            
            dataManager.LevelData.UnlockedMapLevel = this.UnlockedMapLevel;

            // Null dictionaries from the server are replaced with empty ones, so LevelData and
            // ShopData never receive null. The snapshot keeps the same empty instance.
            if (ButterflySubworldUnlockLevel == null)
            {
                ButterflySubworldUnlockLevel = new Dictionary<int, int>();
            }
            dataManager.LevelData.ButterflyUnlockLevelDic = ButterflySubworldUnlockLevel;
            
            if (ButterflyClaimedBox == null)
            {
                ButterflyClaimedBox = new Dictionary<int, int>();
            }
            dataManager.LevelData.ButterflyClaimBoxDic = ButterflyClaimedBox;

            // Written under the same keys that InitByLocal reads, so a later InitByLocal reads
            // these values back.
            CPlayerPrefs.SetInt("PlayerDailySignRoundConfig",PlayerDailySignRound);
            CPlayerPrefs.SetString("PlayerDailySignRoundData", PlayerDailySignRoundData);
            dataManager.PlayerData.DailySignClaimCount = DailySignClaimCount;
            dataManager.PlayerData.LastDailySignClaimDate =
                CUtils.ConvertTime(LastDailySignClaimDate, new DateTime(1970, 1, 1));
            dataManager.SkillData.MultiHintUnlock = MultiHintUnlock;
            // The score goes two ways: it is stored as LastAllScore and also passed to SyncScore.
            dataManager.ScoreData.LastAllScore = UserScore; //save local
            dataManager.ScoreData.SyncScore(UserScore);
            CUtils.DailyChallengeStarts = DailyChallengeStars;

            if (PurchaseRecord == null)
            {
                PurchaseRecord = new Dictionary<string, int>();
            }
            dataManager.ShopData.PurchasedItems = PurchaseRecord;
            
            // The purchase record is also saved as JSON under the key "PurchasedItem", in addition
            // to being set on ShopData.
            CPlayerPrefs.SetString("PurchasedItem", Newtonsoft.Json.JsonConvert.SerializeObject(PurchaseRecord));

            dataManager.BusinessData.PlayerTag = PlayerTag;
            // Retagging runs only after the tag from the snapshot has been set, so it starts from
            // that tag.
            dataManager.BusinessData.ReTaggingPlayerOwingtoPay();
            dataManager.CurrencyData.SetBalance(this.Coin);
            dataManager.SkillData.NormalHintRemainCount = this.Hint1;
            dataManager.SkillData.SpecificHintRemainCount = this.Hint2;
            dataManager.SkillData.MultiHintRemainCount = Hint3;
            // The economic config is applied after the hint counts are set. It changes only the
            // economic hint values, not the remaining counts set above.
            UpdateEconomicData();

            // The quest manager may be absent, so the refresh happens only when it exists.
            if (AppFacade.Instance.GetEventQuestManager() != null)
            {
                AppFacade.Instance.GetEventQuestManager().RefreshItem();
            }
            // This runs after the butterfly dictionaries have been assigned above, so the unlock
            // check sees the synced values.
            dataManager.ButterflyData.CheckToUnlockSubworld();
            
            // shop spetial
            dataManager.ShopData.RandId = ShopRandId;
            
        }
        
        /// <summary>
        /// Parses a two-level JSON config. The outer object supplies gid and a data string, and
        /// that data string is itself JSON for EconomicData. The new string is stored before
        /// parsing, so a later call with the same text returns early even if parsing threw. Any
        /// exception is caught, which leaves the business and skill values as they were before the
        /// call.
        /// </summary>
        private  void UpdateEconomicData()
        {
            // Strings shorter than 10 characters, including empty ones, leave the local config
            // untouched.
            if (EconomicConfigData == null || EconomicConfigData.Length < 10)
            {
                return;
            }
            DataManager dataManager = AppFacade.Instance.GetDataManager();
            // An identical string means the parsed values are already in place, so parsing is
            // skipped.
            if (dataManager.PlayerData.EconomicConfigData.Equals(EconomicConfigData))
            {
                return;
            }
            dataManager.PlayerData.EconomicConfigData = EconomicConfigData;
            try
            {
                EconomicServerEntities economicServerEntities =
                    JsonConvert.DeserializeObject<EconomicServerEntities>(EconomicConfigData);
                // The group id is applied even when the inner data then turns out to be null.
                dataManager.BusinessData.EconomicGroupAB = economicServerEntities.gid;
                EconomicData economicData = JsonConvert.DeserializeObject<EconomicData>(economicServerEntities.data);
                if (economicData != null)
                {
                    dataManager.BusinessData.EcnomicRewardVideoRatio = economicData.RewardVideoRatio;
                    dataManager.BusinessData.EcnomicProductHintIndex = economicData.ProductHintIndex;
                    dataManager.SkillData.EcnomicNormlHint = economicData.NormalHint;
                    dataManager.SkillData.EcnomicSpecificHint = economicData.SpecificHint;
                    bool isProa = dataManager.PlayerData.IsSubscription;
                    // For subscribers, the multi-hint value is shifted right by one bit, halving
                    // it and rounding down, so 5 becomes 2.
                    if (isProa)
                    {
                        dataManager.SkillData.EcnomicMultiHint = economicData.MultiHint >> 1;
                    }
                    else
                    {
                        dataManager.SkillData.EcnomicMultiHint = economicData.MultiHint;
                    }

                    dataManager.BusinessData.EconomicButterflyMoveCoin = economicData.ButterflyMoveCoin;
                    dataManager.BusinessData.EconomicHalloweenMoveCoin = economicData.HalloweenMoveCoin;
                    // The ready flag is set only after every economic value has been copied from a
                    // non-null EconomicData.
                    dataManager.BusinessData.EconomicIsAready = true;
                }
            }
            catch (Exception e)
            {
                
            }
            
        }
    }
