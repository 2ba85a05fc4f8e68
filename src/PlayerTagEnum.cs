/// <summary>
/// Player tags compared, by name, with BusinessData.PlayerTag.
/// </summary>
public enum PlayerTagEnum
{
    user_free,
}
