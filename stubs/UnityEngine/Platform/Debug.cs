// Stand-in for the Unity engine: Debug (prints and records into StandIn.Host.Logs), Gizmos/GUI/GUILayout no-ops, Event.
using System;

namespace UnityEngine
{
    public enum LogType { Error = 0, Assert = 1, Warning = 2, Log = 3, Exception = 4 }

    public static class Debug
    {
        internal static void Write(LogType type, string message)
        {
            lock (StandIn.Host.Logs)
                StandIn.Host.Logs.Add((type, message));
            if (type == LogType.Log)
                Console.Out.WriteLine("[Log] " + message);
            else
                Console.Error.WriteLine("[" + type + "] " + message);
        }

        private static string Text(object message) => message == null ? "Null" : message.ToString();

        public static void Log(object message) => Write(LogType.Log, Text(message));
        /// <summary>
        /// The context is ignored, as in the other overloads; Unity links the console entry to it.
        /// </summary>
        public static void Log(object message, Object context) => Write(LogType.Log, Text(message));
        public static void LogWarning(object message) => Write(LogType.Warning, Text(message));
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, Text(message));
        public static void LogError(object message) => Write(LogType.Error, Text(message));
        public static void LogError(object message, Object context) => Write(LogType.Error, Text(message));
        public static void LogException(Exception exception) => LogException(exception, null);

        public static void LogException(Exception exception, Object context)
        {
            lock (StandIn.Host.Logs)
                StandIn.Host.Logs.Add((LogType.Exception, exception.GetType().Name + ": " + exception.Message));
            Console.Error.WriteLine("[Exception] " + exception);
        }

        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogFormat(Object context, string format, params object[] args) => Write(LogType.Log, string.Format(format, args));

        /// <summary>
        /// Draws nothing here; Unity draws the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration, bool depthTest = true) { }
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawCube(Vector3 center, Vector3 size) { }
        public static void DrawWireCube(Vector3 center, Vector3 size) { }
    }

    public static class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text) { }
    }

    public sealed class GUILayoutOption { }

    public static class GUILayout
    {
        public static void BeginHorizontal(params GUILayoutOption[] options) { }
        public static void EndHorizontal() { }
        public static void BeginVertical(params GUILayoutOption[] options) { }
        public static void EndVertical() { }
        public static void Label(string text, params GUILayoutOption[] options) { }
        public static void Space(float pixels) { }
    }

    public static class GUIUtility
    {
        /// <summary>
        /// Kept in memory only; Unity reads and writes the system clipboard.
        /// </summary>
        public static string systemCopyBuffer { get; set; } = "";
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public sealed class Event
    {
        private static readonly Event instance = new Event();
        /// <summary>
        /// Always the same instance here; Unity's Event.current can be null outside GUI event
        /// handling.
        /// </summary>
        public static Event current => instance;
        public Vector2 mousePosition => new Vector2(Input.position.x, Screen.height - Input.position.y);
    }
}
