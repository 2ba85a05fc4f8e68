/*
 * Key shop dialog that uses only the base Dialog start-up behaviour.
 */
using UnityEngine;

public class KeyShopDialog : Dialog
{
    protected override void Start()
    {
        base.Start();
    }
}
