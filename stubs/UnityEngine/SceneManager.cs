// Stand-in for UnityEngine.SceneManagement: scenes are built by the host's scene table (Scenes.Register), since
// scene files are not part of the code; loads take effect at the start of the next frame, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal int handleValue;
        public int handle => handleValue;
        public string name => Scenes.Info(handleValue)?.name;
        public bool isLoaded => Scenes.Info(handleValue)?.loaded ?? false;
        public static bool operator ==(Scene a, Scene b) => a.handleValue == b.handleValue;
        public static bool operator !=(Scene a, Scene b) => a.handleValue != b.handleValue;
        public override bool Equals(object obj) => obj is Scene s && s == this;
        public override int GetHashCode() => handleValue;
    }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityAction<Scene> sceneUnloaded;

        public static int sceneCount => Scenes.Loaded().Length;
        public static Scene GetActiveScene() => new Scene { handleValue = Scenes.active };
        public static Scene GetSceneAt(int index) => new Scene { handleValue = Scenes.Loaded()[index] };
        public static Scene GetSceneByName(string name) =>
            new Scene { handleValue = Scenes.Loaded().FirstOrDefault(h => Scenes.Info(h).name == name) };

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName) => LoadSceneAsync(sceneName, LoadSceneMode.Single);
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (sceneName == null || !Scenes.builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            var op = new AsyncOperation();
            op.work = () => Load(sceneName, mode);
            Scenes.pending.Add(op);
            return op;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName) => UnloadSceneAsync(GetSceneByName(sceneName));
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            // Unity refuses to unload the last loaded scene and returns null; this stub unloads
            // any loaded scene, even the only one.
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            op.work = () => Unload(scene.handle);
            Scenes.pending.Add(op);
            return op;
        }

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (int h in Scenes.Loaded()) Unload(h);
            int handle = Scenes.Create(sceneName);
            if (mode == LoadSceneMode.Single || Scenes.active == 0) Scenes.active = handle;
            int previous = Scenes.building;
            Scenes.building = handle;
            try { Scenes.builders[sceneName](); }
            catch (Exception e) { Debug.LogException(e); }
            finally { Scenes.building = previous; }
            // As in Unity, an exception in one handler is logged and the others still run.
            if (sceneLoaded != null)
                foreach (UnityAction<Scene, LoadSceneMode> handler in sceneLoaded.GetInvocationList())
                {
                    try { handler(new Scene { handleValue = handle }, mode); }
                    catch (Exception e) { Debug.LogException(e); }
                }
            Engine.Broadcast("OnLevelWasLoaded", Scenes.Info(handle).buildIndex);
        }

        static void Unload(int handle)
        {
            foreach (GameObject root in Scenes.RootsOf(handle)) Engine.DestroyNow(root);
            Scenes.Info(handle).loaded = false;
            if (Scenes.active == handle) Scenes.active = Scenes.Loaded().FirstOrDefault();
            if (sceneUnloaded != null)
                foreach (UnityAction<Scene> handler in sceneUnloaded.GetInvocationList())
                {
                    try { handler(new Scene { handleValue = handle }); }
                    catch (Exception e) { Debug.LogException(e); }
                }
        }
    }

    /// <summary>The stand-in's scene table and the scene each root object belongs to (not a Unity type).</summary>
    public static class Scenes
    {
        internal class SceneInfo { public string name; public int buildIndex; public bool loaded; }

        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<string> buildOrder = new List<string>();
        static readonly Dictionary<int, SceneInfo> infos = new Dictionary<int, SceneInfo>();
        static readonly Dictionary<GameObject, int> sceneOfRoot = new Dictionary<GameObject, int>();
        static readonly List<GameObject> rootOrder = new List<GameObject>();
        internal static readonly List<AsyncOperation> pending = new List<AsyncOperation>();
        internal static int active, building;
        static int nextHandle = 1;
        const int DontDestroyOnLoadHandle = -1;

        /// <summary>Adds a scene to the table: its name and what builds its root objects, as the scene file would.</summary>
        public static void Register(string name, Action build)
        {
            if (!builders.ContainsKey(name)) buildOrder.Add(name);
            builders[name] = build;
        }

        internal static void Reset()
        {
            infos.Clear(); sceneOfRoot.Clear(); rootOrder.Clear(); pending.Clear();
            active = building = 0;
            infos[DontDestroyOnLoadHandle] = new SceneInfo { name = "DontDestroyOnLoad", buildIndex = -1, loaded = true };
        }

        static Scenes() { Reset(); }

        internal static int Create(string name)
        {
            int handle = nextHandle++;
            // Unity takes the build index from the build settings list; here it is the order in
            // which Register first saw the name, and a name never registered gets -1.
            infos[handle] = new SceneInfo { name = name, buildIndex = buildOrder.IndexOf(name), loaded = true };
            return handle;
        }

        internal static SceneInfo Info(int handle) => infos.TryGetValue(handle, out SceneInfo i) ? i : null;
        internal static int[] Loaded() => infos.Where(p => p.Key > 0 && p.Value.loaded).Select(p => p.Key).ToArray();

        internal static void Adopt(GameObject root)
        {
            if (!sceneOfRoot.ContainsKey(root))
            {
                if (active == 0) active = Create("Untitled");
                sceneOfRoot[root] = building != 0 ? building : active;
                rootOrder.Add(root);
            }
        }
        internal static void Forget(GameObject go) { sceneOfRoot.Remove(go); rootOrder.Remove(go); }
        internal static void Keep(GameObject root) { Adopt(root); sceneOfRoot[root] = DontDestroyOnLoadHandle; }
        internal static int RootIndex(GameObject root) => rootOrder.IndexOf(root);
        internal static GameObject[] RootsOf(int handle) => rootOrder.Where(g => !g.destroyed && sceneOfRoot[g] == handle).ToArray();

        internal static void RunPendingLoads()
        {
            foreach (AsyncOperation op in pending.ToArray())
            {
                if (!op.allowSceneActivation) continue;
                pending.Remove(op);
                op.work();
                op.Finish();
            }
        }
    }
}
