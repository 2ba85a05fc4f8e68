/// <summary>
/// String constants naming in-game moments (returning, quitting, pausing, extra word, completion)
/// for use as event names.
/// </summary>
public class AdsInAppEvents
{
    public const string OPENSCREEN = "back_to_game";
    public const string QUIT = "Quit";
    public const string PAUSE = "pause";
    public const string EXTRAWORD = "extra_word";
    public const string WIN = "complete";
}
