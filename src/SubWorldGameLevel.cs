/*
 * Serializable level map data. A World holds its sub worlds in order, and each SubWorld holds its
 * display info and classic levels. Lookups by index return null at or past the end of a list.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
[Serializable]
public class SubWorldInfo
{
    public string worldName;
    public string mapColor;
    public string MapNum;
}
[Serializable]
public class SubWorld
{
    public int index;
    public SubWorldInfo gameinfo;//小关卡的信息
    public List<ClassicGameLevel> gamelevellist = new List<ClassicGameLevel>();

    public int GetLevelCount()
    {
        return gamelevellist.Count;
    }

    public ClassicGameLevel GetGameLevel(int levelIndex)
    {
        if (levelIndex < gamelevellist.Count)
        {
            return gamelevellist[levelIndex];
        }
        else
            return null;
    }
}

[Serializable]
public class World
{
    public int index;
    public List<SubWorld> subworldlist = new List<SubWorld>();

    public SubWorld GetSubWorldByIndex(int index)
    {
        return index < subworldlist.Count ? subworldlist[index] : null;
    }

    //获取小关卡数量
    public int GetSubWordCount()
    {
        return subworldlist.Count;
    }

    /// <summary>
    /// Sums the level counts of all sub worlds, so sub worlds of 20 and 15 levels give 35.
    /// </summary>
    public int GetLevelCount()
    {
        int allcount = 0;
        for (int i = 0; i < subworldlist.Count; i++)
        {
            allcount += subworldlist[i].GetLevelCount();
        }
        return allcount;
    }
}
