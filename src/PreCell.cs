/*
 * Item that reveals its cell's letter at once: Init marks the cell shown, moves it under the
 * game's shown-cell transform and writes its letter in black, while Triggered does nothing.
 */
using UnityEngine;

public class PreCell : ItemEntity {
    public override void Init(ItemSpawn itemSpawn, Cell cell) {
        base.Init(itemSpawn, cell);
        AttachedCell.isShown = true;
        AttachedCell.letterText.color = Color.white;
        cell.transform.SetParent(itemSpawn.butterflyGame.cellShowTrans);
        AttachedCell.letterText.text = AttachedCell.letter;
        AttachedCell.letterText.color = Color.black;
    }

    public override void Triggered() { }
}
