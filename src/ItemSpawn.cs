/*
 * Spawner of one kind of board item (pre-shown cell or one of the butterflies), by its two-digit
 * type id: it takes the item from its pool, puts it on a cell, and keeps the items of its kind that
 * a found word has triggered until they are balanced.
 */
using System.Collections.Generic;

public class ItemSpawn
{
    public readonly string typeID;
    public readonly ButterFlyGame butterflyGame;
    public List<ItemEntity> triggeredItem = new List<ItemEntity>();

    public ItemSpawn(string typeID, ButterFlyGame butterflyGame)
    {
        this.typeID = typeID;
        this.butterflyGame = butterflyGame;
    }

    public ItemEntity GenerateItemAtCell(Cell cell)
    {
        ItemEntity item = Allocate();
        item.itemID = typeID;
        item.transform.SetParent(cell.transform, false);
        item.transform.localPosition = UnityEngine.Vector3.zero;
        item.Init(this, cell);
        item.AfterInit();
        return item;
    }

    private ItemEntity Allocate()
    {
        switch (typeID)
        {
            case ItemID.PreCell:
                return ObjectPool.instance.PreCellPool.Allocate();
            case ItemID.NormalButterfly:
                return ObjectPool.instance.NormalButterflyPool.Allocate();
            case ItemID.HintButterfly:
                return ObjectPool.instance.HintButterFlyPool.Allocate();
            case ItemID.MoveButterfly:
                return ObjectPool.instance.MoveButterflyPool.Allocate();
            default:
                return ObjectPool.instance.CoinButterflyPool.Allocate();
        }
    }
}
