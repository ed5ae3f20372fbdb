/*
 * Builds the canvas editor's controls on a scene that Build has already made. Handles gives a
 * layer's transform control one handle image per scale direction and routes each handle's pointer
 * and drag events, by method name, to that control. Editing creates and wires the artwork,
 * watermark, paper, layer, text, exit, export, mirror and print controls on the options and editor
 * panels. Editing reads the Manager, Editor and Launcher that Build filled, so it has to run after
 * Build; it returns the scene for chaining.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using VelsaTra;

namespace Example
{
    // The studio scene's artwork, canvas-editor, print and export controls (the handlers the scene wires by hand).
    public partial class StudioScene
    {
        public Button ImportFront, ImportBack, ResetArtwork, EnterEditor, AddText, DeleteLayer, ToFront, ToBack, Fit, FitProportional, Apply, Discard, Close,
            ExportCanvas, PrintButton, OpenData, Watermark;
        public Dropdown PaperSize, View;
        public Toggle Landscape, Mirror;
        public Button[] TextColors;

        // A layer's resize/rotate handles (one image per ScaleDirection at the corner or edge it names, its EventTrigger
        // sending the pointer events to the control), the pointer mark and the text field's label, as the layer prefabs
        // hold them.
        static void Handles(OBVOLIA_Transform_Control control)
        {
            // Each enum value gets its own handle, so a new ScaleDirection value adds a handle.
            // The value's name also decides where that handle sits.
            foreach (OBVOLIA_Transform_Control.ScaleDirection d in Enum.GetValues(typeof(OBVOLIA_Transform_Control.ScaleDirection)))
            {
                var n = d.ToString();
                var handle = Ui<Image>(n, control.transform);
                // The name sets the anchor: Left gives x 0, Right gives x 1, neither gives 0.5;
                // Top gives y 1, Bottom gives y 0, neither gives 0.5. For example, RotationTopLeft
                // lands at (0, 1).
                Anchor(handle, new Vector2(n.Contains("Left") ? 0f : n.Contains("Right") ? 1f : 0.5f, n.Contains("Top") ? 1f : n.Contains("Bottom") ? 0f : 0.5f));
                control.ALLControls.Add(new OBVOLIA_Transform_Control.Tcontrols { ButtonName = d, Button_object = handle });
                var trigger = handle.gameObject.AddComponent<EventTrigger>();
                // Rotation handles are the values declared at or after RotationTopLeft, so the
                // enum's order decides which handles call the OnRotation methods and which call
                // the resize methods.
                var rotate = d >= OBVOLIA_Transform_Control.ScaleDirection.RotationTopLeft;
                // Only PointerEnter passes an argument, the handle's direction as an int. The
                // other four events call their method with none.
                foreach (var (type, method, argument) in new (EventTriggerType, string, object)[] {
                    (EventTriggerType.PointerEnter, rotate ? nameof(control.OnRotationMouseEnter) : nameof(control.OnMouseEnter), (int)d),
                    (EventTriggerType.PointerExit, rotate ? nameof(control.OnRotationMouseExit) : nameof(control.OnMouseExit), null),
                    (EventTriggerType.BeginDrag, rotate ? nameof(control.OnRotationBeingDrag) : nameof(control.OnBeginDrag), null),
                    (EventTriggerType.Drag, rotate ? nameof(control.OnRotationDrag) : nameof(control.OnDrag), null),
                    (EventTriggerType.EndDrag, rotate ? nameof(control.OnRotationDragEnd) : nameof(control.OnDragEnd), null) })
                {
                    var entry = new EventTrigger.Entry { eventID = type };
                    Inspector.Listen(entry.callback, control, method, argument);
                    trigger.triggers.Add(entry);
                }
            }
            control.My_Pointer = Ui("Pointer", control.transform).transform;
            // For a text layer, this points the input field's private m_TextComponent at the
            // preview text. It reads the MovableImage on the object the resize handle moves, so
            // that component must be added before Handles runs.
            if (control.resizableimage.m_transform.GetComponent<MovableImage>().InputField is InputField field)
                Inspector.Set(field, ("m_TextComponent", control.resizableimage.PreviewText));
        }

        public StudioScene Editing()
        {
            // A set ImportFront means Editing has already run. Returning here keeps every listener
            // from being added a second time.
            if (ImportFront != null)
                return this;
            Manager m = Manager;
            var e = Editor;
            var options = m.optionsPanel.transform;
            var panel = e.Can_Editor_Panel.transform;
            ImportFront = Wire("ImportFront", options, m.OpenFile);
            ImportBack = Wire("ImportBack", options, m.OpenFile1);
            ResetArtwork = Wire("ResetArtwork", options, m.ResetImage);
            EnterEditor = Wire("EnterEditor", options, e.ActionEnterEditorIF);
            OpenData = Wire("OpenData", options, e.OpenPersistantData);
            Watermark = Wire("Watermark", options, Launcher.Enter_WM);
            var wm = Launcher.Watermark_Panel.transform;
            // Every Toggle under the watermark panel, inactive ones included, reports position
            // changes. Build creates the four corner toggles there.
            foreach (var corner in wm.GetComponentsInChildren<Toggle>(true))
                corner.onValueChanged.AddListener(Launcher.WM_POS_Changed);
            Launcher.WM_Slider_Opacity.onValueChanged.AddListener(Launcher.WM_OPS_Changed);
            Wire("OpenWaterMark", wm, Launcher.OpenWaterMark);
            Wire("SetWaterMark", wm, Launcher.SetWaterMark);
            Wire("ClearWM", wm, Launcher.ClearWM);
            PaperSize = Ui<Dropdown>("PaperSize", panel);
            // The options follow the same order as the AllCanvas entries that Build sets, from A4
            // first to Tabloid last.
            PaperSize.AddOptions(new System.Collections.Generic.List<string> { "A4", "A3", "B4", "B5", "Letter", "Legal", "Tabloid" });
            PaperSize.onValueChanged.AddListener(e.ResizeDropdown);
            e.Size_X.onEndEdit.AddListener(e.SizeChangeX);
            e.Size_Y.onEndEdit.AddListener(e.SizeChangeY);
            Landscape = Ui<Toggle>("Landscape", panel);
            Landscape.onValueChanged.AddListener(e.CanvasOriantation);
            View = Ui<Dropdown>("View", panel);
            View.AddOptions(new System.Collections.Generic.List<string> { "Front", "Back" });
            View.onValueChanged.AddListener(e.SelectView);
            AddText = Wire("AddText", panel, e.AddTextLayer);
            DeleteLayer = Wire("DeleteLayer", panel, () => e.Action_Delete());
            ToFront = Wire("ToFront", panel, () => e.LayerOrderBackFront(true));
            ToBack = Wire("ToBack", panel, () => e.LayerOrderBackFront(false));
            Fit = Wire("Fit", panel, e.SetMax);
            FitProportional = Wire("FitProportional", panel, e.SetMaxPropotional);
            e.FontList.onValueChanged.AddListener(e.ChangeTextFont);
            e.FontStyle_Bold.onValueChanged.AddListener(_ => e.ChangeTextstyle());
            e.FontStyle_Italic.onValueChanged.AddListener(_ => e.ChangeTextstyle());
            e.Font_S.onValueChanged.AddListener(_ => e.ChangeFontSize());
            e.Font_Size_IF.onEndEdit.AddListener(e.ChangeFontSize);
            // This makes one button per hex colour, named from it, for example "TextColor#FF8000".
            // Each lambda keeps its own hex.
            TextColors = new[] { "#000000", "#FF8000" }.Select(h => Wire("TextColor" + h, panel, () => e.TextColorChange(h))).ToArray();
            Apply = Wire("Apply", panel, e.Action_ExitEditor);
            Discard = Wire("Discard", panel, e.Action_ExitEditor_Without_Saving);
            Close = Wire("Close", panel, e.Action_Exit);
            // These listeners are added after each button's editor handler, so the panel is hidden
            // only after that handler has run.
            foreach (var b in new[] { Apply, Discard, Close })
                b.onClick.AddListener(() => e.Can_Editor_Panel.SetActive(false));
            ExportCanvas = Wire("ExportCanvas", panel, e.SaveCanvas);
            Mirror = Ui<Toggle>("Mirror", panel);
            Mirror.onValueChanged.AddListener(e.ChangeMirror);
            PrintButton = Wire("Print", panel, e.StartPrint);
            return this;
        }
    }
}
