// The engine stand-in's host side (engine not rebuilt): the frame loop, object lifetime and the engine's messages.
// The host (example/ or a test) registers scenes and assets, then calls Step once a frame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        /// <summary>Exceptions thrown by the game's messages and coroutines (the engine logs them and goes on).</summary>
        public static readonly List<Exception> Exceptions = new List<Exception>();

        private static readonly List<GameObject> _objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> _live = new List<MonoBehaviour>();
        private static readonly List<MonoBehaviour> _startQueue = new List<MonoBehaviour>();
        private static readonly List<Coroutine> _coroutines = new List<Coroutine>();
        private static readonly List<KeyValuePair<Object, double>> _destroys = new List<KeyValuePair<Object, double>>();
        private static readonly List<Tuple<MonoBehaviour, string, double>> _invokes = new List<Tuple<MonoBehaviour, string, double>>();
        private static readonly List<GameObject> _pendingWake = new List<GameObject>();
        private static int _deferDepth;
        private static int _assetDepth;

        private enum Phase
        {
            Fixed,
            Frame,
            EndOfFrame
        }

        public static void RegisterScene(string name, Action builder)
        {
            SceneManager.builders[name] = builder;
        }

        /// <summary>Runs a builder whose objects wake (Awake, OnEnable) only when it is done, as a loaded scene's objects do.</summary>
        public static void Build(Action builder)
        {
            _deferDepth++;
            try
            {
                builder();
            }
            finally
            {
                _deferDepth--;
            }
            if (_deferDepth > 0)
                return;
            var pending = _pendingWake.ToArray();
            _pendingWake.Clear();
            foreach (var go in pending)
                if (go && go.activeInHierarchy)
                    WakeTree(go);
        }

        /// <summary>Builds an asset (a prefab): its objects belong to no scene and never run until instantiated.</summary>
        public static GameObject Prefab(Func<GameObject> builder)
        {
            GameObject result = null;
            _assetDepth++;
            try
            {
                Build(() => result = builder());
            }
            finally
            {
                _assetDepth--;
            }
            return result;
        }

        /// <summary>One frame of the given length: fixed steps with physics, Update, coroutines, LateUpdate, OnGUI, end of frame, destroys.</summary>
        public static void Step(float seconds)
        {
            Time.frameDelta = seconds;
            Time.frameCount++;
            Time.unscaledTime += seconds;
            Time.realtimeSinceStartup += seconds;
            Time.scaledClock += seconds * Time.timeScale;
            SceneManager.ProcessPending();
            RunStarts();
            // Every fixed step that fits into the scaled clock runs, however long the frame was.
            // Unity limits how far one frame can catch up by Time.maximumDeltaTime.
            while (Time.fixedClock + Time.fixedDeltaTime <= Time.scaledClock + 1e-6)
            {
                Time.fixedClock += Time.fixedDeltaTime;
                Time.inFixedStep = true;
                try
                {
                    RunStarts();
                    Broadcast("FixedUpdate");
                    Physics2D.Simulate(Time.fixedDeltaTime);
                    ResumeCoroutines(Phase.Fixed);
                }
                finally
                {
                    Time.inFixedStep = false;
                }
            }
            RunStarts();
            Broadcast("Update");
            ResumeCoroutines(Phase.Frame);
            RunInvokes();
            Broadcast("LateUpdate");
            // Here OnGUI is sent once per frame. Unity calls OnGUI several times a frame: at least
            // once for layout and once for repaint, plus once per input event.
            Broadcast("OnGUI");
            GUILayout.EndFrame();
            ResumeCoroutines(Phase.EndOfFrame);
            // Due Destroy requests are carried out only here, after LateUpdate, OnGUI and the
            // end-of-frame coroutines, so an object destroyed during Update still gets OnGUI this
            // frame. Unity carries out such a Destroy before rendering, which comes ahead of
            // OnGUI.
            RunDestroys();
            Input.EndFrame();
        }

        /// <summary>Sends OnApplicationPause to every running script, as the engine does when the app goes to the background or back.</summary>
        public static void Pause(bool paused)
        {
            foreach (var mb in _live.ToArray())
                Messages.Call(mb, "OnApplicationPause", paused);
        }

        /// <summary>Sends OnApplicationQuit to every running script.</summary>
        public static void Quit()
        {
            foreach (var mb in _live.ToArray())
                Messages.Call(mb, "OnApplicationQuit", null);
        }

        /// <summary>Ends the running game as the engine does on quit (OnDisable, OnDestroy), then forgets every object, scene, asset and clock.</summary>
        public static void Reset()
        {
            foreach (var go in _objects.ToArray())
                if (!go.destroyed && !go.isAsset && go.transform.parent == null)
                    DestroyNow(go);
            foreach (var go in _objects)
            {
                foreach (var component in go.components)
                    component.destroyed = true;
                go.destroyed = true;
            }
            _objects.Clear();
            _live.Clear();
            _startQueue.Clear();
            _coroutines.Clear();
            _destroys.Clear();
            _invokes.Clear();
            _pendingWake.Clear();
            _deferDepth = 0;
            _assetDepth = 0;
            Exceptions.Clear();
            SceneManager.ResetState();
            Time.ResetState();
            Physics2D.ResetState();
            Input.ResetState();
            Screen.ResetState();
            Application.ResetState();
            PlayerPrefs.ResetState();
            QualitySettings.ResetState();
            Resources.ResetState();
            Random.ResetState();
            Gizmos.ResetState();
            TextEditor.ResetState();
            GUILayout.EndFrame();
            EventSystems.PointerInput.ResetState();
            Facebook.Unity.FB.ResetState();
            OnePF.OpenIAB.ResetState();
            DevToDev.Analytics.ResetState();
            Assets.Plugins.LocalNotifications.LocalNotification.ResetState();
        }

        /// <summary>Prints what a player would see: the active objects of the loaded scenes, their positions and texts or images.</summary>
        public static void DumpScreen(TextWriter writer)
        {
            foreach (var scene in SceneManager.scenes.Concat(new[] { SceneManager.dontDestroy }))
            {
                var roots = scene.roots.Where(go => go && go.activeInHierarchy).ToArray();
                if (roots.Length == 0 && scene == SceneManager.dontDestroy)
                    continue;
                writer.WriteLine("[" + scene.name + "]");
                foreach (var go in roots)
                    Dump(writer, go, 1);
            }
            // The immediate-mode GUI drawn over the scenes in the last frame.
            if (GUILayout.Drawn.Length > 0)
                writer.WriteLine("[GUI]");
            foreach (var item in GUILayout.Drawn)
                writer.WriteLine("  " + item);
        }

        private static void Dump(TextWriter writer, GameObject go, int depth)
        {
            var p = go.transform.position;
            var parts = go.components.Where(c => !c.destroyed && c.IsSwitchedOn).Select(c => c.ScreenText).Where(t => t != null);
            var line = new string(' ', depth * 2) + go.name + string.Format(System.Globalization.CultureInfo.InvariantCulture, " ({0:0.##}, {1:0.##})", p.x, p.y);
            var text = string.Join(" | ", parts);
            writer.WriteLine(text.Length > 0 ? line + " " + text : line);
            foreach (var child in go.transform.children.ToArray())
                if (child.gameObject.activeSelf)
                    Dump(writer, child.gameObject, depth + 1);
        }

        // ---- objects ----

        internal static void Register(GameObject go)
        {
            _objects.Add(go);
            if (_assetDepth > 0)
            {
                go.isAsset = true;
                return;
            }
            go.sceneData = SceneManager.TargetScene;
            go.sceneData.roots.Add(go);
        }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return _objects.Where(go => !go.destroyed && !go.isAsset).ToArray();
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (var go in LiveObjects())
            {
                if (!go.activeInHierarchy)
                    continue;
                if (type.IsInstanceOfType(go))
                    yield return go;
                foreach (var component in go.components.ToArray())
                    if (!component.destroyed && type.IsInstanceOfType(component))
                        yield return component;
            }
        }

        internal static void ComponentAdded(Component component)
        {
            var go = component.gameObject;
            if (go.isAsset)
                return;
            if (_deferDepth > 0)
                _pendingWake.Add(go);
            else if (go.activeInHierarchy)
                Wake(component);
        }

        internal static void ActivationChanged(GameObject go, bool wasActive)
        {
            bool now = go.activeInHierarchy;
            if (now == wasActive)
                return;
            if (!now)
                SleepTree(go);
            else if (_deferDepth > 0)
                _pendingWake.Add(go);
            else
                WakeTree(go);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            if (!behaviour.enabled)
            {
                if (behaviour.enabledCalled)
                    Disable(behaviour);
            }
            else if (behaviour.gameObject.activeInHierarchy)
            {
                if (_deferDepth > 0)
                    _pendingWake.Add(behaviour.gameObject);
                else
                    Wake(behaviour);
            }
        }

        private static void WakeTree(GameObject go)
        {
            if (!go.activeInHierarchy)
                return;
            foreach (var component in go.components.ToArray())
                Wake(component);
            foreach (var child in go.transform.children.ToArray())
                WakeTree(child.gameObject);
        }

        private static void Wake(Component component)
        {
            if (component.destroyed)
                return;
            var mb = component as MonoBehaviour;
            if (!component.awoken)
            {
                component.awoken = true;
                if (mb != null)
                    Messages.Call(mb, "Awake", null);
            }
            if (component.destroyed || component.enabledCalled || !component.IsSwitchedOn || !component.gameObject.activeInHierarchy)
                return;
            component.enabledCalled = true;
            if (mb == null)
            {
                component.OnEngineEnable();
                return;
            }
            _live.Add(mb);
            if (!mb.started)
                _startQueue.Add(mb);
            Messages.Call(mb, "OnEnable", null);
        }

        private static void SleepTree(GameObject go)
        {
            foreach (var component in go.components.ToArray())
                if (component.enabledCalled)
                    Disable(component);
            _coroutines.RemoveAll(c => c.owner.gameObject == go);
            foreach (var child in go.transform.children.ToArray())
                SleepTree(child.gameObject);
        }

        private static void Disable(Component component)
        {
            component.enabledCalled = false;
            var mb = component as MonoBehaviour;
            if (mb == null)
            {
                component.OnEngineDisable();
                return;
            }
            _live.Remove(mb);
            Messages.Call(mb, "OnDisable", null);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            _destroys.Add(new KeyValuePair<Object, double>(obj, Time.scaledClock + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed)
                return;
            var go = obj as GameObject;
            if (go != null)
            {
                if (go.activeInHierarchy)
                    SleepTree(go);
                DestroyTree(go);
                var parent = go.transform.parent;
                if (parent != null)
                    parent.children.Remove(go.transform);
                else
                    go.sceneData?.roots.Remove(go);
                return;
            }
            var component = obj as Component;
            if (component == null)
            {
                obj.destroyed = true;
                return;
            }
            // A request to destroy a Transform is silently ignored here. Unity refuses it too, but
            // logs an error.
            if (component is Transform)
                return;
            if (component.enabledCalled)
                Disable(component);
            Finish(component);
            component.gameObject.components.Remove(component);
        }

        private static void DestroyTree(GameObject go)
        {
            foreach (var component in go.components.ToArray())
                Finish(component);
            go.destroyed = true;
            _objects.Remove(go);
            foreach (var child in go.transform.children.ToArray())
                DestroyTree(child.gameObject);
        }

        private static void Finish(Component component)
        {
            var mb = component as MonoBehaviour;
            if (mb != null)
            {
                if (component.awoken)
                    Messages.Call(mb, "OnDestroy", null);
                _coroutines.RemoveAll(c => c.owner == mb);
                _invokes.RemoveAll(i => i.Item1 == mb);
            }
            component.OnEngineDestroy();
            component.destroyed = true;
        }

        private static void RunDestroys()
        {
            var due = _destroys.Where(d => d.Value <= Time.scaledClock + 1e-6).ToList();
            foreach (var item in due)
            {
                _destroys.Remove(item);
                if (item.Key)
                    DestroyNow(item.Key);
            }
        }

        // ---- messages ----

        private static void RunStarts()
        {
            while (_startQueue.Count > 0)
            {
                var queue = _startQueue.ToArray();
                _startQueue.Clear();
                foreach (var mb in queue)
                {
                    if (mb.started || !mb.enabledCalled || mb.destroyed)
                        continue;
                    mb.started = true;
                    var routine = Messages.Call(mb, "Start", null) as IEnumerator;
                    if (routine != null)
                        StartCoroutine(mb, routine, null);
                }
            }
        }

        private static void Broadcast(string message)
        {
            foreach (var mb in _live.ToArray())
                if (mb.enabledCalled && !mb.destroyed)
                    Messages.Call(mb, message, null);
        }

        internal static void Report(Exception exception)
        {
            if (exception is TargetInvocationException && exception.InnerException != null)
                exception = exception.InnerException;
            Exceptions.Add(exception);
            Console.Error.WriteLine(exception);
            Application.CallLogCallback(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
        }

        // ---- coroutines and delayed calls ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (routine == null)
                return null;
            if (!owner.gameObject.activeInHierarchy)
            {
                // This goes only to standard error. It is not added to Exceptions and does not
                // reach Application.CallLogCallback, whereas Unity logs this message as an error
                // that log handlers receive.
                Console.Error.WriteLine("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var coroutine = new Coroutine { owner = owner, root = routine, methodName = methodName };
            coroutine.stack.Push(routine);
            Advance(coroutine);
            if (!coroutine.done)
                _coroutines.Add(coroutine);
            return coroutine;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> match)
        {
            foreach (var c in _coroutines.Where(c => c.owner == owner && match(c)).ToArray())
            {
                c.done = true;
                _coroutines.Remove(c);
            }
        }

        private static void Advance(Coroutine c)
        {
            c.lastFrame = Time.inFixedStep ? -1 : Time.frameCount;
            while (true)
            {
                var top = c.stack.Peek();
                bool moved;
                try
                {
                    moved = top.MoveNext();
                }
                catch (Exception e)
                {
                    Report(e);
                    c.done = true;
                    return;
                }
                if (c.done)
                    return;
                if (!moved)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        return;
                    }
                    continue;
                }
                var current = top.Current;
                var nested = current as IEnumerator;
                if (nested != null)
                {
                    c.stack.Push(nested);
                    continue;
                }
                c.waitingFor = current;
                var wait = current as WaitForSeconds;
                if (wait != null)
                    c.resumeAt = Time.scaledClock + wait.seconds;
                return;
            }
        }

        private static bool Ready(Coroutine c, Phase phase)
        {
            var waiting = c.waitingFor;
            if (waiting is WaitForEndOfFrame)
                return phase == Phase.EndOfFrame;
            if (waiting is WaitForFixedUpdate)
                return phase == Phase.Fixed;
            if (phase != Phase.Frame || c.lastFrame == Time.frameCount)
                return false;
            if (waiting is WaitForSeconds)
                return Time.scaledClock + 1e-6 >= c.resumeAt;
            var operation = waiting as AsyncOperation;
            if (operation != null)
                return operation.isDone;
            var other = waiting as Coroutine;
            if (other != null)
                return other.done;
            return true;
        }

        private static void ResumeCoroutines(Phase phase)
        {
            foreach (var c in _coroutines.ToArray())
            {
                if (c.done || !c.owner || !c.owner.gameObject.activeInHierarchy)
                {
                    _coroutines.Remove(c);
                    continue;
                }
                if (!Ready(c, phase))
                    continue;
                Advance(c);
                if (c.done)
                    _coroutines.Remove(c);
            }
        }

        internal static void Invoke(MonoBehaviour owner, string methodName, float delay)
        {
            _invokes.Add(Tuple.Create(owner, methodName, Time.scaledClock + delay));
        }

        private static void RunInvokes()
        {
            foreach (var item in _invokes.Where(i => i.Item3 <= Time.scaledClock + 1e-6).ToArray())
            {
                _invokes.Remove(item);
                // A method name the script does not have is skipped without a word, because
                // Messages.Call then returns null. Unity's Invoke logs an error that the method
                // couldn't be called.
                if (item.Item1 && item.Item1.gameObject.activeInHierarchy)
                    Messages.Call(item.Item1, item.Item2, null);
            }
        }
    }

    /// <summary>Finds and calls the engine's messages on scripts by reflection (private ones and those of base classes too).</summary>
    internal static class Messages
    {
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> _cache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

        private static MethodInfo[] Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            MethodInfo[] methods;
            if (_cache.TryGetValue(key, out methods))
                return methods;
            var found = new List<MethodInfo>();
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (m.Name == name && m.GetParameters().Length <= 1 && !found.Any(f => f.GetBaseDefinition() == m.GetBaseDefinition()))
                        found.Add(m);
            methods = found.ToArray();
            _cache[key] = methods;
            return methods;
        }

        /// <summary>Calls the message on one script: the one-parameter form taking arg, else the parameterless form. Returns its result.</summary>
        public static object Call(MonoBehaviour mb, string name, object arg)
        {
            var methods = Find(mb.GetType(), name);
            if (methods.Length == 0)
                return null;
            var withArg = arg == null ? null : methods.FirstOrDefault(m => m.GetParameters().Length == 1 && m.GetParameters()[0].ParameterType.IsInstanceOfType(arg));
            var method = withArg ?? methods.FirstOrDefault(m => m.GetParameters().Length == 0);
            if (method == null)
                return null;
            try
            {
                return method.Invoke(mb, method.GetParameters().Length == 1 ? new[] { arg } : null);
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e);
                return null;
            }
        }

        /// <summary>Sends a message (physics, pointer) to every script of an active object, enabled or not, as the engine does.</summary>
        public static void Send(GameObject go, string method, object arg)
        {
            if (!go || !go.activeInHierarchy)
                return;
            foreach (var mb in go.GetComponents<MonoBehaviour>())
                Messages.Call(mb, method, arg);
        }
    }
}
