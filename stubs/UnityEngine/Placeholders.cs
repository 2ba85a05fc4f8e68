// Stand-in for the inspector wiring that scene and prefab files would hold (they are not written): when a
// component is added, each null field that Unity serializes gets what a scene wired to blank art would give it.
// A Unity object field gets a blank placeholder: for a GameObject, Transform or component type a child
// GameObject named after the field carrying that component (its own fields filled the same way, once per type
// along a branch), for an asset type a blank asset (Sprite, Texture2D, AudioClip, Material, AnimationClip of
// length 0...). Abstract and interface types, and Unity objects hidden from the inspector, stay null. Null arrays
// and lists become empty, null strings "", null [Serializable] classes and UnityEvents new instances.
// Instantiate copies fields, so clones are not filled again.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    public static partial class Engine
    {
        internal static bool IsRegistered(GameObject go) => registered.Contains(go);
    }

    static class Placeholders
    {
        [ThreadStatic] static List<Type> branch;

#pragma warning disable CA2255 // the stand-in hooks in when the engine assembly loads
        [ModuleInitializer]
        internal static void Hook() { Engine.ComponentAdded += Fill; }
#pragma warning restore CA2255

        static void Fill(Component c)
        {
            if (c is Transform) return;
            branch = branch ?? new List<Type>();
            branch.Add(c.GetType());
            try { FillFields(c, c.gameObject); }
            finally { branch.RemoveAt(branch.Count - 1); }
        }

        static void FillFields(object owner, GameObject holder)
        {
            foreach (FieldInfo f in Instancing.Fields(owner.GetType(), typeof(Object)))
            {
                if (!Instancing.IsSerialized(f) || f.DeclaringType.Assembly == typeof(Object).Assembly) continue;
                if (f.GetValue(owner) != null) continue;
                if (f.IsDefined(typeof(HideInInspector), false) && typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                object value = Placeholder(f.FieldType, f.Name, holder);
                if (value != null) f.SetValue(owner, value);
            }
        }

        static object Placeholder(Type type, string name, GameObject holder)
        {
            if (type == typeof(string)) return "";
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            if (type.IsAbstract || type.IsInterface || branch.Contains(type)) return null;
            if (type == typeof(GameObject)) return Child(holder, name);
            if (typeof(Transform).IsAssignableFrom(type)) return Child(holder, name).transform;
            if (typeof(Component).IsAssignableFrom(type))
                return type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour) ? null : Child(holder, name).AddComponent(type);
            if (typeof(Object).IsAssignableFrom(type)) return AssetFiles.Blank(type, name);
            bool unityEvent = typeof(UnityEventBase).IsAssignableFrom(type);
            if (!unityEvent && (type.IsGenericType || !type.IsDefined(typeof(SerializableAttribute), false))) return null;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) return null;
            object instance = Activator.CreateInstance(type, true);
            if (!unityEvent)
            {
                branch.Add(type);
                try { FillFields(instance, holder); }
                finally { branch.RemoveAt(branch.Count - 1); }
            }
            return instance;
        }

        /// <summary>A child of the holder named after the field; in the scene when the holder is, else part of its prefab.</summary>
        static GameObject Child(GameObject holder, string name)
        {
            var child = new GameObject(name, false);
            child.transform.SetParentRaw(holder.transform);
            if (Engine.IsRegistered(holder)) Engine.Register(child);
            return child;
        }
    }
}
