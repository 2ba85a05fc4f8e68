// Stand-in for UnityEngine.Object: names, fake null after Destroy, Instantiate with reference remapping,
// Destroy at the end of the frame, DontDestroyOnLoad and FindObjectOfType(s).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public partial class Object
    {
        static int nextInstanceId = 1;
        readonly int instanceId = nextInstanceId++;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value ?? ""; } }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
        public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => instanceId;
        public override string ToString() => IsNull(this) ? "null" : name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj) { Destroy(obj, 0); }
        public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.ScheduleDestroy(obj, t); }
        public static void DestroyImmediate(Object obj) { if (!IsNull(obj)) Engine.DestroyNow(obj); }
        public static void DestroyObject(Object obj) { Destroy(obj, 0); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) Engine.KeepOnLoad(go.transform.root.gameObject);
        }

        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsAssignableFrom(typeof(GameObject))) found.Add(go);
                foreach (Component c in go.components)
                    if (!c.destroyed && type.IsInstanceOfType(c) && (!(c is Behaviour b) || b.enabled)) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, null);
        public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object =>
            (T)Clone(original, parent, instantiateInWorldSpace, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object =>
            (T)Clone(original, null, true, position, rotation);

        static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation = null)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // Copies every instance field below Object by plain assignment, serialized or not,
                // so reference-typed fields stay shared with the original; Unity's Instantiate of
                // a non-GameObject copies only its serialized data.
                Object copy = Instancing.CopyAsset(original);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = Instancing.CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            Instancing.RemapFields(map);
            if (parent != null) clone.transform.SetParent(parent, worldPositionStays);
            if (position.HasValue) clone.transform.position = position.Value;
            if (rotation.HasValue) clone.transform.rotation = rotation.Value;
            Engine.Register(clone);
            clone.Activated();
            return original is GameObject ? clone : map[original];
        }
    }

    /// <summary>How the stand-in copies objects: Unity copies what it serializes and points references
    /// into the copied tree at the copies.</summary>
    static class Instancing
    {
        internal static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsNotSerialized && !f.IsLiteral &&
            (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && !f.Name.Contains("k__BackingField");

        internal static IEnumerable<FieldInfo> Fields(Type type, Type stopAt)
        {
            for (Type t = type; t != null && t != stopAt && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, false);
            map[source] = copy;
            copy.tag = source.tag;
            copy.layer = source.layer;
            copy.SetActiveSilently(source.activeSelf);
            Transform st = source.transform, ct = copy.transform;
            map[st] = ct;
            st.CopyTo(ct);
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed) continue;
                Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = copy;
                copy.components.Add(cc);
                map[c] = cc;
            }
            foreach (Transform child in st.children.ToArray())
            {
                if (child.gameObject.destroyed) continue;
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.SetParentRaw(ct);
            }
            return copy;
        }

        internal static void RemapFields(Dictionary<Object, Object> map)
        {
            foreach (var pair in map.ToArray())
            {
                if (!(pair.Key is Component source) || pair.Key is Transform) continue;
                Component target = (Component)pair.Value;
                if (source is Behaviour sb) ((Behaviour)target).enabledRaw = sb.enabled;
                Type stopAt = source is MonoBehaviour ? typeof(MonoBehaviour) : source is Behaviour ? typeof(Behaviour) : typeof(Component);
                // Besides serialized fields, this stub also copies every field declared in its own
                // engine assembly, where Unity copies only what it serializes.
                foreach (FieldInfo f in Fields(source.GetType(), stopAt))
                    if (IsSerialized(f) || f.DeclaringType.Assembly == typeof(Object).Assembly)
                        f.SetValue(target, CopyValue(f.GetValue(source), map, 0));
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map, int depth)
        {
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            Type t = value.GetType();
            // Past nesting depth 8 a value is handed over as is and shared with the original
            // instead of copied, unlike Unity's serializer, which copies nested serializable
            // classes rather than sharing them.
            if (t.IsPrimitive || t.IsEnum || value is string || depth > 8) return value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList list = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)value) list.Add(CopyValue(item, map, depth + 1));
                return list;
            }
            if (value is Events.UnityEventBase unityEvent)
            {
                // Listeners added at run time are not copied; persistent calls are, pointed into the copy.
                var copy = (Events.UnityEventBase)Activator.CreateInstance(t, true);
                foreach (var call in unityEvent.persistentCalls)
                    copy.persistentCalls.Add(new KeyValuePair<Object, string>((Object)CopyValue(call.Key, map, depth + 1), call.Value));
                return copy;
            }
            if ((t.IsDefined(typeof(SerializableAttribute), false) || t.Assembly == typeof(Object).Assembly)
                && !t.IsValueType && !typeof(Delegate).IsAssignableFrom(t))
            {
                object copy = Activator.CreateInstance(t, true);
                // Copies every non-static field of the nested object, private and [NonSerialized]
                // ones included, whereas Unity copies only the fields it serializes.
                foreach (FieldInfo f in Fields(t, null))
                    if (!f.IsStatic) f.SetValue(copy, CopyValue(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }

        internal static Object CopyAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            foreach (FieldInfo f in Fields(original.GetType(), typeof(Object)))
                if (!f.IsStatic) f.SetValue(copy, f.GetValue(original));
            return copy;
        }
    }
}
