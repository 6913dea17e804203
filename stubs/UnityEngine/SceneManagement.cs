// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes and SceneManager; no scene files exist, a host builds a scene's objects on SceneLoading.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }
    public enum UnloadSceneOptions { None = 0, UnloadAllEmbeddedSceneObjects = 1 }
    public enum LocalPhysicsMode { None = 0, Physics2D = 1, Physics3D = 2 }

    public struct LoadSceneParameters
    {
        public LoadSceneMode loadSceneMode; public LocalPhysicsMode localPhysicsMode;
        public LoadSceneParameters(LoadSceneMode mode) { loadSceneMode = mode; localPhysicsMode = LocalPhysicsMode.None; }
    }

    [Serializable]
    public struct Scene : IEquatable<Scene>
    {
        internal int m_Handle;
        internal Scene(int handle) { m_Handle = handle; }
        SceneManager.SceneData Data { get { return SceneManager.Get(m_Handle); } }
        public int handle { get { return m_Handle; } }
        public string name { get { return Data?.Name; } set { var d = Data; if (d != null) d.Name = value; } }
        public string path { get { var d = Data; return d == null ? null : d.BuildIndex >= 0 ? "Assets/Scenes/" + d.Name + ".unity" : ""; } }
        public int buildIndex { get { return Data?.BuildIndex ?? -1; } }
        public bool isLoaded { get { return Data?.IsLoaded ?? false; } }
        public bool isDirty { get { return false; } }
        public bool isSubScene { get { return false; } }
        public int rootCount { get { return GetRootGameObjects().Length; } }
        public bool IsValid() { return Data != null; }
        public GameObject[] GetRootGameObjects()
        {
            int h = m_Handle;
            return Engine.AllGameObjects().Where(g => (object)g.transform.m_Parent == null && g.m_SceneHandle == h).ToArray();
        }
        public void GetRootGameObjects(List<GameObject> rootGameObjects) { rootGameObjects.Clear(); rootGameObjects.AddRange(GetRootGameObjects()); }
        public static bool operator ==(Scene a, Scene b) { return a.m_Handle == b.m_Handle; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Handle != b.m_Handle; }
        public override bool Equals(object o) { return o is Scene s && s.m_Handle == m_Handle; }
        public bool Equals(Scene o) { return o.m_Handle == m_Handle; }
        public override int GetHashCode() { return m_Handle; }
    }

    public static class SceneManager
    {
        internal sealed class SceneData { public int Handle; public string Name; public int BuildIndex; public bool IsLoaded; }
        sealed class Pending { public string Name; public LoadSceneMode Mode; public AsyncOperation Op; public bool Unload; public int Handle; }

        static readonly Dictionary<int, SceneData> s_Scenes = new Dictionary<int, SceneData>();
        static readonly List<string> s_BuildNames = new List<string>();
        static readonly List<Pending> s_Pending = new List<Pending>();
        static int s_NextHandle, s_Active, s_DontDestroy;

        /// <summary>Raised with the scene's name before sceneLoaded, once the new scene is active: a host creates the scene's root objects here (stand-in only).</summary>
        public static event Action<string> SceneLoading;
        public static event UnityEngine.Events.UnityAction<Scene, LoadSceneMode> sceneLoaded;
        public static event UnityEngine.Events.UnityAction<Scene> sceneUnloaded;
        public static event UnityEngine.Events.UnityAction<Scene, Scene> activeSceneChanged;

        static SceneManager() { ResetState(); }

        internal static void ResetState()
        {
            s_Scenes.Clear(); s_Pending.Clear();
            s_DontDestroy = -1;
            s_Active = NewScene("", -1).Handle;
        }
        static SceneData NewScene(string name, int buildIndex)
        {
            var d = new SceneData { Handle = ++s_NextHandle, Name = name, BuildIndex = buildIndex, IsLoaded = true };
            s_Scenes[d.Handle] = d;
            return d;
        }
        internal static SceneData Get(int handle) { SceneData d; return s_Scenes.TryGetValue(handle, out d) ? d : null; }
        internal static int ActiveHandle { get { return s_Active; } }
        internal static Scene SceneOf(GameObject go) { return new Scene(go.transform.root.m_GameObject.m_SceneHandle); }
        internal static void MoveToDontDestroy(GameObject root)
        {
            if (s_DontDestroy < 0) { var d = NewScene("DontDestroyOnLoad", -1); s_DontDestroy = d.Handle; }
            root.m_SceneHandle = s_DontDestroy;
        }
        static int IndexOf(string name)
        {
            int i = s_BuildNames.IndexOf(name);
            if (i < 0) { s_BuildNames.Add(name); i = s_BuildNames.Count - 1; }
            return i;
        }

        public static int sceneCount { get { return s_Scenes.Values.Count(s => s.IsLoaded && s.Handle != s_DontDestroy); } }
        public static int sceneCountInSettings { get { return s_BuildNames.Count; } }
        public static Scene GetActiveScene() { return new Scene(s_Active); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded || scene.m_Handle == s_DontDestroy) return false;
            var old = GetActiveScene(); s_Active = scene.m_Handle;
            if (old != scene) activeSceneChanged?.Invoke(old, scene);
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(s_Scenes.Values.Where(s => s.IsLoaded && s.Handle != s_DontDestroy).ElementAt(index).Handle); }
        public static Scene GetSceneByName(string name) { var d = s_Scenes.Values.FirstOrDefault(s => s.IsLoaded && s.Name == name); return new Scene(d?.Handle ?? 0); }
        public static Scene GetSceneByBuildIndex(int buildIndex) { var d = s_Scenes.Values.FirstOrDefault(s => s.IsLoaded && s.BuildIndex == buildIndex); return new Scene(d?.Handle ?? 0); }
        public static Scene CreateScene(string sceneName) { return new Scene(NewScene(sceneName, -1).Handle); }
        public static void MoveGameObjectToScene(GameObject go, Scene scene) { if ((object)go.transform.m_Parent == null && scene.IsValid()) go.m_SceneHandle = scene.m_Handle; }

        static string NameAt(int index)
        {
            // Names never loaded before are added to the build list here, so any name gets a build
            // index; Unity only loads scenes listed in its Build Settings and reports an error for
            // other names.
            if (index < 0 || index >= s_BuildNames.Count) throw new ArgumentException("Scene with build index " + index + " couldn't be loaded: no scene has that index");
            return s_BuildNames[index];
        }
        // LoadScene finishes at the start of the next frame, as in Unity.
        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode); }
        /// <summary>
        /// This returns a scene only if one with this name is already loaded, because the load is
        /// only queued; Unity's overload returns the handle of the scene being loaded.
        /// </summary>
        public static Scene LoadScene(string sceneName, LoadSceneParameters parameters) { Queue(sceneName, parameters.loadSceneMode); return GetSceneByName(sceneName); }
        public static void LoadScene(int sceneBuildIndex) { LoadScene(NameAt(sceneBuildIndex), LoadSceneMode.Single); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode) { LoadScene(NameAt(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return Queue(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneParameters parameters) { return Queue(sceneName, parameters.loadSceneMode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { return LoadSceneAsync(NameAt(sceneBuildIndex), LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode) { return LoadSceneAsync(NameAt(sceneBuildIndex), mode); }
        static AsyncOperation Queue(string name, LoadSceneMode mode)
        {
            if (string.IsNullOrEmpty(name)) throw new ArgumentException("Scene name is empty");
            IndexOf(name);
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { Name = name, Mode = mode, Op = op });
            return op;
        }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            if (!scene.isLoaded) return null;
            var op = new AsyncOperation();
            s_Pending.Add(new Pending { Unload = true, Handle = scene.m_Handle, Op = op });
            return op;
        }
        /// <summary>
        /// The options argument is ignored in this stub, while Unity acts on
        /// UnloadAllEmbeddedSceneObjects.
        /// </summary>
        public static AsyncOperation UnloadSceneAsync(Scene scene, UnloadSceneOptions options) { return UnloadSceneAsync(scene); }
        [Obsolete] public static bool UnloadScene(string sceneName) { return Unload(GetSceneByName(sceneName).m_Handle); }
        [Obsolete] public static bool UnloadScene(Scene scene) { return Unload(scene.m_Handle); }

        // Called by the engine at the start of a frame: performs the loads and unloads asked for since the last one, in
        // order; as in Unity, a load held back (allowSceneActivation false) holds back those asked for after it.
        internal static void ProcessPending()
        {
            if (s_Pending.Count == 0) return;
            var list = s_Pending.ToList();
            foreach (var p in list)
            {
                if (!p.Unload && !p.Op.allowSceneActivation) { p.Op.progress = 0.9f; break; }
                s_Pending.Remove(p);
                if (p.Unload) Unload(p.Handle); else Load(p.Name, p.Mode);
                p.Op.Finish();
            }
        }
        static bool Unload(int handle)
        {
            var d = Get(handle);
            // There is no check for the last loaded scene here, so it can be unloaded; Unity
            // refuses to unload the last loaded scene.
            if (d == null || !d.IsLoaded || handle == s_DontDestroy) return false;
            foreach (var go in new Scene(handle).GetRootGameObjects()) Engine.DestroyNow(go);
            d.IsLoaded = false;
            s_Scenes.Remove(handle);
            sceneUnloaded?.Invoke(new Scene(handle));
            if (s_Active == handle)
            {
                var next = s_Scenes.Values.FirstOrDefault(s => s.IsLoaded && s.Handle != s_DontDestroy);
                if (next != null) { s_Active = next.Handle; activeSceneChanged?.Invoke(new Scene(handle), new Scene(next.Handle)); }
            }
            return true;
        }
        static void Load(string name, LoadSceneMode mode)
        {
            var old = GetActiveScene();
            if (mode == LoadSceneMode.Single)
            {
                foreach (var d in s_Scenes.Values.Where(s => s.IsLoaded && s.Handle != s_DontDestroy).ToList())
                {
                    foreach (var go in new Scene(d.Handle).GetRootGameObjects()) Engine.DestroyNow(go);
                    d.IsLoaded = false; s_Scenes.Remove(d.Handle);
                    sceneUnloaded?.Invoke(new Scene(d.Handle));
                }
            }
            var scene = NewScene(name, IndexOf(name));
            if (mode == LoadSceneMode.Single || !old.isLoaded)
            {
                s_Active = scene.Handle;
                Time.LevelLoaded();
                activeSceneChanged?.Invoke(old, new Scene(scene.Handle));
            }
            int keep = s_Active; s_Active = scene.Handle;
            try { SceneLoading?.Invoke(name); }
            catch (Exception e) { Debug.LogException(e); }
            finally { if (mode == LoadSceneMode.Additive && old.isLoaded) s_Active = keep; }
            try { sceneLoaded?.Invoke(new Scene(scene.Handle), mode); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
