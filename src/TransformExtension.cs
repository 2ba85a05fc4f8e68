/*
 * Extension methods that set one axis of a transform's local position or scale, leaving the others as they are.
 */
using UnityEngine;

public static class TransformExtension
{
    public static void SetLocalX(this Transform transform, float x)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(x, p.y, p.z);
    }

    public static void SetLocalY(this Transform transform, float y)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, y, p.z);
    }

    public static void SetLocalZ(this Transform transform, float z)
    {
        Vector3 p = transform.localPosition;
        transform.localPosition = new Vector3(p.x, p.y, z);
    }

    public static void SetLocalScaleX(this Transform transform, float x)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(x, s.y, s.z);
    }

    public static void SetLocalScaleY(this Transform transform, float y)
    {
        Vector3 s = transform.localScale;
        transform.localScale = new Vector3(s.x, y, s.z);
    }

    /// <summary>Sets the x of a UI element's position relative to its anchors.</summary>
    public static void SetRectTransformLocalX(this RectTransform transform, float x)
    {
        transform.anchoredPosition = new Vector2(x, transform.anchoredPosition.y);
    }
}
