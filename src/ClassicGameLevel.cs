/*
 * Serializable classic level record adding bonus words, a cell type and a star tag.
 */
using System;
/// <summary>
/// 经典关卡的数据对象
/// </summary>
[System.Serializable]
public class ClassicGameLevel:GameLevel
{
    public String bonusWords;//奖励答案
    public int cellType;//文字类型(文字等级)
    /// <summary>
    /// 是否显示值自定义
    /// </summary>
    public int starTag;

}
