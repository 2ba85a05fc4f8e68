/*
 * Helpers for UI graphics: setting the alpha of a graphic's colour (Image, RawImage, Text) while keeping its hue.
 */
using UnityEngine;
using UnityEngine.UI;

public static class PluginExtension
{
    public static void SetColorAlpha(this Graphic graphic, float alpha)
    {
        Color c = graphic.color;
        graphic.color = new Color(c.r, c.g, c.b, alpha);
    }
}
