/*
 * Data shapes for server responses and local tables: a business-config envelope whose records are
 * decoded in place, plus background, effect and sale records.
 */
using System.Collections.Generic;

//获取商业化配置
public class NetSuperData
{
    public NetConfigData data;
    public int code;
}

public class NetConfigData
{
    public string groupId;
    public List<NetBusinessLevel> records;

    /// <summary>
    /// Calls DESEncryptProperty on each record, which replaces userLevel and initUrl with the
    /// output of DESEncrypt.DesDecryptECB. Running it twice applies that call twice, and records
    /// must not be null.
    /// </summary>
    public void DESEncryptBusiness()
    {
        for (int j = 0; j < records.Count; j++)
        {
            records[j].DESEncryptProperty();
        }
    }
}
    


//获取网络上商业化列表BusinessLevel
public class NetBusinessLevel
{
    public string initUrl; //注意url请求地址，这个地址若带有campaign不为空的情况说清算地址必须带上campaign_id

    public string userLevel; //数据神策用户等级

    public void DESEncryptProperty()
    {

        userLevel = DESEncrypt.DesDecryptECB(userLevel);
        initUrl = DESEncrypt.DesDecryptECB(initUrl);


    }

}
//获取IAP配置
public class NetIapData
{
    public NetConfigIapData data;
    public int code;
}


//远程背景商品的数据结构
public class OnlineBackgroundData
{
    public int id;
    public string name;
    public string url;
}

//本地背景特效对应表
public class LocalBackgroundEffectData
{
    public string LevelId;
    public string EffectName;
}
public class LocalBackgroundEffectList
{
    public List<LocalBackgroundEffectData> ListEffect = new List<LocalBackgroundEffectData>();
    //通过背景商品获取所使用的特效prefabName
    public string GetEffectNameByLevelId(string levelId)
    {
        // Returns the EffectName of the first entry whose LevelId equals levelId, or an empty
        // string when none matches. Each entry's LevelId must be non-null.
        for (int i = 0; i < ListEffect.Count; i++)
        {
            if (ListEffect[i].LevelId.Equals(levelId))
            {
                return ListEffect[i].EffectName;
            }
        }
        return string.Empty;
    }
}


//存本地的促销数据结构  
public class OnLevelSaleData
{

    public string ActionName;
    public string WorldId;
    public string SubWorldId;
    public string Duration;

    /// <summary>
    /// These defaults apply when nothing else sets the fields; every value, including the duration,
    /// is text.
    /// </summary>
    public OnLevelSaleData()
    {
        ActionName = "Level_On_Sale";
        WorldId = "1";
        SubWorldId = "1";
        Duration = "24";
    }
}
// iap独立促销
public class OnTimeSaleData
{
    public string ProductId;        //商品id
    public string BegainTime;       //开始日期
    public string EndTime;         //结束日期
}
