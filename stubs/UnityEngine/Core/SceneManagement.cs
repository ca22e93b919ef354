// Stand-in for UnityEngine.SceneManagement (engine not rebuilt): scenes are registered in code by the host
// (Engine.RegisterScene: a builder that creates the scene's root objects) and loaded by name. The first load of a run
// first calls the game's [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] methods, as the engine does at start-up.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Reflection.Metadata;
using System.Reflection.PortableExecutable;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    internal sealed class SceneData
    {
        private static int _nextHandle;
        public readonly int id = ++_nextHandle;
        public string name;
        public bool loaded;
        public readonly List<GameObject> roots = new List<GameObject>();

        public Scene handle
        {
            get { return new Scene(this); }
        }
    }

    public struct Scene
    {
        private readonly SceneData _data;

        internal Scene(SceneData data)
        {
            _data = data;
        }

        internal SceneData data
        {
            get { return _data; }
        }

        public string name
        {
            get { return _data?.name; }
        }

        public bool isLoaded
        {
            get { return _data != null && _data.loaded; }
        }

        public bool IsValid()
        {
            return _data != null;
        }

        public GameObject[] GetRootGameObjects()
        {
            return _data == null ? new GameObject[0] : _data.roots.Where(go => go).ToArray();
        }

        public void GetRootGameObjects(List<GameObject> rootGameObjects)
        {
            rootGameObjects.Clear();
            rootGameObjects.AddRange(GetRootGameObjects());
        }

        public static bool operator ==(Scene a, Scene b)
        {
            return a._data == b._data;
        }

        public static bool operator !=(Scene a, Scene b)
        {
            return a._data != b._data;
        }

        public override bool Equals(object obj)
        {
            return obj is Scene other && other._data == _data;
        }

        public override int GetHashCode()
        {
            return _data?.id ?? 0;
        }
    }

    public static class SceneManager
    {
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        internal static readonly List<SceneData> scenes = new List<SceneData>();
        internal static readonly SceneData dontDestroy = new SceneData { name = "DontDestroyOnLoad", loaded = true };
        private static readonly List<KeyValuePair<Func<bool>, Action>> _pending = new List<KeyValuePair<Func<bool>, Action>>();
        private static SceneData _active;
        private static SceneData _building;
        private static bool _started;

        /// <summary>The scene that newly created objects join: the one being built, else the active one.</summary>
        internal static SceneData TargetScene
        {
            get
            {
                if (_building != null)
                    return _building;
                if (_active == null || !_active.loaded)
                {
                    _active = scenes.FirstOrDefault(s => s.loaded);
                    if (_active == null)
                        _active = AddScene("Untitled");
                }
                return _active;
            }
        }

        public static int sceneCount
        {
            get { return scenes.Count; }
        }

        public static Scene GetSceneAt(int index)
        {
            return scenes[index].handle;
        }

        public static Scene GetSceneByName(string name)
        {
            var data = scenes.FirstOrDefault(s => s.name == name);
            return data == null ? default(Scene) : data.handle;
        }

        public static Scene GetActiveScene()
        {
            return _building != null ? _active.handle : TargetScene.handle;
        }

        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded)
                return false;
            _active = scene.data;
            return true;
        }

        public static Scene CreateScene(string sceneName)
        {
            // Names may repeat in this stub; Unity refuses to create a scene whose name is already
            // used by a loaded scene.
            return AddScene(sceneName).handle;
        }

        public static void MoveGameObjectToScene(GameObject go, Scene scene)
        {
            MoveRoot(go, scene.data);
        }

        internal static void MoveToDontDestroy(GameObject go)
        {
            MoveRoot(go, dontDestroy);
        }

        private static void MoveRoot(GameObject go, SceneData target)
        {
            // A child object is ignored here with no message; Unity's MoveGameObjectToScene
            // reports an error for an object that is not a root.
            if (go.transform.parent != null)
                return;
            go.sceneData?.roots.Remove(go);
            go.sceneData = target;
            target.roots.Add(go);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        /// <summary>As in the engine, the scene is loaded at the start of the next frame.</summary>
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            Check(sceneName);
            _pending.Add(new KeyValuePair<Func<bool>, Action>(() => true, () => Load(sceneName, mode)));
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            Check(sceneName);
            var operation = new AsyncOperation();
            _pending.Add(new KeyValuePair<Func<bool>, Action>(() => operation.allowSceneActivation, () =>
            {
                Load(sceneName, mode);
                operation.Finish();
            }));
            return operation;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            return UnloadSceneAsync(GetSceneByName(sceneName));
        }

        public static AsyncOperation UnloadSceneAsync(Scene scene)
        {
            var operation = new AsyncOperation();
            _pending.Add(new KeyValuePair<Func<bool>, Action>(() => true, () =>
            {
                // This stub always returns an operation, and it also unloads the only loaded
                // scene; Unity returns null for an invalid scene and refuses to unload the last
                // loaded scene.
                if (scene.IsValid())
                    Unload(scene.data);
                operation.Finish();
            }));
            return operation;
        }

        private static void Check(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
                throw new ArgumentException("Scene '" + sceneName + "' couldn't be loaded because it has not been registered");
        }

        /// <summary>Runs the loads and unloads asked for in earlier frames (called by Engine.Step).</summary>
        internal static void ProcessPending()
        {
            var ready = _pending.Where(p => p.Key()).ToList();
            foreach (var item in ready)
            {
                _pending.Remove(item);
                item.Value();
            }
        }

        internal static void Load(string sceneName, LoadSceneMode mode)
        {
            if (!_started)
            {
                _started = true;
                RunBeforeSceneLoad();
            }
            if (mode == LoadSceneMode.Single)
                foreach (var scene in scenes.ToArray())
                    Unload(scene);
            var data = AddScene(sceneName);
            if (mode == LoadSceneMode.Single || _active == null)
                _active = data;
            var previous = _building;
            _building = data;
            try
            {
                Engine.Build(builders[sceneName]);
            }
            finally
            {
                _building = previous;
            }
        }

        /// <summary>Calls the static methods marked [RuntimeInitializeOnLoadMethod(BeforeSceneLoad)] of the script assemblies.</summary>
        private static void RunBeforeSceneLoad()
        {
            var methods = ScriptAssemblies()
                .SelectMany(a => a.GetTypes())
                .SelectMany(t => t.GetMethods(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                .Where(m => m.GetCustomAttributes(typeof(RuntimeInitializeOnLoadMethodAttribute), false)
                    .Any(a => ((RuntimeInitializeOnLoadMethodAttribute)a).loadType == RuntimeInitializeLoadType.BeforeSceneLoad))
                .ToArray();
            foreach (var method in methods)
            {
                try
                {
                    method.Invoke(null, null);
                }
                catch (Exception e)
                {
                    Engine.Report(e);
                }
            }
        }

        /// <summary>The script assemblies: those built against the engine, loaded or in the program's folder (as the engine
        /// loads every script assembly of the player).</summary>
        private static List<Assembly> ScriptAssemblies()
        {
            var engineName = typeof(SceneManager).Assembly.GetName().Name;
            var result = AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && a.GetReferencedAssemblies().Any(r => r.Name == engineName))
                .ToList();
            foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                if (!ReferencesAssembly(path, engineName))
                    continue;
                var name = AssemblyName.GetAssemblyName(path);
                if (result.All(a => a.GetName().Name != name.Name))
                    result.Add(Assembly.Load(name));
            }
            return result;
        }

        /// <summary>Whether the file is an assembly that references the named one (read without loading it).</summary>
        private static bool ReferencesAssembly(string path, string referenceName)
        {
            try
            {
                using (var stream = File.OpenRead(path))
                using (var pe = new PEReader(stream))
                {
                    if (!pe.HasMetadata)
                        return false;
                    var reader = pe.GetMetadataReader();
                    return reader.AssemblyReferences.Any(h => reader.GetString(reader.GetAssemblyReference(h).Name) == referenceName);
                }
            }
            catch (BadImageFormatException)
            {
                return false;
            }
        }

        private static SceneData AddScene(string sceneName)
        {
            var data = new SceneData { name = sceneName, loaded = true };
            scenes.Add(data);
            return data;
        }

        private static void Unload(SceneData data)
        {
            foreach (var go in data.roots.ToArray())
                Engine.DestroyNow(go);
            data.loaded = false;
            scenes.Remove(data);
            if (_active == data)
                _active = scenes.FirstOrDefault();
        }

        internal static void ResetState()
        {
            scenes.Clear();
            dontDestroy.roots.Clear();
            _pending.Clear();
            _active = null;
            _building = null;
            _started = false;
        }
    }
}
