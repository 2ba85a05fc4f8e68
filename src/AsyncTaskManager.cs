/*
 * Where the app's named asynchronous tasks (e.g. "FbLoginDialogShowQueue") report how they ended:
 * done or failed, with the result code their caller gives. Nothing waits on them, so the report is
 * logged.
 */
using UnityEngine;

public class AsyncTaskManager : MonoBehaviour
{
    public void OnAsyncTaskDone(string taskName, int result = 0)
    {
        Report(taskName, AsyncTaskState.done, result);
    }

    public void OnAsyncTaskFail(string taskName, int result)
    {
        Report(taskName, AsyncTaskState.fail, result);
    }

    private void Report(string taskName, AsyncTaskState state, int result)
    {
        BetaLog.Log.Info(string.Format("async task {0}: {1} ({2})", taskName, state, result));
    }
}
