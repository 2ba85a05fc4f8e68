/// <summary>
/// The login bookkeeping run when the player comes back: records the day in the login history, which counts
/// the login days and the streak once per calendar day.
/// </summary>
public static class LoginPerDay
{
    public static void Init()
    {
        AppFacade.Instance.GetDataManager().Localinfo.PlayerLogin();
    }
}
