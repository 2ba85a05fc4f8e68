/*
 * Loads the first listed friend's photo and shows it on a sprite renderer instead of the base
 * photo target. Initialized sets the size to 120 by 120 before loading, and nothing loads when the
 * list is empty or its first entry is null.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MapFBFriendItem : Photo
{
    public List<FBFriendItem> listFriend;

    public SpriteRenderer headIcon;
    public void Initialized()
    {
        SetSize(120, 120);

        Load();
    }


    public override void Load()
    {
        if (listFriend.Count > 0 && listFriend[0] != null)
        {
            AppFacade.Instance.GetResourceManager().LoadTexture(listFriend[0].photoUrl, MyPictureCallback, width, height);
        }
    }


    public override void MyPictureCallback(string url, Texture2D texture)
    {
        // Textures whose size differs from the requested width and height are ignored, as are
        // callbacks arriving after the object is inactive or its renderer is gone.
        if (texture == null || texture.width != width || texture.height != height)
        {
            return;
        }

        if (!gameObject || !gameObject.activeSelf || !headIcon)
        {
            return;
        }

        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, width, height), new Vector2(0.5f, 0.5f));
        if (sprite == null)
        {

            return;
        }

        headIcon.sprite = sprite;
        OnPhotoLoaded(texture);
    }

    protected override void OnPhotoLoaded(Texture2D texture)
    {
        if (onPhotoLoaded != null)
        {
            onPhotoLoaded(texture);
        }
    }
}
