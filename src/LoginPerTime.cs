/// <summary>
/// The reports sent at every login: the player's activity, segment, word group and, for free users, their
/// login history.
/// </summary>
public static class LoginPerTime
{
    public static void Init()
    {
        ReportDataManager.PlayerLogin();
        ReportDataManager.TaggingPlayerPerLogin();
        ReportDataManager.PlayerWordLogin();
        ReportDataManager.FreeUserLogin();
    }
}
