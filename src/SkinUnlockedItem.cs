/*
 * Adds nothing to SkinBaseItem; its Initilize override only calls the base.
 */
using UnityEngine;
using UnityEngine.UI;
using BetaLog;
using EventUtil;

public class SkinUnlockedItem : SkinBaseItem
{

    public override void Initilize()
    {
        base.Initilize();
    }

}
