/*
 * A Facebook friend's picture on a world card, loaded in the size the card asks for.
 */
public class ButtonFbFriend : Photo
{
    public void Initialized(FBFriendItem friend, int width, int height)
    {
        SetSize(width, height);
        url = friend.photoUrl;
        Load();
    }
}
