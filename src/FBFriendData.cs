using System;

/// <summary>
/// The friend data that FaceBookManager holds for the inspector; the game reads nothing from it.
/// </summary>
[Serializable]
public class FBFriendData
{
}
