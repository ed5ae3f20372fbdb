// Stand-in for the Unity engine: the host's platform settings (paths, platform, logs, opened URLs) and time/web hooks.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
    public static partial class Host
    {
        private static string persistentDataPath, streamingAssetsPath;
        private static RuntimePlatform? platform;

        public static readonly List<string> OpenedUrls = new List<string>();
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        public static readonly List<(LogType Type, string Message)> Logs = new List<(LogType, string)>();
        public static NetworkReachability InternetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static string PersistentDataPath
        {
            get => persistentDataPath ?? Path.GetFullPath(Environment.GetEnvironmentVariable("STANDIN_PERSISTENT_DATA")
                ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "standin", "persistent"));
            set => persistentDataPath = value == null ? null : Path.GetFullPath(value);
        }

        public static string StreamingAssetsPath
        {
            get => streamingAssetsPath ?? Path.GetFullPath(Environment.GetEnvironmentVariable("STANDIN_STREAMING_ASSETS") ?? "StreamingAssets");
            set => streamingAssetsPath = value == null ? null : Path.GetFullPath(value);
        }

        public static RuntimePlatform Platform
        {
            get
            {
                if (platform.HasValue)
                    return platform.Value;
                string name = Environment.GetEnvironmentVariable("STANDIN_PLATFORM");
                return Enum.TryParse(name, true, out RuntimePlatform p) && !IsEditor(p) ? p : RuntimePlatform.WindowsPlayer;
            }
            set => platform = IsEditor(value) ? throw new ArgumentException("Not a player platform: " + value) : value;
        }

        // The editor platforms, for Application.isEditor too. The setting takes player platforms only: the code lifts the
        // free copy's limits in the editor, so Application.isEditor stays false.
        internal static bool IsEditor(RuntimePlatform p) =>
            p == RuntimePlatform.WindowsEditor || p == RuntimePlatform.OSXEditor || p == RuntimePlatform.LinuxEditor;

        static partial void AdvanceTime(float dt)
        {
            Time.frameCount++;
            Time.unscaledDeltaTime = dt;
            Time.deltaTime = dt * Time.timeScale;
            Time.unscaledElapsed += dt;
            Time.elapsed += Time.deltaTime;
            Time.levelElapsed += Time.deltaTime;
        }

        static partial void ResetTime()
        {
            Time.frameCount = 0;
            Time.deltaTime = Time.unscaledDeltaTime = 0f;
            Time.elapsed = Time.unscaledElapsed = Time.levelElapsed = 0f;
            Time.timeScale = 1f;
            Time.fixedDeltaTime = 0.02f;
        }

        private static void ResetPlatform()
        {
            lock (Logs)
                Logs.Clear();
            lock (OpenedUrls)
                OpenedUrls.Clear();
            lock (HostMap)
                HostMap.Clear();
            Screen.Reset();
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
            GUIUtility.systemCopyBuffer = "";
            Application.runInBackground = false;
            InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            platform = null;
            PlayerPrefs.Unload();
        }
    }
}
