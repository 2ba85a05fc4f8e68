/*
 * A tab button of the map side bar. ChangeButtonStatus flips it between normal and focused: the
 * matching look shows, and act_onfouce or act_normal tells the window behind the tab.
 */
using System;
using UnityEngine;

public class SlideCaseButton : MonoBehaviour
{
    public GameObject normalLook;
    public GameObject focusLook;

    /// <summary>
    /// True while the tab is focused (its panel open).
    /// </summary>
    [NonSerialized] public bool toggle;
    public Action act_normal;
    public Action act_onfouce;

    public void ChangeButtonStatus()
    {
        toggle = !toggle;
        normalLook.SetActive(!toggle);
        focusLook.SetActive(toggle);
        Action act = toggle ? act_onfouce : act_normal;
        if (act != null)
        {
            act();
        }
    }
}
