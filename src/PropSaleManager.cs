/*
 * Keeps a saved queue of timed hint discounts for each prop type, so that sales added back to back
 * run one after another. Init loads the list from player prefs, or on first run builds it from the
 * hint half-price end times in SkillData; every change rewrites the whole list as JSON under one
 * key. For a given type, the earliest entry in the list is the running sale and the newest entry
 * marks when the whole chain ends. Expired entries are removed lazily: AddPropSale removes all of
 * them for the type, CheckToGetSaleEndTime one per call, and IsDuringSale calls the latter to get
 * that cleanup.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;
class PropSaleManager
{
    /// <summary>
    /// Holds entries for all prop types in insertion order. Init must run before any other method,
    /// because every lookup reads Count on this list.
    /// </summary>
    List<PropSale> allPropSale;

    public PropSaleManager()
    {

    }

    public void Init()
    {
        if (UPlayerPrefs.HasKey("AllPropSaleItem"))
        {
            allPropSale = XUtils.GetPlayerDataPlayerPrefs<List<PropSale>>("AllPropSaleItem");
            if (allPropSale == null)
            {
                allPropSale = new List<PropSale>();
            }
        }
        else
        {
            // Seeding happens only when no list has been saved; after the first save, the
            // SkillData end times are not read here again.
            allPropSale = new List<PropSale>();
            System.DateTime currentTime = System.DateTime.Now;
            System.TimeSpan span;
            //HintMulti
            span = AppFacade.Instance.GetDataManager().SkillData.MultiHintHalfTime.Subtract(currentTime);
            if (span.TotalSeconds > 0)
            {
                // The duration is the remaining time truncated to whole minutes, so 90.7 minutes
                // left gives 90. endTime is then overwritten with the exact stored end, so the
                // truncation does not shorten the sale.
                var sale = new PropSale(PropType.multiHint, 0.5f, (int)(span.TotalMinutes));
                sale.endTime = AppFacade.Instance.GetDataManager().SkillData.MultiHintHalfTime;
                allPropSale.Add(sale);
            }
            span = AppFacade.Instance.GetDataManager().SkillData.SpecificHintHalfTime.Subtract(currentTime);
            if (span.TotalSeconds > 0)
            {
                var sale = new PropSale(PropType.specificHint, 0.5f, (int)(span.TotalMinutes));
                sale.endTime =  AppFacade.Instance.GetDataManager().SkillData.SpecificHintHalfTime;
                allPropSale.Add(sale);
            }
            span = AppFacade.Instance.GetDataManager().SkillData.HintHalfTime.Subtract(currentTime);
            if (span.TotalSeconds > 0)
            {
                var sale = new PropSale(PropType.normalHint, 0.5f, (int)(span.TotalMinutes));
                sale.endTime = AppFacade.Instance.GetDataManager().SkillData.HintHalfTime;
                allPropSale.Add(sale);
            }
            SaveAllPropSale(allPropSale);
        }
    }

    void SaveAllPropSale(List<PropSale> allPropSale)
    {
        UPlayerPrefs.SetString("AllPropSaleItem", JsonConvert.SerializeObject(allPropSale));
    }

    /// <summary>
    /// Scans from the end and returns the newest entry of the type, whose endTime closes the chain;
    /// returns null when the type has none.
    /// </summary>
    PropSale getLastSaleItem(PropType propType)
    {
        int count = allPropSale.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            if (allPropSale[i].propType == propType)
            {
                return allPropSale[i];
            }
        }
        return null;
    }

    PropSale getFirstSaleItem(PropType propType)
    {
        int count = allPropSale.Count;
        for (int i = 0; i < count; i++)
        {
            if (allPropSale[i].propType == propType)
            {
                return allPropSale[i];
            }
        }
        return null;
    }

    public void AddPropSale(PropType propType, float discount, int durationMinutes)
    {
        System.DateTime time = System.DateTime.Now;
        PropSale firstSale = getFirstSaleItem(propType);
        // Expired entries of the type are removed from the front until one still running is found.
        if (firstSale != null)
        {
            //Validation,remeve invalid sale item
            while (firstSale != null && time >= firstSale.endTime)
            {
                allPropSale.Remove(firstSale);
                firstSale = getFirstSaleItem(propType);
            }
        }

        PropSale sale = new PropSale(propType, discount, durationMinutes);
        PropSale lastSale = getLastSaleItem(propType);
        if (lastSale == null)
        {
            // With no entry of this type left, the new sale starts counting from now.
            sale.endTime = System.DateTime.Now + new System.TimeSpan(0, durationMinutes, 0);
        }
        else
        {
            // Chains the new sale onto the last one. If the last sale ends at 12:00 and 30 minutes
            // are added, the new one ends at 12:30 rather than 30 minutes from now, and it waits
            // in the queue behind the earlier entries.
            sale.endTime = lastSale.endTime + new System.TimeSpan(0, durationMinutes, 0);
        }
        
        allPropSale.Add(sale);

        SaveAllPropSale(allPropSale);
    }

    /// <summary>
    /// Returns the discount of the earliest entry without comparing its endTime to the clock;
    /// returns 1.0 when the type has no entry.
    /// </summary>
    public float GetPropDiscount(PropType propType)
    {
        PropSale sale = getFirstSaleItem(propType);
        if (sale != null)
        {
            return sale.discount;
        }

        return 1.0f;
    }

    /// <summary>
    /// Removes the earliest entry if it has ended and saves that change, then returns the end of
    /// the whole chain taken from the newest remaining entry. Returns DateTime.MinValue when the
    /// type has no entry, either before or after the removal.
    /// </summary>
    public System.DateTime CheckToGetSaleEndTime(PropType propType)
    {
        PropSale firstSale = getFirstSaleItem(propType);
        if (firstSale == null)
        {
            return System.DateTime.MinValue;
        }

        System.DateTime currentTime = System.DateTime.Now;

        if (currentTime >= firstSale.endTime)
        {
            allPropSale.Remove(firstSale);
            SaveAllPropSale(allPropSale);
        }
        

        PropSale lastSale = getLastSaleItem(propType);

        if (lastSale != null)
        {
            return lastSale.endTime;
        }

        return System.DateTime.MinValue;
    }

    public bool IsDuringSale(PropType propType)
    {
        CheckToGetSaleEndTime(propType);    //为了清除过期的促销活动

        PropSale sale = getLastSaleItem(propType);
        if (sale != null)
        {
            // Tests the newest entry, so the sale counts as running until the chain's last end
            // time, even while earlier links in the chain have expired.
            if (sale.endTime > System.DateTime.Now)
            {
                return true;
            }
        }

        return false;
    }
}
