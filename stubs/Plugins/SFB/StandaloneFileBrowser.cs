// Replacement for the SFB (UnityStandaloneFileBrowser) plug-in: no dialog; each call takes the host's next queued answer, else cancels ("" or an empty array).
using System.Collections.Generic;

namespace SFB
{
    public struct ExtensionFilter
    {
        public string Name;
        public string[] Extensions;

        public ExtensionFilter(string filterName, params string[] filterExtensions)
        {
            Name = filterName;
            Extensions = filterExtensions;
        }
    }

    public static class StandaloneFileBrowser
    {
        public static readonly Queue<string[]> HostOpenAnswers = new Queue<string[]>();
        public static readonly Queue<string> HostSaveAnswers = new Queue<string>();

        public static string[] OpenFilePanel(string title, string directory, string extension, bool multiselect) =>
            HostOpenAnswers.Count > 0 ? HostOpenAnswers.Dequeue() : new string[0];

        public static string SaveFilePanel(string title, string directory, string defaultName, string extension) =>
            HostSaveAnswers.Count > 0 ? HostSaveAnswers.Dequeue() : "";

        public static string SaveFilePanel(string title, string directory, string defaultName, ExtensionFilter[] extensions) =>
            SaveFilePanel(title, directory, defaultName, "");
    }
}
