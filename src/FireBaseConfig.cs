/// <summary>
/// Firebase settings of the app: the share page that shows an uploaded picture ({0} is its
/// download URL).
/// </summary>
public static class FireBaseConfig
{
    public const string ShareURL = "https://share.wordgame.example/share?image={0}";
}
