/*
 * Offers a button that quits the application; Application.Quit does nothing inside the Unity
 * editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class QuitDialog : Dialog
{
    public void OnQuit()
    {
        Application.Quit();
    }
}
