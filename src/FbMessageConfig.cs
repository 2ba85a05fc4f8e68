/// <summary>
/// Texts of the Facebook-linked messages: the lead of an error shown to the player.
/// </summary>
public static class FbMessageConfig
{
    public const string DefaultErrorFeedback = "Facebook: ";
}
