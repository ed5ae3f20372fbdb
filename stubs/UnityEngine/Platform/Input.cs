// Stand-in for the Unity engine: Input, read from the state the host feeds (StandIn.Host.KeyDown etc.), edges per frame.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        internal static readonly HashSet<KeyCode> up = new HashSet<KeyCode>();
        internal static Vector3 position;
        internal static Vector2 scroll;
        internal static Vector2 mouseAxis;
        internal static string typed = "";

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
        public static Vector3 mousePosition => position;
        public static Vector2 mouseScrollDelta => scroll;
        public static string inputString => typed;

        /// <summary>
        /// Unknown axis names give 0 here; Unity throws ArgumentException for axes not set up.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return mouseAxis.x;
                case "Mouse Y": return mouseAxis.y;
                case "Mouse ScrollWheel": return scroll.y * 0.1f;
                default: return 0f;
            }
        }
    }
}
