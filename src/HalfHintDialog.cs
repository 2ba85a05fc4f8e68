/*
 * Shows the accumulated half-price hint time and the halved hint cost. On Close it grants that
 * time as a half-price hint period and sets its purchase time to now.
 */
using System;
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class HalfHintDialog : Dialog
{
    public Text text;
    public Text m_HintCostText; 
    public Text m_HalfHintText;
    private float _halfHintTime; 
    // Use this for initialization
    protected override void Start()
    {
        base.Start();
        var datamanager = AppFacade.Instance.GetDataManager();
        UserConfigData config = datamanager.BusinessData.ConfigData;
        if (config == null)
            return;
        var halfHourTime = datamanager.ShopData.PurchaseHalfHourTimes;
        var oneHourTime = datamanager.ShopData.PurchaseOneHourTimes;
        var normalHintCost = datamanager.SkillData.NormalHintCost;
        int halfCost =Mathf.FloorToInt(0.5f*normalHintCost);
        // Hours come from purchases: 0.5 per half-hour purchase plus 1 per one-hour purchase, e.g.
        // 2 and 1 give 2.0.
        _halfHintTime+=0.5f*halfHourTime;
        _halfHintTime+=oneHourTime;
        text.text=string.Format( text.text,_halfHintTime);
        m_HintCostText.text=string.Format(m_HintCostText.text,  normalHintCost);
        m_HalfHintText.text = halfCost.ToString();//购买半价的帮助需要的金币量
        
         
    }

    public override void Close()
    {
        base.Close();
        // One hour is 3.6e10 ticks (a tick is 100 ns), so 1.5 becomes 1 hour 30 minutes. Only the
        // Hours and Minutes components are passed on.
        TimeSpan time = new TimeSpan((long) (_halfHintTime*3.6e10f));
        AppFacade.Instance.GetDataManager().SkillData.AddHintHalfTime(time.Hours,time.Minutes );
        AppFacade.Instance.GetDataManager().SkillData.PurchaseHintHalfTime=DateTime.Now;
    }
}
