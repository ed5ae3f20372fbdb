/*
 * Keeps two print-canvas render textures (front and back) in step with a list of editable layers,
 * each layer pairing a small on-screen preview with a full-size original whose size, position,
 * rotation, sprite and text are copied from the preview. Tool handlers pick layers by LayerID,
 * defaulting to SelectedLayerID, push the preview state into the originals and then ask the
 * manager singleton to redraw the front and/or back texture from the render cameras. Layers 101,
 * 102 and 201 are fixed preview slots that show the finished front and back images outside the
 * editor panel; every other id is a user layer that is deleted when the editor closes. Canvas
 * sizes arrive in centimetres and are turned into pixels through a DPI value, and saving and
 * printing encode the manager's textures to disk. The editor is entered through Action_EnterEditor
 * or ActionEnterEditorIF and left through SaveCanvas(true) plus WaitforEndOfProcess, which re-fits
 * the fixed slots.
 */
using System;
using System.IO;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using FFmpegOut;
using singleton.settings;
using System.Diagnostics;
using OBVOLIA.Services;
using UnityEngine.Rendering; 
using Debug = UnityEngine.Debug;
/// <summary>
/// Single scene controller reached through the static Instance set in Awake; most methods scan
/// AllLayers linearly and act on every entry whose LayerID matches.
/// </summary>
public class Vs_Editor : MonoBehaviour
{
    //------------Instance
    public static Vs_Editor Instance;
    #region Variables
    //----TextureUpdate
    [Header("Render Texture")]
    public List<vs_Layer> AllLayers = new List<vs_Layer>();
    /// <summary>
    /// Both render textures are destroyed and recreated by ResizeCanvas, so any outside reference
    /// held to an earlier one goes stale after each resize.
    /// </summary>
    public RenderTexture Front_RT;
    public RenderTexture Back_RT;
    public RawImage Preview_RT;
    /// <summary>
    /// Their targetTexture is reassigned to the new render textures in ResizeCanvas, so these
    /// cameras are what actually draw the front and back canvases.
    /// </summary>
    public Camera FRT; public Camera BRT;

    //----LayerManagement
    [Header("Layer Management")]
    public int SelectedLayerID = 0,SelectedView=0;
    /// <summary>
    /// Parents for layer objects: the _OR transforms hold full-size originals sized to
    /// Canvas_Size_Orignal, the _PR transforms hold previews shrunk into the max boxes;
    /// Orignal_Image_Parent and Preview_Image_Parent choose among them by view and active panel.
    /// </summary>
    public Transform P1_FR_PR, P1_FR_OR, P2_BK_PR, P2_BK_OR,P3_FR1_PR,P3_FR2_PR,P3_BK_PR;
    //----Loaders
    [Header("Prefabs")]
    public GameObject ImageLayer_Temp;
    public GameObject TextLayer_Temp;
    //-----Canvas Attributes
    [Header("Canvas Sizes")]
    public Vector2 Canvas_Size_Orignal;
    /// <summary>
    /// These fields show centimetres, not pixels: their text is the value before DpiAwareCm2Pixels,
    /// and StartPrint passes it as is to the external print program.
    /// </summary>
    public InputField Size_X, Size_Y;
    public Transform MaxCanvasEditor;public Transform MaxCanvasFront1;public Transform MaxCanvasFront2;
    //------Font Attributes
    [Header("Fonts")]
    public vs_Dropdown FontList;
    public Toggle FontStyle_Bold, FontStyle_Italic;
    public Text FontColor_Display;
    List<vs_Dropdown.OptionData> DropDownDataContainer = new List<vs_Dropdown.OptionData>();
    /// <summary>
    /// Filled in Awake; its index lines up with the dropdown options and with FontCollection built
    /// in Start, and ChangeTextFont relies on that by indexing it with the dropdown id.
    /// </summary>
    public string[] SystemFonts;
    public InputField Font_Size_IF;
    //myScreen
    [Header("ScreenManagement")]
    public GameObject Can_Editor_Panel,Front_Type1_Panel,Front_Type2_Panel;
    //-----
    public float Dpi_settings = 300;
    /// <summary>
    /// Set in Awake under persistentDataPath; SaveCanvas(true) writes the two textures here and
    /// reads them back to feed the fixed preview layers.
    /// </summary>
    string Front_Save_Path = "", Back_Save_Path = "";
    public List<Font> FontCollection = new List<Font>();
    public int CurrentPPI = 300;
    //---Create Canvas
    public GameObject[] FrontBackObjects;
    #endregion

    //--textInputHD
    [Header("Create Canvas Components")]
    public InputField User_Canvas_Width, User_Canvas_Height;
    public Slider Font_S;
    /// <summary>
    /// Set true on Action_EnterEditor and false at the end of SaveCanvas(true).
    /// </summary>
    bool ProcessingSave = true;
    Sprite FrontS, BackS;
    #region Data_Structure_classes
    /// <summary>
    /// One editable layer: the preview under the UI box and the original under the full-size
    /// canvas, tied by LayerID and placed on a side by ViewID.
    /// </summary>
    [System.Serializable]
    public class vs_Layer
    {
        /// <summary>
        /// LayerID 101 and 102 are the two front result slots and 201 the back slot; other ids come
        /// from Vs_Assign on instantiated prefabs.
        /// </summary>
        public int LayerID, ViewID;
        public bool isTextLayer,isTemplate;
        public Vs_MoveAble Layer_Orignal_Image;
        public GameObject Layer_Preview_Image,Layer_Origal_Img_Gameobject, OBVOLIA_Transform;
        public Vector2 OrignalSize;
        public bool Active;
        /// <summary>
        /// Copies preview size, pivot and rotation onto the original; text layers go through
        /// vsResizeText and image layers through vsResizeMe, and rotation is applied in both cases.
        /// </summary>
        public void Resize()
        {
            if (isTextLayer)
            {
                this.Layer_Orignal_Image.vsResizeText(this.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta, this.Layer_Preview_Image.GetComponent<RectTransform>().pivot);
            }
            else
            {
                this.Layer_Orignal_Image.vsResizeMe(this.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta, this.Layer_Preview_Image.GetComponent<RectTransform>().pivot);
            }
            this.Layer_Orignal_Image.vsRotateMe(this.Layer_Preview_Image.GetComponent<RectTransform>().rotation);
            
        }
        /// <summary>
        /// Only the anchored position is copied, so the preview and original parents are expected
        /// to share the same anchor layout for positions to line up.
        /// </summary>
        public void MoveImg()
        {
            this.Layer_Orignal_Image.vsMoveMe(this.Layer_Preview_Image.transform.GetComponent<RectTransform>().anchoredPosition);
        }
        public void SetImage(Sprite sprite,int id = 0)
        {
            this.Layer_Orignal_Image.vsSetImage(sprite);
        }
        /// <summary>
        /// Any exception, for example when no ResizableImage is found under the preview, is
        /// swallowed and the original text is left as it was.
        /// </summary>
        public void TextUpdate()
        {
            try
            {
                this.setText(this.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText, this.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize);
            }
            catch { }
        }
        /// <summary>
        /// Copies text, font, style and colour from the preview; size comes from the argument,
        /// which callers obtain from FontSizeOrignal and so currently equals the preview size.
        /// </summary>
        public void setText(Text source, int size)
        {
            this.Layer_Orignal_Image.Orignal_Text.text = source.text;
            this.Layer_Orignal_Image.Orignal_Text.font = source.font;
            this.Layer_Orignal_Image.Orignal_Text.fontStyle = source.fontStyle;
            this.Layer_Orignal_Image.Orignal_Text.fontSize = size;
            this.Layer_Orignal_Image.Orignal_Text.color = source.color;
        }
        /// <summary>
        /// Hides both halves; EnableStuff is the reverse and WaitforEndOfProcess uses it to bring
        /// the fixed slots back.
        /// </summary>
        public void DisableStuff()
        {
            Layer_Origal_Img_Gameobject.SetActive(false);
            Layer_Preview_Image.SetActive(false);
        }
        public void EnableStuff()
        {
            Layer_Origal_Img_Gameobject.SetActive(true);
            Layer_Preview_Image.SetActive(true);
        }

    }
    /// <summary>
    /// ResizeDropdown matches the dropdown index to the integer value of this enum, so member order
    /// (A4 = 0 up to Tabloid = 6) has to follow the dropdown's option order.
    /// </summary>
    public enum CanvasSize
    {
        A4, A3, B4, B5, Letter, Legal, Tabloid
    }
    /// <summary>
    /// Paper preset; Pixel_Size is fed through the centimetre-to-pixel conversion by
    /// ResizeDropdown, so it holds centimetre values despite the name.
    /// </summary>
    [System.Serializable]
    public struct CanvasCell
    {
        public CanvasSize Size;
        public Vector2 Pixel_Size;
    }
    public List<CanvasCell> AllCanvas = new List<CanvasCell>();
    #endregion
    #region CoreFeatures
    /// <summary>
    /// Instance is assigned here, before any Start, so other components can call Vs_Editor.Instance
    /// from their own Start.
    /// </summary>
    private void Awake()
    {
        Instance = this;
        SystemFonts = Font.GetOSInstalledFontNames();
        Front_Save_Path = Application.persistentDataPath + "/Image1.png";
        Back_Save_Path = Application.persistentDataPath + "/Image2.png";
        // Overwrites the inspector value of 300 with the screen's reported DPI, which then drives
        // the size field and CreateCanvasFromCm conversions.
        Dpi_settings = Screen.dpi;
    }
    /// <summary>
    /// Sets a default 1160 x 488 pixel canvas before ResizeCanvas, which reads Canvas_Size_Orignal
    /// to size the render textures, then builds the font dropdown.
    /// </summary>
    void Start()
    {
        Canvas_Size_Orignal.x = 1160; Canvas_Size_Orignal.y = 488;
        ResizeCanvas(false);

        //Fonts
        foreach (string FontName in SystemFonts)
        {
            // One option per OS font, added in the same order as SystemFonts so option index and
            // font index stay aligned.
            vs_Dropdown.OptionData DrData = new vs_Dropdown.OptionData();
            DrData.text = FontName;
            DropDownDataContainer.Add(DrData);
            // A dynamic font at size 34 is created per name; ChangeTextFont later finds it by
            // comparing Font.name with the SystemFonts entry.
            FontCollection.Add(Font.CreateDynamicFontFromOSFont(FontName, 34));
        }
        FontList.AddOptions(DropDownDataContainer);
        // Any failure of CreateData is swallowed, leaving the options added above in place.
        try
        {
            FontList.CreateData();
        }
        catch (Exception e) { }

    }
    /// <summary>
    /// Only records the id; nothing is redrawn until a tool action runs.
    /// </summary>
    public void SelectLayer(int id)
    {
        SelectedLayerID = id;
    }

    /// <summary>
    /// Changing the view also moves the selection to the first layer on that view, if there is one.
    /// </summary>
    public void SelectView(int id)
    {
        SelectedView = id;
        SelectLayerOnView();
    }
    /// <summary>
    /// Identity mapping: a preview font size of 24 gives 24 on the original.
    /// </summary>
    public int FontSizeOrignal(int previewSize)
    {
            return previewSize;

    }

    /// <summary>
    /// Find returns null when no layer has ViewID equal to SelectedView; reading LayerID then
    /// throws and the catch leaves SelectedLayerID unchanged.
    /// </summary>
    internal void SelectLayerOnView()
    {
        try
        {
            SelectedLayerID = AllLayers.Find(X => X.ViewID == SelectedView).LayerID;
        }
        catch { /*Selected View Is Null*/  }
    }

    /// <summary>
    /// Tools Activity Handler
    /// </summary>
    public void Action_Resize(int LayerID = -1)
    {

        // Inside the editor only the chosen layer is synced.
        if (Can_Editor_Panel.activeInHierarchy)
        {
            LayerID = LayerID == -1 ? SelectedLayerID : LayerID;

            foreach (var Layer in AllLayers)
            {
                // If user wants to resize backside photo than print customer back image side layer too 
                if (Layer.LayerID == LayerID)
                {
                    Layer.Resize();
                }
            }
        }
        else
        {
            // Outside the editor, a call with no explicit id also resizes the front slot of the
            // active front panel (101 for type 1, else 102) and back slot 201 before the selected
            // layer, so the selected one may be resized twice.
            if (LayerID == -1)
            {
                foreach (var Layer in AllLayers)
                {
                    // If user wants to resize backside photo than print customer back image side layer too 
                    if (Layer.LayerID == ((Front_Type1_Panel.activeSelf)?101: 102) || Layer.LayerID == 201)
                    {
                        Layer.Resize();
                    }
                }
            }
            LayerID = LayerID == -1 ? SelectedLayerID : LayerID;

            foreach (var Layer in AllLayers)
            {
                // If user wants to resize backside photo than print customer back image side layer too 
                if (Layer.LayerID == LayerID)
                {
                    Layer.Resize();
                }
            }
        }


    }

    /// <summary>
    /// Same routing as Action_Resize, but copies positions instead of sizes.
    /// </summary>
    public void Action_Move(int LayerID = -1)
    {
        if (Can_Editor_Panel.activeInHierarchy)
        {
            LayerID = LayerID == -1 ? SelectedLayerID : LayerID;

            foreach (var Layer in AllLayers)
            {
                // If user wants to move backside photo than print customer back image side layer too 
                if (Layer.LayerID == LayerID)
                {
                    Layer.MoveImg();
                }
            }
        }

        else
        {

            // Default call outside the editor: sync the visible front slot and 201 first, then the
            // selected layer below.
            if (LayerID == -1)
            {
                foreach (var Layer in AllLayers)
                {
                    // If user wants to move backside photo than print customer back image side layer too 
                    if (Layer.LayerID == (Front_Type1_Panel.activeSelf ? 101 : 102) || Layer.LayerID == 201)
                    {
                        Layer.MoveImg();
                }
            }
            }
            LayerID = LayerID == -1 ? SelectedLayerID : LayerID;

            foreach (var Layer in AllLayers)
            {
                // If user wants to move backside photo than print customer back image side layer too 
                if (Layer.LayerID == LayerID)
                {
                    Layer.MoveImg();
                }
            }
        }


    }

    /// <summary>
    /// Destroys both objects of every layer with the id, then removes that id's first list entry,
    /// then redraws the side given by SelectedView.
    /// </summary>
    public void Action_Delete(int LayerID = -1)
    {
         
            LayerID = LayerID == -1 ? SelectedLayerID : LayerID;
            int ItemIDtoDelete = -1;
        // Destroy is deferred to the end of the frame, so the objects still exist while this loop
        // finishes.
        foreach (var Layer in AllLayers)
        {
            if (Layer.LayerID == LayerID)
            {
                ItemIDtoDelete = LayerID;
                Destroy(Layer.Layer_Origal_Img_Gameobject);
                Destroy(Layer.Layer_Preview_Image);
            }
        }
        // ItemIDtoDelete stays -1 when nothing matched, and the list is then left alone.
        if (ItemIDtoDelete != -1)
            AllLayers.Remove(AllLayers.Find(X => X.LayerID == ItemIDtoDelete));

            RedrowTexture();
    }
    /// <summary>
    /// Tools Activity Handler END
    /// </summary>
    /// 
    public void SetImage(Sprite SpriteX, Vector3 sizeDel,Vector2 OrignalSize)
    {
        // When original loaded we need to display preview image too so loop to front layer and back layers
        // if last selcted layer is front then it will impact to front otherwise back layer ,, LayerID 1= Front 
        if (Can_Editor_Panel.activeInHierarchy)
        {
            // Editor branch: the selected layer takes sizeDel unchanged and OrignalSize is
            // recorded, which LayerRatio later turns into an aspect ratio.
            foreach (var Layer in AllLayers)
            {
           
                if (Layer.LayerID == SelectedLayerID)
                {
                    // Example: a 3000 x 2000 source stored here makes LayerRatio return 1.5 for
                    // this layer.
                    Layer.OrignalSize = OrignalSize;
                    Layer.Layer_Preview_Image.SetActive(true);
                    Layer.Layer_Origal_Img_Gameobject.SetActive(true);
                    Layer.Layer_Preview_Image.GetComponent<Image>().sprite = SpriteX;
               
                    Layer.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta = sizeDel;
                  
                    //Reset To Zero 
                    Layer.Layer_Preview_Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    // Initialize
                    Layer.SetImage(SpriteX);
                    Layer.Layer_Origal_Img_Gameobject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }
            }
        }
        else
        {
            // Outside the editor the same sprite goes to both front slots, each shrunk into its
            // own max box, and the selection is then set to the slot of the active front panel;
            // only here is OrignalSize left untouched and the original object not activated.
            foreach (var Layer in AllLayers)
            {
                if (Layer.LayerID == 101)
                {
                    Layer.Layer_Preview_Image.SetActive(true);
                    Layer.Layer_Preview_Image.GetComponent<Image>().sprite = SpriteX;

                    // The Vector3 sizeDel converts to Vector2 here, dropping z, before being
                    // shrunk to fit the type 1 box.
                    Layer.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta = ShrinkToFit(sizeDel, MPC_ONE);

                    //Reset To Zero 
                    Layer.Layer_Preview_Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    // Initialize
                    Layer.SetImage(SpriteX);
                    Layer.Layer_Origal_Img_Gameobject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }
                if (Layer.LayerID == 102)
                {
                    Layer.Layer_Preview_Image.SetActive(true);
                    Layer.Layer_Preview_Image.GetComponent<Image>().sprite = SpriteX;

                    Layer.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta = ShrinkToFit(sizeDel, MPC_TWO);

                    //Reset To Zero 
                    Layer.Layer_Preview_Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                    // Initialize
                    Layer.SetImage(SpriteX);
                    Layer.Layer_Origal_Img_Gameobject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                }
                // Send Latest Update  
                SelectedLayerID = ((Can_Editor_Panel.activeInHierarchy) ? 101 : ((Front_Type1_Panel.activeInHierarchy) ? 101 : 102));
            }
        }

    }

    /// <summary>
    /// Returns width over height from the stored OrignalSize for image layers, the constant 202020
    /// for text layers, and 1 when no layer has the id.
    /// </summary>
    public float LayerRatio(int Layerid)
    {
        foreach (var Layer in AllLayers)
        {
            if (Layer.LayerID == Layerid)
            {
                if (Layer.isTextLayer)
                    return 202020;
                else
                    return Layer.OrignalSize.x / Layer.OrignalSize.y;
            }
        }
        // Reached only when no layer matched.
        return 1;
    }

    /// <summary>
    /// Loads a back image into slot 201 only, fitted into the type 2 front box, and leaves 201
    /// selected for the tool actions that follow.
    /// </summary>
    public void SetImage(Sprite SpriteX, Vector3 sizeDel, bool back)
    {
        //
        // When original loaded we need to display preview image too so loop to front layer and back layers
        // if last selcted layer is front then it will impact to front otherwise back layer ,, LayerID 1= Front 
        //
        foreach (var Layer in this.AllLayers)
        {
            // Setup To BAck
            if (Layer.LayerID == 201)
            {
                Layer.Layer_Preview_Image.SetActive(true);
                Layer.Layer_Origal_Img_Gameobject.SetActive(true);
                Layer.Layer_Preview_Image.GetComponent<Image>().sprite = SpriteX;
            
                // ShrinkToFit only reduces, so a small image keeps its passed size.
                Layer.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta = ShrinkToFit(sizeDel,this.MPC_TWO);
                // Reset To Zero 
                Layer.Layer_Preview_Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                // Initialize
                Layer.SetImage(SpriteX);
                Layer.Layer_Origal_Img_Gameobject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }
        }
        // Send Latest Update
        SelectedLayerID = 201;
    }

    /// <summary>
    /// Assigns the sprite to the given layer with sizeDel used unshrunk; LoadImage calls this with
    /// a 200 x 200 size.
    /// </summary>
    public void SetImage(Sprite SpriteX, Vector3 sizeDel, int Layer)
    {
        //
        // When original loaded we need to display preview image too so loop to front layer and back layers
        // if last selcted layer is front then it will impact to front otherwise back layer ,, LayerID 1= Front 
        //
        foreach (var Layerx in this.AllLayers)
        {
            // Setup To BAck
            if (Layerx.LayerID == Layer)
            {
                Layerx.Layer_Preview_Image.SetActive(true);
                Layerx.Layer_Origal_Img_Gameobject.SetActive(true);
                Layerx.Layer_Preview_Image.GetComponent<Image>().sprite = SpriteX;
                // No ShrinkToFit here, unlike the other overloads.
                Layerx.Layer_Preview_Image.GetComponent<RectTransform>().sizeDelta = sizeDel;
                Layerx.Layer_Preview_Image.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
                // Initialize
                Layerx.SetImage(SpriteX);
                Layerx.Layer_Origal_Img_Gameobject.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 0);
            }
        }
    }
    /// <summary>
    /// Returns the sprite texture as (width, height). Returns 0,0 when no layer has the selected
    /// id.
    /// </summary>
    public Vector2 GetCurrentImageSize()
    {
        foreach (var Layer in AllLayers)
        {
            if (Layer.LayerID == SelectedLayerID)
            {
                // Uses the sprite's texture, so an atlas or sub-rect sprite reports the whole
                // texture's size; a layer without a sprite throws here.
                float height = Layer.Layer_Preview_Image.GetComponent<Image>().sprite.texture.height;
              return new Vector2(Layer.Layer_Preview_Image.GetComponent<Image>().sprite.texture.width,height);
            }
        }
        return new Vector2(0,0);
    }
    /// <summary>
    /// Same as the parameterless version but for an explicit id, still returning 0,0 when nothing
    /// matches.
    /// </summary>
    public Vector2 GetCurrentImageSize(int LayerID)
    {
        foreach (var Layer in AllLayers)
        {
            if (Layer.LayerID == LayerID)
            {
                float height = Layer.Layer_Preview_Image.GetComponent<Image>().sprite.texture.height;
                return new Vector2(Layer.Layer_Preview_Image.GetComponent<Image>().sprite.texture.width, height);
            }
        }
        return new Vector2(0, 0);
    }

    /// <summary>
    /// A call with no arguments binds to this overload rather than the optional-parameter one,
    /// because C# prefers the candidate that needs no default values filled in.
    /// </summary>
    public void SetMaxPropotional()
    {
        foreach(var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().SetTomaxP();
            }
        }
    }
    /// <summary>
    /// Fits every active preview with the selected id to its maximum via ResizableImage.
    /// </summary>
    public void SetMax()
    {
        foreach (var layer in AllLayers)
        {
            // A layer whose preview is hidden (on the other item's panel, or with no image) is left as it is.
            if (layer.LayerID == SelectedLayerID && layer.Layer_Preview_Image.activeInHierarchy)
            {
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().SetTomax();
            }
        }
    }
    /// <summary>
    /// Does nothing while the editor panel is active; otherwise fits the selected layer regardless
    /// of whether its preview is active.
    /// </summary>
    public void SetMax(int A)
    {
        // Editor layers keep their user-set size.
        if (Can_Editor_Panel.activeInHierarchy)
            return;
          foreach (var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().SetTomax();
            }
        }
    }

    /// <summary>
    /// 0 uses SetTomaxP and 1 uses SetTomax_propsnal_main on the selected layer; any other value
    /// does nothing.
    /// </summary>
    public void SetMaxPropotional(int CallFromloc = 0)
    {if (CallFromloc == 0)
        {
            // 2 Se side Commit
            foreach (var layer in AllLayers)
            {
                if (layer.LayerID == SelectedLayerID)
                {
                    layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().SetTomaxP();
                }
            }
        }
        //
        //---User Operation
        else if(CallFromloc == 1)
        {
            // User request one side commiting
            foreach (var layer in AllLayers)
            {
                if (layer.LayerID == SelectedLayerID)
                {
               
                    layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().SetTomax_propsnal_main();
                }
            }
        }


    }

    /// <summary>
    ///  id 0 = front, 1= back
    /// </summary>
    public void RedrowTexture(int Id = -1)
    {
        
        // get current image to apply to real textures
        Id = (Id == -1) ? SelectedView : Id;

        // In the editor only the side being edited is redrawn: 0 uses RedrawTexture, any other id
        // RedrawTexture1.
        if (Can_Editor_Panel.activeInHierarchy)
        {
            if (Id == 0)
            {
                VelsaTra.Manager.myInstance.RedrawTexture(0, 0);
            }
            else
            {
                VelsaTra.Manager.myInstance.RedrawTexture1(0, 0);
            }
        }

        else
        {
            // Outside the editor both sides are redrawn, since front and back slots may have
            // changed together.
            VelsaTra.Manager.myInstance.RedrawTexture(0, 0);
            VelsaTra.Manager.myInstance.RedrawTexture1(0, 0);
        }
    }

    /// <summary>
    /// Syncs every layer, size before position, used after the canvas has been rebuilt.
    /// </summary>
    public void ResizeAllLayers()
    {
        foreach (var Layer in AllLayers)
        {
            Layer.Resize();
            Layer.MoveImg();
        }
    }
    /// <summary>
    /// The new layer takes the current view, and its id becomes the selection.
    /// </summary>
    public void AddImageLayer()
    {
        var newLayer = GameObject.Instantiate(ImageLayer_Temp);
        newLayer.GetComponent<Vs_Assign>().ViewID = SelectedView;
        // The id is read straight after Instantiate, so Vs_Assign must already hold it by the time
        // Instantiate returns.
        SelectedLayerID = newLayer.GetComponent<Vs_Assign>().LayerID;

    }


    /// <summary>
    /// Same as AddImageLayer, then marks the new layer as a template, which limits SavePRogress to
    /// JPG and TGA.
    /// </summary>
    public void AddTemplateLayer()
    {
      
        var newLayer = GameObject.Instantiate(ImageLayer_Temp);
        newLayer.GetComponent<Vs_Assign>().ViewID = SelectedView;
        SelectedLayerID = newLayer.GetComponent<Vs_Assign>().LayerID;
        // Relies on the new layer having joined AllLayers during Instantiate; if it has not, no
        // layer gets the flag.
        foreach(var l in AllLayers)
        {
            if(l.LayerID == SelectedLayerID)
            {
                l.isTemplate = true;
                print("Template Is added!");
            }
        }

    }
    /// <summary>
    /// Unlike the image variants, the selection is not moved to the new text layer.
    /// </summary>
    public void AddTextLayer()
    {
        var newLayer = GameObject.Instantiate(TextLayer_Temp);
        newLayer.GetComponent<Vs_Assign>().ViewID = SelectedView;
    }

    #endregion
    /// <summary>
    /// Rebuilds the whole canvas chain from Canvas_Size_Orignal: render textures, camera targets,
    /// readback textures, parent sizes, then a full layer sync and redraw.
    /// </summary>
    public void ResizeCanvas(bool FromDropDown)
    {
      
        // Create 2 RT in place of the previous pair.
        Destroy(Front_RT);
        // The old textures are released before new ones are made so each resize does not keep the
        // previous pair alive.
        Destroy(Back_RT);
        // Pixel sizes are truncated to int, e.g. 1181.1 becomes 1181; 24-bit depth, ARGB32 colour.
        Front_RT = new RenderTexture((int)this.Canvas_Size_Orignal.x, (int)this.Canvas_Size_Orignal.y, 24, RenderTextureFormat.ARGB32);
        Back_RT = new RenderTexture((int)this.Canvas_Size_Orignal.x, (int)this.Canvas_Size_Orignal.y, 24, RenderTextureFormat.ARGB32);

        // The cameras must be retargeted, otherwise they would keep drawing into the destroyed
        // textures.
        FRT.targetTexture = Front_RT;
        BRT.targetTexture = Back_RT;
        // Create TextureRt
        VelsaTra.Manager.myInstance.texture2D = new Texture2D(Front_RT.width, Front_RT.height, TextureFormat.RGBA32, false);
        VelsaTra.Manager.myInstance.texture2D.wrapMode = TextureWrapMode.Clamp;
        VelsaTra.Manager.myInstance._BackTex2d = new Texture2D(Front_RT.width, Front_RT.height, TextureFormat.RGBA32, false);
        VelsaTra.Manager.myInstance._BackTex2d.wrapMode = TextureWrapMode.Clamp;
        //
        this.P2_BK_OR.GetComponent<RectTransform>().sizeDelta = this.Canvas_Size_Orignal;
        // Originals sit at full pixel size; previews are shrunk into the editor's max box, keeping
        // the aspect ratio.
        this.P1_FR_OR.GetComponent<RectTransform>().sizeDelta = this.Canvas_Size_Orignal;
        this.P1_FR_PR.GetComponent<RectTransform>().sizeDelta = ShrinkToFit(this.Canvas_Size_Orignal,this.MP_Can_Size);
         this.P2_BK_PR.GetComponent<RectTransform>().sizeDelta = ShrinkToFit(this.Canvas_Size_Orignal, this.MP_Can_Size); 

        //
        this.P1_FR_PR.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        this.P2_BK_PR.GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
        this.P3_BK_PR.GetComponent<RectTransform>().anchoredPosition = Vector2.zero ;
        //
        this.ResizeAllLayers();
        // Runs after ResizeAllLayers so the selected layer, and the fixed slots when outside the
        // editor, are synced again before the redraw.
        this.Action_Move();
        this.Action_Resize();
        this.RedrowTexture();
    }
    /// <summary>
    /// Reads the preset by dropdown index, converts at a fixed 300 DPI rather than Dpi_settings,
    /// and shows the unconverted values in the size fields.
    /// </summary>
    public void ResizeDropdown(int id)
    {
        // List.Find on a struct list returns a default CanvasCell when nothing matches, giving a
        // zero Pixel_Size.
        var pixels = AllCanvas.Find(X => (int)X.Size == id).Pixel_Size;
        // Example: 21 at 300 DPI gives 21 * 300 / 2.54 ≈ 2480.3 pixels.
        float width = DpiAwareCm2Pixels(pixels.x, 300);
        float height = DpiAwareCm2Pixels(pixels.y, 300);

        Size_X.text = pixels.x+"";
        Size_Y.text = pixels.y+"";
        
        // The new size must be stored before ResizeCanvas, which reads it.
        Canvas_Size_Orignal = new Vector2(width, height);

        ResizeCanvas(true);

    }

    /// <summary>
    /// Width in centimetres from the size field; a parse failure resets the field text to 22 and
    /// leaves the canvas unchanged.
    /// </summary>
    public void SizeChangeX(string Data)
    {
        // Convet Data to Int Pixel
        try
        {
            // float.Parse uses the current culture, so decimal separators follow the machine's
            // locale.
            float p = float.Parse(Data);
            p = DpiAwareCm2Pixels(p, Dpi_settings);
            Canvas_Size_Orignal.x = p;
            ResizeCanvas(false);
        }
        catch
        {
            this.Size_X.text = "22";
        }
    }
    /// <summary>
    /// Height counterpart of SizeChangeX; failure resets the field text to 7.
    /// </summary>
    public void SizeChangeY(string Data)
    {
        // Convet Data to Int Pixel
        try
        {
            float p = float.Parse(Data);
            p = DpiAwareCm2Pixels(p, Dpi_settings);
            Canvas_Size_Orignal.y = p;
            ResizeCanvas(false);
        }
        catch
        {
            this.Size_Y.text = "7";
        }
    }
    #region ResizeToMax

    /// <summary>
    /// Views 0 and 2 map to the front original parent, 1 and 3 to the back one, and any other value
    /// falls back to front.
    /// </summary>
    public Transform Orignal_Image_Parent
    {
        get
        {
            if (SelectedView == 0 || SelectedView == 2)
                return P1_FR_OR;
            if (SelectedView == 1 || SelectedView == 3)
                return P2_BK_OR;
            return P1_FR_OR;
        }
    }
    /// <summary>
    /// In the editor, view 0 gives the front preview parent and anything else the back one; outside
    /// it, the active front panel picks the type 1 or type 2 parent.
    /// </summary>
    public Transform Preview_Image_Parent
    {
        get
        {
            if (Can_Editor_Panel.activeInHierarchy)
            {
                if (SelectedView == 0)
                    return P1_FR_PR;
                return P2_BK_PR;
            }
            if (Front_Type1_Panel.activeInHierarchy)
                return P3_FR1_PR;
            return P3_FR2_PR;
        }
    }

    /// <summary>
    /// Size of the editor's preview box, the upper bound ShrinkToFit uses for canvas previews.
    /// </summary>
    public Vector2 MP_Can_Size
    {
        get { return MaxCanvasEditor.GetComponent<RectTransform>().sizeDelta; }
    }
    /// <summary>
    /// Bounding box for slot 101 on the type 1 panel.
    /// </summary>
    public Vector2 MPC_ONE
    {
        get
        {
            return MaxCanvasFront1.GetComponent<RectTransform>().sizeDelta;
        }
    }
    /// <summary>
    /// Bounding box for slots 102 and 201.
    /// </summary>
    public Vector2 MPC_TWO
    {
        get
        {
            return MaxCanvasFront2.GetComponent<RectTransform>().sizeDelta;
        }
    }

    /// <summary>
    /// Shrinks Variable until it fits inside SourceMax, keeping the aspect ratio. A vector that
    /// already fits comes back unchanged, so nothing is ever enlarged.
    /// </summary>
    public Vector2 ShrinkToFit(Vector2 Variable,Vector2 SourceMax)
    {
        // Vector2 is a struct, so the copy below changes neither argument.
        Vector2 newVector =new Vector2(0,0);

        newVector = Variable;
        // Already inside on both axes: returned at its own size.
        if (newVector.x <= SourceMax.x && newVector.y <= SourceMax.y)
        {
            // We are good
            return newVector;

        }
        else
        {
            // Ratio is taken once so every step keeps the original proportions.
            float ratio = newVector.x / newVector.y;
            // Width falls in steps of 0.1 and height follows; e.g. 2000 x 1000 into 500 x 500 runs
            // about 15000 steps and ends near 500 x 250.
            while (newVector.x > SourceMax.x || newVector.y > SourceMax.y)
            {
                newVector.x = newVector.x - 0.1f;

                // Height is recomputed from width each step, so only x accumulates the float
                // steps.
                newVector.y = newVector.x / ratio;

            }
            return newVector;

        }
        
    }

    #endregion

    //  END Canvas Orianation
    public void CanvasOriantation(bool Hori)
    {
        // Swaps width and height only when the canvas is not already in the requested orientation,
        // then rebuilds.
        if(Hori)
        {
            // A square canvas also swaps, since neither side is strictly larger, which leaves it
            // unchanged.
            float SwapVariable = Canvas_Size_Orignal.x;
            // landscape
            if (!(Canvas_Size_Orignal.x > Canvas_Size_Orignal.y))
            {
                Canvas_Size_Orignal.x = Canvas_Size_Orignal.y;
                Canvas_Size_Orignal.y = SwapVariable;
            }
        }
        else
        {
            // Example: 1160 x 488 asked for portrait becomes 488 x 1160.
            float SwapVariable = Canvas_Size_Orignal.x;
            // portrait
            if (!(Canvas_Size_Orignal.y > Canvas_Size_Orignal.x))
            {
                Canvas_Size_Orignal.x = Canvas_Size_Orignal.y;
                Canvas_Size_Orignal.y = SwapVariable;
            }
        }
        // Called in both cases, so the canvas is rebuilt even when no swap happened.
        ResizeCanvas(false);
    }
    // TextUpdate
    public void SendTextUpdate(Text txt,int ID)
    {
        // Pushes preview text into every layer with the given id and redraws once per match.
        foreach (var layer in AllLayers)
        {
            if (layer.LayerID == ID)
            {
                // The text's own font size is passed through FontSizeOrignal, so the original gets
                // the same size.
                layer.setText(txt, FontSizeOrignal(txt.fontSize));
                RedrowTexture();
            }
        }
    }

    /// <summary>
    /// Font choice for the selected layer, taken by dropdown index into SystemFonts.
    /// </summary>
    public void ChangeTextFont(int id)
    {
        Debug.Log("Selected Font id is" + id);
        // Runs the dropdown close toggle in Selector2, which acts 0.2 seconds later.
        Instance.DropdownCheck();
        // Find returns null when no created font has that name; an id outside SystemFonts throws
        // before any layer changes.
        var font = this.FontCollection.Find(X => X.name == this.SystemFonts[id]);
        foreach (var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.font = font;
                layer.setText(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText, FontSizeOrignal(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize));
                RedrowTexture();
            }
        }
    }
    /// <summary>
    /// Maps the bold and italic toggles to one of the four FontStyle values and applies it to the
    /// selected text layer's preview and original.
    /// </summary>
    public void ChangeTextstyle()
    {
        // To Preview;
        FontStyle FSTYLE = FontStyle.Normal;
        // The four branches cover every toggle combination, so Normal is reached only when both
        // are off.
        if (FontStyle_Bold.isOn && FontStyle_Italic.isOn)
            FSTYLE = FontStyle.BoldAndItalic;
        else if (FontStyle_Bold.isOn && !FontStyle_Italic.isOn)
            FSTYLE = FontStyle.Bold;
        else if (!FontStyle_Bold.isOn && FontStyle_Italic.isOn)
            FSTYLE = FontStyle.Italic;
        else if (!FontStyle_Bold.isOn && !FontStyle_Italic.isOn)
            FSTYLE = FontStyle.Normal;
        // Preview first, then setText copies it to the original, then a redraw.
        foreach (var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontStyle = FSTYLE;
                layer.setText(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText, FontSizeOrignal(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize));
                RedrowTexture();
            }
        }
    }
    /// <summary>
    /// Slider-driven size: the value is truncated to int, mirrored into the size field, and applied
    /// to the selected layer; exceptions are swallowed.
    /// </summary>
    public void ChangeFontSize()
    {
        try
        {
            // Example: a slider value of 36.8 gives 36.
            int Size = (int)Font_S.value;
            // Writing this text does not go through ChangeFontSize(string) here; the field is only
            // updated for display.
            Font_Size_IF.text = Size + "";
            foreach (var layer in AllLayers)
            {
                if (layer.LayerID == SelectedLayerID)
                {
                    //---Text Preview
                    layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize = Size;

                    //------Orignal
                    layer.setText(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText,
                         FontSizeOrignal(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize)
                        );
                    RedrowTexture();
                }
            }
        }

        catch { }
    }

    /// <summary>
    /// Size typed into the field; int.Parse throws on non-integer text before any layer is changed,
    /// and no catch is present here.
    /// </summary>
    public void ChangeFontSize(string Data)
    {
        int fs = int.Parse(Data);
        foreach (var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                //---Text Preview
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize = fs;

                //------Orignal
                layer.setText(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText,
                     FontSizeOrignal(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize)
                    );
                RedrowTexture();
            }
        }
    }
    /// <summary>
    /// Decides by whether the selected layer's preview has a ResizableImage PreviewText, not by the
    /// isTextLayer flag; only the first matching layer is checked.
    /// </summary>
    public bool IsCurrentLayerisTextLayer()
    {
        foreach (var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                // A preview with no ResizableImage child throws here rather than returning false.
                if (layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText != null)
                    return true;
                else
                    return false;
            }
        }
        return false;
    }

    //
    public void TextColorChange(string HexColor)
    {
        // Also tints the colour display swatch before applying the colour to the selected text
        // layer.
        Color TextColor = HelperMethods.Parse(HexColor);
        FontColor_Display.color = TextColor;
        foreach (var layer in AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.color = TextColor;
                layer.setText(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText, FontSizeOrignal(layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>().PreviewText.fontSize));
                RedrowTexture();
            }
        }

    }
    
    //--------------------------------------------SAVE&Close SCRIPTS
    public void SaveCanvas()
    {
        // Runs as a coroutine so the render can finish before the texture is read.
        StartCoroutine(SavePRogress());

    }

    /// <summary>
    /// Prepares and redraws, waits for the frame and half a second, checks the registration state,
    /// then asks for a file path and writes the current view's texture in the format given by its
    /// extension.
    /// </summary>
    public IEnumerator SavePRogress()
    {
        // all done
        Action_Prepare();
        // Wait for render pipline - Prity Essential
        yield return new WaitForEndOfFrame();
        // Extra delay so the manager's redraw has populated texture2D and _BackTex2d before they
        // are encoded.
        yield return new WaitForSeconds(0.5f);
        // A state whose integer value is 0 shows the purchase panel and ends the coroutine without
        // saving.
        if ((int)vs_Control.My_Instance.RetriveData()== 0)
        {
            VelsaTra.Manager.myInstance.BuyPro.SetActive(true);
            yield break;
        }
        // ----Check if the user has template layer or not then restrict him for image file format
        bool ContainsTemplate = false;
        // Any template layer on either side limits the offered formats.
        foreach (var x in AllLayers)
        {
            if (x.isTemplate)

                ContainsTemplate = true;
        }
        // With templates only JPG and TGA are offered; otherwise PNG is listed first.
        SFB.ExtensionFilter[] ext=null;
       if( ContainsTemplate)
        {
             ext = new SFB.ExtensionFilter[] {

        new SFB.ExtensionFilter("Image File Jpg", "jpg" ),
         new SFB.ExtensionFilter("Image File Tga", "tga" )
        };
        }
        else
        {
             ext = new SFB.ExtensionFilter[] {
        new SFB.ExtensionFilter("Image File Png", "png" ),
       new SFB.ExtensionFilter("Image File Jpg", "jpg" ),
         new SFB.ExtensionFilter("Image File Tga", "tga" )


       };
        }

        // Only views 0 and 1 save; any other SelectedView writes nothing.
        if (SelectedView == 0)
        {

            // The front image is suggested as FrontCanvas.
            string path2 = SFB.StandaloneFileBrowser.SaveFilePanel("Save Folder", string.Empty, "FrontCanvas", ext);

                    // Percent-escapes in the returned path are decoded before use.
                    path2 = WWW.UnEscapeURL(path2);
            var ext2 = Path.GetExtension(path2);

            //
            if (Path.GetExtension(path2) == ".jpg")
              {


                    var sizeX = VelsaTra.Manager.myInstance.texture2D.width;

                    // Front JPG uses quality 100; the back JPG below uses the encoder's default
                    // quality.
                    byte[] Bytes = VelsaTra.Manager.myInstance.texture2D.EncodeToJPG(100);
                    System.IO.File.WriteAllBytes(path2, Bytes);

            }
            else if (Path.GetExtension(path2) == ".tga")
            {
                byte[] Bytes = VelsaTra.Manager.myInstance.texture2D.EncodeToTGA();
                System.IO.File.WriteAllBytes(path2, Bytes);
            }
            else 
            {
                // Any extension other than exactly .jpg or .tga, including upper-case ones such as
                // .JPG, is written as PNG.
                byte[] Bytes = VelsaTra.Manager.myInstance.texture2D.EncodeToPNG();
                System.IO.File.WriteAllBytes(path2, Bytes);
            }

        }
        //
        if (SelectedView == 1)
        {

            // Back side mirrors the front branch but reads _BackTex2d.
            string path2 = SFB.StandaloneFileBrowser.SaveFilePanel("Save Folder", string.Empty, "BackCanvas", ext);
            path2 = WWW.UnEscapeURL(path2);

            if (Path.GetExtension(path2) == ".jpg")
            {

                byte[] Bytes = VelsaTra.Manager.myInstance._BackTex2d.EncodeToJPG();
                System.IO.File.WriteAllBytes(path2, Bytes);
            }
            else if (Path.GetExtension(path2) == ".tga")
            {
                byte[] Bytes = VelsaTra.Manager.myInstance._BackTex2d.EncodeToTGA();
                System.IO.File.WriteAllBytes(path2, Bytes);
            }
            else
            {
                byte[] Bytes = VelsaTra.Manager.myInstance._BackTex2d.EncodeToPNG();
                System.IO.File.WriteAllBytes(path2, Bytes);
            }

        }

        // Final step of the coroutine; nothing follows it.
        yield return null;
    }



    // IN MENU Layers 
    public void SaveCanvas(bool intrnal)
    {
        // Counts user layers per side, skipping the fixed slots 101, 102 and 201.
        int ImageCounter1 = 0;
        int ImageCounter2 = 0;
        foreach (var x in AllLayers)
        {
            if (x.LayerID != 101 && x.LayerID != 102 && x.LayerID != 201)
            {
               
               if (x.ViewID == 0)
                    ImageCounter1++;
                if (x.ViewID == 1)
                    ImageCounter2++;
            }
        }

        // Both sides are always written as PNG to the fixed paths, whether or not they have
        // layers.
        byte[] Bytes = VelsaTra.Manager.myInstance.texture2D.EncodeToPNG();
        System.IO.File.WriteAllBytes(Front_Save_Path, Bytes);

        byte[] Bytes2 = VelsaTra.Manager.myInstance._BackTex2d.EncodeToPNG();
        System.IO.File.WriteAllBytes(Back_Save_Path, Bytes2);
        //
        if (ImageCounter1 >= 1)
        {
            // A front with at least one user layer feeds the same saved image into both front
            // slots; an empty front leaves them as they were.
            LoadImage(Front_Save_Path, 101, VelsaTra.Manager.myInstance.texture2D);
            LoadImage(Front_Save_Path, 102, VelsaTra.Manager.myInstance.texture2D); ;
        }

       
        // The back slot is refreshed only when the back side had a user layer.
        if (ImageCounter2 >= 1)
            LoadImage(Back_Save_Path, 201, VelsaTra.Manager.myInstance._BackTex2d);
        // Marks the internal save as done.
        ProcessingSave = false;
    }

    /// <summary>
    /// Builds a sprite from the PNG on disk, using the passed texture only for its size, and puts
    /// it on the given layer at 200 x 200.
    /// </summary>
    public void LoadImage(string RawTex, int Layer, Texture2D Texture)
    {
        Debug.Log("Start Saving At-" + Time.timeSinceLevelLoad);
        // The rect must fit the loaded image; callers pass the texture that was just saved to that
        // path, so sizes match.
        Rect rect = new Rect(0, 0, Texture.width, Texture.height);
        // Pivot (0,0) puts the sprite's origin at its bottom-left corner.
        Sprite sprite = Sprite.Create(LoadPNG(RawTex), rect, new Vector2(0, 0));
        // Goes to the int overload, so the 200 x 200 size is used without shrinking.
        this.SetImage(sprite, new Vector3(200, 200), Layer);
        Debug.Log("Stop Saving At-" + Time.timeSinceLevelLoad);
    }

    /// <summary>
    /// Centimetres to pixels at the given DPI, with input capped at 45 cm; e.g. 10 cm at 300 DPI
    /// gives 10 * 300 / 2.54 ≈ 1181.1, and 50 cm is treated as 45, giving about 5315.
    /// </summary>
    public float DpiAwareCm2Pixels(float Cm_Data,float Dpi)
    {
        // The cap bounds the render texture size built from this value.
        if (Cm_Data >= 45)
            Cm_Data = 45;
        print(Cm_Data + " Cm to pixel :- " + (Cm_Data * Dpi / 2.54f));
        // No lower bound: zero or negative centimetres pass straight through.
        return (Cm_Data * Dpi / 2.54f);
    }
    /// <summary>
    /// Enters the editor, then builds the canvas from the user's width and height in centimetres;
    /// any parse failure leaves the canvas unchanged.
    /// </summary>
    public void CreateCanvasFromCm()
    {
        // Runs before parsing, so the fixed slots are hidden even if the sizes are invalid.
        Action_EnterEditor();
        try
        {
            // Both values are parsed before any field or size is touched, so a bad width does not
            // leave a half-updated canvas.
            float Height = float.Parse(User_Canvas_Height.text);
            float Width = float.Parse(User_Canvas_Width.text);
            // Update Size FIelds    
            Size_X.text = "" + Width;
            Size_Y.text = "" + Height;
            // Convet to Pixel
            Height = DpiAwareCm2Pixels(Height, Dpi_settings);
            Width = DpiAwareCm2Pixels(Width, Dpi_settings);

            //
            this.Canvas_Size_Orignal.x = Width;
            this.Canvas_Size_Orignal.y = Height;
            this.ResizeCanvas(false);
        }
        catch
        {

        }
    }
    /// <summary>
    /// Hides the fixed result slots so only user layers render while editing, then redraws and
    /// closes the font list.
    /// </summary>
    public void Action_EnterEditor()
    {
        ProcessingSave = true;
        foreach (var layer in AllLayers)
        {
            // Only the three fixed slots are hidden; user layers are left as they are.
            if (layer.LayerID == 101 || layer.LayerID == 102 || layer.LayerID == 201)
            {
                //Sprite 
                layer.DisableStuff();
            }
        }
        RedrowTexture();
        FontList.Hide();
    }
    /// <summary>
    /// Shows each user layer's OBVOLIA_Transform, which 101, 102 and 201 do not get, then syncs
    /// every layer and redraws both sides.
    /// </summary>
    public void Action_Prepare()
    {
        // Order per layer is position, then size, then text, followed by one redraw covering both
        // sides when outside the editor.
        foreach (var Layer in AllLayers)
        {

            // Fixed slots have no OBVOLIA_Transform shown; every other layer needs a non-null one
            // here.
            List<int> Exeptions = new List<int> { 101, 102, 201 };

            if (!(Exeptions.Contains(Layer.LayerID)))
            {
                
                        Layer.OBVOLIA_Transform.SetActive(true);
                
            }
            // MoveImg and Resize run for fixed slots too, so their originals follow their
            // previews.
            Layer.MoveImg();
            Layer.Resize();
            if(Layer.isTextLayer)
            Layer.TextUpdate();
        }
        RedrowTexture();

    }
    /// <summary>
    /// Saves and reloads the result images into the fixed slots before clearing user layers and
    /// re-fitting.
    /// </summary>
    public void Action_ExitEditor()
    {
        Cursor.visible = true;
        SaveCanvas(true);
        StartCoroutine(WaitforEndOfProcess());
    }
    /// <summary>
    /// Skips the internal save, so the fixed slots keep their previous images.
    /// </summary>
    public void Action_ExitEditor_Without_Saving()
    {
        Cursor.visible = true;
        StartCoroutine(WaitforEndOfProcess());
        RedrowTexture();
    }
    /// <summary>
    /// Same cleanup without saving or an extra redraw.
    /// </summary>
    public void Action_Exit()
    {
        Cursor.visible = true;

        StartCoroutine(WaitforEndOfProcess());
    }


    /// <summary>
    /// Brings back the fixed slots that hold a real image, deletes every user layer, then selects
    /// and fits slots 101, 102 and 103 in turn, ending with 101 selected.
    /// </summary>
    IEnumerator WaitforEndOfProcess()
    {
        // Ids are collected first because Action_Delete removes entries from AllLayers, and
        // changing a List during foreach over it throws.
        List<int> ImageLayerIDs = new List<int>();
        foreach (var Layer in AllLayers)
        {

            if (Layer.LayerID == 101 || Layer.LayerID == 102 || Layer.LayerID == 201)
            {
                // A slot whose preview still has the FullBlack1 sprite set by ResetView stays
                // hidden.
                if ( Layer.Layer_Preview_Image.GetComponent<Image>().sprite != VelsaTra.Manager.myInstance.FullBlack1)
                    Layer.EnableStuff();
            }
            else
            {
                ImageLayerIDs.Add(Layer.LayerID);
            }
        }
        //
        for(int i = 0;i< ImageLayerIDs.Count;i++)
        {
            // Each delete also redraws the selected side.
            Action_Delete(ImageLayerIDs[i]);
        }

        // The short waits between steps let layout and the previous SetMax settle before the
        // selection changes.
        yield return new WaitForSeconds(0.05f);
        SelectedLayerID = 101;
        yield return new WaitForSeconds(0.05f);
        // SetMax skips inactive previews, so a slot hidden above is not resized.
        SetMax();
        yield return new WaitForSeconds(0.05f);
        SelectedLayerID = 102;
        yield return new WaitForSeconds(0.05f);
        SetMax();
        yield return new WaitForSeconds(0.05f);
        SelectedLayerID = 103;
        yield return new WaitForSeconds(0.05f);
        SetMax();
        yield return new WaitForSeconds(0.05f);
        SelectedLayerID = 101;
        yield return null;

    }

    /// <summary>
    /// Returns null when the file is missing; otherwise the 2 x 2 placeholder is resized by
    /// LoadImage to the decoded image's size.
    /// </summary>
    public Texture2D LoadPNG(string filePath)
    {
        Texture2D tex = null;
        byte[] fileData;

        if (File.Exists(filePath))
        {
            fileData = File.ReadAllBytes(filePath);
            // Mipmaps are off, matching the other textures built in this class.
            tex = new Texture2D(2, 2, TextureFormat.ARGB32, false);
            tex.LoadImage(fileData);
        }
        return tex;
    }

    /// <summary>
    /// Sets every object in FrontBackObjects active or inactive.
    /// </summary>
    public void EnableDisableOBJS(bool keepOn)
    {
        // A null array or a null entry throws, and the error is logged; entries before the null
        // one have already been set.
        try
        {
            foreach (GameObject Go in FrontBackObjects)
            {
                Go.SetActive(keepOn);
            }
        }
        catch { Debug.LogError("No Data in EnableDisableOBJS()----****"); }
    }

    /// <summary>
    /// Allowed when free editor uses remain or the state is Registered; otherwise the purchase
    /// panel is shown.
    /// </summary>
    public void ActionEnterEditorIF()
    {
        // EditorLimit counts the remaining free editor entries.
        if (VelsaTra.Manager.myInstance.EditorLimit >= 1 || vs_Control.My_Instance.RetriveData() == vs_Control.ApplicationState.Registered)
        {
            Can_Editor_Panel.SetActive(true);
            CreateCanvasFromCm();
            // Only the state with integer value 0 spends a use, and the new count is stored under
            // "EDL" so it survives restarts.
            if ((int)vs_Control.My_Instance.RetriveData() == 0)
            {
                VelsaTra.Manager.myInstance.EditorLimit--;
                PlayerPrefs.SetInt("EDL", VelsaTra.Manager.myInstance.EditorLimit);
            }
        }
        else
        {
            VelsaTra.Manager.myInstance.BuyPro.SetActive(true);
        }
    }

    /// <summary>
    /// Opens the persistent data folder, where the save and print images are written.
    /// </summary>
    public void OpenPersistantData()
    {
        Application.OpenURL(Application.persistentDataPath);
    }

    // Reset IMage
    public void ResetView()
    {
        // Blanks the three fixed slots with FullBlack1 and hides their previews;
        // WaitforEndOfProcess treats that sprite as empty.
        foreach (var layer in this.AllLayers)
        {
            if (layer.LayerID == 101 || layer.LayerID == 102 || layer.LayerID == 201)
            {
              // Original and preview both get the blank sprite so the next redraw shows nothing
              // there.
              layer.Layer_Origal_Img_Gameobject.transform.GetComponent<Image>().sprite = VelsaTra.Manager.myInstance.FullBlack1;
              layer.Layer_Preview_Image.transform.GetComponent<Image>().sprite = VelsaTra.Manager.myInstance.FullBlack1;
              layer.Layer_Preview_Image.SetActive(false);
            }
        }

        RedrowTexture();
    }
    //Post Action Editor
    // Mirroring
  public  bool Mirror;
    /// <summary>
    /// Only records the flag; StartPrint reads it to flip the image horizontally.
    /// </summary>
    public void ChangeMirror(bool ctrl)
    { 
       Mirror = ctrl;

        
}
    /// <summary>
    /// Spends one free print in the unregistered state, then writes the front texture as JPG and
    /// hands it to the platform's print path.
    /// </summary>
    public void StartPrint()
    {
        //
        if ((int)vs_Control.My_Instance.RetriveData() == 0)
        {
            // Default of 4 free prints: the first call reads 4 and stores 3; once 0 is stored, the
            // next call shows the purchase panel and returns.
            int LeftPrints = PlayerPrefs.GetInt("LTM_Print",4);
            if (LeftPrints > 0)
            {
                LeftPrints--;
                PlayerPrefs.SetInt("LTM_Print", LeftPrints);
            }
            else
            {
                VelsaTra.Manager.myInstance.BuyPro.SetActive(true);
                return;
            }

        }
        //
        try
        {
            // Windows path: the front JPG is passed to the bundled print program along with the
            // size field texts.
            if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
            {
                ImageConstPath = Application.persistentDataPath + "/vprinter.jpg";
                ExternalProgramPath = Application.streamingAssetsPath + "/ZenvilioPrint/Windows/ZenvilioPrint.exe";
                Action_Prepare();
                byte[] Bytes = null;
                // Action_Prepare has just redrawn, so texture2D holds the current front before
                // encoding.
                if (!Mirror)
                { 
                    Bytes = VelsaTra.Manager.myInstance.texture2D.EncodeToJPG();
                }
                else
                {
                    Bytes = FlipTexture(VelsaTra.Manager.myInstance.texture2D).EncodeToJPG();
                }
                System.IO.File.WriteAllBytes(ImageConstPath, Bytes);

                //
                Process process = new Process();
                // Configure the process using the StartInfo properties.
                process.StartInfo.UseShellExecute = false;
                process.StartInfo.FileName = ExternalProgramPath;
                // Arguments are the quoted image path and the two centimetre texts, each quoted by
                // QuoteArgument.
                process.StartInfo.Arguments = " \""+ImageConstPath +"\""+ " " + QuoteArgument(this.Size_X.text) + " " + QuoteArgument(this.Size_Y.text);
                process.EnableRaisingEvents = true;
                process.Start();
            }
            else if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.OSXPlayer)
            {
                // macOS path: the shell's print verb is applied to the JPG, and the size fields
                // are not passed.
                ImageConstPath = Application.persistentDataPath + "/vprinter.jpg";
                Action_Prepare();
                byte[] Bytes = null;
                if (!Mirror)
                {
                    Bytes = VelsaTra.Manager.myInstance.texture2D.EncodeToJPG();
                }
                else
                {
                    Bytes = FlipTexture(VelsaTra.Manager.myInstance.texture2D).EncodeToJPG();
                }
                System.IO.File.WriteAllBytes(ImageConstPath, Bytes);

                // UseShellExecute is needed for a Verb to apply; the file itself is the target.
                Process photoViewerProcess = new Process()
                {
                    StartInfo = {
                        CreateNoWindow = false,
                        WindowStyle = ProcessWindowStyle.Hidden,
                        UseShellExecute = true,
                        FileName = ImageConstPath,

                        Verb = "print"
                    }
                };
                photoViewerProcess.Start();

            }




        }
        catch (Exception e)
        {
            print(e);
        }

    }
    /// <summary>
    /// Strips quotes and trailing backslashes before wrapping in quotes, so a value cannot close
    /// the quoting early; e.g. 21\ becomes "21" and null becomes "".
    /// </summary>
    string QuoteArgument(string value)
    {
        // A trailing backslash would otherwise escape the closing quote under Windows argument
        // parsing.
        return "\"" + (value ?? "").Replace("\"", "").TrimEnd('\\') + "\"";
    }
    /// <summary>
    /// Uses Screen.dpi and truncates; e.g. 2.54 cm at 96 DPI gives 96.
    /// </summary>
    int CentimeterToPixel(double Centimeter)
    {
        return (int)((Centimeter * Screen.dpi) / 2.54);
    }
    /// <summary>
    /// Mirrors horizontally: pixel (i, j) moves to (width - 1 - i, j), so on a 4-pixel-wide image
    /// column 0 becomes column 3.
    /// </summary>
    Texture2D FlipTexture(Texture2D original)
    {
        Texture2D flipped = new Texture2D(original.width, original.height);

        int xN = original.width;
        int yN = original.height;

        for (int i = 0; i < xN; i++)
        {
            for (int j = 0; j < yN; j++)
            {
                // Per-pixel calls; Apply below uploads the result before it is encoded.
                flipped.SetPixel(xN - i - 1, j, original.GetPixel(i, j));
            }
        }
        flipped.Apply();
        return flipped;
    }
    // Right Panel Customization
    string ImageConstPath = "", ExternalProgramPath = "";
    //--Dropdown_Activity_Controler
    [Header("DropDown")]
    public GameObject Dropdown_List;
    /// <summary>
    /// Toggles between calls to Selector2, so every second call acts on the dropdown list.
    /// </summary>
    bool Controler;
    public GameObject TemplatesScreen;

    /// <summary>
    /// Starts the delayed toggle in Selector2.
    /// </summary>
    public void DropdownCheck()
    {
        StartCoroutine(Selector2());
    }
    /// <summary>
    /// Waits 0.2 seconds so the dropdown's own click handling runs first.
    /// </summary>
    IEnumerator Selector2()
    {

        yield return new WaitForSeconds(.2f);
        // On the second call, child 3 of Dropdown_List is hidden if it is active, and the toggle
        // resets.
        if (Controler)
        {
            if (!Dropdown_List.transform.GetChild(3).gameObject.activeSelf)
            {
                print("1 On click");
            }
            else
            {
                Dropdown_List.transform.GetChild(3).gameObject.SetActive(false);
                print("2 On click");
            }

            Controler = false;
        }
        else
        {
            print("3 On click");
            Controler = true;
        }

    }

    /// <summary>
    /// Shows the template screen and asks the templates singleton to load; any exception is printed
    /// and the screen stays shown.
    /// </summary>
    public void Opentemplates()
    {
        try
        {
            TemplatesScreen.SetActive(true);
            OBVOLIA_Templates.Instance.LoadDataFromServer();
        }
        catch (Exception ee) { print(ee); }
    }


    #region Layer_Upper_Lower_Controller

    /// <summary>
    /// true sends the selected layer's preview to the front of its siblings, false sends it to the
    /// back, through vs_LayerOrders.
    /// </summary>
    public void LayerOrderBackFront(bool Control = false)
    {
        foreach (var layer in this.AllLayers)
        {
            if (layer.LayerID == SelectedLayerID)
            {
                if (Control)
                    layer.Layer_Preview_Image.transform.GetComponent<vs_LayerOrders>().SendFront();
                else
                    layer.Layer_Preview_Image.transform.GetComponent<vs_LayerOrders>().SendBack();
            }
        }
    }
    #endregion
}
