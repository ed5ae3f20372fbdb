// Stand-in for the Unity engine: the host's input feeding (keys, mouse, scroll, typed text), applied at frame start.
using System.Collections.Generic;
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        private static readonly object inputLock = new object();
        private static List<(KeyCode key, bool down)> keyQueue = new List<(KeyCode, bool)>();
        private static List<(KeyCode key, bool down)> keyQueueLater = new List<(KeyCode, bool)>();
        private static Vector2 pendingScroll, pendingAxis;
        private static string pendingTyped = "";

        public static void KeyDown(KeyCode key) { lock (inputLock) keyQueue.Add((key, true)); }
        public static void KeyUp(KeyCode key) { lock (inputLock) keyQueue.Add((key, false)); }

        public static void Press(KeyCode key)
        {
            lock (inputLock)
            {
                keyQueue.Add((key, true));
                keyQueueLater.Add((key, false));
            }
        }

        public static Vector3 MousePosition
        {
            get => Input.position;
            set => Input.position = value;
        }

        public static void Scroll(Vector2 delta) { lock (inputLock) pendingScroll += delta; }
        public static void MouseAxis(float x, float y) { lock (inputLock) pendingAxis += new Vector2(x, y); }
        public static void Type(string text) { lock (inputLock) pendingTyped += text; }

        static partial void BeginFrameInput()
        {
            lock (inputLock)
            {
                Input.down.Clear();
                Input.up.Clear();
                foreach (var (key, isDown) in keyQueue)
                {
                    if (isDown && Input.held.Add(key))
                        Input.down.Add(key);
                    else if (!isDown && Input.held.Remove(key))
                        Input.up.Add(key);
                }
                keyQueue = keyQueueLater;
                keyQueueLater = new List<(KeyCode, bool)>();
                Input.scroll = pendingScroll;
                Input.mouseAxis = pendingAxis;
                Input.typed = pendingTyped;
                pendingScroll = pendingAxis = Vector2.zero;
                pendingTyped = "";
            }
        }

        static partial void ResetInput()
        {
            lock (inputLock)
            {
                keyQueue.Clear();
                keyQueueLater.Clear();
                Input.held.Clear();
                Input.down.Clear();
                Input.up.Clear();
                Input.position = Vector3.zero;
                Input.scroll = Input.mouseAxis = pendingScroll = pendingAxis = Vector2.zero;
                Input.typed = pendingTyped = "";
            }
            ResetPlatform();
        }
    }
}
