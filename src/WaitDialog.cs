/*
 * Stacked waiting overlay: StartWait shows it, and Close does nothing until EndWait has set
 * endWait, so only EndWait can dismiss it.
 */
using UnityEngine;
using UnityEngine.UI;

public class WaitDialog : Dialog
{
    public Text LoadText;

    private bool endWait;

    public override void Close()
    {
        if (this.endWait)
        {
            if (IsShowing())
            {
                base.Close();
            }
            else
            {
                DoClose();
                if (onDialogClosed != null)
                    onDialogClosed(this);
            }
        }
    }

    public void StartWait(string text = null)
    {
        // The label changes only when both exist; a null text leaves it as it was.
        if (LoadText != null && text != null)
        {
            LoadText.text = text;
            LoadText.gameObject.SetActive(true);
        }

        this.endWait = false;
        DialogController.instance.ShowDialog(this, DialogShow.STACK);
    }

    public void EndWait()
    {
        this.endWait = true;
        Close();
    }
}
