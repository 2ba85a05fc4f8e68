// Stand-in for the community script "TextureScale": scales a texture's pixels in place to a new size, reading the
// source with bilinear filtering.
using UnityEngine;

public static class TextureScale
{
    public static void Bilinear(Texture2D tex, int newWidth, int newHeight)
    {
        int w = tex.width, h = tex.height;
        var source = new Color[w * h];
        for (int y = 0; y < h; y++)
            for (int x = 0; x < w; x++)
                source[y * w + x] = tex.GetPixel(x, y);
        // The texture stand-in changes size only by loading an image, so it loads a blank one of the new size.
        tex.LoadImage(new Texture2D(newWidth, newHeight).EncodeToPNG());
        if (w == 0 || h == 0) return;
        float sx = newWidth > 1 ? (w - 1f) / (newWidth - 1) : 0, sy = newHeight > 1 ? (h - 1f) / (newHeight - 1) : 0;
        for (int y = 0; y < newHeight; y++)
        {
            float fy = y * sy;
            int y0 = (int)fy, y1 = Mathf.Min(y0 + 1, h - 1);
            for (int x = 0; x < newWidth; x++)
            {
                float fx = x * sx;
                int x0 = (int)fx, x1 = Mathf.Min(x0 + 1, w - 1);
                Color top = Color.Lerp(source[y1 * w + x0], source[y1 * w + x1], fx - x0);
                Color bottom = Color.Lerp(source[y0 * w + x0], source[y0 * w + x1], fx - x0);
                tex.SetPixel(x, y, Color.Lerp(bottom, top, fy - y0));
            }
        }
    }
}
