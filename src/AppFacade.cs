/// <summary>
/// Gives the program one shared entry point through which every manager is fetched; Instance
/// creates it on first use. Each getter checks its own static field and calls the inherited
/// GetManager with a string name only while that field is null, then keeps the result for later
/// calls. Because the cache fields are static, they are shared by every AppFacade object, not only
/// by the one Instance returns. Other classes, such as BigActivitysData and DataHepler, reach their
/// managers only through these getters.
/// </summary>
public class AppFacade : Facade
{
    #region SIngleTon

    private static AppFacade _instance;

    /// <summary>
    /// Creates the AppFacade on the first read and returns that same object on every later read;
    /// there is no locking.
    /// </summary>
    public static AppFacade Instance {
        get {
            if (_instance == null) {
                _instance = new AppFacade ();
            }

            return _instance;
        }
    }

    #endregion

    #region Manager

    /// <summary>
    /// Static caches, each filled by its matching getter below. Each stays null until that getter
    /// first receives a non-null manager, and nothing shown here clears them.
    /// </summary>
    private static AdManager _adManager;

    private static AppsflyerManager _appsFlyerManager;

    private static DataManager _dataManager;

    private static DownLoadManager _downloadManager;

    private static FaceBookManager _faceBookManager;

    private static FireBaseManager _fireBaseManager;

    private static LanguageManager _languageManager;

    private static PurchaserManager _purchaserManager;

    private static ReportDataManager _reportDataManager;

    private static ResourceManager _resourceManager;

    private static UpdateWordBankManager _updateWordBankManager;

    private static LocalNotificationManager _localNotificationManager;

    private static SceneLoadManager _sceneLoadManager;

    private static TimersManager _timerManager;

    private static DataSyncManager _dataSyncManager;

    private static AppResetDataManager _appResetDataManager;

    private static AsyncTaskManager _asyncTaskManager;

    private static EmailGatherManager _emailGatherManager;

    private static EventQuestManager _eventQuestManager;

    private static KeyEventManager _KeyEventManager;

    #endregion

    #region GetManager

    /// <summary>
    /// Returns the cached manager, or looks it up by name on the first call. Every getter below
    /// repeats this pattern.
    /// </summary>
    public AdManager GetAdManager ()
    {
        if (_adManager != null)
            return _adManager;

        // If GetManager returns null, the field stays null, so the next call does the lookup again
        // instead of returning a cached null.
        _adManager = GetManager<AdManager> ("AdManager");

        return _adManager;
    }

    public AppsflyerManager GetAppsFlyerManager ()
    {
        if (_appsFlyerManager != null)
            return _appsFlyerManager;

        _appsFlyerManager = GetManager<AppsflyerManager> ("AppsflyerManager");

        return _appsFlyerManager;
    }

    public DataManager GetDataManager ()
    {
        if (_dataManager != null)
            return _dataManager;

        // Read by BigActivitysData and DataHepler for LevelData.CurrentAbsUnlockLevel, which gates
        // the event and the new-player check.
        _dataManager = GetManager<DataManager> ("DataManager");

        return _dataManager;
    }

    public DownLoadManager GetDownloadManager ()
    {
        if (_downloadManager != null)
            return _downloadManager;

        // The name passed is DownloadManager, which differs in case from the type name
        // DownLoadManager. The lookup goes by this string, so keep it unchanged when renaming the
        // type.
        _downloadManager = GetManager<DownLoadManager> ("DownloadManager");

        return _downloadManager;
    }

    public FaceBookManager GetFaceBookManager ()
    {
        if (_faceBookManager != null)
            return _faceBookManager;

        _faceBookManager = GetManager<FaceBookManager> ("FaceBookManager");

        return _faceBookManager;
    }

    public FireBaseManager GetFireBaseManager ()
    {
        if (_fireBaseManager != null)
            return _fireBaseManager;

        _fireBaseManager = GetManager<FireBaseManager> ("FireBaseManager");

        return _fireBaseManager;
    }

    public LanguageManager GetLanguageManager ()
    {
        if (_languageManager != null)
            return _languageManager;

        _languageManager = GetManager<LanguageManager> ("LanguageManager");

        return _languageManager;
    }

    public PurchaserManager GetPurchaserManager ()
    {
        if (_purchaserManager != null)
            return _purchaserManager;

        _purchaserManager = GetManager<PurchaserManager> ("PurchaserManager");

        return _purchaserManager;
    }

    public ReportDataManager GetReportDataManager ()
    {
        if (_reportDataManager != null)
            return _reportDataManager;

        _reportDataManager = GetManager<ReportDataManager> ("ReportDataManager");

        return _reportDataManager;
    }

    public ResourceManager GetResourceManager ()
    {
        if (_resourceManager != null)
            return _resourceManager;

        // DataHepler.LoadLocalAsset loads TextAssets through this manager.
        _resourceManager = GetManager<ResourceManager> ("ResourceManager");

        return _resourceManager;
    }

    public UpdateWordBankManager GetUpdateWordBankManager ()
    {
        if (_updateWordBankManager != null)
            return _updateWordBankManager;

        _updateWordBankManager = GetManager<UpdateWordBankManager> ("UpdateWordBankManager");

        return _updateWordBankManager;
    }

    public LocalNotificationManager GetLocalNotificationManager ()
    {
        if (_localNotificationManager != null)
            return _localNotificationManager;

        _localNotificationManager = GetManager<LocalNotificationManager> ("LocalNotificationManager");

        return _localNotificationManager;
    }

    public SceneLoadManager GetSceneLoadManager ()
    {
        if (_sceneLoadManager != null)
            return _sceneLoadManager;

        // BigActivitysData.SetHalloweenState uses this manager to load the Login scene whenever
        // the event state changes.
        _sceneLoadManager = GetManager<SceneLoadManager> ("SceneLoadManager");

        return _sceneLoadManager;
    }

    public TimersManager GetTimerManager ()
    {
        if (_timerManager != null)
            return _timerManager;

        // The name passed is TimerManager, while the type is TimersManager; the lookup uses the
        // string, not the type name.
        _timerManager = GetManager<TimersManager> ("TimerManager");

        return _timerManager;
    }

    public DataSyncManager GetDataSyncManager ()
    {
        if (_dataSyncManager != null)
            return _dataSyncManager;

        _dataSyncManager = GetManager<DataSyncManager> ("DataSyncManager");

        return _dataSyncManager;
    }

    public AppResetDataManager GetAppResetDataManager ()
    {
        if (_appResetDataManager != null)
            return _appResetDataManager;

        _appResetDataManager = GetManager<AppResetDataManager> ("AppResetDataManager");

        return _appResetDataManager;
    }

    public AsyncTaskManager GetAsyncTaskManager ()
    {
        if (_asyncTaskManager != null)
            return _asyncTaskManager;

        _asyncTaskManager = GetManager<AsyncTaskManager> ("AsyncTaskManager");

        return _asyncTaskManager;
    }

    public EmailGatherManager GetEmailGatherManager ()
    {
        if (_emailGatherManager != null)
            return _emailGatherManager;

        _emailGatherManager = GetManager<EmailGatherManager> ("EmailGatherManager");

        return _emailGatherManager;
    }

    public EventQuestManager GetEventQuestManager ()
    {
        if (_eventQuestManager != null)
            return _eventQuestManager;

        _eventQuestManager = GetManager<EventQuestManager> ("EventQuestManager");

        return _eventQuestManager;
    }

    public KeyEventManager GetKeyEventManager ()
    {
        if (_KeyEventManager != null)
            return _KeyEventManager;

        _KeyEventManager = GetManager<KeyEventManager> ("KeyEventManager");

        return _KeyEventManager;
    }
    #endregion
}
