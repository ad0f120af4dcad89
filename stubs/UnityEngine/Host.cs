// Stand-in for the Unity engine's player loop, time, screen, input, logging, preferences, layers
// and scene management. Host is the engine's side that the example and the tests drive it with:
// frames, screen size, touches, mouse, clicks and the scenes' builders.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly Dictionary<Type, Dictionary<string, MethodInfo>> methods = new Dictionary<Type, Dictionary<string, MethodInfo>>();
        static string pendingScene;
        static bool building;
        internal static string activeScene = "";
        internal static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        static Touch[] nextTouches = new Touch[0];
        static Vector2 nextMouse;
        static bool nextMousePressed;

        /// <summary>The project's user layers, as its tag manager settings define them.</summary>
        public static readonly Dictionary<string, int> userLayers = new Dictionary<string, int>();

        public static void RegisterScene(string name, Action build) { scenes[name] = build; }

        public static bool touchSupported { get { return Input.touchSupported; } set { Input.touchSupported = value; } }

        /// <summary>The touches of the next frame only.</summary>
        public static void SetTouches(params Touch[] touches) { nextTouches = touches; }

        /// <summary>The mouse from the next frame on; moves and presses turn into axes and button edges.</summary>
        public static void SetMouse(Vector2 position, bool pressed)
        {
            nextMouse = position;
            nextMousePressed = pressed;
        }

        /// <summary>Clicks the button as the event system does: only while it is active and enabled.</summary>
        public static bool Click(UI.Button button)
        {
            if (!button || !button.isActiveAndEnabled || !button.interactable) return false;
            Invoke(() => button.onClick.Invoke());
            return true;
        }

        public static void Run(float seconds, float deltaTime = 1 / 60f)
        {
            for (float t = 0; t < seconds - deltaTime / 2; t += deltaTime) Frame(deltaTime);
        }

        public static void Frame(float deltaTime = 1 / 60f)
        {
            Time.frameCount++;
            // This stub sets deltaTime to the given step and adds it to time and
            // timeSinceLevelLoad whatever timeScale holds, while Unity scales deltaTime and time
            // by timeScale, so that a scale of 0 stops them.
            Time.deltaTime = deltaTime;
            Time.time += deltaTime;
            // Here realtimeSinceStartup advances by the simulated step, while in Unity it follows
            // real elapsed time, independent of frame steps.
            Time.realtimeSinceStartup += deltaTime;
            Time.timeSinceLevelLoad += deltaTime;
            Input.NextFrame(nextTouches, nextMouse, nextMousePressed);
            nextTouches = new Touch[0];

            var behaviours = Behaviours().ToArray();
            foreach (var b in behaviours)
                if (b.onEnabled && !b.started && !b.destroyed)
                {
                    b.started = true;
                    Call(b, "Start");
                }
            foreach (var b in behaviours)
                if (b.onEnabled && b.started && !b.destroyed) Call(b, "Update");
            foreach (var b in behaviours.OfType<MonoBehaviour>())
                if (!b.destroyed) b.RunCoroutines();

            while (destroyQueue.Count > 0)
            {
                var queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var o in queued) DestroyNow(o);
            }
            if (pendingScene != null) LoadNow();
        }

        /// <summary>Destroys every object and forgets pending work, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            destroyQueue.Clear();
            pendingScene = null;
            activeScene = "";
            Time.timeSinceLevelLoad = 0;
            Input.NextFrame(new Touch[0], Vector2.zero, false);
            nextTouches = new Touch[0];
            nextMousePressed = false;
        }

        static IEnumerable<Behaviour> Behaviours()
        {
            return objects.ToArray().SelectMany(o => o.components.OfType<Behaviour>());
        }

        internal static void QueueDestroy(Object o) { destroyQueue.Add(o); }

        internal static void QueueLoad(string name)
        {
            if (!scenes.ContainsKey(name))
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            else
                pendingScene = name;
        }

        static void LoadNow()
        {
            var name = pendingScene;
            pendingScene = null;
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) DestroyNow(go);
            activeScene = name;
            Time.timeSinceLevelLoad = 0;
            // As a scene file, the objects wake only once all of them are built and wired.
            building = true;
            try { scenes[name](); }
            finally { building = false; }
            foreach (var go in objects.Where(o => o.transform.parent == null).ToArray()) Sync(go);
            SceneManager.RaiseLoaded(SceneManager.GetActiveScene());
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (Transform child in go.transform) DestroyNow(child.gameObject);
                foreach (var c in go.components.ToArray()) DestroyNow(c);
                go.destroyed = true;
                go.transform.Attach(null);
                objects.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Behaviour b)
                {
                    if (b.onEnabled) { b.onEnabled = false; Call(b, "OnDisable"); }
                    if (b is MonoBehaviour mb) mb.StopAllCoroutines();
                    if (b.awoken) Call(b, "OnDestroy");
                }
                c.destroyed = true;
                if (!(c is Transform) || c.gameObject.destroyed) c.gameObject.components.Remove(c);
            }
            else o.destroyed = true;
        }

        /// <summary>Brings the behaviours of an object and its children to its activation state.</summary>
        internal static void Sync(GameObject go)
        {
            if (building) return;
            foreach (var c in go.components.ToArray())
                if (c is Behaviour b) Sync(b);
            foreach (Transform child in go.transform) Sync(child.gameObject);
        }

        internal static void Sync(Behaviour b)
        {
            if (building || b.destroyed) return;
            bool active = b.gameObject.activeInHierarchy;
            if (active && !b.awoken)
            {
                b.awoken = true;
                Call(b, "Awake");
            }
            if (!active && b is MonoBehaviour mb) mb.StopAllCoroutines();
            bool enable = b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
            if (enable != b.onEnabled)
            {
                b.onEnabled = enable;
                Call(b, enable ? "OnEnable" : "OnDisable");
            }
        }

        static void Call(Behaviour b, string method)
        {
            var type = b.GetType();
            if (!methods.TryGetValue(type, out var found))
            {
                found = new Dictionary<string, MethodInfo>();
                for (var t = type; t != typeof(Behaviour); t = t.BaseType)
                    foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (m.GetParameters().Length == 0 && !found.ContainsKey(m.Name)) found[m.Name] = m;
                methods[type] = found;
            }
            if (found.TryGetValue(method, out var info)) Invoke(() => info.Invoke(b, null));
        }

        /// <summary>As the engine, an exception in a script is logged and the frame goes on.</summary>
        static void Invoke(Action action)
        {
            try { action(); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1080;
        public static int height { get; private set; } = 1920;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            // The fullscreen argument is ignored and the size changes at once in this stub, while
            // Unity applies a resolution change only after the current frame has finished.
            Screen.width = width;
            Screen.height = height;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static bool mousePressed, mouseWasPressed;
        static Vector2 mouseDelta;

        public static Touch[] touches { get; private set; } = new Touch[0];
        public static int touchCount => touches.Length;
        public static bool touchSupported { get; internal set; } = true;
        public static Vector3 mousePosition { get; private set; }

        public static Touch GetTouch(int index) { return touches[index]; }
        /// <summary>
        /// Only button 0 is tracked here, so buttons 1 and 2 always give false, unlike Unity, which
        /// reports the right and middle mouse buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && mousePressed && !mouseWasPressed; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mousePressed && mouseWasPressed; }

        /// <summary>"Mouse X" and "Mouse Y": the mouse's move this frame, at the default sensitivity of 0.1.</summary>
        public static float GetAxis(string axisName)
        {
            if (axisName == "Mouse X") return mouseDelta.x * 0.1f;
            if (axisName == "Mouse Y") return mouseDelta.y * 0.1f;
            return 0;
        }

        internal static void NextFrame(Touch[] frameTouches, Vector2 mouse, bool pressed)
        {
            touches = frameTouches;
            mouseWasPressed = mousePressed;
            mousePressed = pressed;
            mouseDelta = mouse - (Vector2)mousePosition;
            mousePosition = mouse;
        }
    }

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        public static void Log(object message) { Application.Log(LogType.Log, message); }
        public static void LogWarning(object message) { Application.Log(LogType.Warning, message); }
        public static void LogError(object message) { Application.Log(LogType.Error, message); }
        public static void LogException(Exception exception) { Application.Log(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace); }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void Log(LogType type, object message, string stackTrace = "")
        {
            string text = message == null ? "Null" : message.ToString();
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text);
            logMessageReceived?.Invoke(text, stackTrace, type);
        }
    }

    /// <summary>Kept in memory for the run.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public static bool HasKey(string key) { return floats.ContainsKey(key); }
        public static float GetFloat(string key, float defaultValue = 0) { return floats.TryGetValue(key, out var v) ? v : defaultValue; }
        public static void SetFloat(string key, float value) { floats[key] = value; }
        public static void DeleteAll() { floats.Clear(); }
    }

    public struct LayerMask
    {
        /// <summary>-1 for a name that is neither a built-in nor a user layer.</summary>
        public static int NameToLayer(string layerName)
        {
            if (Host.userLayers.TryGetValue(layerName, out var layer)) return layer;
            int index = Array.IndexOf(Host.layers, layerName);
            return layerName == "" ? -1 : index;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        /// <summary>The scene is loaded at the end of the frame, in place of the active one.</summary>
        public static void LoadScene(string sceneName) { Host.QueueLoad(sceneName); }

        public static Scene GetActiveScene() { return new Scene { name = Host.activeScene }; }

        internal static void RaiseLoaded(Scene scene) { sceneLoaded?.Invoke(scene, LoadSceneMode.Single); }
    }
}
