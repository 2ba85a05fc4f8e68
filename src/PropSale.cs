using System;

/// <summary>
/// 道具限时促销信息
/// </summary>
class PropSale
{
    /// <summary>
    /// 道具类型
    /// </summary>
    public PropType propType;
    /// <summary>
    /// 折扣
    /// </summary>
    public float discount;
    /// <summary>
    /// 促销持续 分钟
    /// </summary>
    public int durationMinutes;
    /// <summary>
    /// 此促销的终止时间
    /// </summary>
    public DateTime endTime = DateTime.MinValue;

    public PropSale(PropType propType, float discount, int durationMinutes)
    {
        this.propType = propType;
        this.discount = discount;
        this.durationMinutes = durationMinutes;
    }
}
