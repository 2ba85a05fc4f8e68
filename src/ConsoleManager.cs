/*
 * The debug console's switches, set on the scene object: a release build (AppIsRelease) hides the
 * console and debug logging, UseTestURL sends requests to the sandbox servers, OpenActivity turns
 * the activities on, ShowAssistAnswer shows the answers in the grid.
 */
using UnityEngine;

public class ConsoleManager : MonoBehaviour
{
    public static ConsoleManager _instacne;

    public bool AppIsRelease = true;
    public bool UseTestURL = false;
    public bool OpenActivity = true;
    public bool ShowAssistAnswer = false;

    void Awake()
    {
        _instacne = this;
    }
}
