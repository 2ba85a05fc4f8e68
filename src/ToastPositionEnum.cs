/// <summary>
/// Where a Toast or Notice message shows on the screen.
/// </summary>
public enum ToastPositionEnum
{
    high,
    middle,
    low,
}
