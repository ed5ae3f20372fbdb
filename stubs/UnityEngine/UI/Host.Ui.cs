// Stand-in for the Unity engine: the host's part for UI (pointer-over-UI flag, typing into input fields, recorded analytics).
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace StandIn
{
    public static partial class Host
    {
        public static bool PointerOverUi { get; set; }

        public static readonly List<(string Name, IDictionary<string, object> Data)> AnalyticsEvents = new List<(string Name, IDictionary<string, object> Data)>();

        public static void TypeInto(InputField f, string s)
        {
            if (!f.isFocused)
            {
                f.Select();
                f.ActivateInputField();
            }
            foreach (var c in s)
            {
                f.HostType(c);
            }
        }

        public static void Submit(InputField f) => f.HostSubmit();

        static partial void ResetUi()
        {
            var es = EventSystem.Existing;
            if (es != null)
            {
                es.ClearSelection();
            }
            EventSystem.current = null;
            PointerOverUi = false;
            AnalyticsEvents.Clear();
            UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset = null;
            UnityEngine.XR.XRSettings.enabled = false;
            UnityEngine.XR.Management.XRGeneralSettings.s_Instance = null;
        }
    }
}
