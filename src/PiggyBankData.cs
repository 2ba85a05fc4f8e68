/*
 * Keeps a piggy bank's balance, level, purchase and popup counters, displayed purchase offers and
 * claim time, and mirrors each of them in player-prefs storage. Initilize loads the stored values
 * straight into the fields, then applies a one-time reset if the ab_purchase key is present. After
 * that, each property setter writes its new value to storage at once, so the stored copy follows
 * every change. Until Initilize runs, the fields hold zero, false or null rather than stored
 * values. GetCurrentState classifies the balance against two thresholds that the caller passes in.
 */
using System.Collections.Generic;
using System;
using Newtonsoft.Json;
using BetaLog;

public class PiggyBankData : IData
{
    public enum State
    {
        Empty,
        Little,
        AboveLimit,
        Full,
    }

    private int m_CurrencyBalance;
    private int m_Level;
    private int m_PurchaseCount;

    private IapItem m_ShowingIap;
    private List<IapItem> m_ShowingIapList;

    private bool m_IsActive;
    private int m_AccountLevel;
    private int m_AccountAnimationLevel;

    private int m_FreeClaimTimes;
    private DateTime m_ClaimTime;

    private int m_Popuptimes;
    private int m_FullPopuptimes;

    public PiggyBankData()
    {
    }

    public void Initilize()
    {
        // These reads go directly to the fields rather than through the setters, so loading writes
        // nothing back to storage.
        m_CurrencyBalance = CPlayerPrefs.GetInt("pb_currency");
        m_Level = CPlayerPrefs.GetInt("pb_level", 0);
        // Both account levels fall back to -10 when no value is stored. The claim, purchase and
        // popup counts below are read with an explicit 0 instead.
        m_AccountLevel = CPlayerPrefs.GetInt("pb_accountlevel", -10);
        m_AccountAnimationLevel = CPlayerPrefs.GetInt("pb_accountAnimationlevel", -10);

        m_FreeClaimTimes = CPlayerPrefs.GetInt("pb_c_1", 0);
        m_PurchaseCount = CPlayerPrefs.GetInt("pb_c_3", 0);

        // The two popup counters live in UPlayerPrefs rather than CPlayerPrefs.
        m_Popuptimes = UPlayerPrefs.GetInt("pb_c_4", 0);
        m_IsActive = CPlayerPrefs.GetBool("pb_active", false);
        m_FullPopuptimes = UPlayerPrefs.GetInt("pb_c_5");

        // Both offers load inside one try block. If the first deserialization throws, the
        // exception is logged, the list is not read, and the method goes on to the claim time.
        try
        {
            m_ShowingIap = JsonConvert.DeserializeObject<IapItem>(CPlayerPrefs.GetString("pb_s_iap"));
            m_ShowingIapList = JsonConvert.DeserializeObject<List<IapItem>>(CPlayerPrefs.GetString("pb_s_iaplist"));
        }
        catch (Exception ex)
        {
            Log.Exception(ex, null);
        }

        if (CPlayerPrefs.HasKey("pb_c_2"))
        {
            // Saved with the current culture; text that this culture cannot parse leaves the claim
            // time unset.
            DateTime claimTime;
            if (DateTime.TryParse(CPlayerPrefs.GetString("pb_c_2"), out claimTime))
            {
                m_ClaimTime = claimTime;
            }
        }

        if (CPlayerPrefs.HasKey("ab_purchase"))
        {
            // 特殊处理，当该用户因购买过猪投入过第一个Animation Box，需要把余额重置为50，级数重置为零，不再活跃
            CurrencyBalance = 50;
            Level = 0;
            AccountLevel = 0;
            AccountAnimationLevel = -10;
            IsActive = false;
            CPlayerPrefs.DeleteKey("ab_purchase");
        }
    }

    public int CurrencyBalance
    {
        get
        {
            return m_CurrencyBalance;
        }
        set
        {
            m_CurrencyBalance = value;
            CPlayerPrefs.SetInt("pb_currency", value);
        }
    }

    public int Level
    {
        get
        {
            return m_Level;
        }
        set
        {
            m_Level = value;
            CPlayerPrefs.SetInt("pb_level", value);
        }
    }

    public int PurchaseCount
    {
        get
        {
            return m_PurchaseCount;
        }
        set
        {
            m_PurchaseCount = value;
            CPlayerPrefs.SetInt("pb_c_3", value);
        }
    }

	public IapItem ShowingIap
	{
		get
		{
			return m_ShowingIap;
		}
		set
		{
			m_ShowingIap = value;
			// A null offer is stored as an empty string and any other offer as its JSON; Initilize
			// reads that text back.
			CPlayerPrefs.SetString ("pb_s_iap", m_ShowingIap == null ? string.Empty : JsonConvert.SerializeObject(value));
		}
	}

	public List<IapItem> ShowingIapList
	{
		get
		{
			return m_ShowingIapList;
		}
		set
		{ 
			m_ShowingIapList = value;
			CPlayerPrefs.SetString ("pb_s_iaplist", m_ShowingIapList == null ? string.Empty : JsonConvert.SerializeObject(value));
		}
	}

    public bool IsActive
    {
        get
        {
            return m_IsActive;
        }
        set
        {
            m_IsActive = value;
            CPlayerPrefs.SetBool("pb_active", value);
        }
    }

    public int AccountLevel
    {
        get
        {
            return m_AccountLevel;
        }
        set
        {
            m_AccountLevel = value;
            CPlayerPrefs.SetInt("pb_accountlevel", value);
        }
    }

    public int AccountAnimationLevel
    {
        get
        {
            return m_AccountAnimationLevel;
        }
        set
        {
            m_AccountAnimationLevel = value;
            CPlayerPrefs.SetInt("pb_accountAnimationlevel", value);
        }
    }

    public int FreeClaimTimes
    {
        get
        {
            return m_FreeClaimTimes;
        }
        set
        {
            m_FreeClaimTimes = value;
            CPlayerPrefs.SetInt("pb_c_1", value);
        }
    }

    public DateTime ClaimTime
    {
        get
        {
            return m_ClaimTime;
        }
        set
        {
            m_ClaimTime = value;
            CPlayerPrefs.SetString("pb_c_2", value.ToString());
        }
    }

    public int Popuptimes
    {
        get
        {
            return m_Popuptimes;
        }
        set
        {
            m_Popuptimes = value;
            UPlayerPrefs.SetString("pb_c_4", value.ToString());
        }
    }

    public int FullPopuptimes
    {
        get
        {
            return m_FullPopuptimes;
        }
        set
        {
            m_FullPopuptimes = value;
            UPlayerPrefs.SetString("pb_c_5", value.ToString());
        }
    }
    /// <summary>
    /// These two are plain in-memory values; nothing in this class loads or saves them.
    /// </summary>
    public int FlowerScore { get; set; }
    public int CreditBalance { get; set; }


    /// <summary>
    /// The checks run in order: a balance of exactly 0 is Empty, below adjustCoins is Little, below
    /// full is AboveLimit, and anything else is Full. With adjustCoins 100 and full 500, a balance
    /// of 250 gives AboveLimit and 500 gives Full. A negative balance falls into Little. If full is
    /// not above adjustCoins, AboveLimit can never be returned.
    /// </summary>
    public State GetCurrentState(int adjustCoins,int full)
    {
        if (CurrencyBalance == 0)
        {
            return State.Empty;
        }

        if (CurrencyBalance < adjustCoins)
        {
            return State.Little;
        }
        if (CurrencyBalance < full)
        {
            return State.AboveLimit;
        }
        return State.Full;
    }
}
