/// <summary>
/// Holds the key strings for saved values, grouped by prefix into shop, purchaser, user layer,
/// sale, log, audio and rate entries. GameRecord uses GameFailedRecord with UPlayerPrefs to store
/// and clear its failed-level snapshot. Each key is a compile-time constant, so changing a value
/// leaves data saved under the old key unread.
/// </summary>
public class SYLARIOSave
{
    public const string ItemBought = "SYLARIO_Shop_ItemBought";

    public const string ProcessingGood = "SYLARIO_Purchaser_ProcessingGood";

    public const string ProcessingValidate = "SYLARIO_Purchaser_ProcessingValidate";

    public const string UserLayerRecord = "SYLARIO_UserLayer_Record";

    public const string FirstTime = "SYLARIO_UserLayer_FirstTime";

    public const string SaleNum = "SYLARIO_Sale_Num";

    public const string SaleLevel = "SYLARIO_Sale_Level";

    public const string SaleInGameData = "SYLARIO_Sale_InGameData";

    public const string LastLoginTime = "SYLARIO_Log_LastLoginTime";

    public const string LoginDays = "SYLARIO_Log_LoginDays";

    public const string ADCount = "SYLARIO_Log_ADCount";

    public const string IsBQInstall = "SYLARIO_Log_IsBQInstall";

    public const string GameFailedRecord = "SYLARIO_Log_GameFailedRecord";

    public const string FirstDayPlayTime = "SYLARIO_Log_FirstDayPlayTime";

    public const string FirstDayProgress = "SYLARIO_Log_FirstDayProgress";

    public const string RealPayIndeed = "SYLARIO_Log_RealPayIndeed";

    public const string RealPayTo5 = "SYLARIO_Log_RealPayTo5";

    public const string RealPayTotalCent = "SYLARIO_Log_RealPayTotalCent";

    public const string MusicEnabled = "SYLARIO_MusicEnabled";

    public const string SoundEnabled = "SYLARIO_SoundEnabled";

    public const string RateNum = "SYLARIO_Rate_Num";

    public const string RateWinNum = "SYLARIO_Rate_WinNum";

    public const string RateIsRate = "SYLARIO_Rate_IsRate";
}
