// Stand-in for the Unity engine: the host loop. This is the one class that is not the engine's API:
// it builds nothing itself, but steps frames for objects built in code, sets the input between
// frames, and keeps what was drawn and logged so that a caller can read the screen.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object obj, float at)> doomed = new List<(Object, float)>();
        internal static int frameCount;

        /// <summary>Seconds per frame; one fixed (physics) step runs each frame.</summary>
        public static float FrameTime = 0.02f;

        /// <summary>Everything logged with Debug.Log or print, and the exceptions thrown by messages.</summary>
        public static readonly List<string> Log = new List<string>();
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Drawn by OnGUI in the last frame, in drawing order.</summary>
        public static readonly List<GUI.Drawing> Drawn = new List<GUI.Drawing>();

        /// <summary>The texts of the boxes and buttons on screen in the last frame.</summary>
        public static IEnumerable<string> Captions => Drawn.Where(d => d.text != null).Select(d => d.text);

        /// <summary>Lines drawn with Debug.DrawLine and Debug.DrawRay in the last frame.</summary>
        public static readonly List<(Vector3 from, Vector3 to)> Lines = new List<(Vector3, Vector3)>();

        /// <summary>Empties the world and starts a new scene of that name at time 0.</summary>
        public static void Reset(string sceneName = "Main", int seed = 0)
        {
            FrameTime = 0.02f;
            foreach (GameObject go in objects.ToArray()) go.DestroyNow();
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Log.Clear();
            Errors.Clear();
            Drawn.Clear();
            Lines.Clear();
            Physics.contacts.Clear();
            Input.Reset();
            PlayerPrefs.DeleteAll();
            Random.InitState(seed);
            Time.time = 0;
            Time.deltaTime = FrameTime;
            frameCount = 0;
            SceneManagement.SceneManager.active = new SceneManagement.Scene { name = sceneName };
            SceneManagement.SceneManager.pending = null;
        }

        /// <summary>Runs whole frames.</summary>
        public static void Step(int frames = 1)
        {
            for (int i = 0; i < frames; i++) Frame();
        }

        /// <summary>Runs frames until that much game time has passed.</summary>
        public static void Run(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));

        /// <summary>Sends an editor callback such as Reset or OnDrawGizmos.</summary>
        public static void Send(MonoBehaviour script, string message) => script.Send(message);

        public static void SetKey(KeyCode key, bool down) => Input.Set(key, down);
        public static void SetMouseButton(int button, bool down) => Input.Set((KeyCode)(-1 - button), down);
        public static void SetAxis(string axis, float value) => Input.axes[axis] = value;
        public static void SetMousePosition(Vector3 position) => Input.mousePosition = position;

        static void Frame()
        {
            frameCount++;
            Time.deltaTime = FrameTime;
            Time.time += FrameTime;
            foreach (MonoBehaviour m in Scripts())
                if (!m.started) { m.started = true; m.Send("Start"); }
            Broadcast("FixedUpdate");
            Physics.Simulate(FrameTime);
            foreach (NavMeshAgent agent in Components<NavMeshAgent>()) agent.Move(FrameTime);
            Broadcast("Update");
            foreach (Coroutine co in coroutines.ToArray())
                if (!co.done && co.Ready) co.Advance();
            coroutines.RemoveAll(c => c.done);
            foreach (Animator anim in Components<Animator>())
                if (anim.enabled)
                    foreach (MonoBehaviour m in anim.gameObject.components.OfType<MonoBehaviour>().ToArray())
                        if (m.enabled) m.Send("OnAnimatorIK", 0);
            Drawn.Clear();
            Lines.Clear();
            Broadcast("OnGUI");
            foreach (var d in doomed.Where(d => d.at <= Time.time).ToArray())
            {
                doomed.Remove(d);
                d.obj.DestroyNow();
            }
            objects.RemoveAll(o => o.destroyed);
            SceneManagement.SceneManager.FinishLoad();
            Input.EndFrame();
        }

        internal static IEnumerable<GameObject> Live() => objects.Where(o => !o.destroyed).ToArray();

        static IEnumerable<T> Components<T>() where T : Component =>
            Live().Where(o => o.activeInHierarchy).SelectMany(o => o.components.OfType<T>()).ToArray();

        static IEnumerable<MonoBehaviour> Scripts() => Components<MonoBehaviour>().Where(m => m.enabled && m.awoken);

        static void Broadcast(string message)
        {
            foreach (MonoBehaviour m in Scripts())
                if (m && m.enabled && m.gameObject.activeInHierarchy) m.Send(message);
        }

        internal static void Awake(Component c)
        {
            if (c is MonoBehaviour m && !m.awoken)
            {
                m.awoken = true;
                m.Send("Awake");
            }
        }

        internal static void ScheduleDestroy(Object obj, float at)
        {
            if (at <= Time.time) at = float.NegativeInfinity;
            doomed.Add((obj, at));
        }

        internal static void LogException(Exception e)
        {
            Errors.Add(e);
            Log.Add(e.ToString());
        }

        /// <summary>Removes every object that is not kept across scene loads.</summary>
        internal static void UnloadScene()
        {
            foreach (GameObject go in Live())
                if (go.transform.parent == null && !go.keep) go.DestroyNow();
            objects.RemoveAll(o => o.destroyed);
        }
    }

    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class Debug
    {
        public static void Log(object message) => Host.Log.Add(message?.ToString() ?? "Null");
        public static void DrawLine(Vector3 start, Vector3 end) => Host.Lines.Add((start, end));
        public static void DrawLine(Vector3 start, Vector3 end, Color color) => DrawLine(start, end);
        public static void DrawRay(Vector3 start, Vector3 dir) => DrawLine(start, start + dir);
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) => DrawLine(start, start + dir);
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, string> strings = new Dictionary<string, string>();

        public static void SetString(string key, string value) => strings[key] = value;
        public static string GetString(string key) => strings.TryGetValue(key, out string v) ? v : "";
        public static void DeleteAll() => strings.Clear();
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        internal static Scene active = new Scene { name = "Main" };
        internal static string pending;
        static AsyncOperation operation;

        public static Scene GetActiveScene() => active;

        public static void LoadScene(string sceneName) => LoadSceneAsync(sceneName);

        /// <summary>The scene becomes active at the end of the frame; the caller then builds its objects.</summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            pending = sceneName;
            return operation = new AsyncOperation();
        }

        internal static void FinishLoad()
        {
            if (pending == null) return;
            Host.UnloadScene();
            active = new Scene { name = pending };
            pending = null;
            operation.isDone = true;
        }
    }
}
