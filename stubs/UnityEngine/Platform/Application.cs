// Stand-in for the Unity engine: Application (paths and platform from the host settings; OpenURL and Quit recorded).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20,
        PS4 = 25, XboxOne = 27, tvOS = 31, Switch = 32, Lumin = 33, Stadia = 34, CloudRendering = 35,
        GameCoreXboxSeries = 36, GameCoreXboxOne = 37, PS5 = 38, EmbeddedLinuxArm64 = 39, EmbeddedLinuxArm32 = 40,
        EmbeddedLinuxX64 = 41, EmbeddedLinuxX86 = 42, LinuxServer = 43, WindowsServer = 44, OSXServer = 45,
        QNXArm32 = 46, QNXArm64 = 47, QNXX64 = 48, QNXX86 = 49, VisionOS = 50
    }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        internal static bool quitRequested;
        internal static bool quitCancelled;
        internal static int exitCode;

        public static string persistentDataPath
        {
            get
            {
                string path = StandIn.Host.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath => StandIn.Host.StreamingAssetsPath;
        public static RuntimePlatform platform => StandIn.Host.Platform;
        public static bool isEditor => StandIn.Host.IsEditor(platform);
        public static NetworkReachability internetReachability => StandIn.Host.InternetReachability;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// Only records and prints the URL; Unity opens it in the system's handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            lock (StandIn.Host.OpenedUrls)
                StandIn.Host.OpenedUrls.Add(url);
            Console.Out.WriteLine("[OpenURL] " + url);
        }

        public static void Quit() => Quit(0);

        /// <summary>
        /// Only stores the code and sets quitRequested; unlike a Unity player, which shuts down,
        /// execution carries on.
        /// </summary>
        public static void Quit(int exitCode)
        {
            Application.exitCode = exitCode;
            quitRequested = true;
            Console.Out.WriteLine("[Quit] exit code " + exitCode);
        }

        public static void CancelQuit() => quitCancelled = true;
    }
}
