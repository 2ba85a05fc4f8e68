/*
 * Asset holding the list of daily levels, with lookup by index and a level count; the count treats
 * a missing list as empty.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Every daily word data store in this object which is also a json object for pre-config daily game levels
/// </summary>
public class DailyWordLib : WordLib 
{
	public List<DailyGameLevel> gamelevellist = new List<DailyGameLevel>();

    public DailyGameLevel GetGameLevel(int index)
    {
        // An index at or past the end of the list returns null instead of throwing.
        if (index < gamelevellist.Count)
        {
            return gamelevellist[index];
        }
        return null;
    }

    public int GetGameLevelCount()
    {
        if(gamelevellist != null)
            return gamelevellist.Count;

        return 0;
    }
}
