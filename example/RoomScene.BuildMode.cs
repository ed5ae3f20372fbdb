/*
 * Builds the room designer's drawing and editing UI. It registers four prefabs that are looked up
 * by name, then creates inactive objects, sets their components' inspector fields by reflection
 * and activates them in one pass. The controls it creates are kept in public fields on the
 * RoomScene instance. It needs Build to have set Camera first, and its final activation is what
 * lets the view and tile wiring find its SelectRaycaster.
 */
using Garlarel;
using Highlighting;
using SceneSelection;
using SizeDrawing;
using SizeDrawing.Elements;
using SizeDrawing.Inputs.DynamicInputs;
using SizeDrawing.Inputs.StaticInputs;
using UnityEngine;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    // The room designer's build-mode UI: the build toggle, wall drawing (mouse, typed fields, snapping,
    // thickness), corner edit, corner and wall dragging, floor adding and the prefabs loaded by name.
    public partial class RoomScene
    {
        public Toggle BuildToggle, GridSnap, OrthoSnap, CornerEdit, GridShow;
        public GridDisplayer GridDisplayer;
        public InputField GridX, GridY, LeftThickness, RightThickness;
        public Button MouseDrawButton;
        public StaticField FieldX, FieldY, FieldD, FieldA;
        public DynamicField DynamicD, DynamicA;
        public FloorAddButton FloorAdd;
        public CornerSelector CornerSelector;

        /// <summary>
        /// Creates a UI object with a RectTransform and activates it before adding T, so T goes
        /// onto a live object and gets no inspector values from this helper. A T that needs fields
        /// set before it wakes must be built with Obj and Add instead.
        /// </summary>
        static T Ui<T>(string name, Transform parent) where T : Component
        {
            var go = Obj(name, parent);
            go.AddComponent<RectTransform>();
            go.SetActive(true);
            return Add<T>(go);
        }

        static InputField Field(string name, Transform parent, string text)
        {
            var field = Ui<InputField>(name, parent);
            field.text = text;
            return field;
        }

        /// <summary>
        /// Each prefab root stays inactive while its children and component fields are set, so no
        /// component wakes with unset references. The loop at the end activates the roots and
        /// registers each under its GameObject name: Point, ArrowBuildMode, Angle and
        /// ArrowEditMode.
        /// </summary>
        static void RegisterBuildPrefabs()
        {
            var point = Obj("Point");
            Add<Point>(point, ("_image", Ui<Image>("Image", point.transform)));
            var line = Obj("ArrowBuildMode");
            Add<SizeDrawLine>(line, ("_line", Ui<Image>("Line", line.transform)), ("_label", Ui<Text>("Label", line.transform)),
                ("_thickness", 2f), ("RotateIfFlipped", new Transform[0]));
            var angle = Obj("Angle");
            var fill = Ui<Image>("Fill", angle.transform);
            fill.rectTransform.sizeDelta = new Vector2(40, 40);
            // One RectTransform, Input, serves as both inputField and TextPivot and also holds the
            // angle's Text.
            var input = Ui<RectTransform>("Input", angle.transform);
            Add<Angle>(angle, ("_fillImage", fill), ("_holeImage", Ui<Image>("Hole", angle.transform)), ("_field", Ui<Text>("Text", input)),
                ("inputField", input), ("inputFieldPivot", Ui<RectTransform>("Pivot", angle.transform)), ("TextPivot", input));
            // The wall label: the arrow with the wall-side toggles, and under it the length field. The handler sits
            // on the field's own object, since select and deselect reach only the selected object; its parent is
            // the arrow, whose RectTransform the label manager knows the wall by.
            var label = Obj("ArrowEditMode");
            label.AddComponent<RectTransform>();
            var size = Field("Size", label.transform, "0");
            Add<ArrowInputFieldHandler>(size.gameObject, ("SizeField", size), ("SizeRect", size.GetComponent<RectTransform>()),
                ("Locked", Ui<Toggle>("Locked", size.transform)), ("Left", Ui<Toggle>("Left", label.transform)),
                ("Right", Ui<Toggle>("Right", label.transform)));
            foreach (var prefab in new[] { point, line, angle, label })
            {
                prefab.SetActive(true);
                StandIn.Host.RegisterPrefab(prefab.name, prefab);
            }
        }

        /// <summary>
        /// Prefabs are registered first. Every component then goes onto a still-inactive object
        /// with its fields set, and only the final loop wakes them.
        /// </summary>
        partial void WireBuildMode()
        {
            RegisterBuildPrefabs();
            var build = Obj("BuildMode");
            var panel = Obj("BuildPanel", build.transform);
            BuildToggle = Add<Toggle>(build);
            Add<BuildModeToggle>(build, ("ToHide", panel));
            var canvas = Obj("DrawCanvas", build.transform);
            Add<Canvas>(canvas);
            Add<SizeDrawMeasurements>(build, ("_sizeMultiplier", 1000f));
            Add<SizeDrawController>(build, ("_camera", Camera));
            Add<SizeDrawRender>(build, ("Camera", Camera), ("_canvasSizeContainer", canvas.transform), ("_angleMode", SizeDrawAngleMode.Inner));

            var mouse = Obj("DrawMouse", panel.transform);
            MouseDrawButton = Add<Button>(mouse);
            // The click reaches the mouse-draw component through a runtime listener added in code,
            // not a persistent one.
            MouseDrawButton.onClick.AddListener(Add<SizeDrawButton_Mouse>(mouse).OnClick);

            var grid = Obj("GridSnap", panel.transform);
            var gridPanel = Obj("GridSteps", grid.transform);
            GridSnap = Add<Toggle>(grid);
            // Both grid steps and the grid cell size start as the text 0.5, which the user edits.
            // GridSteps and GridCell are handed to their toggles as _interface.
            GridX = Field("X", gridPanel.transform, "0.5");
            GridY = Field("Y", gridPanel.transform, "0.5");
            Add<GridSnapToggle>(grid, ("_toggle", GridSnap), ("_xStep", GridX), ("_yStep", GridY), ("_interface", gridPanel));
            var ortho = Obj("OrthoSnap", panel.transform);
            OrthoSnap = Add<Toggle>(ortho);
            Add<OrthoSnapToggle>(ortho, ("_toggle", OrthoSnap));
            var gridShow = Obj("GridDisplay", panel.transform);
            var gridShowPanel = Obj("GridCell", gridShow.transform);
            GridShow = Add<Toggle>(gridShow);
            Add<GridDisplayingToggle>(gridShow, ("_toggle", GridShow), ("_sizeField", Field("Size", gridShowPanel.transform, "0.5")),
                ("_interface", gridShowPanel));
            GridDisplayer = Add<GridDisplayer>(gridShow);
            var thickness = Obj("WallThickness", panel.transform);
            LeftThickness = Field("Left", thickness.transform, "0.1");
            RightThickness = Field("Right", thickness.transform, "0.1");
            Add<WallThicknessSetter>(thickness);

            var fields = Obj("StaticFields", panel.transform);
            FieldX = Ui<StaticField_X>("X", fields.transform);
            FieldY = Ui<StaticField_Y>("Y", fields.transform);
            FieldD = Ui<StaticField_D>("D", fields.transform);
            FieldA = Ui<StaticField_A>("A", fields.transform);
            var cursor = Obj("DynamicFields", canvas.transform);
            DynamicD = Ui<DynamicField_D>("D", cursor.transform);
            DynamicA = Ui<DynamicField_A>("A", cursor.transform);

            var corners = Obj("CornerEdit", panel.transform);
            CornerEdit = Add<Toggle>(corners);
            Add<CornerEditToggle>(corners);
            var editors = Obj("Editors");
            // Selected starts as an empty list rather than null.
            CornerSelector = Add<CornerSelector>(editors, ("Selected", new System.Collections.Generic.List<CornerSelectable>()));
            // CubeHighlighter is looked up by its full name in the assembly that defines
            // BaseHighlighter and added through AddComponent(Type). Set then fills its Material
            // through the same field reflection that Add uses.
            Set(editors.AddComponent(typeof(BaseHighlighter).Assembly.GetType("Highlighting.CubeHighlighter")),
                ("Material", NewMaterial("Highlight", Color.yellow)));
            Add<CornerMouseMover>(editors);
            Add<WallSelector>(editors);
            Add<WallMouseMover>(editors);
            // FindObjectOfType sees only active objects, so this check finds a raycaster only if
            // one is already live. Once this method has activated Editors, the same check in the
            // view and tile wiring finds this one and adds no other.
            if (Object.FindObjectOfType<SelectRaycaster>() == null)
                Add<SelectRaycaster>(editors);
            var floorAdd = Obj("FloorAdd", panel.transform);
            FloorAdd = Add<FloorAddButton>(floorAdd);

            foreach (var go in new[] { build, panel, canvas, mouse, grid, gridShow, ortho, thickness, fields, cursor, corners, editors, floorAdd })
                go.SetActive(true);
            // The panel is activated in the loop with the rest so its children wake once, and then
            // it is hidden; BuildModeToggle holds it as ToHide. GridSteps and GridCell are not in
            // the loop and stay inactive.
            panel.SetActive(false);
        }
    }
}
