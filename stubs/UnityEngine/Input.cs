// Stand-in for the Unity engine: keys, mouse buttons and axes as the host set them.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode
    {
        Tab = 9, Return = 13, Escape = 27,
        KeypadEnter = 271, F12 = 293
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), before = new HashSet<KeyCode>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => held.Contains(key) && !before.Contains(key);
        public static bool GetKeyUp(KeyCode key) => !held.Contains(key) && before.Contains(key);

        // Mouse buttons are kept beside the keys under negative codes.
        public static bool GetMouseButton(int button) => held.Contains((KeyCode)(-1 - button));
        public static bool GetMouseButtonDown(int button) => GetKeyDown((KeyCode)(-1 - button));

        /// <summary>
        /// Gives the value the host set, with no smoothing, and 0 for an unknown axis, unlike
        /// Unity, which throws for an axis that is not set up.
        /// </summary>
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0;

        internal static void Set(KeyCode key, bool down)
        {
            if (down) held.Add(key);
            else held.Remove(key);
        }

        internal static void EndFrame()
        {
            before.Clear();
            before.UnionWith(held);
        }

        internal static void Reset()
        {
            held.Clear();
            before.Clear();
            axes.Clear();
            mousePosition = Vector3.zero;
        }
    }
}
