/*
 * Uses a photo cached on disk under fbid plus "fb.jpg" when that file exists, decoding its bytes
 * into the photo texture. Otherwise it falls back to the base Load.
 */
using UnityEngine;
using UnityEngine.UI;

public class MapLocalRankPhoto : Photo
{
    public string fbid;

    public override void Load()
    {
        if (UPlayerPrefs.HasFile(fbid + "fb.jpg"))
        {
            Texture2D texture = new Texture2D(120, 120);
            byte[] bytes = UPlayerPrefs.LoadFileByBytes(fbid + "fb.jpg");
            if (texture.LoadImage(bytes))
                photo.texture = texture;
            else
                base.Load();
        }
        else
        {
            base.Load();
        }
    }
}
