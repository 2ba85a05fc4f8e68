/*
 * Converts this marker's world position to screen coordinates with the main camera, then hides the
 * marker.
 */
using UnityEngine;
using Spine.Unity;

public class ButterflyLocation : MonoBehaviour {
    public SkeletonGraphic ButterflySkeletonGraphic;


    public Vector2 GetScreenPos()
    {
        Vector2 point = Camera.main.WorldToScreenPoint(transform.position);
        gameObject.SetActive(false);
        return point;
    }
}
