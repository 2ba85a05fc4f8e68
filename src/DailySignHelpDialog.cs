/*
 * Help dialog whose empty Start override means the base Start never runs.
 */
using UnityEngine;
using UnityEngine.UI;

public class DailySignHelpDialog : Dialog
{
    protected override void Start() { }
}
