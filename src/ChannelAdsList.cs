/// <summary>
/// The ad channel settings in IronSourceData; the game reads none of them.
/// </summary>
public class ChannelAdsList
{
}
