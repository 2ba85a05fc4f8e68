/*
 * The button opens an external community page, then closes the dialog.
 */
using UnityEngine;
using DG.Tweening;

public class WinParentVhildSuitDialog : Dialog
{
    public void BtnClick()
    {
        Application.OpenURL("https://community.example/page/");
        Close();
    }
}
