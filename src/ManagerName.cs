/*
 * Gives each of the game's manager objects a single shared name string, so code that refers to a
 * manager by name uses one spelling. There is no logic or state, only `const` strings copied into
 * the code that uses them.
 */
using UnityEngine;

public class ManagerName
{
    /// <summary>
    /// Nearly every value matches its field name, but this field is AppflyerManager while its value
    /// is "AppsflyerManager". Code that uses it gets the value, so the value is the spelling that
    /// must match.
    /// </summary>
    public const string AppflyerManager = "AppsflyerManager";
    public const string AdManager = "AdManager";
    public const string DataManager = "DataManager";
    public const string LanguageManager = "LanguageManager";
    public const string PurchaserManager = "PurchaserManager";
    public const string ReportDataManager = "ReportDataManager";
    public const string UpdateWordBankManager = "UpdateWordBankManager";
    public const string DownloadManager = "DownloadManager";
    public const string SoundManager = "SoundManager";
    public const string FireBaseManager = "FireBaseManager";
    public const string FaceBookManager = "FaceBookManager";
    public const string ResourceManager = "ResourceManager";
    public const string LocalNotificationManager = "LocalNotificationManager";
    public const string SceneLoadManager = "SceneLoadManager";
    public const string AppResetDataManager = "AppResetDataManager";
    public const string ActivitysManager = "ActivitysManager";
    public const string BusinessManager = "BusinessManager";
    public const string TimerManager = "TimerManager";
    public const string AdjustManager = "AdjustManager";
    public const string DataSyncManager = "DataSyncManager";
    public const string AsyncTaskManager = "AsyncTaskManager";
    public const string EventQuestManager = "EventQuestManager";
    public const string RetentionTaskManager = "RetentionTaskManager";
    public const string EmailGatherManager = "EmailGatherManager";
    public const string KeyEventManager = "KeyEventManager";
}
