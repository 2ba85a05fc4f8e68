// Stand-in for UnityEngine.GameObject: a named node with tag, layer, active flag, components and a transform.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Models scene objects as a tree of named nodes, each holding a component list whose first
    /// entry is its transform; component lookups skip destroyed components. SetActive, AddComponent
    /// and Behaviour.enabled pass activation changes to MonoBehaviour hooks, and the activation
    /// walk recurses into children that are themselves active.
    /// </summary>
    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    public sealed partial class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool activeSelfValue = true;
        string tagValue = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name) : this(name, true) { }
        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type t in components) AddComponent(t);
        }
        internal GameObject(string name, bool register)
        {
            this.name = name;
            // Every object here gets a RectTransform as its transform, unlike Unity, where only UI
            // objects have one and others get a plain Transform.
            components.Add(new RectTransform { gameObject = this });
            if (register) Engine.Register(this);
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        /// <summary>
        /// The setter keeps any string in this stub, unlike Unity, which rejects a tag that is not
        /// defined in the project's tag list.
        /// </summary>
        public string tag { get { return tagValue; } set { tagValue = value; } }
        /// <summary>
        /// Any int is kept here, unlike Unity, which accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => activeSelfValue;
        public bool activeInHierarchy => !destroyed && activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        public bool CompareTag(string tag) => tagValue == tag;

        internal void SetActiveSilently(bool value) { activeSelfValue = value; }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool wasActive = activeInHierarchy;
            activeSelfValue = value;
            if (!wasActive && activeInHierarchy) Activated();
            else if (wasActive && !activeInHierarchy) Deactivated();
        }

        /// <summary>Runs Awake/OnEnable for this newly active branch, as Unity does.</summary>
        internal void Activated()
        {
            if (!activeInHierarchy) return;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) mb.BecameActive();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Activated();
        }

        internal void Deactivated()
        {
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) mb.BecameInactive();
            foreach (Transform child in transform.children.ToArray())
                if (child.gameObject.activeSelf) child.gameObject.Deactivated();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type componentType)
        {
            if (componentType == typeof(Transform) || componentType == typeof(RectTransform)) return transform;
            foreach (RequireComponent rc in componentType.GetCustomAttributes(typeof(RequireComponent), true))
                if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
            Component c = (Component)Activator.CreateInstance(componentType, true);
            c.gameObject = this;
            components.Add(c);
            Engine.OnComponentAdded(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.BecameActive();
            return c;
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed && c is T).Cast<T>().ToArray();

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);
        public T GetComponentInChildren<T>(bool includeInactive) => (T)(object)GetComponentInChildren(typeof(T), includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive) =>
            Branch(includeInactive).Select(g => g.GetComponent(type)).FirstOrDefault(c => c != null);
        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);
        public T[] GetComponentsInChildren<T>(bool includeInactive) => Branch(includeInactive).SelectMany(g => g.GetComponents<T>()).ToArray();

        public T GetComponentInParent<T>() => (T)(object)GetComponentInParent(typeof(T));
        public Component GetComponentInParent(Type type)
        {
            for (Transform t = transform; t != null; t = t.parent)
                if (t.gameObject.activeInHierarchy) { Component c = t.gameObject.GetComponent(type); if (c != null) return c; }
            return null;
        }
        public T[] GetComponentsInParent<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            for (Transform t = transform; t != null; t = t.parent)
                if (includeInactive || t.gameObject.activeInHierarchy) result.AddRange(t.gameObject.GetComponents<T>());
            return result.ToArray();
        }

        /// <summary>This object and its descendants, depth first; inactive branches only when asked.</summary>
        internal IEnumerable<GameObject> Branch(bool includeInactive)
        {
            if (destroyed || (!includeInactive && !activeInHierarchy)) yield break;
            yield return this;
            foreach (Transform child in transform.children.ToArray())
                foreach (GameObject g in child.gameObject.Branch(includeInactive))
                    yield return g;
        }

        public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
                if (c is MonoBehaviour mb && !c.destroyed) received |= mb.Receive(methodName, value);
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            if (name.Contains("/"))
                return Engine.LiveObjects().FirstOrDefault(g => g.activeInHierarchy && EndsWithPath(g.transform, name));
            return Engine.LiveObjects().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
        }

        /// <summary>A path "a/b" names b under a anywhere in the hierarchy; "/a/b" only with a a root, as Unity reads it.</summary>
        static bool EndsWithPath(Transform t, string path)
        {
            string[] names = path.TrimStart('/').Split('/');
            for (int i = names.Length - 1; i >= 0; i--, t = t.parent)
                if (t == null || t.name != names[i]) return false;
            return !path.StartsWith("/") || t == null;
        }
    }

    public partial class Component : Object
    {
        internal GameObject gameObjectValue;
        public GameObject gameObject { get { return gameObjectValue; } internal set { gameObjectValue = value; } }
        public Transform transform => gameObjectValue.transform;
        public override string name { get { return gameObjectValue.name; } set { gameObjectValue.name = value; } }

        public T GetComponent<T>() => gameObjectValue.GetComponent<T>();
        public T[] GetComponents<T>() => gameObjectValue.GetComponents<T>();
        public T GetComponentInChildren<T>() => gameObjectValue.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObjectValue.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => gameObjectValue.GetComponentInParent<T>();
        public T[] GetComponentsInParent<T>(bool includeInactive = false) => gameObjectValue.GetComponentsInParent<T>(includeInactive);
        public void SendMessage(string methodName) => gameObjectValue.SendMessage(methodName);
    }

    public partial class Behaviour : Component
    {
        internal bool enabledRaw = true;
        public bool enabled
        {
            get { return enabledRaw; }
            set
            {
                if (enabledRaw == value) return;
                enabledRaw = value;
                if (this is MonoBehaviour mb && gameObject.activeInHierarchy) mb.EnabledChanged(value);
            }
        }
        public bool isActiveAndEnabled => !destroyed && enabledRaw && gameObject.activeInHierarchy;
    }
}
