/*
 * Accumulates hint and coin totals for one statistics bucket: counts of three hint kinds, their
 * coin value at the current SkillData prices, plain coins, and a combined coin-equivalent figure.
 * Each Add call adds on top of what is already held, and nothing in the class resets the totals.
 */
using UnityEngine;

public class PropData
{
    public int hint1;
    public int hint1coin;
    public int hint2;
    public int hint2coin;
    public int hint3;
    public int hint3coin;
    public int coin;
    public int equivalent_coin_all;
    public PropData()
    {
        hint1 = 0;
        hint1coin = 0;
        hint2 = 0;
        hint2coin = 0;
        hint3 = 0;
        hint3coin = 0;
        coin = 0;
        equivalent_coin_all = 0;
    }

    /// <summary>
    /// Add奖杯或消耗道具值
    /// </summary>
    /// <param name="hint1"></param>
    /// <param name="hint2"></param>
    /// <param name="hint3"></param>
    /// <param name="coin"></param>
    /// <param name="multi">判断是否需要累加道具价格，获得道具时为true，消耗道具时为false</param>
    public void Add(int hint1,int hint2,int hint3,int coin, bool multi)
    {
        SkillData skillData = AppFacade.Instance.GetDataManager().SkillData;
        // Prices are read at call time, so a later price change does not revalue totals that were
        // already added.
        int hint1coin = hint1 * skillData.NormalHintCost;
        int hint2coin = hint2 * skillData.SpecificHintCost;
        int hint3coin = hint3 * skillData.MultiHintCost;
        int equivalent_coin_all = 0;

        this.hint1 += hint1;
        this.hint1coin += hint1coin;
        this.hint2 += hint2;
        this.hint2coin += hint2coin;
        this.hint3 += hint3;
        this.hint3coin += hint3coin;
        this.coin += coin;

        equivalent_coin_all += coin;
        // Hint value counts toward the equivalent only when no coin changed hands or multi is
        // true, and only for positive counts. With a NormalHintCost of 30, Add(2,0,0,0,false) adds
        // 60, while Add(1,0,0,30,false) adds only the 30 coin.
        if (coin == 0 || multi)
        {
            if (hint1 > 0)
            {
                equivalent_coin_all += hint1coin;
            }
            if (hint2 > 0)
            {
                equivalent_coin_all += hint2coin;
            }
            if (hint3 > 0)
            {
                equivalent_coin_all += hint3coin;
            }
        }

        this.equivalent_coin_all += equivalent_coin_all;
    }
}
