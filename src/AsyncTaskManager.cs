/*
 * Where the app's named asynchronous tasks report how they ended: done or failed, with the result
 * code their caller gives. "FbLoginDialogShowQueue" holds the dialogs that wait for the save sync
 * after a Facebook login: when it ends with 0 (a first login, a sync that failed or timed out, a
 * save chosen), the one-time login gift (SourceData.FacebookLoginCoin) shows unless it was claimed;
 * 1 means the gift is not due.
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
        if (taskName == "FbLoginDialogShowQueue" && result == 0 && !AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed)
        {
            AppFacade.Instance.GetDataManager().PlayerData.FbLoginGiftClaimed = true;
            DialogController.instance.ShowDialog(DialogType.FBLoginGift, DialogShow.STACK,
                new DialogData(AppFacade.Instance.GetDataManager().SourceData.FacebookLoginCoin));
        }
    }
}
