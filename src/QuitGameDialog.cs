/*
 * A yes/no dialog whose yes answer quits the application, wired after the base Start has run.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitGameDialog : YesNoDialog
{
    protected override void Start()
    {
        base.Start();

        onYesClick = Quit;
    }


    void Quit()
    {
		Application.Quit();
    }
}
