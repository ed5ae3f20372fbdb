/*
 * Builds the whole product-mockup scene in code and reports its state. Build creates each root
 * inactive, adds the script components and fills their serialized fields with generated UI
 * objects, materials and sprites through Fill, Set, Layer and Product. It then gives every
 * MonoBehaviour serialization-style defaults and only afterwards activates the roots, so no
 * component wakes with half-set fields. All the helpers follow one rule: an object made under a
 * RectTransform, or with no parent, gets a RectTransform. Editing, Export and Shell then wire
 * controls on the built scene, and Print writes a summary line per area.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using LineCut.GifEncoder;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using VelsaTra;
using static Example.Inspector;
using Object = UnityEngine.Object;

namespace Example
{
    // The product-mockup studio's scene as the host builds it: the licence, settings, item catalogue (a mug and a
    // two-sided shirt), canvas editor, manager, ads/buy/news services and the PDF form, activated in script order.
    public partial class StudioScene
    {
        public Manager Manager;
        public vs_Control Control;
        public ItemLauncher Launcher;
        public Vs_Editor Editor;
        public VS_Settings Settings;
        public PositionManager Positions;
        public NewsReciver News;
        public BuyManager Buy;
        /// <summary>
        /// Print lists the objects here whose active-in-hierarchy state it reports; the array is
        /// set at the end of Build.
        /// </summary>
        GameObject[] panels;

        /// <summary>
        /// Looks the shader up by name, using HDRP/Lit unless another is given, and names the
        /// material.
        /// </summary>
        static Material Mat(string name, string shader = "HDRP/Lit") => new Material(Shader.Find(shader)) { name = name };

        static Sprite Spr(string name, Color color)
        {
            // Makes a 4 × 4 RGBA32 texture without mipmaps and fills it with 16 copies of the
            // colour, so every sprite is one flat colour. Apply uploads the pixels before the
            // sprite is cut from it.
            var tex = new Texture2D(4, 4, TextureFormat.RGBA32, false) { name = name };
            tex.SetPixels(Enumerable.Repeat(color, 16).ToArray());
            tex.Apply();
            // The sprite covers the whole 4 × 4 texture, with its pivot at the bottom-left corner.
            var sprite = Sprite.Create(tex, new Rect(0, 0, 4, 4), Vector2.zero);
            sprite.name = name;
            return sprite;
        }

        // A child object (inactive roots keep everything asleep until activation); under a UI parent it gets a RectTransform.
        static GameObject Ui(string name, Transform parent, bool active = true)
        {
            var go = Obj(name, parent);
            // The added RectTransform replaces the object's plain Transform. A child of a plain
            // Transform keeps that Transform.
            if (parent == null || parent is RectTransform)
                go.AddComponent<RectTransform>();
            go.SetActive(active);
            return go;
        }

        static Component Ui(string name, Transform parent, Type type, bool active = true)
        {
            var go = Ui(name, parent, active);
            // Selectables such as Button, Toggle, Dropdown and InputField get an Image first,
            // which gives them a graphic to show.
            if (typeof(Selectable).IsAssignableFrom(type))
                go.AddComponent<Image>();
            // An existing component of the type is reused. For example, a RectTransform or
            // Transform field filled under a UI parent gets the RectTransform that was just added,
            // not a second one.
            return go.GetComponent(type) ?? go.AddComponent(type);
        }

        static T Ui<T>(string name, Transform parent, bool active = true) where T : Component => (T)Ui(name, parent, typeof(T), active);

        // Anchors a UI object at a point of its parent's rect, or stretches it between two.
        static void Anchor(Component c, Vector2 min, Vector2? max = null)
        {
            // The cast needs a RectTransform, so the object must have been made under a UI parent
            // or as a root.
            var r = (RectTransform)c.transform;
            r.anchorMin = min;
            // With no max, both anchors are one point, so (1, 0) pins the object to the
            // bottom-right corner. Passing (0, 0) and (1, 1) stretches it over the whole parent.
            r.anchorMax = max ?? min;
        }

        static GameObject Prefab(string name)
        {
            // The prefab is created parentless and inactive, so it gets a RectTransform and is
            // registered while still inactive, under "Studio/" plus its name, for example
            // "Studio/ItemButton". It is activated afterwards and stays outside Build's roots.
            var go = Ui(name, null, false);
            StandIn.Host.RegisterPrefab("Studio/" + name, go);
            go.SetActive(true);
            return go;
        }

        static FieldInfo Field(Type type, string name)
        {
            // Type.GetField does not return private fields declared on base classes, so the search
            // walks from the type up through its bases. The most derived match wins.
            for (; type != null; type = type.BaseType)
                if (type.GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance) is FieldInfo f)
                    return f;
            // A misspelt or missing field name throws here instead of leaving a field unset.
            throw new MissingFieldException(name);
        }

        // Creates what each named inspector field holds: a material, a panel for a GameObject, else a UI object with that component.
        static void Fill(object target, Transform parent, bool active, params string[] names)
        {
            foreach (var name in names)
            {
                // For a Material field, the parent and active arguments go unused. Otherwise the
                // field name also becomes the object's name, for example an optionsPanel object
                // under the canvas.
                var type = Field(target.GetType(), name).FieldType;
                Set(target, (name, type == typeof(Material) ? Mat(name) : type == typeof(GameObject) ? (object)Ui(name, parent, active) : Ui(name, parent, type, active)));
            }
        }

        // Unity's scene deserialisation leaves only object references null: strings are "", arrays and lists empty,
        // [Serializable] classes created.
        static void Defaults(object o, int depth = 0)
        {
            // Walks from the object's type up through its bases, stopping at types from
            // UnityEngine's assembly (MonoBehaviour and above) and at object. Only the scripts'
            // own declared fields are visited.
            for (var t = o.GetType(); t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly))
                {
                    // Skips the fields Unity would not serialize: readonly fields, [NonSerialized]
                    // fields and non-public fields without [SerializeField].
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || f.IsDefined(typeof(SerializeField))))
                        continue;
                    var ft = f.FieldType;
                    var v = f.GetValue(o);
                    if (v == null)
                    {
                        // Only null fields are filled. Arrays are filled only when they have one
                        // dimension. A class instance is made only when the class has a
                        // parameterless constructor and depth is below 7. Value-type fields are
                        // never null, so they stay as they are, and anything else stays null.
                        v = ft == typeof(string) ? "" : ft.IsArray && ft.GetArrayRank() == 1 ? Array.CreateInstance(ft.GetElementType(), 0)
                            : ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>) || Plain(ft) && ft.GetConstructor(Type.EmptyTypes) != null && depth < 7
                            ? Activator.CreateInstance(ft) : null;
                        f.SetValue(o, v);
                    }
                    // Recurses into the value, or into each element when it is an array or list,
                    // but only into Plain objects and only down to depth 7. That limit stops a
                    // [Serializable] class that holds its own type from nesting without end.
                    foreach (var item in v is IList list ? list.Cast<object>() : new[] { v })
                        if (item != null && Plain(item.GetType()) && depth < 7)
                            Defaults(item, depth + 1);
                }
        }

        /// <summary>
        /// Plain means a concrete, non-delegate class marked [Serializable] that comes from neither
        /// the core library nor UnityEngine's assembly and is not a UnityEngine.Object. Strings and
        /// List&lt;&gt; fail this test, so they are filled but not recursed into.
        /// </summary>
        static bool Plain(Type t) => t.IsClass && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
            && t.Assembly != typeof(object).Assembly && t.Assembly != typeof(Object).Assembly && !typeof(Object).IsAssignableFrom(t);

        // One canvas layer: the full-size image under its render canvas and the preview with its move/resize/order handles.
        static Vs_Editor.vs_Layer Layer(Transform original, Transform preview, bool text, int id, Sprite sprite = null)
        {
            // The full-size object goes under the original parent and the preview under the
            // preview parent. Both show the same sprite, which is null when none is given.
            var o = Ui(text ? "OriginalText" : "OriginalImage", original);
            var p = Ui(text ? "PreviewText" : "PreviewImage", preview);
            var oi = o.AddComponent<Image>();
            var pi = p.AddComponent<Image>();
            oi.sprite = pi.sprite = sprite;
            var ot = text ? Ui<Text>("Text", o.transform) : null;
            var pt = text ? Ui<Text>("Text", p.transform) : null;
            if (text)
                ot.text = pt.text = "Text";
            // The handle container starts inactive and is stretched over the preview from (0, 0)
            // to (1, 1). The preview parent must be a RectTransform, or the cast in Anchor fails.
            var handles = Ui("Transform", p.transform, false);
            Anchor(handles.transform, new Vector2(0f, 0f), new Vector2(1f, 1f));
            // Orignal_Text stays null for an image layer.
            var move = Add<Vs_MoveAble>(o, ("img", oi), ("m_transform", o.transform), ("Orignal_Text", ot));
            var corner = Ui<Image>("Resize", p.transform);
            Anchor(corner, new Vector2(1f, 0f));
            // The resize corner sits at the preview's bottom-right, and its m_transform is the
            // preview, not the corner itself.
            var resize = Add<ResizableImage>(corner.gameObject, ("m_transform", p.transform), ("PreviewText", pt), ("LayerID", id));
            // For a text layer, the InputField goes on the preview's Text child. Handles below
            // reads this MovableImage, so it must be added first.
            var movable = Add<MovableImage>(p, ("m_transform", p.transform), ("LayerID", id), ("isText", text), ("InputField", text ? pt.gameObject.AddComponent<InputField>() : null));
            Add<vs_LayerOrders>(p, ("OrignalLayer", o));
            Handles(Add<OBVOLIA_Transform_Control>(handles, ("resizableimage", resize)));
            // A text layer's field takes input only in edit mode, which its edit button switches; the typed text goes to
            // the full-size text when the field is left.
            if (text)
            {
                movable.InputField.interactable = false;
                Listen(movable.InputField.onEndEdit, resize, nameof(resize.ChangeText));
                Listen(Ui<Button>("EditText", handles.transform).onClick, movable, nameof(movable.ChangeMode));
            }
            // Layer 201, whose original is under P2_BK_OR, gets ViewID 1. Every other id,
            // including the prefabs' 0, gets ViewID 0.
            return new Vs_Editor.vs_Layer { LayerID = id, ViewID = id == 201 ? 1 : 0, isTextLayer = text, Layer_Orignal_Image = move, Layer_Preview_Image = p,
                Layer_Origal_Img_Gameobject = o, OBVOLIA_Transform = handles, Active = true };
        }

        static GameObject LayerPrefab(string name, bool text)
        {
            // Both the original and the preview parts go under the prefab root, with id 0.
            var root = Prefab(name);
            var layer = Layer(root.transform, root.transform, text, 0);
            Add<Vs_Assign>(root, ("CL1", layer.Layer_Preview_Image.GetComponent<MovableImage>()), ("CL2", layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>(true)),
                ("My_Layer", layer), ("isText", text));
            return root;
        }

        static GameObject Product(string name, PrimitiveType shape, Transform parent, params Material[] materials)
        {
            // The object is deactivated before the scripts are added, so their Awake waits for
            // activation. The product stays inactive even after Build activates the Products root.
            var go = GameObject.CreatePrimitive(shape);
            go.name = name;
            go.SetActive(false);
            // Passing worldPositionStays false keeps the primitive's local position, rotation and
            // scale under its new parent.
            go.transform.SetParent(parent, false);
            // Materials keep the given order, for example the mug's side material first and its
            // cup material second.
            go.GetComponent<MeshRenderer>().sharedMaterials = materials;
            go.AddComponent<ObjectRotator>();
            go.AddComponent<Position_SL>();
            return go;
        }

        public static StudioScene Build()
        {
            var s = new StudioScene();
            StandIn.Host.NameLayer(5, "UI");
            // The canvas root starts inactive like every root here, so nothing under it wakes
            // before the end of Build.
            var canvasGo = Ui("Canvas", null, false);
            canvasGo.AddComponent<Canvas>();
            var canvas = canvasGo.transform;
            var cameras = Obj("Cameras");
            var props = Obj("Props");
            var products = Obj("Products");
            var eventSystem = Obj("EventSystem");
            eventSystem.AddComponent<EventSystem>();

            // Script components in Start order: ItemLauncher and Vs_Editor start before Manager; services after it.
            var control = s.Control = Add<vs_Control>(Obj("vs_Control"));
            var settingsGo = Obj("Settings");
            var settings = s.Settings = Add<VS_Settings>(settingsGo);
            var positions = s.Positions = Add<PositionManager>(settingsGo);
            var launcher = s.Launcher = Add<ItemLauncher>(Obj("ItemLauncher"));
            var editor = s.Editor = Add<Vs_Editor>(Obj("Vs_Editor"));
            var m = s.Manager = Add<Manager>(Obj("Manager"));
            m.gameObject.AddComponent<MouseRotate>();
            var services = Obj("Services");
            var ads = Add<AdsInformation>(services, ("mg", m));
            var buy = s.Buy = Add<BuyManager>(services, ("mg", m));
            var news = s.News = Add<NewsReciver>(services);
            Add<ToolTipManager>(services);

            // Manager: panels, labels, ads, controls, materials, textures, recorder camera.
            Fill(m, canvas, false, "diffVersionPanel", "progressPanel", "qualityPanel", "ExitBox", "BuyPro", "Mp4Panel", "withTshirt", "cup2ColorPanel",
                "vs_Pillow_Panel", "vs_ui_MosePadSelection_Panel", "Shoes_Panel", "Tag_Panel", "PoloSelection", "Mug_Wine_Choose_Panel", "quickPanel",
                "continueButton", "contactLink", "workbench", "workBench2", "Camera_Canvas_Box_Collider");
            // These panels start active, while the first group starts inactive. Each panel must
            // exist before the calls below use its transform as a parent, for example splashPanel
            // before skip, coutDown and mainAd.
            Fill(m, canvas, true, "optionsPanel", "splashPanel", "sideAdPanel", "withoutTshirt", "ImageText", "ResetText", "ResetText1", "adText",
                "LangImage", "logoImage", "imagePreview", "previewImage2", "langDropDown", "speedSlider", "workArea", "VidQuality");
            Fill(m, m.splashPanel.transform, true, "skip", "coutDown", "mainAd");
            Fill(m, m.sideAdPanel.transform, true, "sideAd", "bannerad");
            Fill(m, m.optionsPanel.transform, true, "playButton", "buyNow", "Toggles_Shot_type_Single");
            Fill(m, m.withoutTshirt.transform, true, "ImageTextFront");
            Fill(m, m.withTshirt.transform, true, "ImageTextBack");
            Fill(m, m.progressPanel.transform, true, "progressBar");
            Fill(m, props.transform, true, "vs_Wallpaper_object", "Prop_Background_Object", "vs_MousePad_3mm", "vs_MousePad_5mm");
            // Material fields take no parent; each becomes a new HDRP/Lit material named after its
            // field.
            Fill(m, null, false, "cupMaterial", "cupSideMaterial", "capBody", "capMesh", "movieMaterial", "last", "mug8", "cooler", "Tsirt2Material",
                "TshirtMaterial1", "TshirtMaterial2", "LeftSideMaterial", "RightSideMaterial", "InvisibleMaterial", "visibleMaterial", "vs_Pillow_back_Material",
                "vs_Pillow_Material", "vs_MousePad_Material", "Prop_Background_Material_Main");
            foreach (var ad in new[] { m.mainAd, m.sideAd, m.bannerad })
            {
                ad.gameObject.AddComponent<UniGifImage>();
                ad.gameObject.AddComponent<ClickableAd>();
            }
            // The four background-type toggles share one ToggleGroup. The fourth one, Keep, starts
            // on together with the single-shot toggle.
            var bgTypes = m.optionsPanel.AddComponent<ToggleGroup>();
            var bgToggles = new[] { "White", "Transparent", "Wallpaper", "Keep" }.Select(n => Ui<Toggle>("Bg_" + n, m.optionsPanel.transform)).ToArray();
            foreach (var t in bgToggles)
                t.group = bgTypes;
            bgToggles[3].isOn = m.Toggles_Shot_type_Single.isOn = true;
            m.langDropDown.AddOptions(new List<string> { "English", "Deutsch" });
            // The language listener is added after the two options, so filling them calls nothing.
            m.langDropDown.onValueChanged.AddListener(m.ChangeLanguage);
            m.skip.onClick.AddListener(m.CloseAds);
            m.playButton.onClick.AddListener(m.ChangeRotation);
            // The speed slider moves in whole-number steps from its minimum, 0 by default, up to
            // 3, and starts at 1.
            m.speedSlider.maxValue = 3;
            m.speedSlider.wholeNumbers = true;
            m.speedSlider.value = 1;
            var black = Spr("FullBlack", Color.black);
            var camGo = Ui("Main Camera", cameras.transform);
            camGo.tag = "MainCamera";
            var cam = camGo.AddComponent<Camera>();
            camGo.AddComponent<HDAdditionalCameraData>();
            // The GIF recorder renders into a 1280 × 720 target with a 24-bit depth buffer.
            var gif = Add<GifRecorder>(camGo, ("mainCamera", cam), ("ScreenshotcameraRenderTexture", new RenderTexture(1280, 720, 24)));
            // The same GifRecorder fills both _GifRecorder and recorder, and the main camera also
            // fills Camera_Recorder_ScrenTaker.
            Set(m, ("Toggles_Bg_Type", bgToggles), ("vs_BackGroundImage_Material", Mat("vs_BackGroundImage_Material", "HDRP/Unlit")),
                ("FullBlack", black.texture), ("FullBlack1", black), ("playSprite", Spr("Play", Color.green)), ("stopSprite", Spr("Stop", Color.red)),
                ("buyMugSprite", Spr("BuyMug", Color.yellow)), ("langSprite", new[] { Spr("FlagEN", Color.blue), Spr("FlagDE", Color.yellow) }),
                ("vs_Pillow_linen_Texture", Spr("Linen", Color.gray).texture), ("vs_Pre_Wallpapers", new Texture[] { Spr("Wallpaper", Color.gray).texture }),
                ("Camera_Recorder_ScrenTaker", cam), ("_GifRecorder", gif), ("recorder", gif),
                ("LangData", new List<Manager.vs_Lang> {
                    new Manager.vs_Lang { DataHolder = m.ImageTextFront, English = "Front", German = "Vorderseite" },
                    new Manager.vs_Lang { DataHolder = m.ImageTextBack, English = "Back", German = "Rückseite" } }));

            // Licence system: free/registered panels, key fields, messages, buy button.
            Fill(control, canvas, false, "vs_Msg_Panel", "Registered", "Reset");
            Fill(control, canvas, true, "NotRegistered", "BuyButton", "JalNishan", "Scrollbar_H");
            Fill(control, control.vs_Msg_Panel.transform, true, "msg_Header", "msg_Message");
            Fill(control, control.NotRegistered.transform, true, "User_Email");
            Fill(control, control.Registered.transform, true, "RegNumber");
            // BuyButton is a GameObject field, so its Button is added here before the listener is
            // attached.
            control.BuyButton.AddComponent<Button>().onClick.AddListener(control.OnBuy);
            // Each code gets one English and one German record. Code 302 alone is shown as "OK" in
            // green; every other code is shown as an error in red.
            var messages = new (int code, string en, string de)[] { (204, "Please fill in all fields", "Bitte alle Felder ausfüllen"),
                (404, "No connection to the server", "Keine Verbindung zum Server"), (104, "Invalid licence key", "Ungültiger Lizenzschlüssel"),
                (302, "Registered", "Registriert"), (304, "Refused", "Abgelehnt") };
            // Makes five key fields, Key1 to Key5, and one MAC label on each of the two licence
            // panels. Print reads the first label, the one on NotRegistered.
            Set(control, ("User_Key", Enumerable.Range(1, 5).Select(i => Ui<InputField>("Key" + i, control.NotRegistered.transform)).ToList()),
                ("Mac_Address_Holder", new[] { Ui<Text>("Mac", control.NotRegistered.transform), Ui<Text>("Mac", control.Registered.transform) }),
                ("vsMessageRecord", messages.Select(x => new vs_Control.vsMessages { msg_Code = x.code, msg_Header_Text = x.code == 302 ? "OK" : "Error",
                    msg_Header_Color = x.code == 302 ? Color.green : Color.red, msg_Detail = x.en }).ToList()),
                ("vsMessageRecordG", messages.Select(x => new vs_Control.vsMessages { msg_Code = x.code, msg_Header_Text = x.code == 302 ? "OK" : "Fehler",
                    msg_Header_Color = x.code == 302 ? Color.green : Color.red, msg_Detail = x.de }).ToList()));

            // Settings and rotation profiles.
            var settingsPanel = Ui("SettingsPanel", canvas, false);
            // The settings panel starts inactive, and the active resolution dropdown inside it is
            // hidden along with it.
            Fill(settings, settingsPanel.transform, true, "resolutiondropdown");
            settings.resolutiondropdown.onValueChanged.AddListener(settings.SetResolution);
            Fill(positions, m.optionsPanel.transform, true, "Input_ProfileName", "Toggle_freeze", "Dropdown_Profiles");
            positions.Dropdown_Profiles.onValueChanged.AddListener(positions.On_Profile_Change);

            // Item catalogue: list, button and ad-slot templates, watermark, two items with their objects and materials.
            var list = Ui<ScrollRect>("ItemList", canvas);
            // Content_Item is both the launcher's item parent and the scroll view's content, so
            // its field must be a RectTransform. Content_Menu starts hidden.
            Fill(launcher, list.transform, true, "Content_Item");
            Fill(launcher, list.transform, false, "Content_Menu");
            Fill(launcher, canvas, false, "Watermark_Panel");
            Fill(launcher, launcher.Watermark_Panel.transform, true, "WM_toggleGroup", "WM_Slider_Opacity");
            list.content = launcher.Content_Item;
            var button = Prefab("ItemButton");
            Ui<Button>("Button", button.transform);
            var slot = Prefab("ThumbAd");
            foreach (var type in new[] { typeof(RawImage), typeof(ThumbAds), typeof(ClickableAd), typeof(UniGifImage) })
                slot.AddComponent(type);
            // Four corner toggles under the watermark panel share its toggle group. Editing later
            // attaches the position handler to every toggle there.
            foreach (var corner in new[] { "TL", "TR", "BL", "BR" })
                Ui<Toggle>(corner, launcher.Watermark_Panel.transform).group = launcher.WM_toggleGroup;
            var mug = Product("Mug", PrimitiveType.Cylinder, products.transform, m.cupSideMaterial, m.cupMaterial);
            var shirt = Product("Shirt", PrimitiveType.Cube, products.transform, m.TshirtMaterial2, m.TshirtMaterial1, m.Tsirt2Material);
            // The item cells live under their own parentless, inactive Items root, each named by
            // its number, for example "0 Mug".
            var cells = Ui("Items", null, false);
            // Item 0 is the mug and item 1 is the shirt. Only the shirt has back-side materials
            // and a secondary window, and Shell relies on the mug being first.
            var items = new List<AppItemDataCell> {
                Add<AppItemDataCell>(Ui("0 Mug", cells.transform), ("Item_Number", 0), ("Item_Name", "Classic Mug"), ("Item_type", ItemLauncher.Item_Cat.Mugs),
                    ("Item_Icon", Spr("MugIcon", Color.white)), ("Item_GameObject", mug), ("Front_Side_Materials", new[] { m.cupMaterial }),
                    ("Color_Changing_Materias", new[] { m.cupSideMaterial }), ("Enable_Color_Panel", true), ("Panels", new[] { m.Mug_Wine_Choose_Panel })),
                Add<AppItemDataCell>(Ui("1 Shirt", cells.transform), ("Item_Number", 1), ("Item_Name", "T-Shirt"), ("Item_type", ItemLauncher.Item_Cat.Clothing),
                    ("Item_Icon", Spr("ShirtIcon", Color.white)), ("Item_GameObject", shirt), ("Front_Side_Materials", new[] { m.TshirtMaterial1 }),
                    ("Back_Side_Materials", new[] { m.Tsirt2Material }), ("Color_Changing_Materias", new[] { m.TshirtMaterial2 }), ("Enable_Color_Panel", true),
                    ("Enable_Secondary_Window", true), ("Panels", new[] { m.PoloSelection })) };
            Set(launcher, ("MugListMain", items), ("Mug_Button_Parent", launcher.Content_Item), ("Mug_Button_Obj", button),
                ("Temp", slot), ("Scroll_Menu_Item", list),
                ("WM_Images", new[] { "TL", "TR", "BL", "BR", "Center" }.Select(n => Ui<Image>("WM_" + n, m.workArea, false)).ToArray()));

            // Canvas editor: render canvases and cameras, preview areas, editor panel controls, fixed layers 101/102/201, layer prefabs.
            var renderCanvas = Ui("RenderCanvas", null, false);
            Fill(editor, renderCanvas.transform, true, "P1_FR_OR", "P2_BK_OR");
            Fill(editor, canvas, false, "Can_Editor_Panel", "TemplatesScreen");
            Fill(editor, editor.Can_Editor_Panel.transform, true, "P1_FR_PR", "P2_BK_PR", "MaxCanvasEditor", "Size_X", "Size_Y", "FontList", "FontStyle_Bold",
                "FontStyle_Italic", "FontColor_Display", "Font_Size_IF", "Font_S", "Dropdown_List");
            Fill(editor, m.optionsPanel.transform, true, "User_Canvas_Width", "User_Canvas_Height", "Preview_RT");
            Set(editor, ("Front_Type1_Panel", m.withoutTshirt), ("Front_Type2_Panel", m.withTshirt));
            Fill(editor, m.withoutTshirt.transform, true, "MaxCanvasFront1", "P3_FR1_PR");
            Fill(editor, m.withTshirt.transform, true, "MaxCanvasFront2", "P3_FR2_PR", "P3_BK_PR");
            // All six areas keep the same 50:21 shape at different sizes. They are 1000 × 420 in
            // the editor, 600 × 252 for the first front type and 400 × 168 for the second type's
            // front and back.
            foreach (var (t, w, h) in new[] { (editor.MaxCanvasEditor, 1000f, 420f), (editor.MaxCanvasFront1, 600f, 252f), (editor.P3_FR1_PR, 600f, 252f),
                (editor.MaxCanvasFront2, 400f, 168f), (editor.P3_FR2_PR, 400f, 168f), (editor.P3_BK_PR, 400f, 168f) })
                ((RectTransform)t).sizeDelta = new Vector2(w, h);
            // Items 0 to 2 start active and Item 3 starts inactive.
            for (var i = 0; i < 4; i++)
                Ui("Item " + i, editor.Dropdown_List.transform, i != 3);
            editor.User_Canvas_Width.text = "22";
            editor.User_Canvas_Height.text = "7";
            editor.Font_S.maxValue = 200;
            editor.Font_S.value = 34;
            // The paper sizes follow the PaperSize dropdown's order. Their numbers match the
            // standard sheet sizes in centimetres, for example A4 at 21 × 29.7.
            var paper = new (Vs_Editor.CanvasSize size, float w, float h)[] { (Vs_Editor.CanvasSize.A4, 21f, 29.7f), (Vs_Editor.CanvasSize.A3, 29.7f, 42f),
                (Vs_Editor.CanvasSize.B4, 25f, 35.3f), (Vs_Editor.CanvasSize.B5, 17.6f, 25f), (Vs_Editor.CanvasSize.Letter, 21.59f, 27.94f),
                (Vs_Editor.CanvasSize.Legal, 21.59f, 35.56f), (Vs_Editor.CanvasSize.Tabloid, 27.94f, 43.18f) };
            // Layers 101 and 102 share the front original canvas but preview in the first and
            // second front areas. Layer 201 belongs to the back. All three start with the black
            // sprite, and their previews start hidden.
            var layers = new List<Vs_Editor.vs_Layer> { Layer(editor.P1_FR_OR, editor.P3_FR1_PR, false, 101, black),
                Layer(editor.P1_FR_OR, editor.P3_FR2_PR, false, 102, black), Layer(editor.P2_BK_OR, editor.P3_BK_PR, false, 201, black) };
            foreach (var layer in layers)
                layer.Layer_Preview_Image.SetActive(false);
            var frt = Ui<Camera>("FrontRT Camera", cameras.transform);
            var brt = Ui<Camera>("BackRT Camera", cameras.transform);
            // Each layer prefab is built once here, and Prefab registers it under "Studio/".
            Set(editor, ("FRT", frt), ("BRT", brt), ("AllLayers", layers), ("FrontBackObjects", new[] { Ui("BackSideButton", m.optionsPanel.transform) }),
                ("AllCanvas", paper.Select(p => new Vs_Editor.CanvasCell { Size = p.size, Pixel_Size = new Vector2(p.w, p.h) }).ToList()),
                ("ImageLayer_Temp", LayerPrefab("ImageLayer_Temp", false)), ("TextLayer_Temp", LayerPrefab("TextLayer_Temp", true)));

            // Ads, buy banner and buy-item button, news feed, tooltip.
            Fill(ads, m.diffVersionPanel.transform, true, "whatsnew");
            Fill(ads, m.ExitBox.transform, true, "ExitAds");
            Fill(ads, m.sideAdPanel.transform, true, "ThumbParent");
            // ThumbPrefab is the same ThumbAd slot that the launcher uses as Temp.
            ads.ThumbPrefab = slot;
            Fill(buy, m.optionsPanel.transform, true, "buymug");
            // buyMugSprite is the buy button's own Image. Banner, price and info each get one
            // entry on the BuyPro panel and one on the side ad panel.
            Set(buy, ("buyMugSprite", buy.buymug.image),
                ("BuyApp_Image", new[] { Ui<Image>("Banner", m.BuyPro.transform), Ui<Image>("Banner", m.sideAdPanel.transform) }),
                ("BuyApp_Price", new[] { Ui<Text>("Price", m.BuyPro.transform), Ui<Text>("Price", m.sideAdPanel.transform) }),
                ("BuyApp_Info", new[] { Ui<Text>("Info", m.BuyPro.transform), Ui<Text>("Info", m.sideAdPanel.transform) }));
            var newsPanel = Ui("NewsPanel", canvas, false);
            var cell = Prefab("NewsItemCell");
            Add<NewsItemCell>(cell, ("NewsText", Ui<Text>("Text", cell.transform)), ("Date", Ui<Text>("Date", cell.transform)),
                ("NewsVisitButton", Ui<Button>("Visit", cell.transform)), ("PreviewImage", Ui<Image>("Preview", cell.transform)));
            // The notification dot starts hidden, and mNewsSpawnLocation is the news panel's
            // Content object.
            Set(news, ("NotificationDot", Ui("NotificationDot", canvas, false)), ("mNewsCellTemplate", cell),
                ("mNewsSpawnLocation", Ui("Content", newsPanel.transform).transform));
            var tooltip = Ui("ToolTip", canvas, false);
            Set(services.GetComponent<ToolTipManager>(), ("ToolTipObject", tooltip), ("ToolTip_Text", Ui<Text>("Text", tooltip.transform)));

            // Quote/invoice form: every IFormElement input (company C1-C4, customer A1-A6, product P1-P9, currency, logo).
            var form = Ui("PdfForm", canvas);
            // The ids run C1 to C4, A1 to A6 and P1 to P9, then Curr and logo, which makes 21
            // inputs, each named by its id.
            var ids = Enumerable.Range(1, 4).Select(i => "C" + i).Concat(Enumerable.Range(1, 6).Select(i => "A" + i)).Concat(Enumerable.Range(1, 9).Select(i => "P" + i));
            // Save is true for every id that begins with C, which covers C1 to C4 and also Curr,
            // and for logo. The A and P fields get false.
            foreach (var id in ids.Concat(new[] { "Curr", "logo" }))
                Set(Ui<InputField>(id, form.transform).gameObject.AddComponent<IFormElement>(), ("ID", id), ("Save", id.StartsWith("C") || id == "logo"));
            // The creator is added only after all 21 inputs exist under the form.
            form.AddComponent<Vs_PdfCreator>();

            var roots = new[] { canvasGo, cameras, props, renderCanvas, control.gameObject, settingsGo, cells, launcher.gameObject, editor.gameObject,
                m.gameObject, services, eventSystem, products };
            var prefabs = new[] { button, slot, cell, editor.ImageLayer_Temp, editor.TextLayer_Temp };
            // Every MonoBehaviour under the roots and the prefabs gets defaults here, inactive
            // children included, so fields left unassigned above become empty strings, lists and
            // arrays before any script wakes. The templates prefabs made later by Export are not
            // covered.
            foreach (var mb in roots.Concat(prefabs).SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)))
                Defaults(mb);
            s.panels = new[] { m.splashPanel, m.optionsPanel, m.sideAdPanel, m.withoutTshirt, m.withTshirt, m.cup2ColorPanel, m.Mug_Wine_Choose_Panel, m.PoloSelection,
                m.diffVersionPanel, m.progressPanel, m.BuyPro, m.ExitBox, ads.ExitAds, control.NotRegistered, control.Registered, control.BuyButton,
                control.JalNishan, control.vs_Msg_Panel, buy.buymug.gameObject, editor.Can_Editor_Panel, news.NotificationDot };
            // Activation comes last and follows this array order, so each root's components wake
            // with their fields filled and defaulted.
            foreach (var root in roots)
                root.SetActive(true);
            return s;
        }

        /// <summary>
        /// Writes seven lines: licence, language, splash, items, active panels, canvas editor and
        /// settings with news.
        /// </summary>
        public void Print(TextWriter w)
        {
            var m = Manager;
            var e = Editor;
            var res = Settings.resolutiondropdown;
            // GetInt returns 0 when the OBVOLIA key has never been saved. The MAC shown is the
            // label on the NotRegistered panel.
            w.WriteLine($"Licence: {Control.RetriveData()}, {(Control.Registered.activeSelf ? "Registered" : "NotRegistered")} panel, ads {(m.ads ? "on" : "off")}, "
                + $"GIF quota {PlayerPrefs.GetInt("OBVOLIA")}, editor quota {m.EditorLimit}, {Control.Mac_Address_Holder[0].text}");
            w.WriteLine($"Language: {m.langDropDown.options[m.langDropDown.value].text} ('{m.ResetText.text}', '{m.ImageText.text}', '{m.ImageTextFront.text}')");
            w.WriteLine("Splash: " + (m.splashPanel.activeSelf ? $"shown, countdown '{m.coutDown.text}', skip {(m.skip.interactable ? "enabled" : "disabled")}" : "hidden"));
            // An item is marked "(button)" only once its Item_Button is set.
            w.WriteLine($"Items: {string.Join(", ", Launcher.MugListMain.Select(i => i.Item_Number + " " + i.Item_Name + (i.Item_Button != null ? " (button)" : "")))}; "
                + $"selected {m.cupIndex} {(m.mugObject != null ? m.mugObject.name : "none")}, spinning {m.bRotate}, speed step {m.speedSlider.value}");
            // Only panels active in the hierarchy count, so a panel switched on under a hidden
            // parent is left out.
            w.WriteLine("Active panels: " + string.Join(", ", panels.Where(p => p.activeInHierarchy).Select(p => p.name)));
            w.WriteLine($"Canvas editor: {e.Canvas_Size_Orignal.x}x{e.Canvas_Size_Orignal.y} px, render textures {e.Front_RT.width}x{e.Front_RT.height}, "
                + $"{e.AllLayers.Count} layers, {e.SystemFonts.Length} fonts");
            // ElementAtOrDefault yields null when the dropdown has no option at its value, for
            // example when there are no resolutions. The interpolation then prints nothing between
            // the brackets.
            w.WriteLine($"Settings: {res.options.Count} resolutions ({res.options.ElementAtOrDefault(res.value)?.text}), "
                + $"{Positions.mugPositionCointainer.mugPositionBases.Count} rotation profiles, freeze {Manager.Freeze}; news items {News.LocalDB.ADS_APP.Count}");
        }
    }
}
