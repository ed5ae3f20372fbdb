/*
 * Adds the remaining shell controls to a built scene: info labels, the exit confirmation, item
 * filtering and variants, colour and glitter choices, per-item options, rotation profiles,
 * background, a table and a lights rig. Choice and Switch each create one dropdown or toggle and
 * attach a single listener to it. Shell reads Manager, Launcher, Control, Positions and Settings
 * as Build filled them, so it runs after Build. It returns early when it has already run.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    // The studio scene's shell controls: info labels, exit box, translated label, scroll arrows, filter/view, variants, colours,
    // glitter presets, per-item options, spin, rotation profiles, background, lights and table (the handlers the scene wires by hand).
    public partial class StudioScene
    {
        public Text VersionLabel, GpuLabel, ColourLabel;
        public Vs_Text SpeedReadout;
        public GameObject LateObject, Table;
        public Button ExitYes, NextArrow, PrevArrow, ContinueButton, SaveProfileButton, LoadProfileButton, DeleteProfileButton;
        public Dropdown FilterDropdown, VariantDropdown, PillowDropdown, MousePadDropdown, SpinDropdown, BackgroundDropdown;
        public Toggle ViewToggle, PoloSideToggle, WhiteBgToggle, LightsToggle, TableToggle, FullscreenToggle;
        public readonly Dictionary<string, Button> ColourButtons = new Dictionary<string, Button>();
        public GlitterPresets Glitter;
        public Material GlitterMaterial;
        public vs_lights Lights;

        /// <summary>
        /// The options are added before the listener, so filling the list calls nothing. The
        /// handler then receives the chosen index, counting from the first option.
        /// </summary>
        static Dropdown Choice(string name, Transform parent, UnityEngine.Events.UnityAction<int> call, params string[] options)
        {
            var d = Ui<Dropdown>(name, parent);
            d.AddOptions(options.ToList());
            d.onValueChanged.AddListener(call);
            return d;
        }

        static Toggle Switch(string name, Transform parent, UnityEngine.Events.UnityAction<bool> call)
        {
            var t = Ui<Toggle>(name, parent);
            t.onValueChanged.AddListener(call);
            return t;
        }

        public StudioScene Shell()
        {
            // A set VersionLabel means Shell has run before.
            if (VersionLabel != null)
                return this;
            var m = Manager;
            var options = m.optionsPanel.transform;
            // The options panel was filled directly under the canvas, so its parent is the canvas
            // root.
            var canvas = options.parent;
            VersionLabel = Ui<Text>("Version", canvas);
            VersionLabel.gameObject.AddComponent<GetVersion>();
            GpuLabel = Ui<Text>("GpuInfo", canvas);
            Add<Vs_Test>(GpuLabel.gameObject, ("MyText", GpuLabel));
            ExitYes = Wire("Yes", m.ExitBox.transform, m.ExitApp);
            SpeedReadout = Add<Vs_Text>(Ui<Text>("SpeedReadout", options).gameObject, ("Head", "Speed step "));
            // From here on the readout follows the slider. Values the slider took before this
            // line, such as the 1 that Build sets, are not sent to it.
            m.speedSlider.onValueChanged.AddListener(v => SpeedReadout.SetValue(v));
            ColourLabel = Ui<Text>("ColourLabel", options);
            Add<Vs_Lang>(ColourLabel.gameObject, ("English", "Colour"), ("Germany", "Farbe"));
            LateObject = Ui("LatePanel", canvas, false);
            Add<startlate>(Obj("StartLate", canvas), ("gogo", LateObject)).gameObject.SetActive(true);
            NextArrow = Wire("Next", canvas, () => Control.MoveScroll(true));
            PrevArrow = Wire("Prev", canvas, () => Control.MoveScroll(false));

            FilterDropdown = Choice("Filter", Launcher.Scroll_Menu_Item.transform, Launcher.Select_Filter_int, "Mugs", "Clothing", "Decorative", "All");
            ViewToggle = Switch("ItemsView", Launcher.Scroll_Menu_Item.transform, Launcher.Switch_View);
            // This is the first catalogue entry, the mug Build creates. Its three variant objects
            // are made under the mug model, with only Plain active.
            var mugItem = Launcher.MugListMain[0];
            Set(mugItem, ("Varients", new[] { "Plain", "Glitter", "Magic" }.Select((n, i) => Ui(n, mugItem.Item_GameObject.transform, i == 0)).ToArray()));
            VariantDropdown = Choice("Variant", m.Mug_Wine_Choose_Panel.transform, m.puzzler_select, "Glitter", "Magic");
            foreach (var hex in new[] { "#FFFFFF", "#FF0000", "#0000FF" })
                ColourButtons[hex] = Wire("Colour " + hex, m.cup2ColorPanel.transform, () => m.ChangeColorCup2(hex));

            GlitterMaterial = Mat("Glitter");
            var glitterGo = Obj("GlitterPresets", canvas);
            var gradients = new List<GlitterPresets.GradientColor> { new GlitterPresets.GradientColor(Color.red, Color.yellow),
                new GlitterPresets.GradientColor(Color.blue, Color.cyan) };
            // Makes one button per gradient, named from the set prefix and the index. The first
            // set gives "Glitter0" and "Glitter1" and the second gives "Glitter1_0" and
            // "Glitter1_1", so no two names clash. Each button gets a UIGradient.
            List<Button> GradientButtons(string set) => gradients.Select((g, i) =>
            {
                var b = Ui<Button>(set + i, glitterGo.transform);
                b.gameObject.AddComponent<UIGradient>();
                return b;
            }).ToList();
            // Both button lists match gradients in length and order, and both material lists hold
            // the same GlitterMaterial instance.
            Glitter = Add<GlitterPresets>(glitterGo, ("gradients", gradients), ("buttons", GradientButtons("Glitter")), ("buttons1", GradientButtons("Glitter1_")),
                ("glitterMats", new List<Material> { GlitterMaterial }), ("glitterMats1color", new List<Material> { GlitterMaterial }));
            // It is activated only after its fields are set.
            glitterGo.SetActive(true);

            PillowDropdown = Choice("PillowBack", m.vs_Pillow_Panel.transform, m.ChangeTexturePillow, "Linen", "Plain");
            // In the mouse-pad list, index 0 is the "-" entry, 1 is 3 mm and 2 is 5 mm.
            MousePadDropdown = Choice("MousePad", m.vs_ui_MosePadSelection_Panel.transform, m.vs_MousePadChange, "-", "3 mm", "5 mm");
            PoloSideToggle = Switch("PoloRight", m.PoloSelection.transform, m.selectSide);
            SpinDropdown = Choice("Spins", m.Mp4Panel.transform, m.SetSpin, "0", "1", "2", "3");
            ContinueButton = Wire("Continue", options, m.ContinueRotation);

            SaveProfileButton = Wire("SaveProfile", options, Positions.Save_From_Input);
            LoadProfileButton = Wire("LoadProfile", options, Positions.Load_Position_From_Profile);
            DeleteProfileButton = Wire("DeleteProfile", options, Positions.Delete_Current_Active_Profile);
            Positions.Toggle_freeze.onValueChanged.AddListener(Positions.ChangeFreeze);
            // The fullscreen toggle sits beside the resolution dropdown, inside the settings
            // panel.
            FullscreenToggle = Switch("Fullscreen", Settings.resolutiondropdown.transform.parent, Settings.SetFullscreen);

            BackgroundDropdown = Choice("Background", options, m.vs_SetBackgroundImage, "Black", "Image", "White");
            WhiteBgToggle = Switch("WhiteBackground", options, m.vs_Set_BG_Color);
            // The table goes under the parent of the wallpaper object, which is the Props root.
            Table = Obj("Table", m.vs_Wallpaper_object.transform.parent);
            Table.SetActive(true);
            // Lights is a new scene root made here. It is not among Build's roots, so it gets no
            // Defaults pass.
            var lightsGo = Obj("Lights");
            var sky = lightsGo.AddComponent<Volume>();
            // Reading Volume.profile creates a profile instance when the volume has none. The
            // Exposure override is then added to that instance.
            sky.profile.Add<Exposure>();
            Lights = Add<vs_lights>(lightsGo, ("SkyboxVol", sky), ("Scene_table", Table),
                ("Lights", new List<GameObject> { Obj("Key Light", lightsGo.transform), Obj("Fill Light", lightsGo.transform) }));
            // The two light children, and then the rig itself, are activated only after vs_lights
            // has its fields.
            foreach (Transform light in lightsGo.transform)
                light.gameObject.SetActive(true);
            lightsGo.SetActive(true);
            LightsToggle = Switch("Lights", options, Lights.Switch);
            TableToggle = Switch("Table", options, Lights.Toggle_Table);
            return this;
        }
    }
}
