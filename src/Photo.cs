/*
 * A profile picture: Load fetches the picture at url in the set size through the resource
 * manager and shows it on the photo image; onPhotoLoaded hears of every picture shown.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Photo : MonoBehaviour
{
    public RawImage photo;
    public string url;
    public Action<Texture2D> onPhotoLoaded;

    protected int width = 120;
    protected int height = 120;

    public void SetSize(int width, int height)
    {
        this.width = width;
        this.height = height;
    }

    public virtual void Load()
    {
        if (!string.IsNullOrEmpty(url))
        {
            AppFacade.Instance.GetResourceManager().LoadTexture(url, MyPictureCallback, width, height);
        }
    }

    /// <summary>
    /// A picture that failed, or that belongs to an url this photo no longer shows, is dropped.
    /// </summary>
    public virtual void MyPictureCallback(string url, Texture2D texture)
    {
        if (texture == null || url != this.url || !photo)
        {
            return;
        }
        photo.texture = texture;
        OnPhotoLoaded(texture);
    }

    protected virtual void OnPhotoLoaded(Texture2D texture)
    {
        if (onPhotoLoaded != null)
        {
            onPhotoLoaded(texture);
        }
    }
}
