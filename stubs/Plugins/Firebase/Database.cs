// Stand-in for the Firebase Realtime Database (Firebase.Database): no Firebase server, so the database is an
// in-memory JSON tree, one per data folder (one install), that stores what is written and raises its listeners; the
// setting FIREBASE_DATABASE names a file that holds the tree instead, shared by the installs (and the game-server
// stand-in's functions) that name it, as one Firebase project is. Writes and reads complete at once (their tasks are
// already completed); listeners are called on the frame loop's thread at the start of the next frame, first with the
// current data when they are added, then after each change made here. Arrays are stored as objects keyed 0..n-1 and
// read back as arrays, as the server does.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    /// <summary>
    /// Keeps the tree in memory, or in the shared file, which is reloaded under one lock before
    /// each read and write. Each write becomes listener calls by comparing every listener's node
    /// with what it last saw. Unlike the Firebase SDK, nothing is cached offline or synced with a
    /// server. DefaultInstance is a new, empty database whenever the data folder path changes,
    /// where the SDK keeps one per app.
    /// </summary>
    public sealed class FirebaseDatabase
    {
        static FirebaseDatabase instance;
        internal readonly object gate = new object();
        internal JObject root = new JObject();
        internal readonly List<Listener> listeners = new List<Listener>();
        string dataPath;

        public static FirebaseDatabase DefaultInstance
        {
            get
            {
                string path = Application.persistentDataPath;
                if (instance == null || instance.dataPath != path) instance = new FirebaseDatabase { dataPath = path };
                return instance;
            }
        }

        public DatabaseReference RootReference => new DatabaseReference(this, "");
        public DatabaseReference GetReference(string path) => new DatabaseReference(this, DatabaseReference.Join("", path));

        internal static string[] Segments(string path) => path.Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

        static string SharedFile => Application.Setting("FIREBASE_DATABASE");

        /// <summary>Reads the shared tree, when there is one, as it stands now.</summary>
        internal void Load()
        {
            string file = SharedFile;
            if (!string.IsNullOrEmpty(file)) root = File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
        }

        void Save()
        {
            string file = SharedFile;
            if (string.IsNullOrEmpty(file)) return;
            string next = file + "." + Guid.NewGuid().ToString("N");
            File.WriteAllText(next, root.ToString(Formatting.None));
            File.Move(next, file, true);
        }

        internal JToken Get(string path)
        {
            JToken node = root;
            foreach (string s in Segments(path)) node = (node as JObject)?[s];
            return node is JObject o && !o.HasValues ? null : node;
        }

        /// <summary>Stores value (null removes) at path, as the server does: arrays become objects keyed 0..n,
        /// null and empty nodes vanish, and parents left empty vanish with them.</summary>
        internal void Set(string path, JToken value)
        {
            value = Normalize(value);
            string[] segments = Segments(path);
            if (segments.Length == 0) { root = value as JObject ?? new JObject(); return; }
            JObject node = root;
            var trail = new List<JObject> { root };
            for (int i = 0; i < segments.Length - 1; i++)
            {
                if (!(node[segments[i]] is JObject next))
                {
                    if (value == null) return;
                    node[segments[i]] = next = new JObject();
                }
                node = next;
                trail.Add(node);
            }
            if (value != null) { node[segments[segments.Length - 1]] = value; return; }
            node.Remove(segments[segments.Length - 1]);
            for (int i = trail.Count - 1; i > 0 && !trail[i].HasValues; i--) trail[i - 1].Remove(segments[i - 1]);
        }

        static JToken Normalize(JToken value)
        {
            if (value == null || value.Type == JTokenType.Null || value.Type == JTokenType.Undefined) return null;
            if (value is JArray array)
            {
                var o = new JObject();
                for (int i = 0; i < array.Count; i++) o[i.ToString()] = array[i];
                value = o;
            }
            if (!(value is JObject obj)) return value.DeepClone();
            var copy = new JObject();
            foreach (JProperty p in obj.Properties())
            {
                JToken child = Normalize(p.Value);
                if (child != null) copy[p.Name] = child;
            }
            return copy.HasValues ? copy : null;
        }

        internal static JToken ToToken(object value) =>
            value == null ? null : value as JToken ?? JToken.FromObject(value);

        /// <summary>Runs a write and then tells every listener whose data it changed.</summary>
        internal Task Write(Action change)
        {
            var raised = new List<Action>();
            lock (gate)
            {
                Load();
                change();
                Save();
                foreach (Listener l in listeners) l.Refresh(raised);
            }
            foreach (Action a in raised) Engine.QueueOnMainThread(a);
            return Task.CompletedTask;
        }

        internal void AddListener(Listener listener)
        {
            var raised = new List<Action>();
            lock (gate)
            {
                Load();
                listeners.Add(listener);
                listener.Refresh(raised);
            }
            foreach (Action a in raised) Engine.QueueOnMainThread(a);
        }

        internal void RemoveListener(DatabaseReference reference, Listener.Kind kind, Delegate handler)
        {
            lock (gate) listeners.RemoveAll(l => l.reference.database == reference.database && l.reference.path == reference.path && l.kind == kind && Equals(l.handler, handler));
        }
    }

    /// <summary>One handler on one node, with the data it last saw.</summary>
    class Listener
    {
        public enum Kind { Value, ChildAdded, ChildChanged, ChildRemoved, ChildMoved }
        public DatabaseReference reference;
        public Kind kind;
        public Delegate handler;
        JToken seen;
        bool started;

        public void Refresh(List<Action> raised)
        {
            JToken now = reference.Evaluate();
            if (started && JToken.DeepEquals(seen, now)) return;
            JToken before = seen;
            bool first = !started;
            seen = now;
            started = true;
            if (kind == Kind.Value)
            {
                var snapshot = new DataSnapshot(now);
                raised.Add(() => ((EventHandler<ValueChangedEventArgs>)handler)(reference, new ValueChangedEventArgs(snapshot)));
                return;
            }
            var old = Children(before);
            var current = Children(now);
            foreach (var child in current)
            {
                bool added = !old.ContainsKey(child.Key);
                if (kind == Kind.ChildAdded && added || kind == Kind.ChildChanged && !added && !JToken.DeepEquals(old[child.Key], child.Value))
                    Raise(raised);
            }
            if (kind == Kind.ChildRemoved && !first)
                foreach (var child in old) if (!current.ContainsKey(child.Key)) Raise(raised);
        }

        void Raise(List<Action> raised)
        {
            raised.Add(() => ((EventHandler<ChildChangedEventArgs>)handler)(reference, new ChildChangedEventArgs()));
        }

        static Dictionary<string, JToken> Children(JToken token) =>
            token is JObject o ? o.Properties().ToDictionary(p => p.Name, p => p.Value) : new Dictionary<string, JToken>();
    }

    public sealed class DatabaseReference
    {
        internal readonly FirebaseDatabase database;
        internal readonly string path;

        internal DatabaseReference(FirebaseDatabase database, string path)
        {
            this.database = database;
            this.path = path;
        }

        internal static string Join(string path, string child) =>
            string.Join("/", FirebaseDatabase.Segments(path).Concat(FirebaseDatabase.Segments(child ?? "")));

        public DatabaseReference Child(string pathString) => new DatabaseReference(database, Join(path, pathString));

        /// <summary>A copy of the data here now, children in the database's key order (integer keys first, then the others).</summary>
        internal JToken Evaluate() => Sorted(database.Get(path));

        static JToken Sorted(JToken node) =>
            node is JObject obj ? new JObject(obj.Properties().OrderBy(p => p.Name, KeyOrder.Instance).Select(p => new JProperty(p.Name, Sorted(p.Value)))) : node?.DeepClone();

        class KeyOrder : IComparer<string>
        {
            public static readonly KeyOrder Instance = new KeyOrder();
            public int Compare(string a, string b)
            {
                bool ai = int.TryParse(a, out int x), bi = int.TryParse(b, out int y);
                if (ai && bi) return x.CompareTo(y);
                if (ai != bi) return ai ? -1 : 1;
                return string.CompareOrdinal(a, b);
            }
        }

        /// <summary>
        /// Unlike the Firebase SDK, whose write task completes only when the server acknowledges
        /// the write, this task is already completed when it is returned, after the listener calls
        /// have been queued.
        /// </summary>
        public Task SetValueAsync(object value) => database.Write(() => database.Set(path, FirebaseDatabase.ToToken(value)));

        public Task SetRawJsonValueAsync(string jsonValue) =>
            database.Write(() => database.Set(path, string.IsNullOrEmpty(jsonValue) ? null
                : JToken.ReadFrom(new JsonTextReader(new System.IO.StringReader(jsonValue)) { DateParseHandling = DateParseHandling.None })));

        /// <summary>Each key is a path below this node; each value replaces what is there.</summary>
        public Task UpdateChildrenAsync(IDictionary<string, object> update) =>
            database.Write(() => { foreach (var pair in update) database.Set(Join(path, pair.Key), FirebaseDatabase.ToToken(pair.Value)); });

        public Task<DataSnapshot> GetValueAsync()
        {
            lock (database.gate)
            {
                database.Load();
                return Task.FromResult(new DataSnapshot(Evaluate()));
            }
        }

        public event EventHandler<ValueChangedEventArgs> ValueChanged
        {
            add { Listen(Listener.Kind.Value, value); }
            remove { database.RemoveListener(this, Listener.Kind.Value, value); }
        }
        public event EventHandler<ChildChangedEventArgs> ChildAdded
        {
            add { Listen(Listener.Kind.ChildAdded, value); }
            remove { database.RemoveListener(this, Listener.Kind.ChildAdded, value); }
        }
        public event EventHandler<ChildChangedEventArgs> ChildChanged
        {
            add { Listen(Listener.Kind.ChildChanged, value); }
            remove { database.RemoveListener(this, Listener.Kind.ChildChanged, value); }
        }
        public event EventHandler<ChildChangedEventArgs> ChildRemoved
        {
            add { Listen(Listener.Kind.ChildRemoved, value); }
            remove { database.RemoveListener(this, Listener.Kind.ChildRemoved, value); }
        }
        /// <summary>Never raised: children are ordered by key, so a child never moves.</summary>
        public event EventHandler<ChildChangedEventArgs> ChildMoved
        {
            add { Listen(Listener.Kind.ChildMoved, value); }
            remove { database.RemoveListener(this, Listener.Kind.ChildMoved, value); }
        }

        void Listen(Listener.Kind kind, Delegate handler)
        {
            if (handler != null) database.AddListener(new Listener { reference = this, kind = kind, handler = handler });
        }
    }

    public sealed class DataSnapshot
    {
        readonly JToken token;

        internal DataSnapshot(JToken token) { this.token = token; }

        public bool Exists => token != null;

        public string GetRawJsonValue() => Arrays(token)?.ToString(Formatting.None);

        /// <summary>Objects keyed 0..n-1 read as arrays.</summary>
        static JToken Arrays(JToken node)
        {
            if (!(node is JObject obj)) return node;
            var children = obj.Properties().Select(p => new JProperty(p.Name, Arrays(p.Value))).ToList();
            // Only keys that are exactly 0..n-1 read back as an array here. The Firebase server
            // also returns an object with gaps as an array when more than half of the indices up
            // to its largest key have values, so a sparse list the server would return as an array
            // stays an object in this stub.
            bool list = children.Select((p, i) => p.Name == i.ToString()).All(same => same);
            return list ? (JToken)new JArray(children.Select(p => p.Value)) : new JObject(children);
        }
    }

    public sealed class ValueChangedEventArgs : EventArgs
    {
        public ValueChangedEventArgs(DataSnapshot snapshot) { Snapshot = snapshot; }
        public DataSnapshot Snapshot { get; }
    }

    /// <summary>
    /// Empty in this stub, whereas the Firebase SDK's arguments carry the child's snapshot, the
    /// previous child's key and any error, so handlers here cannot tell which child was added,
    /// changed or removed.
    /// </summary>
    public sealed class ChildChangedEventArgs : EventArgs { }
}
