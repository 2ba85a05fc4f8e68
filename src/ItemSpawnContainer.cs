/*
 * Holds one ItemSpawn per item kind of the butterfly game. Besides the lookups it answers what is
 * triggered and generates new butterflies after a step: the level's ButterflyRate is the chance in
 * percent, it grows with every settled step and falls back to the level's initial rate once
 * butterflies come. The kinds take turns in the level's flyOrder; each brings its AddCount
 * butterflies, on hidden empty cells, while fewer than screenCount are on the board.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemSpawnContainer : MonoBehaviour
{
    private static readonly string[] ItemIDs =
    {
        ItemID.PreCell, ItemID.NormalButterfly, ItemID.HintButterfly, ItemID.MoveButterfly, ItemID.CoinButterfly
    };

    private readonly Dictionary<string, ItemSpawn> spawns = new Dictionary<string, ItemSpawn>();
    private ButterFlyGame butterflyGame;
    private int flyOrderIndex;

    public void Init(ButterFlyGame butterflyGame)
    {
        this.butterflyGame = butterflyGame;
        spawns.Clear();
        foreach (string id in ItemIDs)
        {
            spawns[id] = new ItemSpawn(id, butterflyGame);
        }
        flyOrderIndex = 0;
    }

    public void ResetData()
    {
        foreach (ItemSpawn spawn in spawns.Values)
        {
            spawn.triggeredItem.Clear();
        }
    }

    public ItemSpawn GetSpawnByID(string typeID)
    {
        return spawns[typeID];
    }

    public int GetTriggeredItemCount()
    {
        int count = 0;
        foreach (ItemSpawn spawn in spawns.Values)
        {
            count += spawn.triggeredItem.Count;
        }
        return count;
    }

    /// <summary>
    /// The triggered butterflies of every kind; pre-shown cells are never triggered.
    /// </summary>
    public List<ItemEntity> GetTriggerButterfly()
    {
        List<ItemEntity> items = new List<ItemEntity>();
        foreach (ItemSpawn spawn in spawns.Values)
        {
            if (spawn.typeID != ItemID.PreCell)
            {
                items.AddRange(spawn.triggeredItem);
            }
        }
        return items;
    }

    /// <summary>
    /// Answers how many butterflies came; they fly in at once.
    /// </summary>
    public int CheckGenerate()
    {
        GameLevelData levelData = AppFacade.Instance.GetDataManager().LevelData.gameLevelData;
        ButterflyLevelProp prop = levelData.butterflyLevel.butterflyLevelProp;
        if (prop.flyOrder.Count == 0 || Random.Range(0, 100) >= levelData.ButterflyRate)
        {
            return 0;
        }
        string typeID = prop.flyOrder[flyOrderIndex % prop.flyOrder.Count];
        flyOrderIndex++;
        int count = Mathf.Min(AddCountOf(prop, typeID), prop.screenCount - butterflyGame.GetCountOfButterfly());
        List<Cell> cells = butterflyGame.GetUnShowedCellsWithoutItem();
        int generated = 0;
        for (; generated < count && cells.Count > 0; generated++)
        {
            Cell cell = cells[Random.Range(0, cells.Count)];
            cells.Remove(cell);
            ((ButterflyEntity)GetSpawnByID(typeID).GenerateItemAtCell(cell)).ButterflyFlyIn();
        }
        if (generated > 0)
        {
            levelData.ResetButterflyRate();
        }
        return generated;
    }

    private static int AddCountOf(ButterflyLevelProp prop, string typeID)
    {
        switch (typeID)
        {
            case ItemID.HintButterfly:
                return prop.hintButterflyProp.AddCount;
            case ItemID.MoveButterfly:
                return prop.moveButterflyProp.AddCount;
            case ItemID.CoinButterfly:
                return prop.coinButterflyProp.AddCount;
            default:
                return prop.normalButterflyProp.AddCount;
        }
    }
}
