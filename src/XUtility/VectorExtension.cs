/*
 * Vector extension methods: a Vector3 seen as the Vector2 of its x and y, for screen and map positions.
 */
using UnityEngine;

namespace XUtility
{
    public static class VectorExtension
    {
        public static Vector2 Vector3to2(this Vector3 v) => new Vector2(v.x, v.y);
    }
}
