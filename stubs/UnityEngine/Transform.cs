// Stand-in for UnityEngine.Transform and RectTransform: parent, children, sibling order, Find("a/b") and positions
// as plain values (world position = parent's world position + local position; rotation and scale compose).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public partial class Transform : Component, IEnumerable
    {
        internal Transform parentValue;
        internal readonly List<Transform> children = new List<Transform>();
        Vector3 local = Vector3.zero, scale = Vector3.one;
        Quaternion rotationLocal = Quaternion.identity;

        public Transform parent { get { return parentValue; } set { SetParent(value, true); } }
        public Transform root { get { Transform t = this; while (t.parentValue != null) t = t.parentValue; return t; } }
        public int childCount => children.Count;
        public bool hasChanged { get; set; }
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();

        public Vector3 localPosition { get { return local; } set { local = value; hasChanged = true; } }
        public Vector3 position
        {
            // Unlike Unity, the parent's rotation and scale do not turn or stretch the local
            // offset: world position is just the parent's world position plus it.
            get { return parentValue == null ? local : parentValue.position + local; }
            set { localPosition = parentValue == null ? value : value - parentValue.position; }
        }
        public Vector3 localScale { get { return scale; } set { scale = value; hasChanged = true; } }
        public Vector3 lossyScale => parentValue == null ? scale : Vector3.Scale(parentValue.lossyScale, scale);
        public Quaternion localRotation { get { return rotationLocal; } set { rotationLocal = value; hasChanged = true; } }
        public Quaternion rotation
        {
            get { return parentValue == null ? rotationLocal : parentValue.rotation * rotationLocal; }
            set { localRotation = parentValue == null ? value : Quaternion.Inverse(parentValue.rotation) * value; }
        }
        public Vector3 localEulerAngles { get { return rotationLocal.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void Rotate(Vector3 eulers) { Rotate(eulers, Space.Self); }
        public void Rotate(Vector3 eulers, Space relativeTo)
        {
            Quaternion q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
        public void Rotate(Vector3 axis, float angle, Space relativeTo)
        {
            Quaternion q = Quaternion.AngleAxis(angle, axis);
            if (relativeTo == Space.Self) localRotation = localRotation * q; else rotation = q * rotation;
        }
        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            // Unity turns the forward (z) axis toward the target; this sets only a z rotation that
            // points the x axis at it.
            rotation = Quaternion.Euler(0, 0, Mathf.Atan2(d.y, d.x) * Mathf.Rad2Deg);
        }

        public void SetParent(Transform p) { SetParent(p, true); }
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if ((object)p == parentValue) return;
            bool wasActive = gameObject.activeInHierarchy;
            Vector3 world = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            bool wasRoot = parentValue == null;
            SetParentRaw(p);
            if (worldPositionStays)
            {
                position = world;
                rotation = worldRotation;
                Vector3 ps = p == null ? Vector3.one : p.lossyScale;
                localScale = new Vector3(ps.x == 0 ? 0 : worldScale.x / ps.x, ps.y == 0 ? 0 : worldScale.y / ps.y, ps.z == 0 ? 0 : worldScale.z / ps.z);
            }
            if (p == null) SceneManagement.Scenes.Adopt(gameObject);
            else if (wasRoot) SceneManagement.Scenes.Forget(gameObject);
            bool nowActive = gameObject.activeInHierarchy;
            if (!wasActive && nowActive) gameObject.Activated();
            else if (wasActive && !nowActive) gameObject.Deactivated();
        }

        internal void SetParentRaw(Transform p)
        {
            if (parentValue != null) parentValue.children.Remove(this);
            parentValue = p;
            if (p != null) p.children.Add(this);
        }

        /// <summary>The descendant at the path; an empty path is this transform itself, as in Unity.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            if (n.Length == 0) return t;
            foreach (string part in n.Split('/'))
            {
                Transform next = null;
                foreach (Transform c in t.children) if (!c.destroyed && c.gameObject.name == part) { next = c; break; }
                if (next == null) return null;
                t = next;
            }
            return t;
        }

        List<Transform> Siblings => parentValue?.children;
        /// <summary>
        /// A root's index counts the roots of every scene together, where Unity counts only those
        /// of its own scene.
        /// </summary>
        public int GetSiblingIndex() => Siblings?.IndexOf(this) ?? SceneManagement.Scenes.RootIndex(gameObject);
        public void SetSiblingIndex(int index)
        {
            var s = Siblings;
            // A root keeps its place here, unlike Unity, which reorders its scene's roots.
            if (s == null) return;
            s.Remove(this);
            s.Insert(Math.Max(0, Math.Min(index, s.Count)), this);
        }
        public void SetAsFirstSibling() { SetSiblingIndex(0); }
        public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

        internal virtual void CopyTo(Transform other)
        {
            other.local = local; other.scale = scale; other.rotationLocal = rotationLocal;
        }
    }

    public sealed partial class RectTransform : Transform
    {
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        /// <summary>
        /// Built from sizeDelta and pivot alone; Unity also adds the anchor span times the parent's
        /// size, so they agree only when anchorMin equals anchorMax.
        /// </summary>
        public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
        public void GetWorldCorners(Vector3[] corners)
        {
            Rect r = rect; Vector3 p = position; Vector3 s = lossyScale;
            corners[0] = p + new Vector3(r.xMin * s.x, r.yMin * s.y);
            corners[1] = p + new Vector3(r.xMin * s.x, r.yMax * s.y);
            corners[2] = p + new Vector3(r.xMax * s.x, r.yMax * s.y);
            corners[3] = p + new Vector3(r.xMax * s.x, r.yMin * s.y);
        }
        internal override void CopyTo(Transform other)
        {
            base.CopyTo(other);
            var o = (RectTransform)other;
            o.anchorMin = anchorMin; o.anchorMax = anchorMax; o.pivot = pivot; o.sizeDelta = sizeDelta;
        }
    }
}
