/*
 * Places a collectible piece on a board cell, sizes it to fit, and later returns it to its pool.
 * Init links the piece and cell both ways before scaling it, Triggered records it with the
 * spawner, and SelfRecycle clears the cell link and then pools the piece by itemID, after a
 * 1.3-second wait when active.
 */
using System.Collections;
using UnityEngine;

public abstract class ItemEntity : MonoBehaviour
{
    public int triggeredDepth = 0;

    public int index = 0;

    protected ItemSpawn itemSpawn;

    [HideInInspector]
    public string itemID;

    [HideInInspector]
    public Cell AttachedCell;

    protected float scaleRatio;


    public virtual void SetActive(bool active)
    {
        this.gameObject.SetActive(active);
    }

    // 根据关卡尺寸与蝴蝶自带比例，调整蝴蝶大小
    protected void AdjustElementSize(Cell cell)
    {
        // Base scale is the cell size over 120, so a 60-unit cell gives 0.5.
        this.transform.localScale = Vector3.one * (cell._cellSize / 120.0f);
        scaleRatio = UnityEngine.Random.Range(LevelMaster.instance.artParam.lowestEnterScale, LevelMaster.instance.artParam.highestEnterScale);
        // The random factor multiplies the cell-based scale, so a 0.5 base and a 1.2 ratio give
        // 0.6.
        this.transform.localScale *= scaleRatio;
    }

    public virtual void Init(ItemSpawn itemSpawn, Cell cell)
    {
        this.itemSpawn = itemSpawn;
        AttachedCell = cell;
        // SelfRecycle clears this back-reference.
        AttachedCell.itemEntity = this;
        SetActive(true);
        AdjustElementSize(cell);
    }

    public virtual void AfterInit()
    {

    }

    public virtual void Triggered()
    {
        // Uses the itemSpawn stored by Init, so Init must run first.
        itemSpawn.triggeredItem.Add(this);
    }

    public virtual void Balance()
    {

    }

    /// <summary>
    /// 装回对象池
    /// </summary>
    public virtual void SelfRecycle()
    {
        if (AttachedCell != null)
        {
            if (AttachedCell.itemEntity != null)
            {
                AttachedCell.itemEntity = null;
            }
            AttachedCell = null;
        }

        // WHY：已经选中的蝴蝶有动画，需要给动画时间，所以这里使用协程延迟
        if (this.isActiveAndEnabled)
        {
            // A coroutine can only start on an active, enabled behaviour, so an inactive piece
            // skips the delay and recycles at once.
            StartCoroutine(SelfRecycleCor());
        }
        else
        {
            SelfRecycleMethod(itemID);
        }
    }

    IEnumerator SelfRecycleCor()
    {
        yield return new WaitForSeconds(1.3f);
        SelfRecycleMethod(this.itemID);
    }

    void SelfRecycleMethod(string id)
    {
        // An `as` cast that fails to match the subtype passes null to the pool.
        switch (id)
        {
            case "00":
                ObjectPool.instance.PreCellPool.Recycle(this as PreCell);
                break;
            case "01":
                ObjectPool.instance.NormalButterflyPool.Recycle(this as NormalButterflyEntity);
                break;
            case "02":
                ObjectPool.instance.HintButterFlyPool.Recycle(this as HintButterflyEntity);
                break;
            case "03":
                ObjectPool.instance.MoveButterflyPool.Recycle(this as MoveButterflyEntity);
                break;
            case "04":
                ObjectPool.instance.CoinButterflyPool.Recycle(this as CoinButterflyEntity);
                break;
            default:
                break;
        }
    }
}
