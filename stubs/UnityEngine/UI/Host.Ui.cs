// Stand-in for the Unity engine: the host's part for UI (pointer-over-UI flag, typing into input fields, pointer drags, inspector-set
// listeners, recorded analytics).
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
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

        // A listener as the inspector sets it: the target object and its public method by name, with a fixed argument or
        // none (then the method takes the event's argument, or nothing). Instantiate keeps it and points it into the copy.
        public static void AddPersistentListener(UnityEventBase e, Object target, string method, object argument = null) =>
            e.AddPersistentListener(target, method, argument);

        // The pointer enters a UI object, drags from one point to another over it and leaves it, each event sent to the
        // object's handlers as the event system sends them.
        public static void Drag(GameObject target, Vector2 from, Vector2 to)
        {
            var es = EventSystem.current;
            var start = new PointerEventData(es) { position = from };
            var move = new PointerEventData(es) { position = to, delta = to - from };
            EventSystem.Send<IPointerEnterHandler>(target, h => h.OnPointerEnter(start));
            EventSystem.Send<IBeginDragHandler>(target, h => h.OnBeginDrag(start));
            EventSystem.Send<IDragHandler>(target, h => h.OnDrag(move));
            EventSystem.Send<IEndDragHandler>(target, h => h.OnEndDrag(move));
            EventSystem.Send<IPointerExitHandler>(target, h => h.OnPointerExit(move));
        }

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
