/// <summary>
/// Player tags that TagDecider's conditions are keyed by.
/// </summary>
public enum Tags
{
    campaign,
    user_free,
}
