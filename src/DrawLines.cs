/*
 * Draws the guide's line through points given in screen space, one image segment between each
 * pair of neighbours, on the canvas that the guide hands in; DestroyLine removes it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DrawLines : MonoBehaviour
{
    public Canvas canvas;
    public Color lineColor = Color.white;
    public float lineWidth = 10f;

    private readonly List<GameObject> segments = new List<GameObject>();

    /// <summary>
    /// Replaces any line drawn before. On an overlay canvas a screen point is also the world point.
    /// </summary>
    public void Draw(List<Vector2> points)
    {
        DestroyLine();
        for (int i = 0; i + 1 < points.Count; i++)
        {
            Vector2 from = points[i], to = points[i + 1];
            var segment = new GameObject("GuideLine" + i, typeof(RectTransform), typeof(Image));
            var rt = segment.GetComponent<RectTransform>();
            rt.SetParent(canvas.transform, false);
            rt.position = (from + to) / 2;
            rt.sizeDelta = new Vector2(Vector2.Distance(from, to), lineWidth);
            rt.localEulerAngles = new Vector3(0, 0, Mathf.Atan2(to.y - from.y, to.x - from.x) * Mathf.Rad2Deg);
            segment.GetComponent<Image>().color = lineColor;
            segments.Add(segment);
        }
    }

    public void DestroyLine()
    {
        foreach (GameObject segment in segments)
        {
            Destroy(segment);
        }
        segments.Clear();
    }
}
