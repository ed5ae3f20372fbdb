/*
 * Drives a desktop product-mockup tool. It shows one 3D item at a time, spins it at a speed set on
 * a slider, and pushes the user's front and back artwork textures onto that item's materials. It
 * also saves PNG shots, GIFs and MP4 videos of the item. Startup runs Awake (daily limits and the
 * ads flag), then OnEnable (singleton, language, splash and ad panels), then Start (background,
 * textures, last used item). Update then spins the active item each frame and restores the panels
 * when an export sets switchBack. The export coroutines share saveGifFile, bRotate and the
 * recorder, so two exports running at once would overwrite each other's path and rotation state.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using LineCut.GifEncoder;
using SFB;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using UnityEngine.UI;
using UnityEngine.Video;
using VRCapture1;
using RalreZaTools;

namespace VelsaTra
{
    public class Manager : MonoBehaviour
    {
        /// <summary>
        /// Turns off automatic physics stepping and clears ads for a registered copy before
        /// dayCheck runs. Awake runs before OnEnable on the same object, so OnEnable already sees
        /// the final ads value when it sets up the splash panel.
        /// </summary>
        private void Awake()
        {
            Physics.autoSimulation = false;
            if (vs_Control.My_Instance.RetriveData() == vs_Control.ApplicationState.Registered)
            {
                this.ads = false;
            }
            this.dayCheck();
        }

        /// <summary>
        /// LateUpdate calls this once per frame. It forwards the post-render hook to the VR video
        /// capture when one is assigned, and to the GIF recorder on every call.
        /// </summary>
        public void OnCustomPost()
        {
            if (this._VRCaptureVideo != null)
            {
                this._VRCaptureVideo.OnPostRender();
            }
            this._GifRecorder.OnPostRender();
        }
        private void LateUpdate()
        {
            this.OnCustomPost();
        }

        /// <summary>
        /// Refills both counters once the stored date is at least one whole day old. Worked: a
        /// stored 10:00 Monday and a current 09:00 Tuesday differ by 23 hours, so TimeSpan.Days is
        /// 0 and nothing is refilled. At 10:00 Tuesday Days is 1, OBVOLIA goes back to 15 and EDL
        /// to 10. The date is written with Convert.ToString and read with Convert.ToDateTime. A
        /// string that no longer parses, for example after a culture change, lands in the catch,
        /// which reseeds both counters and the date.
        /// </summary>
        public void dayCheck()
        {
            try
            {
                string @string = PlayerPrefs.GetString("PlayDate", "First");
                // "First" is the default GetString returns when no PlayDate key exists, so this
                // branch seeds the counters on a first run.
                if (@string == "First")
                {
                    PlayerPrefs.SetInt("OBVOLIA", 15);
                    PlayerPrefs.SetInt("EDL", 10);
                    this.MockupLimit = 15;
                    this.EditorLimit = 10;
                    PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now));
                }
                else
                {
                    DateTime dateTime = Convert.ToDateTime(@string);
                    DateTime now = DateTime.Now;
                    Debug.Log("LastDay: " + dateTime);
                    Debug.Log("CurrDay: " + now);
                    if (now.Subtract(dateTime).Days >= 1 && now > dateTime)
                    {
                        PlayerPrefs.SetInt("OBVOLIA", 15);
                        PlayerPrefs.SetInt("EDL", 10);
                        string value = Convert.ToString(now);
                        PlayerPrefs.SetString("PlayDate", value);
                    }
                    // Both fields are read back from PlayerPrefs, so MockupLimit keeps any count
                    // already reduced by SaveGif during the current day.
                    this.MockupLimit = PlayerPrefs.GetInt("OBVOLIA");
                    this.EditorLimit = PlayerPrefs.GetInt("EDL");
                }
            }
            catch
            {
                PlayerPrefs.SetInt("OBVOLIA", 15);
                PlayerPrefs.SetInt("EDL", 10);
                this.MockupLimit = 15;
                this.EditorLimit = 10;
                PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now));
                Debug.Log("+++++++++++++Correpted Registry File+++++++++++");
            }
        }

        /// <summary>
        /// Only index 0 picks English. Any other index, not just 1, writes the German string into
        /// every DataHolder in LangData.
        /// </summary>
        public void vs_set_Lang(int index)
        {
            foreach (Manager.vs_Lang vs_Lang in this.LangData)
            {
                vs_Lang.DataHolder.text = ((index == 0) ? vs_Lang.English : vs_Lang.German);
            }
        }

        /// <summary>
        /// Unity calls this when a quit is requested, including the Application.Quit that Update
        /// issues on Escape. Unless ExitApp has set AllowQuit, the quit is cancelled and the exit
        /// confirmation box is shown instead.
        /// </summary>
        private void OnApplicationQuit()
        {
            if (!this.AllowQuit)
            {
                Application.CancelQuit();
            }
            this.ExitBox.SetActive(true);
        }

        /// <summary>
        /// AllowQuit must be set before Application.Quit so that OnApplicationQuit lets this second
        /// request through.
        /// </summary>
        public void ExitApp()
        {
            this.AllowQuit = true;
            Application.Quit();
        }

        /// <summary>
        /// Index 1 gives a plain white back with no texture. Every other index puts the linen
        /// texture back but leaves _BaseColor at whatever it was.
        /// </summary>
        public void ChangeTexturePillow(int index)
        {
            if (index == 1)
            {
                this.vs_Pillow_back_Material.SetTexture("_BaseColorMap", null);
                this.vs_Pillow_back_Material.SetColor("_BaseColor", Color.white);
                return;
            }
            this.vs_Pillow_back_Material.SetTexture("_BaseColorMap", this.vs_Pillow_linen_Texture);
        }

        /// <summary>
        /// Sets the same texture on each material in vs_All_Materials. Start passes null to clear
        /// them, and SetTexturefront passes the front artwork. PoloShirtInit and
        /// vs_set_material_color add and remove entries in this list, so which materials are
        /// reached depends on the polo side and on the colour chosen for item 51.
        /// </summary>
        public void vs_set_Texture_CustomMaterials(Texture2D tex)
        {
            foreach (Material material in this.vs_All_Materials)
            {
                material.SetTexture("_BaseColorMap", tex);
            }
        }

        /// <summary>
        /// Back-side counterpart, fed with _BackTex2d by SetTextureBack and RedrawTexture1.
        /// </summary>
        public void vs_set_Texture_CustomMaterials_back(Texture2D tex)
        {
            foreach (Material material in this.Vs_All_Materials_Back)
            {
                material.SetTexture("_BaseColorMap", tex);
            }
        }

        /// <summary>
        /// For item 51, a non-white colour strips the artwork from the two materials in
        /// Mug_52_Sock_Extra_Mats and removes them from the front and back lists, so later texture
        /// pushes skip them. White puts the current textures back and re-adds them. The Contains
        /// checks keep each material in a list at most once, however often the colour changes.
        /// Finally the colour goes to every material in Vs_Coller_affected_materials, whatever the
        /// item.
        /// </summary>
        public void vs_set_material_color(Color color)
        {
            if (color != Color.white && this.cupIndex == 51)
            {
                ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[1].mainTexture = null;
                ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[0].mainTexture = null;
                if (this.vs_All_Materials.Contains(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[0]))
                {
                    this.vs_All_Materials.Remove(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[0]);
                }
                if (this.Vs_All_Materials_Back.Contains(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[1]))
                {
                    this.Vs_All_Materials_Back.Remove(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[1]);
                }
            }
            if (color == Color.white && this.cupIndex == 51)
            {
                ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[1].mainTexture = this._BackTex2d;
                ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[0].mainTexture = this.texture2D;
                if (!this.vs_All_Materials.Contains(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[0]))
                {
                    this.vs_All_Materials.Add(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[0]);
                }
                if (!this.Vs_All_Materials_Back.Contains(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[1]))
                {
                    this.Vs_All_Materials_Back.Add(ItemLauncher.Instance.Mug_52_Sock_Extra_Mats[1]);
                }
            }
            foreach (Material material in this.Vs_Coller_affected_materials)
            {
                material.SetColor("_BaseColor", color);
            }
        }

        /// <summary>
        /// Index 1 shows only vs_MousePad_3mm and index 2 only vs_MousePad_5mm. Any other index
        /// leaves both objects as they are.
        /// </summary>
        public void vs_MousePadChange(int index)
        {
            if (index == 1)
            {
                this.vs_MousePad_3mm.SetActive(true);
                this.vs_MousePad_5mm.SetActive(false);
            }
            if (index == 2)
            {
                this.vs_MousePad_3mm.SetActive(false);
                this.vs_MousePad_5mm.SetActive(true);
            }
        }

        /// <summary>
        /// true maps to the white background case (2) and false to the black case (3) of
        /// vs_SetBackgroundImage.
        /// </summary>
        public void vs_Set_BG_Color(bool Data)
        {
            if (Data)
            {
                this.vs_SetBackgroundImage(2);
                return;
            }
            this.vs_SetBackgroundImage(3);
        }

        /// <summary>
        /// Case 1 opens the file dialog, then shows the wallpaper object whether or not a file was
        /// picked. Cases 2 and 3 hide the wallpaper and set the recorder camera's HDRP background
        /// to white or black. Any other index, including the 0 that Start passes, behaves like case
        /// 3.
        /// </summary>
        public void vs_SetBackgroundImage(int index)
        {
            if (index == 1)
            {
                this.OpenFileForBackground();
                this.vs_Wallpaper_object.SetActive(true);
                return;
            }
            if (index == 2)
            {
                this.vs_BackGroundImage_Material.mainTexture = null;
                this.vs_Wallpaper_object.SetActive(false);
                this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.white;
                return;
            }
            if (index == 3)
            {
                this.vs_BackGroundImage_Material.mainTexture = null;
                this.vs_Wallpaper_object.SetActive(false);
                this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.black;
                return;
            }
            this.vs_BackGroundImage_Material.mainTexture = null;
            this.vs_Wallpaper_object.SetActive(false);
            this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.black;
        }

        /// <summary>
        /// Updates the LangData texts through vs_set_Lang, then the flag sprite and three fixed
        /// labels for 0 and 1 only. It stores num under "lang", which OnEnable and LoadTextures
        /// read later. A value such as 2 still switches LangData to German and is stored, but
        /// leaves the flag and those three labels unchanged.
        /// </summary>
        public void ChangeLanguage(int num)
        {
            this.vs_set_Lang(num);
            if (num == 0)
            {
                this.LangImage.sprite = this.langSprite[0];
                this.ResetText.text = "Reset";
                this.ResetText1.text = "Reset";
                this.ImageText.text = "Image";
            }
            else if (num == 1)
            {
                this.LangImage.sprite = this.langSprite[1];
                this.ResetText.text = "Zurücksetzen";
                this.ResetText1.text = "Zurücksetzen";
                this.ImageText.text = "Bild";
            }
            PlayerPrefs.SetInt("lang", num);
        }

        public void OpenUpPanel()
        {
            this.quickPanel.gameObject.SetActive(true);
        }

        public void DownloadNewVersion()
        {
            if (Application.platform == RuntimePlatform.OSXPlayer)
            {
                this.versionName += "mac";
            }
            Application.OpenURL(BuyManager.Instance.GetDownLoadUrl());
        }

        /// <summary>
        /// Waits for the WWW download and copies the image into a new DXT1 texture of the same
        /// size. It then wraps the texture in a sprite with a centred pivot at 100 pixels per unit
        /// and assigns it to logoImage.
        /// </summary>
        private IEnumerator isDownloading(string url)
        {
            WWW download = new WWW(url);
            yield return download;
            Texture2D logoTexture = new Texture2D(download.texture.width, download.texture.height, TextureFormat.DXT1, false);
            download.LoadImageIntoTexture(logoTexture);
            Rect rect = new Rect(0f, 0f, logoTexture.width, logoTexture.height);
            Sprite sprite = Sprite.Create(logoTexture, rect, new Vector2(0.5f, 0.5f), 100f);
            this.logoImage.sprite = sprite;
            download.Dispose();
            yield break;
        }

        private void Processjson(string jsonString)
        {
        }

        /// <summary>
        /// Returns at once for registered copies, where Awake cleared ads.
        /// </summary>
        public void LoadTextureAds()
        {
            if (!this.ads)
            {
                return;
            }
            base.StartCoroutine(this.LoadTextures());
        }

        /// <summary>
        /// Fetches the side, splash and banner ads in German when the stored language is 1, and in
        /// English otherwise. A null AdsCell leaves the matching image and URL null.
        /// </summary>
        private IEnumerator LoadTextures()
        {
            string sideAdImage = null;
            string sideAdURL = null;
            string mainAdImage = null;
            string mainAdURL = null;
            string bannerAdImage = null;
            int language = PlayerPrefs.GetInt("lang");
            if (language == 1)
            {
                this.ADS_APPSide = AdsInformation.Instance.GetAds(AdsInformation.adType.Side, AdsInformation.lang.de);
                sideAdImage = this.ADS_APPSide?.ad_image;
                sideAdURL = this.ADS_APPSide?.ad_url;
                this.ADS_APPSplash = AdsInformation.Instance.GetAds(AdsInformation.adType.Splash, AdsInformation.lang.de);
                mainAdImage = this.ADS_APPSplash?.ad_image;
                mainAdURL = this.ADS_APPSplash?.ad_url;
                this.ADS_APPBanner = AdsInformation.Instance.GetAds(AdsInformation.adType.Banner, AdsInformation.lang.de);
                if (this.ADS_APPBanner != null)
                {
                    bannerAdImage = this.ADS_APPBanner.ad_image;
                }
            }
            else
            {
                this.ADS_APPSide = AdsInformation.Instance.GetAds(AdsInformation.adType.Side, AdsInformation.lang.en);
                if (this.ADS_APPSide != null)
                {
                    sideAdImage = this.ADS_APPSide.ad_image;
                    sideAdURL = this.ADS_APPSide.ad_url;
                }
                this.ADS_APPSplash = AdsInformation.Instance.GetAds(AdsInformation.adType.Splash, AdsInformation.lang.en);
                if (this.ADS_APPSplash != null)
                {
                    mainAdImage = this.ADS_APPSplash.ad_image;
                    mainAdURL = this.ADS_APPSplash.ad_url;
                }
                this.ADS_APPBanner = AdsInformation.Instance.GetAds(AdsInformation.adType.Banner, AdsInformation.lang.en);
                if (this.ADS_APPBanner != null)
                {
                    bannerAdImage = this.ADS_APPBanner.ad_image;
                }
            }
            // The side and main GIFs load one after the other, each only while its object is
            // active in the hierarchy. Each ad's ClickableAd is then given its URL and id.
            UniGifImage gifImage = this.sideAd.gameObject.GetComponent<UniGifImage>();
            if (this.sideAd.gameObject.activeInHierarchy)
            {
                yield return base.StartCoroutine(gifImage.SetGifFromUrlCoroutine(sideAdImage, true));
            }
            if (this.sideAd != null && this.ADS_APPSide != null)
            {
                this.sideAd.gameObject.GetComponent<ClickableAd>().getMeUrl = sideAdURL;
                this.sideAd.gameObject.GetComponent<ClickableAd>().id = this.ADS_APPSide.aid;
            }
            UniGifImage gifImage2 = this.mainAd.gameObject.GetComponent<UniGifImage>();
            if (this.mainAd.gameObject.activeInHierarchy)
            {
                yield return base.StartCoroutine(gifImage2.SetGifFromUrlCoroutine(mainAdImage, true));
            }
            if (this.mainAd != null && this.ADS_APPSplash != null)
            {
                this.mainAd.gameObject.GetComponent<ClickableAd>().getMeUrl = mainAdURL;
                this.mainAd.gameObject.GetComponent<ClickableAd>().id = this.ADS_APPSplash.aid;
            }
            UniGifImage gifImage3 = this.bannerad.gameObject.GetComponent<UniGifImage>();
            if (this.ADS_APPBanner != null)
            {
                this.bannerad.gameObject.GetComponent<ClickableAd>().getMeUrl = this.ADS_APPBanner.ad_url;
                this.bannerad.gameObject.GetComponent<ClickableAd>().id = this.ADS_APPBanner.aid;
            }
            // After the three ads are wired, StartIT runs, the continue button and main ad are
            // shown, and TimeWhenAds records the real time. The banner GIF loads last. If the
            // banner object is not active yet, the coroutine stays suspended until it becomes
            // active, however long that takes.
            AdsInformation.Instance.StartIT();
            this.continueButton.SetActive(true);
            this.mainAd.gameObject.SetActive(true);
            this.TimeWhenAds = Time.realtimeSinceStartup;
            if (this.ADS_APPBanner != null)
            {
                if (this.bannerad.gameObject.activeInHierarchy)
                {
                    yield return base.StartCoroutine(gifImage3.SetGifFromUrlCoroutine(bannerAdImage, true));
                }
                else
                {
                    yield return new WaitUntil(() => this.bannerad.gameObject.activeInHierarchy);
                    yield return base.StartCoroutine(gifImage3.SetGifFromUrlCoroutine(bannerAdImage, true));
                }
            }
            yield break;
        }

        /// <summary>
        /// Hides the splash panel three seconds after the coroutine starts.
        /// </summary>
        private IEnumerator DisappearAd()
        {
            yield return new WaitForSeconds(3f);
            this.splashPanel.SetActive(false);
            yield break;
        }

        /// <summary>
        /// Stores how many full turns a movie recording covers. WaitForMovieCamera and smr multiply
        /// the per-turn time by this value.
        /// </summary>
        public void SetSpin(int Ids)
        {
            this.spin = Ids;
        }

        /// <summary>
        /// Runs after OnEnable. It sets a black background, clears the artwork on both material
        /// lists and restores the item last used according to VS_Settings. ChangeCup leaves bRotate
        /// true and ChangeRotation then flips it, so the item starts still, with its video stopped.
        /// </summary>
        private void Start()
        {
            this.vs_SetBackgroundImage(0);
            this.vs_set_Texture_CustomMaterials(null);
            this.vs_set_Texture_CustomMaterials_back(null);
            this.ChangeCup(VS_Settings.instance.GetLastItem());
            this.ChangeRotation();
        }

        /// <summary>
        /// Closes the splash and activates the canvas box collider object, so the work area becomes
        /// usable after the ad.
        /// </summary>
        public void CloseAds()
        {
            this.splashPanel.SetActive(false);
            this.Camera_Canvas_Box_Collider.gameObject.SetActive(true);
        }

        /// <summary>
        /// Any exception from the editor reset is swallowed, so a failed reset leaves the view as
        /// it was without stopping the caller. SetTexturefront calls this when no front texture
        /// exists.
        /// </summary>
        public void ResetImage()
        {
            Debug.Log("ResetImages");
            try
            {
                Vs_Editor.Instance.ResetView();
            }
            catch
            {
            }
        }

        /// <summary>
        /// Stores num as the last item, resets the base colour to white and enables only
        /// ITEM_COLLECTION[num], hiding every other entry. The active entry becomes mugObject and
        /// MouseRotate's target. Its ObjectRotator axis is copied into Rotation_x, which Update and
        /// the video and screenshot code use as the spin axis. A num outside the list hides every
        /// item and leaves mugObject unchanged. Afterwards both artwork textures and the polo side
        /// are pushed onto the new item's materials.
        /// </summary>
        public void ChangeCup(int num)
        {
            VS_Settings.instance.SetLastItem(num);
            this.cupIndex = num;
            Color col = new Color(1f, 1f, 1f);
            this.cupMaterial.SetColor("_BaseColor", col);
            this.cup2ColorPanel.gameObject.SetActive(false);
            for (int i = 0; i < this.ITEM_COLLECTION.Count; i++)
            {
                if (i == num)
                {
                    this.ITEM_COLLECTION[i].SetActive(true);
                    // bRotate is cleared while the rotator and axis are swapped and set again
                    // afterwards, so the item is left spinning when ChangeCup returns.
                    this.bRotate = false;
                    MouseRotate.Instance.TargetObject = this.ITEM_COLLECTION[i];
                    MouseRotate.Instance.rotator = MouseRotate.Instance.TargetObject.GetComponent<ObjectRotator>();
                    this.Rotation_x = MouseRotate.Instance.rotator.rotaionAxis;
                    this.bRotate = true;
                    this.mugObject = this.ITEM_COLLECTION[i];
                    this.cup2ColorPanel.gameObject.SetActive(ItemLauncher.Instance.Color_Panel(num));
                    // Two-sided items show the withTshirt layout and enable the editor's extra
                    // objects. One-sided items show withoutTshirt. vs_set_material_color(white)
                    // then puts any item-51 extra materials back into the texture lists.
                    if (ItemLauncher.Instance.Two_side_Panel(num))
                    {
                        this.withoutTshirt.SetActive(false);
                        this.withTshirt.SetActive(true);
                        this.MyWorkBenchs.SetData(2, 2, -1);
                        this.MyWorkBenchs.SetData(1, 2, -1);
                        Vs_Editor.Instance.EnableDisableOBJS(true);
                    }
                    else
                    {
                        this.MyWorkBenchs.SetData(2, 1, -1);
                        this.MyWorkBenchs.SetData(1, 1, -1);
                        Vs_Editor.Instance.EnableDisableOBJS(false);
                        this.withoutTshirt.SetActive(true);
                        this.withTshirt.SetActive(false);
                    }
                    this.vs_set_material_color(Color.white);
                }
                else
                {
                    this.ITEM_COLLECTION[i].SetActive(false);
                }
            }
            this.SetTexturefront();
            this.SetTextureBack();
            this.PoloShirtInit();
            ItemLauncher.Instance.Two_side_Panel(num);
            BuyManager.Instance.ImageDownload();
            ItemLauncher.Instance.Panels(num);
        }

        /// <summary>
        /// Tints only the side material. The cup's main material keeps its colour.
        /// </summary>
        public void OnColorChange(Color color)
        {
            this.cupSideMaterial.SetColor("_BaseColor", color);
        }

        public void HideQuickPanel()
        {
        }

        /// <summary>
        /// Parses the hex string and colours the materials of the current item. Item 3 gets both
        /// cup materials, item 17 the three shirt materials, item 18 the cap body and mesh, and any
        /// other item only the side material. For every item, vs_set_material_color and the glitter
        /// preset then receive the same colour.
        /// </summary>
        public void ChangeColorCup2(string hexColor)
        {
            Color color = HelperMethods.Parse(hexColor);
            if (this.cupIndex == 3)
            {
                this.cupMaterial.SetColor("_BaseColor", color);
                this.cupSideMaterial.SetColor("_BaseColor", color);
            }
            else if (this.cupIndex == 17)
            {
                this.TshirtMaterial1.SetColor("_BaseColor", color);
                this.TshirtMaterial2.SetColor("_BaseColor", color);
                this.Tsirt2Material.SetColor("_BaseColor", color);
            }
            else if (this.cupIndex == 18)
            {
                this.capBody.SetColor("_BaseColor", color);
                this.capMesh.SetColor("_BaseColor", color);
            }
            else
            {
                this.cupSideMaterial.SetColor("_BaseColor", color);
            }
            this.vs_set_material_color(color);
            GlitterPresets.instance.setGlitterColor(color);
        }

        /// <summary>
        /// Side-material-only variant of ChangeColorCup2, with no glitter or custom-material
        /// update.
        /// </summary>
        public void ChangeColorCup1(string hexColor)
        {
            Color color = HelperMethods.Parse(hexColor);
            this.cupSideMaterial.SetColor("_BaseColor", color);
        }

        /// <summary>
        /// Publishes this instance as Manager.myInstance, keeps the app running while unfocused and
        /// restores the saved language, using 0 when no "lang" key exists. It resets the panels to
        /// the options view and shows the splash with its main ad. A registered copy hides the
        /// splash and ad panels at once. A free copy disables the skip button until CountDown
        /// finishes.
        /// </summary>
        private void OnEnable()
        {
            Manager.myInstance = this;
            Application.runInBackground = true;
            this.langDropDown.value = PlayerPrefs.GetInt("lang");
            if (!PlayerPrefs.HasKey("lang"))
            {
                this.ChangeLanguage(0);
            }
            else
            {
                this.ChangeLanguage(PlayerPrefs.GetInt("lang"));
            }
            this.cupMaterial.color = new Color(1f, 1f, 1f);
            this.diffVersionPanel.gameObject.SetActive(false);
            this.progressPanel.gameObject.SetActive(false);
            this.qualityPanel.gameObject.SetActive(false);
            this.optionsPanel.gameObject.SetActive(true);
            this.withTshirt.SetActive(false);
            this.mainAd.gameObject.SetActive(true);
            this.MoveCamera(true);
            this.splashPanel.SetActive(true);
            if (!this.ads)
            {
                this.splashPanel.SetActive(false);
                this.mainAd.gameObject.SetActive(false);
                this.sideAdPanel.gameObject.SetActive(false);
                return;
            }
            this.skip.interactable = false;
            base.StartCoroutine(this.CountDown());
        }

        /// <summary>
        /// Counts down from 5 to 1, one step per second, then relabels and re-enables the skip
        /// button about five seconds after OnEnable.
        /// </summary>
        private IEnumerator CountDown()
        {
            this.coutDown.text = "5";
            yield return new WaitForSeconds(1f);
            this.coutDown.text = "4";
            yield return new WaitForSeconds(1f);
            this.coutDown.text = "3";
            yield return new WaitForSeconds(1f);
            this.coutDown.text = "2";
            yield return new WaitForSeconds(1f);
            this.coutDown.text = "1";
            yield return new WaitForSeconds(1f);
            this.coutDown.text = "Skip";
            this.skip.interactable = true;
            yield break;
        }

        /// <summary>
        /// Returns null when the path does not exist. Otherwise it decodes the bytes with
        /// Texture2D.LoadImage and scales the image down in proportion, first to fit maxSizeW and
        /// then maxSizeH. Worked: a 4096x1720 image with the default limits gives widthScale 0.5
        /// and newHeight 860, which is under 870. The height check reads the texture again after
        /// the width step, and it clamps its new width to maxSizeW.
        /// </summary>
        public Texture2D LoadPNG(string filePath)
        {
            Texture2D texture2D = null;
            if (File.Exists(filePath))
            {
                byte[] data = File.ReadAllBytes(filePath);
                texture2D = new Texture2D(2, 2, TextureFormat.ARGB32, false);
                texture2D.LoadImage(data);
                if (texture2D.width > maxSizeW)
                {
                    float widthScale = (float)maxSizeW / (float)texture2D.width;
                    int newHeight = (int)(texture2D.height * widthScale);
                    TextureScale.Bilinear(texture2D, maxSizeW, newHeight);
                    texture2D.Apply();
                }
                if (texture2D.height > maxSizeH)
                {
                    float heightScale = (float)maxSizeH / (float)texture2D.height;
                    int newWidth = (int)(texture2D.width * heightScale);
                    if (newWidth > maxSizeW)
                    {
                        newWidth = maxSizeW;
                    }
                    TextureScale.Bilinear(texture2D, newWidth, maxSizeH);
                    texture2D.Apply();
                }
            }
            return texture2D;
        }

        /// <summary>
        /// Maps the slider step to a turns-per-minute value in ObjectRotation and returns the
        /// seconds for one full turn. Worked: step 2 picks 15, giving 60 / 15 = 4 s. The slider
        /// value must stay within 0 to 3, the indexes of ObjectRotation.
        /// </summary>
        private float getRotationTime()
        {
            int step = (int)this.speedSlider.value;
            float seconds = 60f / this.ObjectRotation[step];
            Debug.Log("Full rotation in: " + seconds.ToString("0.00"));
            return seconds;
        }

        /// <summary>
        /// Switches the UI to the progress panel and restarts any video on the item at a speed tied
        /// to the slider. It zeroes the item's angle on its spin axis and starts the recorder with
        /// arguments chosen by qualityChosen. The progress text is then refreshed every frame while
        /// the recorder animates and then encodes. At the end it sets switchBack so Update restores
        /// the panels, sets the video speed back to 1.45 and resets the item's rotation.
        /// </summary>
        private IEnumerator WaitForGIFMyExporter()
        {
            this.progressBar.text = "Animating...";
            this.optionsPanel.SetActive(false);
            this.progressPanel.gameObject.SetActive(true);
            this.progressBar.gameObject.SetActive(true);
            this.sideAdPanel.gameObject.SetActive(false);
            this.bRotate = true;
            if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
            {
                this.mugObject.GetComponentInChildren<VideoPlayer>().Stop();
                // Worked: a slider value of 3 gives 1.45 × 3 / 45 ≈ 0.097.
                this.mugObject.GetComponentInChildren<VideoPlayer>().playbackSpeed = 1.45f * this.speedSlider.value / 45f;
                this.mugObject.GetComponentInChildren<VideoPlayer>().Play();
            }
            this.MoveCamera(false);
            yield return new WaitForEndOfFrame();
            this.bRotate = true;
            // Item 16 is tilted -8 degrees on X before recording, and again after the rotation
            // reset at the end.
            if (this.cupIndex == 16)
            {
                this.mugObject.transform.localRotation = Quaternion.Euler(-8f, 0f, 0f);
            }
            // Only the numeric arguments differ by quality: 720, 720, 30 for 1, then 1080, 1080,
            // 20 for 2, and 2180, 2180, 20 for 3. Any other value starts no recording. The turn
            // time is cut to a whole number, so step 1's 60 / 8 = 7.5 s is passed as 7.
            if (this.qualityChosen == 1)
            {
                this._Video_RotationMug(1);
                this.recorder.StartRecording(this.saveGifFile, (int)this.getRotationTime(), 30, 720, 720, 30, this._VideoReocrd_SpinTime());
            }
            if (this.qualityChosen == 2)
            {
                this._Video_RotationMug(1);
                this.recorder.StartRecording(this.saveGifFile, (int)this.getRotationTime(), 30, 1080, 1080, 20, this._VideoReocrd_SpinTime());
            }
            if (this.qualityChosen == 3)
            {
                this._Video_RotationMug(1);
                this.recorder.StartRecording(this.saveGifFile, (int)this.getRotationTime(), 30, 2180, 2180, 20, this._VideoReocrd_SpinTime());
            }
            while (this.recorder.isRecording)
            {
                this.bRotate = true;
                this.progressBar.text = "Animating (" + this.recorder.timeLeftAnimating.ToString("0.00") + " s)";
                yield return null;
            }
            while (this.recorder.isEncoding)
            {
                this.progressBar.text = "Processing... " + this.recorder.encodingProgressPercent.ToString("0.00") + "%";
                yield return null;
            }
            this.m_LastFile = this.saveGifFile;
            Debug.Log("Saved to: " + this.saveGifFile);
            this.switchBack = true;
            this.m_IsSaving = false;
            if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
            {
                this.mugObject.GetComponentInChildren<VideoPlayer>().playbackSpeed = 1.45f;
            }
            this.mugObject.transform.localRotation = Quaternion.identity;
            if (this.cupIndex == 16)
            {
                this.mugObject.transform.localRotation = Quaternion.Euler(-8f, 0f, 0f);
            }
            yield break;
        }

        /// <summary>
        /// Shows the progress UI, restarts any item video, waits RecordTime seconds and then
        /// changes the text to Processing. It does not set switchBack itself.
        /// </summary>
        private IEnumerator WaitForGIF()
        {
            this.progressBar.text = "Animating...";
            this.optionsPanel.SetActive(false);
            this.progressPanel.gameObject.SetActive(true);
            this.progressBar.gameObject.SetActive(true);
            this.sideAdPanel.gameObject.SetActive(false);
            if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
            {
                this.mugObject.GetComponentInChildren<VideoPlayer>().Stop();
                this.mugObject.GetComponentInChildren<VideoPlayer>().Play();
            }
            this.MoveCamera(false);
            yield return new WaitForSeconds(this.RecordTime);
            this.progressBar.text = "Processing...";
            yield break;
        }

        public void BeginGif()
        {
            this.bRotate = true;
        }

        /// <summary>
        /// Sets the flag that makes Update show the save percentage while the GIF is written.
        /// </summary>
        private void OnGIFProcessingDone()
        {
            this.m_IsSaving = true;
        }

        /// <summary>
        /// Converts a 0 to 1 fraction into a percentage. For example, 0.42 becomes 42, which Update
        /// shows as "42.0%".
        /// </summary>
        private void OnGIFFileSaveProgress(int id, float percent)
        {
            this.m_Progress = percent * 100f;
        }

        /// <summary>
        /// Records the saved path and sets switchBack so the next Update restores the panels.
        /// </summary>
        private void OnGIFFileSaved(int id, string filepath)
        {
            this.m_LastFile = filepath;
            Debug.Log("Saved to: " + filepath);
            this.switchBack = true;
            this.m_IsSaving = false;
        }

        /// <summary>
        /// Points the recorder's main camera at its screenshot render texture, waits 0.1 s and
        /// saves to saveGifFile, so callers must set that path before starting this coroutine.
        /// After a further 0.5 s the background saved in temp_selected_Bg is restored, except in
        /// four-angle mode, and the progress panel is hidden.
        /// </summary>
        private IEnumerator GifSave()
        {
            Debug.Log("Gif save");
            this.progressBar.text = "Processing...";
            this.progressPanel.gameObject.SetActive(true);
            this.progressBar.gameObject.SetActive(true);
            this.recorder.mainCamera.targetTexture = this.recorder.ScreenshotcameraRenderTexture;
            yield return new WaitForSeconds(0.1f);
            this.recorder.SaveGifScreenshot(this.saveGifFile);
            this.LastGIF = this.recorder.LastGifFile;
            yield return new WaitForSeconds(0.5f);
            if (!this.Is4Angle)
            {
                this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = this.temp_selected_Bg;
            }
            this.progressPanel.gameObject.SetActive(false);
            yield return null;
            yield break;
        }

        /// <summary>
        /// An empty path, which is what the dialog gives on cancel, saves nothing. LastButton 1
        /// marks a screenshot export, and 2 marks a GIF export in SaveGif.
        /// </summary>
        public void SaveScreenshot()
        {
            this.LastButton = 1;
            this.saveGifFile = StandaloneFileBrowser.SaveFilePanel("Save File", string.Empty, "Mug Animation", "png");
            Debug.Log(this.saveGifFile);
            if (this.saveGifFile == string.Empty)
            {
                return;
            }
            base.StartCoroutine(this.GifSave());
        }

        /// <summary>
        /// Saves the current background in temp_selected_Bg so GifSave can put it back, then
        /// applies the background toggles. Entry 3 keeps the current background; otherwise 0 gives
        /// white, 1 transparent, and 2 the wallpaper over white. A single shot also turns off the
        /// light objects and saves one PNG. Otherwise Is4Angle is set and CapureScreenS1 saves four
        /// views.
        /// </summary>
        public void SaveScreenshot(int target)
        {
            this.temp_selected_Bg = this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR;
            if (this.Toggles_Shot_type_Single.isOn)
            {
                this.Is4Angle = false;
                if (!this.Toggles_Bg_Type[3].isOn)
                {
                    if (this.Toggles_Bg_Type[0].isOn)
                    {
                        vs_lights.Instance.TurnOFFObjects();
                        this.vs_Wallpaper_object.SetActive(false);
                        this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.white;
                    }
                    else if (this.Toggles_Bg_Type[1].isOn)
                    {
                        vs_lights.Instance.TurnOFFObjects();
                        this.vs_Wallpaper_object.SetActive(false);
                        this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.clear;
                    }
                    else if (this.Toggles_Bg_Type[2].isOn)
                    {
                        vs_lights.Instance.TurnOFFObjects();
                        this.vs_Wallpaper_object.SetActive(true);
                        this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.white;
                    }
                }
                this.SaveScreenshot();
                return;
            }
            this.Is4Angle = true;
            if (!this.Toggles_Bg_Type[3].isOn)
            {
                if (this.Toggles_Bg_Type[0].isOn)
                {
                    this.vs_Wallpaper_object.SetActive(false);
                    this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.white;
                }
                else if (this.Toggles_Bg_Type[1].isOn)
                {
                    this.vs_Wallpaper_object.SetActive(false);
                    this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.clear;
                }
                else if (this.Toggles_Bg_Type[2].isOn)
                {
                    this.vs_Wallpaper_object.SetActive(true);
                    this.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>().backgroundColorHDR = Color.white;
                }
            }
            this.Start4Dcamera_2();
        }

        public void Start4Dcamera()
        {
            base.StartCoroutine(this.CapureScreenS());
        }

        public void Start4Dcamera_2()
        {
            base.StartCoroutine(this.CapureScreenS1());
        }

        /// <summary>
        /// Asks for one PNG path and derives four files from it by suffix. Worked: "/out/shot.png"
        /// becomes "/out/shot_Front.png", then "_Right", "_Back" and "_Left". The front view zeroes
        /// the item's angle on its spin axis, and each later view adds 90 degrees through
        /// Do_Rotation. RecordingS is set before each shot and the coroutine waits until it reads
        /// false again, so the four saves run strictly in turn. The saved rotation and spinning are
        /// restored at the end.
        /// </summary>
        public IEnumerator CapureScreenS1()
        {
            this.saveGifFile = StandaloneFileBrowser.SaveFilePanel("Save File", string.Empty, "Mug Animation", "png");
            if (string.IsNullOrEmpty(this.saveGifFile))
            {
                yield break;
            }
            string UserDirectry = Path.GetDirectoryName(this.saveGifFile);
            string UserFileName = Path.GetFileNameWithoutExtension(this.saveGifFile);
            string UserImageFormat = Path.GetExtension(this.saveGifFile);
            this.recorder.RecordingS = true;
            this.bRotate = false;
            Vector3 LocalAngles = this.mugObject.transform.eulerAngles;
            Quaternion backup_rotation = this.mugObject.transform.rotation;
            switch (this.mugObject.GetComponent<ObjectRotator>().rotaionAxis)
            {
                case ObjectRotator.RotaionAxis.X:
                    this.mugObject.transform.rotation = Quaternion.Euler(new Vector3(0f, LocalAngles.y, LocalAngles.z));
                    break;
                case ObjectRotator.RotaionAxis.Y:
                    this.mugObject.transform.rotation = Quaternion.Euler(new Vector3(LocalAngles.x, 0f, LocalAngles.z));
                    break;
                case ObjectRotator.RotaionAxis.Z:
                    this.mugObject.transform.rotation = Quaternion.Euler(new Vector3(LocalAngles.x, LocalAngles.y, 0f));
                    break;
            }
            this.saveGifFile = string.Concat(new string[]
            {
                UserDirectry,
                "/",
                UserFileName,
                "_Front",
                UserImageFormat
            });
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.recorder.RecordingS = true;
            this.Do_Rotation();
            this.saveGifFile = string.Concat(new string[]
            {
                UserDirectry,
                "/",
                UserFileName,
                "_Right",
                UserImageFormat
            });
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.recorder.RecordingS = true;
            this.Do_Rotation();
            this.saveGifFile = string.Concat(new string[]
            {
                UserDirectry,
                "/",
                UserFileName,
                "_Back",
                UserImageFormat
            });
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.recorder.RecordingS = true;
            this.Do_Rotation();
            this.saveGifFile = string.Concat(new string[]
            {
                UserDirectry,
                "/",
                UserFileName,
                "_Left",
                UserImageFormat
            });
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.mugObject.transform.rotation = backup_rotation;
            this.bRotate = true;
            this.Is4Angle = false;
            yield return null;
            yield break;
        }

        /// <summary>
        /// Turns mugObject 90 degrees about its ObjectRotator axis in local space, the default for
        /// Transform.Rotate. Any other axis value leaves it unchanged.
        /// </summary>
        private void Do_Rotation()
        {
            switch (this.mugObject.GetComponent<ObjectRotator>().rotaionAxis)
            {
                case ObjectRotator.RotaionAxis.X:
                    this.mugObject.transform.Rotate(new Vector3(90f, 0f, 0f));
                    return;
                case ObjectRotator.RotaionAxis.Y:
                    this.mugObject.transform.Rotate(new Vector3(0f, 90f, 0f));
                    return;
                case ObjectRotator.RotaionAxis.Z:
                    this.mugObject.transform.Rotate(new Vector3(0f, 0f, 90f));
                    return;
                default:
                    return;
            }
        }

        /// <summary>
        /// Same four-shot sequence with fixed Y angles of 0, 90, 180 and 270, written to S1.png to
        /// S4.png under persistentDataPath without a file dialog.
        /// </summary>
        public IEnumerator CapureScreenS()
        {
            this.recorder.RecordingS = true;
            this.bRotate = false;
            this.mugObject.transform.eulerAngles = new Vector3(0f, 0f, 0f);
            this.saveGifFile = Application.persistentDataPath + "/S1.png";
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.recorder.RecordingS = true;
            this.mugObject.transform.eulerAngles = new Vector3(0f, 90f, 0f);
            this.saveGifFile = Application.persistentDataPath + "/S2.png";
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.recorder.RecordingS = true;
            this.mugObject.transform.eulerAngles = new Vector3(0f, 180f, 0f);
            this.saveGifFile = Application.persistentDataPath + "/S3.png";
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.recorder.RecordingS = true;
            this.mugObject.transform.eulerAngles = new Vector3(0f, 270f, 0f);
            this.saveGifFile = Application.persistentDataPath + "/S4.png";
            base.StartCoroutine(this.GifSave());
            yield return new WaitUntil(() => !this.recorder.RecordingS);
            this.bRotate = true;
            yield return null;
            yield break;
        }

        /// <summary>
        /// Hides the quality panel, stores the choice for WaitForGIFMyExporter and asks for a .gif
        /// path. An empty path cancels the export.
        /// </summary>
        public void SaveGifWithQuality(int quality)
        {
            this.qualityPanel.gameObject.SetActive(false);
            this.qualityChosen = quality;
            this.saveGifFile = StandaloneFileBrowser.SaveFilePanel("Save File", string.Empty, "Mug Animation", "gif");
            Debug.Log(this.saveGifFile);
            if (this.saveGifFile == string.Empty)
            {
                return;
            }
            base.StartCoroutine(this.WaitForGIFMyExporter());
        }

        /// <summary>
        /// Reads the stored OBVOLIA count, subtracts one and writes it back on every call,
        /// including calls that then show the quality panel to a registered user.
        /// </summary>
        public void SaveGif()
        {
            this.LastButton = 2;
            this.MockupLimit = PlayerPrefs.GetInt("OBVOLIA");
            this.MockupLimit--;
            // With OBVOLIA at 1 the decrement gives 0 and a free user sees BuyPro. Registered users
            // (ads false) always get the quality panel.
            if (this.MockupLimit < 1 && this.ads)
            {
                this.BuyPro.SetActive(true);
            }
            else
            {
                this.qualityPanel.gameObject.SetActive(true);
            }
            PlayerPrefs.SetInt("OBVOLIA", this.MockupLimit);
        }

        public void OpenFirstAd()
        {
        }

        /// <summary>
        /// Builds a new texture of the target size by sampling the source bilinearly at normalised
        /// coordinates. Worked: a target width of 4 samples u at 0, 0.25, 0.5 and 0.75.
        /// </summary>
        private Texture2D ScaleTexture(Texture2D source, int targetWidth, int targetHeight)
        {
            Texture2D texture2D = new Texture2D(targetWidth, targetHeight, source.format, false);
            for (int i = 0; i < texture2D.height; i++)
            {
                for (int j = 0; j < texture2D.width; j++)
                {
                    Color pixelBilinear = source.GetPixelBilinear((float)j / (float)texture2D.width, (float)i / (float)texture2D.height);
                    texture2D.SetPixel(j, i, pixelBilinear);
                }
            }
            texture2D.Apply();
            return texture2D;
        }

        /// <summary>
        /// Performs the same bilinear resampling as ScaleTexture.
        /// </summary>
        private Texture2D ScaleTexture1(Texture2D source, int targetWidth, int targetHeight)
        {
            Texture2D texture2D = new Texture2D(targetWidth, targetHeight, source.format, false);
            for (int i = 0; i < texture2D.height; i++)
            {
                for (int j = 0; j < texture2D.width; j++)
                {
                    Color pixelBilinear = source.GetPixelBilinear((float)j / (float)texture2D.width, (float)i / (float)texture2D.height);
                    texture2D.SetPixel(j, i, pixelBilinear);
                }
            }
            texture2D.Apply();
            return texture2D;
        }

        /// <summary>
        /// With reset, creates a fresh 2048x860 RGBA32 clamped texture and assigns it straight away
        /// to the front materials and the custom list. It also starts a capture that fills the
        /// texture at the end of the frame. Because the materials hold this same texture object,
        /// the pixels appear on them once the capture applies. Without reset, only the capture
        /// runs, into the existing texture2D.
        /// </summary>
        public void RedrawTexture(float x, float y, bool reset = false)
        {
            if (reset)
            {
                this.texture2D = new Texture2D(2048, 860, TextureFormat.RGBA32, false);
                this.texture2D.wrapMode = TextureWrapMode.Clamp;
                base.StartCoroutine(this._CaptureFrontView());
                this.cupMaterial.SetTexture("_BaseColorMap", this.texture2D);
                this.movieMaterial.SetTexture("_BaseColorMap", this.texture2D);
                this.last.SetTexture("_BaseColorMap", this.texture2D);
                this.mug8.SetTexture("_BaseColorMap", this.texture2D);
                this.cooler.SetTexture("_BaseColorMap", this.texture2D);
                this.TshirtMaterial1.SetTexture("_BaseColorMap", this.texture2D);
                this.vs_set_Texture_CustomMaterials(this.texture2D);
                return;
            }
            base.StartCoroutine(this._CaptureFrontView());
        }

        /// <summary>
        /// Waits for the end of the frame so the editor's front render texture has been drawn. It
        /// then copies that render texture into texture2D from the origin, applies it and pushes it
        /// to the materials. RenderTexture.active is saved and restored so other rendering keeps
        /// its target. texture2D must exist and be at least as large as Front_RT before this runs.
        /// </summary>
        public IEnumerator _CaptureFrontView()
        {
            yield return new WaitForEndOfFrame();
            RenderTexture active = RenderTexture.active;
            RenderTexture.active = Vs_Editor.Instance.Front_RT;
            this.texture2D.ReadPixels(new Rect(0f, 0f, Vs_Editor.Instance.Front_RT.width, Vs_Editor.Instance.Front_RT.height), 0, 0);
            this.texture2D.Apply();
            this.SetTexturefront();
            RenderTexture.active = active;
            yield break;
        }

        /// <summary>
        /// Back-view counterpart: copies Back_RT into _BackTex2d and pushes it through
        /// SetTextureBack.
        /// </summary>
        public IEnumerator _CaptureBackView()
        {
            yield return new WaitForEndOfFrame();
            RenderTexture active = RenderTexture.active;
            RenderTexture.active = Vs_Editor.Instance.Back_RT;
            this._BackTex2d.ReadPixels(new Rect(0f, 0f, Vs_Editor.Instance.Back_RT.width, Vs_Editor.Instance.Back_RT.height), 0, 0);
            this._BackTex2d.Apply();
            this.SetTextureBack();
            RenderTexture.active = active;
            yield break;
        }

        /// <summary>
        /// For items 18, 30 and 35 to 38, a missing front texture is replaced by FullBlack. For any
        /// other item with no texture, the editor view is reset. The texture, possibly null, then
        /// goes to cupMaterial and to one extra material for items 4 and 7, 8, 9, 16, 17, 19 or 21.
        /// It also goes to every material in vs_All_Materials.
        /// </summary>
        private void SetTexturefront()
        {
            if (new int[]
            {
                38,
                37,
                36,
                35,
                18,
                30
            }.Contains(this.cupIndex) && this.texture2D == null)
            {
                this.texture2D = this.FullBlack;
            }
            if (this.texture2D == null)
            {
                this.ResetImage();
            }
            this.cupMaterial.SetTexture("_BaseColorMap", this.texture2D);
            if (this.cupIndex == 4 || this.cupIndex == 7)
            {
                this.movieMaterial.SetTexture("_BaseColorMap", this.texture2D);
            }
            if (this.cupIndex == 9)
            {
                this.last.SetTexture("_BaseColorMap", this.texture2D);
            }
            if (this.cupIndex == 8)
            {
                this.mug8.SetTexture("_BaseColorMap", this.texture2D);
            }
            if (this.cupIndex == 16)
            {
                this.cooler.SetTexture("_BaseColorMap", this.texture2D);
            }
            if (this.cupIndex == 17)
            {
                this.TshirtMaterial1.SetTexture("_BaseColorMap", this.texture2D);
            }
            if (this.cupIndex == 19)
            {
                this.vs_Pillow_Material.SetTexture("_BaseColorMap", this.texture2D);
            }
            if (this.cupIndex == 21)
            {
                this.vs_MousePad_Material.SetTexture("_BaseColorMap", this.texture2D);
            }
            this.vs_set_Texture_CustomMaterials(this.texture2D);
        }

        /// <summary>
        /// With reset, allocates a fresh 2048x860 back texture and assigns it to the back materials
        /// without capturing. Without reset, it captures the back view into the existing
        /// _BackTex2d.
        /// </summary>
        public void RedrawTexture1(float x, float y, bool reset = false)
        {
            if (reset)
            {
                this._BackTex2d = new Texture2D(2048, 860, TextureFormat.RGBA32, false);
                this._BackTex2d.wrapMode = TextureWrapMode.Clamp;
                this.Tsirt2Material.SetTexture("_BaseColorMap", this._BackTex2d);
                this.vs_set_Texture_CustomMaterials_back(this._BackTex2d);
                return;
            }
            base.StartCoroutine(this._CaptureBackView());
        }

        private void SetTextureBack()
        {
            this.Tsirt2Material.SetTexture("_BaseColorMap", this._BackTex2d);
            this.vs_set_Texture_CustomMaterials_back(this._BackTex2d);
        }

        /// <summary>
        /// Loads the picked image and sizes its preview by the ratio between the preview area and
        /// the editor's original canvas size. It hands the sprite to Vs_Editor and redraws the
        /// front texture. An empty selection does nothing.
        /// </summary>
        public void OpenFile()
        {
            string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", string.Empty, string.Empty, true);
            if (paths.Length >= 1)
            {
                if (Vs_Editor.Instance.Can_Editor_Panel.activeInHierarchy)
                {
                    Vs_Editor.Instance.AddImageLayer();
                }
                if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    paths[0] = paths[0].Substring(7);
                    paths[0] = WWW.UnEscapeURL(paths[0]);
                }
                Debug.Log(paths[0]);
                int previewWidth = (int)Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x;
                int previewHeight = (int)Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y;
                Debug.Log(string.Concat(new object[]
                {
                    "WB size: ",
                    previewWidth,
                    " ",
                    previewHeight
                }));
                // Worked: a 512-wide preview over a 2048-wide original canvas gives scaleX 0.25,
                // so a 2048-pixel image is shown 512 wide.
                float scaleX = previewWidth / Vs_Editor.Instance.Canvas_Size_Orignal.x;
                float scaleY = previewHeight / Vs_Editor.Instance.Canvas_Size_Orignal.y;
                this.myTex = this.LoadPNG(paths[0]);
                this.myTex.wrapMode = TextureWrapMode.Clamp;
                this.OrignalH = this.myTex.height;
                this.OrignalW = this.myTex.width;
                Rect rect = new Rect(0f, 0f, this.myTex.width, this.myTex.height);
                int shownWidth = (int)(this.myTex.width * scaleX);
                int shownHeight = (int)(this.myTex.height * scaleY);
                Vs_Editor.Instance.SetImage(Sprite.Create(this.LoadPNG(paths[0]), rect, Vector2.zero), new Vector3(shownWidth, shownHeight), new Vector2(this.OrignalW, this.OrignalH));
                this.RedrawTexture(0f, 0f, false);
                Vs_Editor.Instance.Action_Resize(-1);
                Vs_Editor.Instance.Action_Move(-1);
                Debug.Log("Image set, cup index: " + this.cupIndex);
                if (Vs_Editor.Instance.Can_Editor_Panel.activeInHierarchy)
                {
                    Vs_Editor.Instance.SetMaxPropotional();
                }
                else
                {
                    Vs_Editor.Instance.SetMaxPropotional(1);
                }
                // The second RedrawTexture after PoloShirtInit pushes the captured texture onto
                // the material list as it stands for the chosen polo side.
                this.PoloShirtInit();
                this.RedrawTexture(0f, 0f, false);
            }
        }

        /// <summary>
        /// Back-side import. It follows the same flow as OpenFile but passes true to SetImage and
        /// ends with RedrawTexture1 to capture the back view. OrignalW and OrignalH are left
        /// unchanged.
        /// </summary>
        public void OpenFile1()
        {
            string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", string.Empty, string.Empty, true);
            if (paths.Length >= 1)
            {
                if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    paths[0] = paths[0].Substring(7);
                    paths[0] = WWW.UnEscapeURL(paths[0]);
                }
                Debug.Log(paths[0]);
                int previewWidth = (int)Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x;
                int previewHeight = (int)Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y;
                Debug.Log(string.Concat(new object[]
                {
                    "WB size: ",
                    previewWidth,
                    " ",
                    previewHeight
                }));
                float scaleX = previewWidth / Vs_Editor.Instance.Canvas_Size_Orignal.x;
                float scaleY = previewHeight / Vs_Editor.Instance.Canvas_Size_Orignal.y;
                this.myTex2 = this.LoadPNG(paths[0]);
                this.myTex2.wrapMode = TextureWrapMode.Clamp;
                Rect rect = new Rect(0f, 0f, this.myTex2.width, this.myTex2.height);
                int shownWidth = (int)(this.myTex2.width * scaleX);
                int shownHeight = (int)(this.myTex2.height * scaleY);
                Debug.Log("Image set, cup index: " + this.cupIndex);
                Vs_Editor.Instance.SetImage(Sprite.Create(this.LoadPNG(paths[0]), rect, new Vector2(0f, 0f)), new Vector3(shownWidth, shownHeight), true);
                this.RedrawTexture(0f, 0f, false);
                Vs_Editor.Instance.Action_Resize(-1);
                Vs_Editor.Instance.Action_Move(-1);
                this.PoloShirtInit();
                this.RedrawTexture1(0f, 0f, false);
                if (Vs_Editor.Instance.Can_Editor_Panel.activeInHierarchy)
                {
                    Vs_Editor.Instance.SetMaxPropotional();
                    return;
                }
                Vs_Editor.Instance.SetMaxPropotional(1);
            }
        }

        /// <summary>
        /// Loads the picked image into the background material's _UnlitColorMap. LoadPNG yields
        /// null for a path that does not exist.
        /// </summary>
        public void OpenFileForBackground()
        {
            string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", string.Empty, string.Empty, true);
            if (paths.Length >= 1)
            {
                if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    paths[0] = paths[0].Substring(7);
                    paths[0] = WWW.UnEscapeURL(paths[0]);
                }
                Debug.Log(paths[0]);
                this.vs_BackGroundImage_Material.SetTexture("_UnlitColorMap", this.LoadPNG(paths[0]));
                return;
            }
        }

        public void RotateByMouse()
        {
            Vector3 mousePosition = Input.mousePosition;
            // The camera's height above this object is used as the depth, so ScreenToWorldPoint
            // lands on the object's horizontal plane. This works for a camera looking down.
            mousePosition.z = Camera.main.transform.position.y - base.transform.position.y;
            Vector3 mouseWorld = Camera.main.ScreenToWorldPoint(mousePosition);
            // Mathf.Rad2Deg converts radians to degrees. The angle faces the object toward the mouse on
            // the XZ plane.
            float angle = -Mathf.Atan2(base.transform.position.z - mouseWorld.z, base.transform.position.x - mouseWorld.x) * Mathf.Rad2Deg;
            // A Slerp fraction of slider value × deltaTime eases the rotation toward the target
            // angle rather than snapping to it.
            base.transform.localRotation = Quaternion.Slerp(base.transform.localRotation, Quaternion.Euler(0f, angle, 0f), this.speedSlider.value * Time.deltaTime);
        }

        /// <summary>
        /// Toggles spinning and stops or plays the item's video to match. Update swaps the play
        /// button sprite from bRotate on the next frame.
        /// </summary>
        public void ChangeRotation()
        {
            this.bRotate = !this.bRotate;
            if (!this.bRotate)
            {
                if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
                {
                    this.mugObject.GetComponentInChildren<VideoPlayer>().Stop();
                    return;
                }
            }
            else if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
            {
                this.mugObject.GetComponentInChildren<VideoPlayer>().Play();
            }
        }

        /// <summary>
        /// Stops Update's spin and zeroes the item's world angle on its spin axis (X, Z, otherwise
        /// Y), so recordings start from the same angle. A control value other than 1 does nothing.
        /// </summary>
        public void _Video_RotationMug(int control = 1)
        {
            if (control == 1)
            {
                this.bRotate = false;
                if (this.Rotation_x == ObjectRotator.RotaionAxis.X)
                {
                    this.mugObject.transform.eulerAngles = new Vector3(0f, this.mugObject.transform.eulerAngles.y, this.mugObject.transform.eulerAngles.z);
                    return;
                }
                if (this.Rotation_x == ObjectRotator.RotaionAxis.Z)
                {
                    this.mugObject.transform.eulerAngles = new Vector3(this.mugObject.transform.eulerAngles.x, this.mugObject.transform.eulerAngles.y, 0f);
                    return;
                }
                this.mugObject.transform.eulerAngles = new Vector3(this.mugObject.transform.eulerAngles.x, 0f, this.mugObject.transform.eulerAngles.z);
            }
        }

        /// <summary>
        /// Same mapping as getRotationTime without the log. Worked: step 3 gives 60 / 20 = 3
        /// seconds per turn.
        /// </summary>
        public float _VideoReocrd_SpinTime()
        {
            return 60f / this.ObjectRotation[(int)this.speedSlider.value];
        }

        /// <summary>
        /// Builds a vector holding the current world angle on the spin axis plus Degree and passes
        /// it to Transform.Rotate.
        /// </summary>
        public void _VideoReocrd_IncereseRotation(float Degree)
        {
            if (this.Rotation_x == ObjectRotator.RotaionAxis.X)
            {
                this.Rotation_me = Vector3.zero;
                this.Rotation_me.x = this.mugObject.transform.eulerAngles.x + Degree;
            }
            else if (this.Rotation_x == ObjectRotator.RotaionAxis.Z)
            {
                this.Rotation_me = Vector3.zero;
                this.Rotation_me.z = this.mugObject.transform.eulerAngles.z + Degree;
            }
            else
            {
                this.Rotation_me = Vector3.zero;
                this.Rotation_me.y = this.mugObject.transform.eulerAngles.y + Degree;
            }
            this.mugObject.transform.Rotate(this.Rotation_me);
        }

        private void Update()
        {
            // Escape calls Application.Quit, which OnApplicationQuit turns into the exit box
            // unless ExitApp allowed it. The same key press also closes an open progress panel
            // further down.
            bool keyDown = Input.GetKeyDown(KeyCode.Escape);
            if (keyDown)
            {
                Application.Quit();
            }
            if (this.bRotate)
            {
                if (this.playButton.image.sprite != this.playSprite)
                {
                    this.playButton.image.sprite = this.playSprite;
                }
            }
            else if (this.playButton.image.sprite != this.stopSprite)
            {
                this.playButton.image.sprite = this.stopSprite;
            }
            // Spins at 6 × turns-per-minute degrees per second, since 360° / 60 s = 6. Worked:
            // step 1 gives 8 turns per minute, 48° per second, about 0.8° per frame at 60 fps. The
            // static Freeze pauses this on every instance.
            if (this.bRotate && !Manager.Freeze)
            {
                if (this.Rotation_x == ObjectRotator.RotaionAxis.X)
                {
                    this.Rotation_me = Vector3.zero;
                    this.Rotation_me.x = 6f * this.ObjectRotation[(int)this.speedSlider.value] * Time.deltaTime;
                }
                else if (this.Rotation_x == ObjectRotator.RotaionAxis.Z)
                {
                    this.Rotation_me = Vector3.zero;
                    this.Rotation_me.z = 6f * this.ObjectRotation[(int)this.speedSlider.value] * Time.deltaTime;
                }
                else
                {
                    this.Rotation_me = Vector3.zero;
                    this.Rotation_me.y = 6f * this.ObjectRotation[(int)this.speedSlider.value] * Time.deltaTime;
                }
                this.mugObject.transform.Rotate(this.Rotation_me);
            }
            if (this.splashPanel.gameObject.activeSelf)
            {
                this.adText.text = string.Empty;
            }
            // While the GIF callbacks report saving, the progress text follows m_Progress.
            if (this.m_IsSaving)
            {
                this.progressBar.text = "Processing: " + this.m_Progress.ToString("0.0") + "%";
            }
            if (this.progressPanel.activeSelf && keyDown)
            {
                this.switchBack = true;
                this.m_IsSaving = false;
            }
            // switchBack is a one-shot flag. Export paths set it, and it is cleared here after the
            // options and side-ad panels come back. Registered copies then have their ad panels
            // hidden again.
            if (this.switchBack)
            {
                this.progressPanel.gameObject.SetActive(false);
                this.optionsPanel.gameObject.SetActive(true);
                this.sideAdPanel.gameObject.SetActive(true);
                this.switchBack = false;
                this.MoveCamera(true);
                if (!this.ads)
                {
                    this.splashPanel.SetActive(false);
                    this.mainAd.gameObject.SetActive(false);
                    this.sideAdPanel.gameObject.SetActive(false);
                }
            }
        }

        public void DisableAllAds()
        {
            // Reads ads from the static instance, not from this object.
            if (!Manager.myInstance.ads)
            {
                this.splashPanel.SetActive(false);
                this.mainAd.gameObject.SetActive(false);
                this.sideAdPanel.gameObject.SetActive(false);
            }
        }

        private void MoveCamera(bool back)
        {
            if (back)
            {
                Color col;
                ColorUtility.TryParseHtmlString("#D9D9D9FF", out col);
            }
        }

        /// <summary>
        /// Worked: step 3 gives 3 s per turn, so with spin 2 RecordTime is (3 + 1) × 2 = 8 s.
        /// timeStart is taken before the 0.5 s wait, so capture runs about 7.5 s, or less if Escape
        /// is pressed. After stopping, it waits 2 s, resets RecordTime to 3, destroys Mcinstance
        /// and moves the captured file to saveGifFile. File.Move throws if that target already
        /// exists.
        /// </summary>
        private IEnumerator WaitForMovieCamera()
        {
            this.RecordTime = (this.getRotationTime() + 1f) * this.spin;
            Debug.Log("CStart");
            this.movieRecord = true;
            this.progressBar.text = "Recording...";
            this.progressPanel.gameObject.SetActive(true);
            if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
            {
                this.mugObject.GetComponentInChildren<VideoPlayer>().Stop();
                this.mugObject.GetComponentInChildren<VideoPlayer>().Play();
            }
            this.MoveCamera(false);
            float timeStart = Time.realtimeSinceStartup;
            yield return new WaitForSeconds(0.5f);
            VRCapture.Instance.StartCapture();
            while (Time.realtimeSinceStartup <= this.RecordTime + timeStart && !Input.GetKeyDown(KeyCode.Escape))
            {
                float progress = Time.realtimeSinceStartup - timeStart;
                progress = progress / this.RecordTime * 100f;
                this.progressBar.text = "Recording.." + progress.ToString("0.0") + "%";
                yield return null;
            }
            this.movieDirectory = new FileInfo(this.saveGifFile).Directory.FullName;
            Debug.Log("CStop");
            VRCapture.Instance.StopCapture();
            this.switchBack = true;
            this.movieRecord = false;
            this.progressPanel.gameObject.SetActive(false);
            yield return new WaitForSeconds(2f);
            this.RecordTime = 3f;
            UnityEngine.Object.Destroy(this.Mcinstance.gameObject);
            File.Move(VRCommonUtils.GIVENFILENAME, this.saveGifFile);
            yield break;
        }

        public void OpenWebsite()
        {
            Application.OpenURL("http://www.mugstore.example");
        }

        public void ContinueRotation()
        {
            this.bRotate = true;
        }

        public void StartMovieRecording()
        {
            // Free builds outside the editor get recordings from the RunTime counter, which starts
            // at 3. Once smr has brought it below 1, the buy button's click is invoked instead of
            // opening the MP4 panel. Worked: counts 3, 2 and 1 allow recording, then 0 blocks it.
            int @int = PlayerPrefs.GetInt("RunTime", 3);
            if (this.ads && !Application.isEditor && @int < 1)
            {
                vs_Control.My_Instance.BuyButton.GetComponent<Button>().onClick.Invoke();
                return;
            }
            this.Mp4Panel.SetActive(true);
        }

        /// <summary>
        /// Asks for an .mp4 path and records spin × seconds-per-turn with CameraCapture to the
        /// chosen folder plus a backslash plus the name without extension. Worked: spin 2 at step 2
        /// records 2 × 4 = 8 s. RunTime drops by one per recording. PlayVideo runs 1.4 s later to
        /// restart the item's video during the capture.
        /// </summary>
        public void smr()
        {
            int num = PlayerPrefs.GetInt("RunTime", 3);
            this.bRotate = true;
            this.saveGifFile = StandaloneFileBrowser.SaveFilePanel("Save Folder", string.Empty, "Animation", "mp4");
            if (string.IsNullOrEmpty(this.saveGifFile))
            {
                return;
            }
            string text = Path.GetFileNameWithoutExtension(this.saveGifFile);
            this.movieFilename = text;
            this.movieDirectory = new FileInfo(this.saveGifFile).Directory.FullName;
            this.movieDirectory += "\\";
            this.movieFilename += string.Empty;
            float time = (float)this.spin * this._VideoReocrd_SpinTime();
            Debug.Log("It will take " + time);
            string path = this.movieDirectory + text;
            FFmpegOut.CameraCapture.Instance.StartRecording(time, path);
            num--;
            PlayerPrefs.SetInt("RunTime", num);
            base.Invoke("PlayVideo", 1.4f);
        }

        private void PlayVideo()
        {
            if (this.mugObject.GetComponentInChildren<VideoPlayer>() != null)
            {
                this.mugObject.GetComponentInChildren<VideoPlayer>().Stop();
                this.mugObject.GetComponentInChildren<VideoPlayer>().Play();
            }
        }

        /// <summary>
        /// Stores the chosen polo side and applies it immediately.
        /// </summary>
        public void selectSide(bool Side)
        {
            this.polo_side_selection = Side;
            this.PoloShirtInit();
        }

        /// <summary>
        /// true shows the right side material at alpha 1 and hides the left at alpha 0, and false
        /// does the reverse. The visible side is added to vs_All_Materials and the hidden one
        /// removed, so artwork pushes reach only the visible side.
        /// </summary>
        public void PoloShirtInit()
        {
            if (this.polo_side_selection)
            {
                this.RightSideMaterial.SetFloat("_Alpha", 1f);
                this.LeftSideMaterial.SetFloat("_Alpha", 0f);
                if (this.vs_All_Materials.Contains(this.LeftSideMaterial))
                {
                    this.vs_All_Materials.Remove(this.LeftSideMaterial);
                }
                if (!this.vs_All_Materials.Contains(this.RightSideMaterial))
                {
                    this.vs_All_Materials.Add(this.RightSideMaterial);
                    return;
                }
            }
            else
            {
                this.LeftSideMaterial.SetFloat("_Alpha", 1f);
                this.RightSideMaterial.SetFloat("_Alpha", 0f);
                if (this.vs_All_Materials.Contains(this.RightSideMaterial))
                {
                    this.vs_All_Materials.Remove(this.RightSideMaterial);
                }
                if (!this.vs_All_Materials.Contains(this.LeftSideMaterial))
                {
                    this.vs_All_Materials.Add(this.LeftSideMaterial);
                }
            }
        }

        /// <summary>
        /// Returns a sprite of the picked image with its pivot at the corner, or null when nothing
        /// is picked.
        /// </summary>
        public Sprite OpenWM()
        {
            string[] paths = StandaloneFileBrowser.OpenFilePanel("Open File", string.Empty, string.Empty, true);
            if (paths.Length >= 1)
            {
                if (Application.platform == RuntimePlatform.OSXPlayer)
                {
                    paths[0] = paths[0].Substring(7);
                    paths[0] = WWW.UnEscapeURL(paths[0]);
                }
                Texture2D texture2D = this.LoadPNG(paths[0]);
                texture2D.wrapMode = TextureWrapMode.Clamp;
                Rect rect = new Rect(0f, 0f, texture2D.width, texture2D.height);
                return Sprite.Create(this.LoadPNG(paths[0]), rect, Vector2.zero);
            }
            return null;
        }

        /// <summary>
        /// Builds a query string such as "user_id=1&amp;app_type=free&amp;mac_address=" followed by
        /// the value from GetMACAddress. app_type is "paid" only in the Registered state.
        /// </summary>
        public string UserInfoString()
        {
            string text = "user_id=1&";
            if (vs_Control.My_Instance.RetriveData() != vs_Control.ApplicationState.Registered)
            {
                text += "app_type=free";
            }
            else
            {
                text += "app_type=paid";
            }
            return text + "&mac_address=" + vs_Control.My_Instance.GetMACAddress();
        }

        /// <summary>
        /// Forwards the variant choice for the current cupIndex to ItemLauncher.
        /// </summary>
        public void ChangeVarient(int Varient)
        {
            ItemLauncher.Instance.ChangeVariant(this.cupIndex, Varient);
        }

        /// <summary>
        /// Offsets the index by one, so ver 0 selects variant 1.
        /// </summary>
        public void puzzler_select(int ver)
        {
            this.ChangeVarient(ver + 1);
        }

        public Camera VrDynac;

        [Header("MOV")]
        public GameObject MCapture;

        private GameObject Mcinstance;

        /// <summary>
        /// Set in OnEnable. DisableAllAds reads the ads flag through it.
        /// </summary>
        public static Manager myInstance;

        /// <summary>
        /// Static, so setting it pauses Update's spin on every Manager at once.
        /// </summary>
        public static bool Freeze;

        public GifRecorder _GifRecorder;

        public VRCaptureVideo _VRCaptureVideo;

        /// <summary>
        /// Mirrors the OBVOLIA PlayerPrefs count. dayCheck loads it and SaveGif decrements and
        /// stores it.
        /// </summary>
        private int MockupLimit;

        /// <summary>
        /// Mirrors the EDL count as dayCheck loads it.
        /// </summary>
        public int EditorLimit;

        public List<Manager.vs_Lang> LangData;

        public Material vs_BackGroundImage_Material;

        public GameObject ExitBox;

        /// <summary>
        /// Stays false until ExitApp runs. While false, OnApplicationQuit cancels every quit
        /// request.
        /// </summary>
        private bool AllowQuit;

        [Header("Pillow")]
        public GameObject vs_Pillow_Panel;

        public Material vs_Pillow_back_Material;

        public Texture vs_Pillow_linen_Texture;

        public Material vs_Pillow_Material;

        [Header("MousePad")]
        public GameObject vs_ui_MosePadSelection_Panel;

        public GameObject vs_MousePad_3mm;

        public GameObject vs_MousePad_5mm;

        public Material vs_MousePad_Material;

        /// <summary>
        /// Materials that receive the front artwork. PoloShirtInit and vs_set_material_color add
        /// and remove entries at run time.
        /// </summary>
        [Header("CustomMaterials")]
        public List<Material> vs_All_Materials;

        public List<Material> Vs_All_Materials_Back;

        /// <summary>
        /// Every material here receives the base colour passed to vs_set_material_color.
        /// </summary>
        public List<Material> Vs_Coller_affected_materials;

        public Texture2D FullBlack;

        public Sprite FullBlack1;

        [Header("Shoes")]
        public GameObject Shoes_Panel;

        public GameObject Tag_Panel;

        public Texture[] vs_Pre_Wallpapers;

        public GameObject vs_Wallpaper_object;

        [Header("Background")]
        public Material Prop_Background_Material_Main;

        public GameObject Prop_Background_Object;

        [Header("Polo")]
        public GameObject PoloSelection;

        [Header("Mp4 Panel")]
        public ToggleGroup VidQuality;

        public RenderTexture[] MyRenderes;

        public GameObject Mp4Panel;

        public GameObject Mug_Wine_Choose_Panel;

        /// <summary>
        /// Spin axis copied from the active item's ObjectRotator in ChangeCup. It starts as Y.
        /// </summary>
        public ObjectRotator.RotaionAxis Rotation_x = ObjectRotator.RotaionAxis.Y;

        /// <summary>
        /// Per-frame scratch vector. It is reset to zero before one axis is filled.
        /// </summary>
        private Vector3 Rotation_me = Vector3.zero;

        /// <summary>
        /// Background choice for screenshots: 0 white, 1 transparent, 2 wallpaper, and 3 keeps the
        /// current background.
        /// </summary>
        public Toggle[] Toggles_Bg_Type;

        public Toggle Toggles_Shot_type_Single;

        /// <summary>
        /// While true, GifSave leaves the background for CapureScreenS1 instead of restoring it
        /// after each shot.
        /// </summary>
        public bool Is4Angle;

        /// <summary>
        /// Back artwork texture, filled by _CaptureBackView and pushed by SetTextureBack.
        /// </summary>
        public Texture2D _BackTex2d;

        /// <summary>
        /// Front artwork texture, shared with every front material. _CaptureFrontView writes into
        /// it in place.
        /// </summary>
        public Texture2D texture2D;

        [HideInInspector]
        public float OrignalH;

        [HideInInspector]
        public float OrignalW;

        private bool bg_color_black = true;

        /// <summary>
        /// Full turns per movie recording, default 1, set by SetSpin.
        /// </summary>
        private int spin = 1;

        /// <summary>
        /// Background colour saved by SaveScreenshot(int) and restored by GifSave.
        /// </summary>
        private Color temp_selected_Bg = Color.black;

        /// <summary>
        /// Turns per minute for slider steps 0 to 3. Update spins at 6 × the value in degrees per
        /// second.
        /// </summary>
        private int[] ObjectRotation = new int[]
        {
            4,
            8,
            15,
            20
        };

        public string versionName = "14";

        public string hostUrl = "http://www.mugstore.example/MugAnimator30/";

        /// <summary>
        /// Seconds used by WaitForGIF. WaitForMovieCamera overwrites it and resets it to 3 when
        /// done.
        /// </summary>
        public float RecordTime = 3f;

        /// <summary>
        /// True while Update spins the item. Update also drives the play or stop sprite from this
        /// flag.
        /// </summary>
        public bool bRotate = true;

        public bool isSavingScreenShot;

        public GameObject mugObject;

        public Slider speedSlider;

        public Image imagePreview;

        public Material cupMaterial;

        public Material cupSideMaterial;

        public Material capBody;

        public Material capMesh;

        public GameObject optionsPanel;

        public GameObject progressPanel;

        public Text progressBar;

        public GameObject sideAdPanel;

        public RawImage sideAd;

        public RawImage bannerad;

        public GameObject splashPanel;

        public RawImage mainAd;

        public Text adText;

        public AddsInfo addsInfo;

        public GameObject Camera_Canvas_Box_Collider;

        /// <summary>
        /// Index of the active entry in ITEM_COLLECTION. Colour and texture code branches on its
        /// value.
        /// </summary>
        public int cupIndex;

        private float m_Progress;

        /// <summary>
        /// Set by OnGIFProcessingDone and cleared when saving ends or Escape cancels.
        /// </summary>
        public bool m_IsSaving;

        /// <summary>
        /// Output path shared by the screenshot, GIF and movie paths. Callers set it before
        /// starting GifSave or a recording.
        /// </summary>
        private string saveGifFile;

        /// <summary>
        /// One-shot request for Update to restore the option panels.
        /// </summary>
        private bool switchBack;

        public string movieDirectory;

        public string movieFilename;

        public Texture2D myTex;

        public float adjustY;

        public float TimeWhenAds;

        public bool movieRecord;

        public GameObject continueButton;

        public Sprite playSprite;

        public Sprite stopSprite;

        public Button playButton;

        public GameObject BuyPro;

        private string m_LastFile = string.Empty;

        public GameObject diffVersionPanel;

        public GameObject contactLink;

        public GameObject quickPanel;

        public GameObject cup2ColorPanel;

        public Material movieMaterial;

        public GameObject workbench;

        /// <summary>
        /// Starts true. Awake clears it for a registered copy, which suppresses the splash, ads and
        /// the SaveGif limit.
        /// </summary>
        public bool ads = true;

        public GameObject qualityPanel;

        public Image logoImage;

        public GifRecorder recorder;

        public Camera Camera_Recorder_ScrenTaker;

        public Image LangImage;

        public Sprite[] langSprite;

        public Dropdown langDropDown;

        public List<GameObject> ITEM_COLLECTION;

        public Button skip;

        public Text coutDown;

        public Material last;

        public Material mug8;

        public AdsCell ADS_APPSide;

        public AdsCell ADS_APPSplash;

        public AdsCell ADS_APPBanner;

        public RectTransform workArea;

        public Button buyNow;

        public Sprite buyMugSprite;

        public Material Tsirt2Material;

        public Material TshirtMaterial1;

        public Material TshirtMaterial2;

        public GameObject workBench2;

        public Image previewImage2;

        public Texture2D myTex2;

        public GameObject withoutTshirt;

        public GameObject withTshirt;

        public Text ImageText;

        public Text ImageTextFront;

        public Text ImageTextBack;

        public Text ResetText;

        public Text ResetText1;

        public Material cooler;

        private int LastButton;

        public Texture2D LastImage;

        public string LastGIF;

        /// <summary>
        /// LoadPNG scales images down to at most maxSizeW wide and maxSizeH tall.
        /// </summary>
        public int maxSizeW = 2048;

        public int maxSizeH = 870;

        public Manager.WorkBench MyWorkBenchs;

        [Header("ForPolo")]
        public Material LeftSideMaterial;

        public Material RightSideMaterial;

        public Material InvisibleMaterial;

        public Material visibleMaterial;

        /// <summary>
        /// Polo side: true for the right side material, false for the left.
        /// </summary>
        private bool polo_side_selection;

        /// <summary>
        /// GIF quality 1 to 3 set by SaveGifWithQuality. Other values make WaitForGIFMyExporter
        /// start no recording.
        /// </summary>
        private int qualityChosen = 1;

        [Serializable]
        public class Mugs
        {
            public GameObject MugObject;

            public int vs_MugNumber;

            public Material vs_DecalMaterial;

            public float smoothness = 0.764f;
        }

        /// <summary>
        /// Pairs one UI text with its English and German strings. vs_set_Lang writes one of the two
        /// into DataHolder.
        /// </summary>
        [Serializable]
        public class vs_Lang
        {
            public Text DataHolder;

            public string English;

            public string German;
        }

        [Serializable]
        public class WorkBench
        {
            public void SetData(int Bench, int state, int mugid = -1)
            {
            }

            public List<Manager.WorkBenchData> mydata = new List<Manager.WorkBenchData>();
        }

        /// <summary>
        /// Layout data for one workbench: its object, id, state, position, size, active flag,
        /// template and item index.
        /// </summary>
        [Serializable]
        public class WorkBenchData
        {
            public GameObject Workbench;

            public int WorkbenchID;

            public int state;

            public Vector3 Position;

            public Vector2 SizeDelta;

            public bool Active;

            public bool CopyFromTemplate;

            public Transform WbTemplate;

            public int mugindex;
        }
    }
}
