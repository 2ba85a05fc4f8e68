/*
 * Holds butterfly-mode level data. ButterFlyWordLib keeps its levels in index order, and
 * ButterFlyGameLevel adds serialized per-level settings to GameLevel: moves, target score, and
 * collectible counts and rates.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ButterFlyWordLib : WordLib
{
    public List<ButterFlyGameLevel> gamelevellist = new List<ButterFlyGameLevel>();
    public ButterFlyGameLevel GetGameLevel(int index)
    {
        // An index at or past the count returns null.
        if (index < gamelevellist.Count)
        {
            return gamelevellist[index];
        }
        else
            return null;
    }

    public int GetGameLevelCount()
    {
        return gamelevellist != null ? gamelevellist.Count : 0;
    }
}
[Serializable]
public class ButterFlyGameLevel : GameLevel
{
    public string bonusWords;//彩蛋小动物
    public string itemLayout;//宝石布局
    public int moves;//步数
    public int target;// 每关目标分数

    public int butterflyRate;//出现可收集道具的概率
    public int butterflyLowestRate;//可收集道具的最低概率
    public int butterflyInitCount;
    public int butterflyMaxCount;
}
