/*
 * The game scene's pools: grid cells, butterfly entities and effect objects, each made from its
 * prefab as a child of this object. A recycled object is deactivated and put back under it (a
 * cell hidden again, for the next level to show); callers activate what they allocate.
 */
using UnityEngine;

public class ObjectPool : MonoBehaviour
{
    public static ObjectPool instance;

    public Cell cellPrefab;
    public PreCell preCellPrefab;
    public NormalButterflyEntity normalButterflyPrefab;
    public HintButterflyEntity hintButterflyPrefab;
    public MoveButterflyEntity moveButterflyPrefab;
    public CoinButterflyEntity coinButterflyPrefab;
    public GameObject butterflyTouchEffectNormalPrefab;
    public GameObject butterflyTouchEffectHintPrefab;
    public GameObject butterflyTouchEffectMovePrefab;
    public GameObject butterflyTouchEffectCoinPrefab;
    public GameObject butterflyNormalHintHitedEffectPrefab;
    public GameObject butterflyMoveHintHitedEffectPrefab;
    public GameObject butterflyCoinHintHitedEffectPrefab;
    public GameObject hintDownEffectPrefab;
    public GameObject specificNormalEffectPrefab;
    public GameObject specificSelectEffectPrefab;
    public GameObject multiHintEffectPrefab;
    public GameObject multiHintDownEffectPrefab;
    public GameObject hintFlyTrailEffectPrefab;

    public SimpleObjectPool<Cell> cellPool;
    public SimpleObjectPool<PreCell> PreCellPool;
    public SimpleObjectPool<NormalButterflyEntity> NormalButterflyPool;
    public SimpleObjectPool<HintButterflyEntity> HintButterFlyPool;
    public SimpleObjectPool<MoveButterflyEntity> MoveButterflyPool;
    public SimpleObjectPool<CoinButterflyEntity> CoinButterflyPool;
    public SimpleObjectPool<GameObject> ButterflyTouchEffectPool_Normal;
    public SimpleObjectPool<GameObject> ButterflyTouchEffectPool_Hint;
    public SimpleObjectPool<GameObject> ButterflyTouchEffectPool_Move;
    public SimpleObjectPool<GameObject> ButterflyTouchEffectPool_Coin;
    public SimpleObjectPool<GameObject> ButterflyNormalHintHitedEffectPool;
    public SimpleObjectPool<GameObject> ButterflyMoveHintHitedEffectPool;
    public SimpleObjectPool<GameObject> ButterflyCoinHintHitedEffectPool;
    public SimpleObjectPool<GameObject> HintDownEffectPool;
    public SimpleObjectPool<GameObject> SpecificNormalEffectPool;
    public SimpleObjectPool<GameObject> SpecificSelectEffectPool;
    public SimpleObjectPool<GameObject> MultiHintEffectPool;
    public SimpleObjectPool<GameObject> MultiHintDownEffectPool;
    public SimpleObjectPool<GameObject> HintFlyTrailEffectPool;

    /// <summary>
    /// Builds every pool in Awake, so the pools exist before the Start of other objects loaded with
    /// the scene, which may reach them through instance. Each pool gets a delegate that makes a new
    /// object from its prefab and a delegate that puts an object back.
    /// </summary>
    void Awake()
    {
        instance = this;
        // Cells get their own put-back step because a cell carries shown state and text. Clearing
        // both means a reused cell starts the next level hidden and blank.
        cellPool = new SimpleObjectPool<Cell>(() => Make(cellPrefab), cell =>
        {
            cell.isShown = false;
            cell.HideText();
            PutBack(cell.gameObject);
        });
        // Component prefabs (cells, butterfly entities) go through ComponentPool, and plain effect
        // objects go through ObjectPoolOf. Either way an object is made and put back by the same
        // two helpers.
        PreCellPool = ComponentPool(preCellPrefab);
        NormalButterflyPool = ComponentPool(normalButterflyPrefab);
        HintButterFlyPool = ComponentPool(hintButterflyPrefab);
        MoveButterflyPool = ComponentPool(moveButterflyPrefab);
        CoinButterflyPool = ComponentPool(coinButterflyPrefab);
        ButterflyTouchEffectPool_Normal = ObjectPoolOf(butterflyTouchEffectNormalPrefab);
        ButterflyTouchEffectPool_Hint = ObjectPoolOf(butterflyTouchEffectHintPrefab);
        ButterflyTouchEffectPool_Move = ObjectPoolOf(butterflyTouchEffectMovePrefab);
        ButterflyTouchEffectPool_Coin = ObjectPoolOf(butterflyTouchEffectCoinPrefab);
        ButterflyNormalHintHitedEffectPool = ObjectPoolOf(butterflyNormalHintHitedEffectPrefab);
        ButterflyMoveHintHitedEffectPool = ObjectPoolOf(butterflyMoveHintHitedEffectPrefab);
        ButterflyCoinHintHitedEffectPool = ObjectPoolOf(butterflyCoinHintHitedEffectPrefab);
        HintDownEffectPool = ObjectPoolOf(hintDownEffectPrefab);
        SpecificNormalEffectPool = ObjectPoolOf(specificNormalEffectPrefab);
        SpecificSelectEffectPool = ObjectPoolOf(specificSelectEffectPrefab);
        MultiHintEffectPool = ObjectPoolOf(multiHintEffectPrefab);
        MultiHintDownEffectPool = ObjectPoolOf(multiHintDownEffectPrefab);
        HintFlyTrailEffectPool = ObjectPoolOf(hintFlyTrailEffectPrefab);
    }

    /// <summary>
    /// The pool hands out the component, but putting an item back acts on the GameObject that holds
    /// it.
    /// </summary>
    private SimpleObjectPool<T> ComponentPool<T>(T prefab) where T : Component
    {
        return new SimpleObjectPool<T>(() => Make(prefab), item => PutBack(item.gameObject));
    }

    private SimpleObjectPool<GameObject> ObjectPoolOf(GameObject prefab)
    {
        // PutBack fits the put-back delegate directly, because these pools hold GameObjects
        // themselves.
        return new SimpleObjectPool<GameObject>(() => Make(prefab), PutBack);
    }

    private T Make<T>(T prefab) where T : Object
    {
        // Instantiate with this transform as parent, so a new object sits under the pool like a
        // recycled one.
        T made = Instantiate(prefab, transform);
        // Make serves both kinds of prefab. If T is GameObject, the cast yields the object itself;
        // otherwise the made component's gameObject is used.
        GameObject go = made as GameObject ?? (made as Component).gameObject;
        // A fresh object starts inactive, matching a recycled one, so callers activate either kind
        // the same way.
        go.SetActive(false);
        return made;
    }

    private void PutBack(GameObject item)
    {
        // An item that is already destroyed or null is skipped, with nothing reparented.
        if (item == null)
        {
            return;
        }
        item.SetActive(false);
        // Passing false keeps the item's local position, rotation and scale as they were under its
        // last parent.
        item.transform.SetParent(transform, false);
    }
}
