/*
 * Builds the item picker menu at startup and then drives its category filter, per-item variants
 * and panels, thumbnail ad slots and a watermark overlay. Awake publishes the component through
 * the static Instance. Start then walks MugListMain once, registering each non-variant entry's
 * model and materials with the shared collections on Manager.myInstance. For each such entry it
 * also creates a menu button that calls ChangeCup with the entry's number, with a hidden ad slot
 * placed right after it. Select_Filter later shows or hides those buttons and ad slots by
 * category. The watermark settings (position from a toggle name, opacity from a slider) take
 * effect only when SetWaterMark runs.
 */
using System.Collections.Generic;
using UnityEngine;
using System;
using UnityEngine.UI;
using System.Linq;
using Random = UnityEngine.Random;
using UnityEngine.Rendering;

//
// NEW ITEM_LUANCHER
//
namespace VelsaTra
{
    public class ItemLauncher : MonoBehaviour
    {
        public GameObject Root;
        
        /// <summary>
        /// Set in Awake, so when several instances exist the last one to wake is the one reached
        /// through this field.
        /// </summary>
        public static ItemLauncher Instance;
        //Mugs List
        public List<AppItemData> NewMugsList= new List<AppItemData>();
        /// <summary>
        /// Main item table read by Start, the filters and the lookups; Item_Number acts as the
        /// item's ID, and the lookup methods stop at the first entry with a matching number.
        /// </summary>
        public List<AppItemDataCell> MugListMain = new List<AppItemDataCell>();

        //ContentArea
        public Transform Mug_Button_Parent;
        /// <summary>
        /// Template cloned once per non-variant entry; it needs a Button somewhere in its children
        /// and at least one child, because Start reads GetChild(0).
        /// </summary>
        public GameObject Mug_Button_Obj;

        public GameObject[] LegacyList;
        /// <summary>
        /// Ad slot template cloned next to each item button; it must carry a ThumbAds component,
        /// since Start reads it without a null check.
        /// </summary>
        public GameObject Temp;
        public Material[] Mug_52_Sock_Extra_Mats;

        [Header("ItemList")]
        public RectTransform Content_Item;
        public RectTransform Content_Menu;
        public ScrollRect Scroll_Menu_Item;

        /// <summary>
        /// Serializable so the Inspector can edit and save these records inside the component.
        /// </summary>
        [Serializable]
        public class AppItemData
        {
            public bool Is_Varient;
            public int Item_Number;
            public string Item_Name;
            public Item_Cat Item_type;
            public Sprite Item_Icon;
            public GameObject Item_GameObject;
            public Material[] Front_Side_Materials;
            public Material[] Back_Side_Materials;
            public Material[] Color_Changing_Materias;
            public bool Enable_Color_Panel;
            public bool Enable_Secondary_Window;
            [HideInInspector]
            public GameObject Item_Button;

            public GameObject[] Varients;
            public GameObject[] Panels;
        }
        [Serializable]
        public class AppItemDataLegacy
        {
            /// <summary>
            /// The item number comes from the button's sibling index, so reordering buttons in the
            /// hierarchy changes their numbers.
            /// </summary>
            public AppItemDataLegacy(GameObject Obj)
            {
                Item_Button = Obj;
                Item_Number = Obj.transform.GetSiblingIndex();
            }
            public int Item_Number;
            public string Item_Name;
            public Item_Cat Item_type;
            public GameObject Item_Button;
        }
        [Serializable]
        public enum Item_Cat//change it if needed
        {
            Mugs,
            Clothing,
            Decorative,
            All,
        }
        //Filltering Type

        [Serializable]
        public enum Item_group//change it if needed
        {
            None,
            Mugs,
            Bottles,
            TopWear,
            BottomWear,
        }
      
        #region watermark
        public string Adspath = "";
        [Header("WaterMark Settings")]
        public GameObject Watermark_Panel;
        public ToggleGroup WM_toggleGroup;
        public Slider WM_Slider_Opacity;
        /// <summary>
        /// Stays null until WM_POS_Changed runs, and SetWaterMark then falls through to its last
        /// image.
        /// </summary>
        string WM_POS;
        public Sprite WM_Sprite;
        public float WM_OPACITY = 1;
        public void Enter_WM()
        {
            // A nonzero RetriveData result opens the watermark panel; zero shows the BuyPro object
            // instead.
            if (vs_Control.My_Instance.RetriveData() != 0)
            Watermark_Panel.SetActive(true);
            else { Manager.myInstance.BuyPro.SetActive(true); }
        }
        /// <summary>
        /// The bool argument is ignored; the first active toggle's object name ("TL", "TR", "BL",
        /// "BR" or anything else) becomes the position, so the group is expected to have an active
        /// toggle when this fires.
        /// </summary>
        public void WM_POS_Changed(bool data)
        {
            var activeToggle = WM_toggleGroup.ActiveToggles().FirstOrDefault();
            WM_POS = activeToggle.gameObject.name;

            
        }
        public void WM_OPS_Changed(float Data)
        {
            // Used directly as the alpha channel in SetWaterMark, so the slider should run from 0
            // to 1.
            WM_OPACITY = Data;
        }
        public void OpenWaterMark()
        {
 
            // Only stores the sprite; nothing is drawn until SetWaterMark is called.
            WM_Sprite = Manager.myInstance.OpenWM();
            
        }
        public Image[] WM_Images;
        /// <summary>
        /// Clears the sprite and blanks every image, so a later SetWaterMark shows nothing until a
        /// new sprite is opened.
        /// </summary>
        public void ClearWM()
        {
            WM_Sprite = null;
            foreach (var i in WM_Images)
            {
                i.transform.gameObject.SetActive(false);
                i.sprite = null;
                i.color = Color.clear;
               
            }
        }
        /// <summary>
        /// Needs at least five WM_Images, ordered top-left, top-right, bottom-left, bottom-right,
        /// then the fallback. For example, with WM_POS "BR" and opacity 0.5, only image 3 is shown,
        /// tinted white at half alpha.
        /// </summary>
        public void SetWaterMark()
        {
            // Hiding every image first guarantees at most one watermark is visible after the call.
            foreach(var i in WM_Images)
            {
                i.transform.gameObject.SetActive(false);
            }
            // Without a sprite the method leaves all images hidden.
            if (WM_Sprite == null)
            {
                return;
            }
            var tint = Color.white;
            tint.a = WM_OPACITY;
            if (WM_POS == "TL")
            {
                WM_Images[0].transform.gameObject.SetActive(true);
                WM_Images[0].color = tint;
                WM_Images[0].sprite = WM_Sprite;
            }
            else if (WM_POS == "TR")
            {
                WM_Images[1].transform.gameObject.SetActive(true);
                WM_Images[1].color = tint;
                WM_Images[1].sprite = WM_Sprite;
            }
            else if (WM_POS == "BL")
            {
                WM_Images[2].transform.gameObject.SetActive(true);
                WM_Images[2].color = tint;
                WM_Images[2].sprite = WM_Sprite;
            }
            else if (WM_POS == "BR")
            {
                WM_Images[3].transform.gameObject.SetActive(true);
                WM_Images[3].color = tint;
                WM_Images[3].sprite = WM_Sprite;
            }
            else
            {
                WM_Images[4].transform.gameObject.SetActive(true);
                WM_Images[4].color = tint;
                WM_Images[4].sprite = WM_Sprite;
            }
        }

        #endregion



        #region Switch view
        /// <summary>
        /// true shows the item list and false shows the menu; the ScrollRect content is swapped so
        /// scrolling moves whichever one is visible.
        /// </summary>
        public void Switch_View(bool content)
        {
            if (content)
            {
                Scroll_Menu_Item.content = Content_Item;
                Content_Item.gameObject.SetActive(true);
                Content_Menu.gameObject.SetActive(false);
            }
            else
            {
                Scroll_Menu_Item.content = Content_Menu;
                Content_Item.gameObject.SetActive(false);
                Content_Menu.gameObject.SetActive(true);
            }
        }
        #endregion
        #region Quick_Rotation_Fix
        public void MyTarget()
        {
            foreach (var item in LegacyList)
            {
               
            }
        }
        #endregion

        #region Ads

        [Header("Ads")]
        public List<ThumbAds> ThumbAds_All = new List<ThumbAds>();
        /// <summary>
        /// Hides every registered ad slot, the same effect as ThumbAds_Deactivate.
        /// </summary>
        public void GenThumbs()
        {
            foreach (var item in ThumbAds_All)
            {
                item.DisableObject();
            }
        }
        #endregion
        private void Awake()
        {
            // Awake runs before any Start, so other components can use Instance from their own
            // Start.
            Instance = this;

        }
        void Start()
        {

            // An exception stops the loop at the failing entry. Earlier entries keep their
            // buttons, later ones get none, and only a generic message is logged.
            try
            {
                for (int i = 0; i < MugListMain.Count; i++)// Generating Buttons after the intiliztion
                {
                    var item = MugListMain[i];
                    // Variant entries are neither registered nor given a button or ad slot, and
                    // their objects are left as they are.
                    if (item.Is_Varient == false)
                    {
                        #region Add Mugs to List
                        Manager.myInstance.ITEM_COLLECTION.Add(item.Item_GameObject);
                        // A null material array would throw here and end the loop through the
                        // catch.
                        if (item.Back_Side_Materials.Length != 0)
                        {
                            foreach (var j in item.Back_Side_Materials)
                            {
                                Manager.myInstance.Vs_All_Materials_Back.Add(j);
                            }
                        }
                        if (item.Color_Changing_Materias.Length != 0)
                        {
                            foreach (var j in item.Color_Changing_Materias)
                            {
                                Manager.myInstance.Vs_Coller_affected_materials.Add(j);
                            }
                        }
                        if (item.Front_Side_Materials.Length != 0)
                        {
                            foreach (var j in item.Front_Side_Materials)
                            {
                                Manager.myInstance.vs_All_Materials.Add(j);
                            }
                        }
                        #endregion
                        #region Generate Mugs Menu LIST
                        // Created under Mug_Button_Parent in list order, so buttons appear in the
                        // same order as MugListMain.
                        GameObject Mub_BTN = Instantiate(Mug_Button_Obj, Mug_Button_Parent);
                        Mub_BTN.SetActive(true);
                        Mub_BTN.name = item.Item_Number + "  " + item.Item_Name;
                        Mub_BTN.transform.GetComponentInChildren<Button>().image.sprite = item.Item_Icon;
                        // item is declared inside the loop body, so each listener captures its own
                        // entry's number.
                        Mub_BTN.transform.GetComponentInChildren<Button>().onClick.AddListener(() =>
                        {
                            Manager.myInstance.ChangeCup(item.Item_Number);
                        });

                        // The tooltip goes on the first child and shows the item name.
                        Mub_BTN.transform.GetChild(0).gameObject.AddComponent<ToolTipComponent>();
                        Mub_BTN.transform.GetChild(0).gameObject.GetComponent<ToolTipComponent>()._Main_text = item.Item_Name;
                        item.Item_Button = Mub_BTN;
                        #endregion
                        #region Generate Ad BTN

                        // Placing the slot at the button's index plus one keeps pairs adjacent.
                        // For example, a button at sibling 4 gets its ad at 5, and the next button
                        // is then appended after both.
                        GameObject adSlot = Instantiate(Temp, item.Item_Button.transform.parent);
                        adSlot.transform.SetSiblingIndex(item.Item_Button.transform.GetSiblingIndex() + 1);
                        // Ties this slot to its item number, which ThumbAds_Active matches on.
                        adSlot.GetComponent<ThumbAds>().Position = item.Item_Number;
                        if (!ThumbAds_All.Contains(adSlot.GetComponent<ThumbAds>()))
                        {
                            ThumbAds_All.Add(adSlot.GetComponent<ThumbAds>());
                        }
                        // Slots start hidden and only appear through ThumbAds_Active.
                        adSlot.SetActive(false);

                        #endregion

                        // The item's model starts hidden after its data is registered.
                        item.Item_GameObject.SetActive(false);

                    }
                }
            }
            catch { Debug.Log("Error At Item Launcher "); }
        }
        /// <summary>
        /// Returns false when no entry has this number; variant entries are searched too.
        /// </summary>
        public bool Color_Panel(int id)
        {
            foreach (var item in MugListMain)
            {
                if (item.Item_Number == id)
                {
                    return item.Enable_Color_Panel;
                }
            }
            return false;
        }
        public bool Two_side_Panel(int id)
        {
            foreach (var item in MugListMain)
            {
                if (item.Item_Number == id)
                {
                    return item.Enable_Secondary_Window;
                }
            }
            return false;
        }
        /// <summary>
        /// 0, 1 and 2 map to Mugs, Clothing and Decorative; any other index, including negatives,
        /// selects All.
        /// </summary>
        public void Select_Filter_int(int filterIndex)
        {
            switch (filterIndex)
            {
                case  0: Select_Filter(Item_Cat.Mugs); break;
                case  1: Select_Filter(Item_Cat.Clothing); break;
                case 2: Select_Filter(Item_Cat.Decorative); break;
                default: Select_Filter(Item_Cat.All); break;
            }
        }
        /// <summary>
        /// All ad slots are hidden first, then re-enabled only for the items shown. When filtering
        /// by All, an item whose type differs is hidden by the first check and shown again by the
        /// second.
        /// </summary>
        public void Select_Filter(Item_Cat item_Cat)
        {
            ThumbAds_Deactivate();
            foreach (var item in MugListMain)
            {
               
                // Variant entries have no button of their own (see Start).
                if (item.Is_Varient)
                {
                    continue;
                }
                if (item.Item_type == item_Cat)
                {
                    ThumbAds_Active(item.Item_Number);
                    item.Item_Button.SetActive(true);
                }
                else
                {
                    item.Item_Button.SetActive(false);
                }
                if (Item_Cat.All == item_Cat)
                {
                    ThumbAds_Active(item.Item_Number);
                    item.Item_Button.SetActive(true);
                }
            }
        }
       
        /// <summary>
        /// Every slot with this position is enabled, but only those reporting IsAdsAvalible.
        /// </summary>
        public void ThumbAds_Active(int Position)
        {
            foreach (var item in ThumbAds_All)
            {
                if (item.Position == Position&&  item.IsAdsAvalible)
                {
                    item.EnabeObject();
                }
            }
        }
        public void ThumbAds_Deactivate()
        {
            foreach (var item in ThumbAds_All)
            {
                item.DisableObject();
            }
        }
        /// <summary>
        /// Hides all variants of the matching entry, then shows the one at index Varient; an index
        /// outside the array throws.
        /// </summary>
        public void ChangeVariant(int MugId, int Varient)
        {
            foreach (var item in MugListMain)
            {
                if (MugId == item.Item_Number)
                {
                    foreach (var i in item.Varients) i.SetActive(false);
                    item.Varients[Varient].SetActive(true);
                }
            }
        }
        /// <summary>
        /// Shows the panels of entries with this number and hides every other entry's panels; if
        /// two entries share a panel object, the later entry in the list decides its state.
        /// </summary>
        public void Panels(int MugId)
        {
            foreach (var item in MugListMain)
            {
                if (MugId == item.Item_Number)
                {
                    foreach (var i in item.Panels) i.SetActive(true);
                }
                else
                {
                    foreach (var i in item.Panels) i.SetActive(false);
                }
            }
        }
    }
}
