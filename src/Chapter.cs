/*
 * Groups butterfly levels under a chapter index; GetGameLevel returns null for an index at or past
 * the level count.
 */
using UnityEngine;
using System.Collections.Generic;
public class Chapter
{
    public int index;
    public List<ButterFlyGameLevel> gamelevellist = new List<ButterFlyGameLevel>();

    public int GetLevelCount()
    {
        return gamelevellist.Count;
    }

    public ButterFlyGameLevel GetGameLevel(int levelIndex)
    {
        return levelIndex < gamelevellist.Count ? gamelevellist[levelIndex] : null;
    }
}
