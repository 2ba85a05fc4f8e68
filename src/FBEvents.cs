using System;

/// <summary>
/// Outcome of a Facebook login started by FBLogin: onLoginSucceed, or onLoginFaild with the error.
/// </summary>
public static class FBEvents
{
    public static Action onLoginSucceed;
    public static Action<string> onLoginFaild;
}
