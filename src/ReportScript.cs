/*
 * Watches the whole UserData node in Firebase, and if that node has no value, uploads the local
 * level data as JSON under the player's user id, at most once per run.
 */
using Firebase.Database;

public class ReportScript{

    /// <summary>
    /// 上传时上传玩家关卡数据到Firebase
    /// </summary>
    public static void UpLoadData()
    {
        SynchroScript.OnValueChanged(ValueChange);
    }

    /// <summary>
    /// 当firebase中没有用户时创建自己的用户信息
    /// </summary>
    static bool addSelf = false;
    private static void ValueChange(object sender, ValueChangedEventArgs values)
    {
        if (!values.Snapshot.Exists)
        {
            AddSelfDataToFirebase();
        }
    }

    public static void AddSelfDataToFirebase()
    {
        if (addSelf) { return; }
        // The flag is set before the write starts, so a failed write is not retried in this run.
        addSelf = true;
        string json = Newtonsoft.Json.JsonConvert.SerializeObject(AppFacade.Instance.GetDataManager().LevelData);
        BetaLog.Log.Info(json);
        SynchroScript.CreatUser(AppFacade.Instance.GetDataManager().LevelData.UserId, json);
    }
}
