/*
 * Wires the tile catalogue, the tile edit and tile add modes with their row options, and the light
 * panel under the UI object that Build created. It then adds the highlighters, selectors and
 * editors that act on tiles and lights. As in the other wiring, components get their fields while
 * their objects are inactive, and one loop at the end activates them. It depends on Build having
 * set Progress, PanelList and CeramicSceneLoader, and Build calls it last of the three wiring
 * methods.
 */
using System;
using System.Linq;
using Garlarel;
using Garlarel.Core;
using Garlarel.DataManagement;
using Garlarel.Lighting;
using Highlighting;
using SceneSelection;
using UnityEngine;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    // The room designer's tile and light UI: tile catalogue, tile edit/add modes with the row options,
    // the surface/window/light selectors, tile replacing, wall clearing, light edit, moving, deleting and grid.
    public partial class RoomScene
    {
        public TileListView TileList;
        public Toggle TileEdit, TileAdd, LightEdit;
        public Dropdown RowOrientation, RowDirection, RowHorizontal, RowVertical, ShiftUnit;
        public InputField Seam, Shift, LightDensity;
        public Button AddRow;
        public DeleteLightButton DeleteLight;
        public GenerateGridLightsButton GridLights;
        public LightGrid LightGrid;

        /// <summary>
        /// Fills a dropdown with the enum's names, which Enum.GetNames sorts by underlying value.
        /// For an enum valued 0, 1, 2, the option index equals the member's value; gaps or
        /// duplicate values break that match.
        /// </summary>
        static Dropdown Choice<TEnum>(string name, Transform parent) where TEnum : struct, Enum
        {
            var dropdown = Ui<Dropdown>(name, parent);
            dropdown.options = Enum.GetNames(typeof(TEnum)).Select(n => new Dropdown.OptionData(n)).ToList();
            return dropdown;
        }

        partial void WireTilesAndLights()
        {
            // The UI root is reached only through Progress's parent, so Progress must stay a
            // direct child of UI.
            var ui = Progress.transform.parent;
            var tiles = Obj("TileList", ui);
            var item = Obj("TileItem");
            item.AddComponent<Button>();
            Obj("Check", item.transform).SetActive(true);
            Add<Image>(Obj("Image", item.transform)).gameObject.SetActive(true);
            var content = Obj("Content", tiles.transform);
            content.SetActive(true);
            item.SetActive(true);
            // The tile item is a standalone prefab registered under its name, TileItem. Build left
            // the panel list's template inactive; it is activated here and registered as
            // PanelItem.
            StandIn.Host.RegisterPrefab(item.name, item);
            PanelList.ItemTemplate.SetActive(true);
            StandIn.Host.RegisterPrefab("PanelItem", PanelList.ItemTemplate);
            TileList = Add<TileListView>(tiles, ("Content", content), ("ItemTemplate", item), ("SceneLoader", CeramicSceneLoader),
                ("ObjectsStorage", CeramicSceneLoader.GetComponent<CeramicObjectsStorage>()));

            var tileEdit = Obj("TileEdit", ui);
            TileEdit = Add<Toggle>(tileEdit);
            Add<TileEditToggle>(tileEdit);
            var tileAdd = Obj("TileAdd", ui);
            var options = Obj("TileAddOptions", tileAdd.transform);
            TileAdd = Add<Toggle>(tileAdd);
            Add<TileAddToggle>(tileAdd, ("Interface", options));
            RowOrientation = Choice<DirectionDouble>("Orientation", options.transform);
            RowDirection = Choice<Direction>("Direction", options.transform);
            RowHorizontal = Choice<HorizontalAlignment>("Horizontal", options.transform);
            RowVertical = Choice<VerticalAlignment>("Vertical", options.transform);
            Seam = Field("Seam", options.transform, "0");
            Shift = Field("Shift", options.transform, "0");
            ShiftUnit = Ui<Dropdown>("ShiftUnit", options.transform);
            // The shift unit has two fixed options: index 0 is %, and index 1 is m.
            ShiftUnit.options = new[] { "%", "m" }.Select(n => new Dropdown.OptionData(n)).ToList();
            Add<TileAddOrientation>(options, ("Dropdown", RowOrientation));
            Add<TileAddRowDirection>(options, ("Dropdown", RowDirection));
            Add<TileAddHorizontalAlignment>(options, ("Dropdown", RowHorizontal));
            Add<TileAddVerticalAlignment>(options, ("Dropdown", RowVertical));
            Add<TileAddSeam>(options, ("Field", Seam));
            Add<TileAddShift>(options, ("Field", Shift), ("Dropdown", ShiftUnit));
            var addRow = Obj("AddRow", options.transform);
            AddRow = Add<Button>(addRow);
            Add<AddRowButton>(addRow);

            var lightEdit = Obj("LightEdit", ui);
            var lightPanel = Obj("LightPanel", lightEdit.transform);
            LightEdit = Add<Toggle>(lightEdit);
            Add<LightEditToggle>(lightEdit, ("ToHide", lightPanel));
            DeleteLight = Ui<DeleteLightButton>("DeleteLight", lightPanel.transform);
            GridLights = Ui<GenerateGridLightsButton>("GridLights", lightPanel.transform);
            LightDensity = Field("Density", lightPanel.transform, "1");
            // LightDensityField sits on the density field's own object, which starts with the text
            // 1.
            Add<LightDensityField>(LightDensity.gameObject, ("Field", LightDensity));

            var editors = Obj("TileAndLightEditors");
            Add<MeshHighlighter>(editors, ("Material", NewMaterial("Highlight", Color.yellow)));
            Add<SphereHighlighter>(editors, ("Material", NewMaterial("Highlight", Color.yellow)));
            Add<SurfaceSelector>(editors);
            Add<WindowSelector>(editors);
            Add<LightSelector>(editors);
            Add<TileReplacer>(editors, ("RaycastDistance", 100f));
            Add<SurfaceCleaner>(editors);
            Add<LightMover>(editors);
            LightGrid = Add<LightGrid>(editors, ("LightPower", 30), ("Step", Vector2.one));
            // Build mode's Editors object is already active with a SelectRaycaster, so this check
            // finds it.
            if (UnityEngine.Object.FindObjectOfType<SelectRaycaster>() == null)
                Add<SelectRaycaster>(editors);

            // TileAddOptions and LightPanel are not activated here. They are the objects the add
            // and light toggles hold as Interface and ToHide.
            foreach (var go in new[] { tiles, tileEdit, tileAdd, addRow, lightEdit, editors })
                go.SetActive(true);
        }
    }
}
