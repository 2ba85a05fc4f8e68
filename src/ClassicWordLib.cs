/*
 * The classic word library: worlds, each of sub-worlds, each of levels. Lookups by index answer
 * null past the end, as World and SubWorld do; sub-worlds are also counted across all worlds.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ClassicWordLib : WordLib
{
    public List<World> worldlist = new List<World>();

    public int worldCount
    {
        get { return worldlist.Count; }
    }

    public int GetWorldCount()
    {
        return worldlist.Count;
    }

    public World GetWorldByIndex(int index)
    {
        return index < worldlist.Count ? worldlist[index] : null;
    }

    /// <summary>
    /// Sub-worlds of all worlds together.
    /// </summary>
    public int GetSubWorldCount()
    {
        int count = 0;
        foreach (World world in worldlist)
        {
            count += world.GetSubWordCount();
        }
        return count;
    }

    public SubWorld GetSubWorldByIndex(int worldIndex, int subWorldIndex)
    {
        World world = GetWorldByIndex(worldIndex);
        return world == null ? null : world.GetSubWorldByIndex(subWorldIndex);
    }

    public ClassicGameLevel GetGameLevel(int worldIndex, int subWorldIndex, int levelIndex)
    {
        SubWorld subWorld = GetSubWorldByIndex(worldIndex, subWorldIndex);
        return subWorld == null ? null : subWorld.GetGameLevel(levelIndex);
    }

    public int GetGameLevelCount(int worldIndex, int subWorldIndex)
    {
        SubWorld subWorld = GetSubWorldByIndex(worldIndex, subWorldIndex);
        return subWorld == null ? 0 : subWorld.GetLevelCount();
    }
}
