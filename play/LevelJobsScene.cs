// The level scene's objects that its bonus words and hints use, as the scene file holds them: the top bar's coin
// balance in the board's UI layer (a coin reward lifts its group above the dialogs and puts it back), the bonus
// reward box's watch and close buttons, and the cell prefab's button, whose tap reaches Cell.SpecificClick (a
// specific hint's pick, or the dictionary of the cell's found words).
using UnityEngine;
using UnityEngine.UI;

public static partial class SceneTable
{
    static void WireLevelJobs(GameObject pool, GameObject board, GameObject master)
    {
        Cell cell = pool.GetComponent<ObjectPool>().cellPrefab;
        cell.gameObject.AddComponent<Button>().onClick.AddPersistentListener(cell, nameof(Cell.SpecificClick));

        AnimationStatus balance = board.GetComponent<GameAniComp>().rubyBalanceAnimation;
        GameObject balanceGroup = Child(master.GetComponent<LevelMaster>().BaseUIGroup.gameObject, "RubyBalance");
        balance.transform.SetParent(balanceGroup.transform, false);
        ExtraWordBox box = board.GetComponent<ExtraWordComponent>().extraWordBox;
        Object.DestroyImmediate(box.rubyBalance.gameObject);
        box.rubyBalance = balance.transform;
        box.watchButton.gameObject.AddComponent<Button>().onClick.AddListener(box.WatchVideo);
        box.closeButton.gameObject.AddComponent<Button>().onClick.AddListener(box.Close);
    }
}
