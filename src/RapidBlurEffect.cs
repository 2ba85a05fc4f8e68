/*
 * Blur image effect of the background camera: while enabled it renders the scene down-sampled by
 * DownSampleRate and spread by BlurSpreadSize (0 is no blur). BackgroundBlur animates both; the
 * values are kept for the renderer, which does the drawing.
 */
using UnityEngine;

public class RapidBlurEffect : MonoBehaviour
{
    public float DownSampleRate;
    public float BlurSpreadSize;
}
