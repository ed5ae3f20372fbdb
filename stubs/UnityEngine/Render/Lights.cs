// Stand-in for the Unity engine: Light, ReflectionProbe and Font (plain state; font names from fc-list).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.Rendering;

namespace UnityEngine
{
    public sealed class Light : Behaviour
    {
        public LightType type { get; set; } = LightType.Point;
        public Color color { get; set; } = Color.white;
        public float intensity { get; set; } = 1f;
        public float range { get; set; } = 10f;
        public LightShadows shadows { get; set; } = LightShadows.None;
        public float shadowNearPlane { get; set; } = 0.2f;
    }

    public sealed class ReflectionProbe : Behaviour
    {
        public ReflectionProbeMode mode { get; set; } = ReflectionProbeMode.Baked;
        public ReflectionProbeRefreshMode refreshMode { get; set; } = ReflectionProbeRefreshMode.OnAwake;
        public ReflectionProbeTimeSlicingMode timeSlicingMode { get; set; } = ReflectionProbeTimeSlicingMode.AllFacesAtOnce;
        public Vector3 size { get; set; } = new Vector3(10, 10, 10);
        public int resolution { get; set; } = 128;
        public bool hdr { get; set; } = true;
        public float nearClipPlane { get; set; } = 0.3f;
        public float farClipPlane { get; set; } = 1000f;
        public int cullingMask { get; set; } = -1;
        public Texture customBakedTexture { get; set; }
    }

    public sealed class Font : Object
    {
        private static string[] _osNames;
        public Font() { }
        public Font(string name) { this.name = name; }
        public string[] fontNames { get; set; } = new string[0];

        /// <summary>
        /// The size argument is ignored in this stub; the font only records the given name.
        /// </summary>
        public static Font CreateDynamicFontFromOSFont(string fontname, int size) =>
            new Font(fontname) { fontNames = new[] { fontname } };

        public static string[] GetOSInstalledFontNames()
        {
            if (_osNames != null) return (string[])_osNames.Clone();
            var names = new SortedSet<string>(StringComparer.Ordinal);
            try
            {
                var psi = new ProcessStartInfo("fc-list", ": family") { RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false };
                using var p = Process.Start(psi);
                string output = p.StandardOutput.ReadToEnd();
                p.WaitForExit(5000);
                foreach (var line in output.Split('\n'))
                {
                    var fam = line.Split(',')[0].Trim();
                    if (fam.Length > 0) names.Add(fam);
                }
            }
            catch (Exception) { }
            // When fc-list yields no family names, this fixed list of four is returned instead of
            // the system's fonts, unlike Unity, which reports what the operating system has
            // installed.
            if (names.Count == 0) names.UnionWith(new[] { "Arial", "Courier New", "Times New Roman", "Verdana" });
            _osNames = new string[names.Count];
            names.CopyTo(_osNames);
            return (string[])_osNames.Clone();
        }
    }
}
