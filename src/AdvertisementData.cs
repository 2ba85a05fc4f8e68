/*
 * Keeps channel and attribution strings in memory and writes each back to CPlayerPrefs whenever
 * its setter runs. The constructor leaves every field null, so Initilize must run before the
 * getters return stored values. IsHasGroupId is read once in Initilize and set to true by the
 * ChannelGroupId setter, while IsHasConversionData queries CPlayerPrefs on every read.
 */
using UnityEngine;
using Newtonsoft.Json;

public class AdvertisementData : IData
{
    private string m_ChannelGroupId;

    private string m_ChannelConversion;

    /// <summary>
    /// Mirrors whether the channel_organic key existed at Initilize, so the getter needs no prefs
    /// lookup.
    /// </summary>
    private bool m_IsHasGroupId;

    private string m_appsflyerAllData;
    /// <summary>
    /// 初始化
    /// </summary>
    public AdvertisementData ()
    {
    }

    public void Initilize ()
    {
        m_ChannelGroupId = CPlayerPrefs.GetString ("channel_organic");
        m_ChannelConversion = CPlayerPrefs.GetString ("channel_conversion");
        m_appsflyerAllData = CUtils.GetStringPlayerPrefs ("AppsflyerAllData", string.Empty);
        m_IsHasGroupId = CPlayerPrefs.HasKey ("channel_organic");
    }

    public string ChannelGroupId {
        get { return m_ChannelGroupId; }
        set { 
            m_ChannelGroupId = value; 
            CPlayerPrefs.SetString ("channel_organic", value);
            m_IsHasGroupId = true;
        }
    }

    public string ChannelConversion {
        get{ return m_ChannelConversion; }
        set{
            m_ChannelConversion = value;
            CPlayerPrefs.SetString ("channel_conversion", value);
        }
    }

    public bool IsHasGroupId {
        get{ return m_IsHasGroupId;}
    }

    public bool IsHasConversionData {
        get{ return CPlayerPrefs.HasKey ("channel_conversion"); }
    }

    public string AppsflyerAllData {
        get{ return m_appsflyerAllData;}
        set{ 
            m_appsflyerAllData = value;
            CPlayerPrefs.SetString ("AppsflyerAllData", value);
        }
    }
}
