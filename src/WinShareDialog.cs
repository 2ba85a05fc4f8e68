/*
 * Share popup; its empty Start means the base Dialog Start never runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinShareDialog : Dialog
{
    protected override void Start()
    {
    }
}
