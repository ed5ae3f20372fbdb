// Stand-in for the Unity engine: Screen, Resolution, Cursor and SystemInfo as plain state (1920x1080 at 96 dpi).
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Experimental.Rendering;

namespace UnityEngine
{
    public enum FullScreenMode { ExclusiveFullScreen = 0, FullScreenWindow = 1, MaximizedWindow = 2, Windowed = 3 }
    public enum CursorLockMode { None = 0, Locked = 1, Confined = 2 }
    public enum CursorMode { Auto = 0, ForceSoftware = 1 }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        internal static int w = 1920, h = 1080, hz = 60;
        internal static FullScreenMode mode = FullScreenMode.FullScreenWindow;
        /// <summary>
        /// Unity lists the monitor's own modes, but this stub's resolutions always gives these 12
        /// fixed entries.
        /// </summary>
        private static readonly int[,] modes =
        {
            { 800, 600, 60 }, { 1024, 768, 60 }, { 1280, 720, 60 }, { 1280, 720, 75 }, { 1280, 1024, 60 },
            { 1366, 768, 60 }, { 1600, 900, 60 }, { 1680, 1050, 60 }, { 1920, 1080, 50 }, { 1920, 1080, 60 },
            { 1920, 1080, 144 }, { 2560, 1440, 60 }
        };

        public static int width => w;
        public static int height => h;
        public static float dpi => 96f;
        public static Resolution currentResolution => new Resolution { width = w, height = h, refreshRate = hz };

        public static Resolution[] resolutions
        {
            get
            {
                var list = new Resolution[modes.GetLength(0)];
                for (int i = 0; i < list.Length; i++)
                    list[i] = new Resolution { width = modes[i, 0], height = modes[i, 1], refreshRate = modes[i, 2] };
                return list;
            }
        }

        public static bool fullScreen
        {
            get => mode != FullScreenMode.Windowed;
            set => mode = value ? FullScreenMode.FullScreenWindow : FullScreenMode.Windowed;
        }

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            // Unity applies a new resolution when the current frame ends, but here width, height
            // and currentResolution change at once.
            w = width;
            h = height;
            if (preferredRefreshRate > 0)
                hz = preferredRefreshRate;
            fullScreen = fullscreen;
        }

        internal static void Reset()
        {
            w = 1920;
            h = 1080;
            hz = 60;
            mode = FullScreenMode.FullScreenWindow;
        }
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }
    }

    public static class SystemInfo
    {
        private static string deviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                if (deviceId == null)
                {
                    string seed = Environment.MachineName;
                    foreach (string file in new[] { "/etc/machine-id", "/var/lib/dbus/machine-id" })
                        if (File.Exists(file))
                        {
                            seed = File.ReadAllText(file).Trim();
                            break;
                        }
                    deviceId = Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(seed))).ToLowerInvariant();
                }
                return deviceId;
            }
        }

        public static string operatingSystem => RuntimeInformation.OSDescription + (Environment.Is64BitOperatingSystem ? " 64bit" : "");
        public static string graphicsDeviceName => "Stand-in Null Device";
        public static string graphicsDeviceVersion => "Null 1.0";
        public static int graphicsMemorySize => 1024;
        /// <summary>
        /// Unity answers false for a format and usage the device cannot handle, but this stub
        /// ignores both arguments and always answers true.
        /// </summary>
        public static bool IsFormatSupported(GraphicsFormat format, FormatUsage usage) => true;
    }
}
