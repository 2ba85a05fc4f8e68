/*
 * Applies startup settings: 30 fps, no multi-touch, and forwards logged exceptions with their
 * stack traces to ReportDataManager.
 */
using UnityEngine;
using UnityEngine.Events;

public class AppConfig
{
    public static void Init()
    {
        Application.targetFrameRate = 30;

        CPlayerPrefs.useRijndael(false);

        CatchunHandleException();

        Input.multiTouchEnabled = false;
    }

    private static void CatchunHandleException()
    {
        Application.logMessageReceived += delegate (string condition, string trace, LogType type) {
            // Only LogType.Exception matches; errors and asserts are not forwarded.
            if (type.ToString() == "Exception")
            {
                ReportDataManager.PostUseExceptoin_new(condition, trace);
            }
        };
         
    }
}
