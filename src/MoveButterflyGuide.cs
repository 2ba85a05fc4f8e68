/*
 * Points the arrow at the butterfly-game item "03" and moves that item 500 units along negative
 * local z while shown; OnDisable undoes the offset, so enable and disable must come in pairs.
 */
using UnityEngine;

public class MoveButterflyGuide : NoviceGuide
{
    public Transform arrow;
    private ItemEntity entity;

    private void OnEnable()
    {
        entity = (LevelMaster.instance.gamePtr as ButterFlyGame).GetCellWithItem("03").itemEntity;
        entity.transform.localPosition += new Vector3(0, 0, -500);
        arrow.transform.position = entity.transform.position;
    }

    private void OnDisable()
    {
        entity.transform.localPosition -= new Vector3(0, 0, -500);
    }
}
