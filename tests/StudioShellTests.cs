/*
 * Exercises the studio shell scene. It covers boot-time quotas and language, the splash and exit
 * flow, display settings, item selection and filtering, colours and per-item options, rotation
 * playback, saved rotation profiles, and background and lighting controls. Each test instance
 * points the host's persistent data path at its own temporary folder, and Dispose resets the host
 * and deletes that folder. Boot builds only the shell and steps a few frames so start-up has run.
 * Reboot resets the host and boots again to show what survives a restart through PlayerPrefs.
 */
using System;
using System.IO;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.Rendering.HighDefinition;
using VelsaTra;
using Xunit;

namespace Tests
{
    public class StudioShellTests : IDisposable
    {
        /// <summary>
        /// A GUID in the folder name gives each test instance its own saved data.
        /// </summary>
        readonly string data = Path.Combine(Path.GetTempPath(), "studio-shell-" + Guid.NewGuid().ToString("N"));

        public StudioShellTests() => Host.PersistentDataPath = data;

        public void Dispose()
        {
            Host.Reset();
            Host.PersistentDataPath = null;
            Directory.Delete(data, true);
        }

        /// <summary>
        /// Two frames by default are enough for start-up to finish before the test acts.
        /// </summary>
        static StudioScene Boot(int frames = 2)
        {
            var s = StudioScene.Build().Shell();
            Host.Step(frames);
            return s;
        }

        /// <summary>
        /// Simulates a restart: host state is reset and the shell is built again, and the asserts
        /// after it show PlayerPrefs values survive.
        /// </summary>
        static void Reboot()
        {
            Host.Reset();
            Boot();
        }

        /// <summary>
        /// Local yaw in degrees, which Unity reports in the range 0 to 360; where wrap-around
        /// matters, comparisons go through Mathf.DeltaAngle.
        /// </summary>
        static float Angle(GameObject go) => go.transform.localEulerAngles.y;

        [Fact]
        public void BootSetsDailyQuotasLanguageAndLastItem()
        {
            // With last item 1 and language 1 saved before boot, the shirt is shown instead of
            // item 0 and labels are German. The daily quotas OBVOLIA and EDL are set to 15 and 10.
            PlayerPrefs.SetInt("_mylast_item", 1);
            PlayerPrefs.SetInt("lang", 1);
            var s = Boot();
            var m = s.Manager;
            Assert.True(m.ads);
            Assert.Equal((15, 10), (PlayerPrefs.GetInt("OBVOLIA"), PlayerPrefs.GetInt("EDL")));
            Assert.Equal("Vorderseite", m.ImageTextFront.text);
            Assert.True(m.splashPanel.activeSelf);
            Assert.Equal("Shirt", m.mugObject.name);
            Assert.True(m.mugObject.activeSelf && !m.ITEM_COLLECTION[0].activeSelf);
            Assert.Same(m.mugObject, MouseRotate.Instance.TargetObject);
            // Start's ChangeRotation turns off the spin ChangeCup started: the item is shown still until Play.
            Assert.False(m.bRotate);

            // dayCheck refills only once a full day has passed since PlayDate: 23 hours keeps the
            // quota at 2, and one day plus a minute resets it to 15.
            PlayerPrefs.SetInt("OBVOLIA", 2);
            PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now.AddHours(-23)));
            m.dayCheck();
            Assert.Equal(2, PlayerPrefs.GetInt("OBVOLIA"));
            PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now.AddDays(-1).AddMinutes(-1)));
            m.dayCheck();
            Assert.Equal(15, PlayerPrefs.GetInt("OBVOLIA"));
            // A PlayDate in the future leaves EditorLimit at 0, while a date that cannot be parsed
            // refills EDL to 10.
            PlayerPrefs.SetInt("EDL", 0);
            PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now.AddDays(2)));
            m.dayCheck();
            Assert.Equal(0, m.EditorLimit);
            PlayerPrefs.SetString("PlayDate", "not a date");
            m.dayCheck();
            Assert.Equal(10, PlayerPrefs.GetInt("EDL"));
        }

        [Fact]
        public void SplashSkipIsEnabledAfterFiveSeconds()
        {
            var m = Boot().Manager;
            // Frame counts are seconds divided by DeltaTime and truncated, so 4.5 s stays under
            // the five-second mark and 0.6 s more crosses it.
            Host.Step((int)(4.5f / Host.DeltaTime));
            Assert.False(m.skip.interactable);
            Host.Step((int)(0.6f / Host.DeltaTime));
            Assert.True(m.skip.interactable);
            Assert.Equal("Skip", m.coutDown.text);
            // Skipping hides the splash and turns on the camera canvas collider.
            m.skip.onClick.Invoke();
            Assert.False(m.splashPanel.activeSelf);
            Assert.True(m.Camera_Canvas_Box_Collider.activeSelf);
        }

        [Fact]
        public void EscapeAsksBeforeQuittingAndYesQuits()
        {
            var s = Boot();
            // Escape only opens the exit box; the host quits one frame after Yes.
            Host.Press(KeyCode.Escape);
            Host.Step(2);
            Assert.False(Host.HasQuit);
            Assert.True(s.Manager.ExitBox.activeSelf);
            s.ExitYes.onClick.Invoke();
            Host.Step(1);
            Assert.True(Host.HasQuit);
        }

        [Fact]
        public void LanguageSwitchTranslatesRegisteredTextsAndIsSaved()
        {
            var s = Boot();
            var m = s.Manager;
            Assert.Equal("Colour", s.ColourLabel.text);
            // Setting the dropdown value runs its change handler. It translates every registered
            // text, swaps the flag sprite and saves lang as 1.
            m.langDropDown.value = 1;
            Assert.Equal(("Farbe", "Rückseite", "Zurücksetzen", "Bild"), (s.ColourLabel.text, m.ImageTextBack.text, m.ResetText.text, m.ImageText.text));
            Assert.Same(m.langSprite[1], m.LangImage.sprite);
            Assert.Equal(1, PlayerPrefs.GetInt("lang"));
            // After 1.6 seconds LateObject is active and the overwritten label reads Farbe again,
            // so translations are applied again after start-up.
            s.ColourLabel.text = "?";
            Host.Step((int)(1.6f / Host.DeltaTime));
            Assert.True(s.LateObject.activeSelf);
            Assert.Equal("Farbe", s.ColourLabel.text);
        }

        [Fact]
        public void ChosenResolutionAndWindowModeAreRestored()
        {
            var s = Boot();
            var res = s.Settings.resolutiondropdown;
            // Nine resolutions are offered and 1920 x 1080 is selected at boot; index 2 gives 1280
            // x 720.
            Assert.Equal(9, res.options.Count);
            Assert.Equal("1920 x 1080", res.options[res.value].text);
            res.value = 2;
            // Setting isOn to its current value raises no change event, so the toggle is switched
            // on and back off to make the windowed choice register.
            s.FullscreenToggle.isOn = true;
            s.FullscreenToggle.isOn = false;
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
            // Resolution and window mode are applied again from saved settings after the restart.
            Reboot();
            Assert.Equal((1280, 720, false), (Screen.width, Screen.height, Screen.fullScreen));
        }

        [Fact]
        public void InfoLabelsAndItemTooltip()
        {
            var s = Boot();
            Assert.Equal("V 14", s.VersionLabel.text);
            Assert.Contains($"VRAM : {SystemInfo.graphicsMemorySize} MB\n GPU : {SystemInfo.graphicsDeviceName}", s.GpuLabel.text);
            // Slider value 3 shows in the readout as Speed step 3.
            s.Manager.speedSlider.value = 3;
            Assert.Equal("Speed step 3", s.SpeedReadout.GetComponent<UnityEngine.UI.Text>().text);
            var tip = s.Launcher.MugListMain[1].Item_Button.transform.GetChild(0).GetComponent<ToolTipComponent>();
            // Pointer enter with a null event shows the tooltip with the item name in capitals; it
            // hides itself again within about two seconds.
            tip.OnPointerEnter(null);
            Assert.True(ToolTipManager.Instance.ToolTipObject.activeSelf);
            Assert.Equal("T-SHIRT", ToolTipManager.Instance.ToolTip_Text.text);
            Host.Step((int)(2.1f / Host.DeltaTime));
            Assert.False(ToolTipManager.Instance.ToolTipObject.activeSelf);
        }

        [Fact]
        public void MessageBoxUsesTheTableOfTheLanguageAndArrowsScroll()
        {
            var s = Boot();
            var c = s.Control;
            // A code alone is looked up in the current language's message table. With a message
            // passed, as for 404, that text is shown as given and only the header follows the
            // language.
            c.ShowResult(104);
            Assert.True(c.vs_Msg_Panel.activeSelf);
            Assert.Equal(("Error", "Invalid licence key"), (c.msg_Header.text, c.msg_Message.text));
            s.Manager.langDropDown.value = 1;
            c.ShowResult(404, "Server down");
            Assert.Equal(("Fehler", "Server down"), (c.msg_Header.text, c.msg_Message.text));
            // Each arrow moves the horizontal scrollbar by a fixed step: two forward and one back
            // from 0.5 end at 0.55, which makes the step 0.05.
            c.Scrollbar_H.value = 0.5f;
            s.NextArrow.onClick.Invoke();
            s.NextArrow.onClick.Invoke();
            s.PrevArrow.onClick.Invoke();
            Assert.Equal(0.55f, c.Scrollbar_H.value, 3);
        }

        [Fact]
        public void ClickingAnItemShowsItAndRemembersIt()
        {
            var s = Boot();
            var m = s.Manager;
            // Clicking item 1 saves it as the last item and shows only that item. It also makes
            // the item the rotation target and switches the side panels to the shirt ones.
            s.Launcher.MugListMain[1].Item_Button.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.Equal(1, PlayerPrefs.GetInt("_mylast_item"));
            Assert.True(m.ITEM_COLLECTION[1].activeSelf && !m.ITEM_COLLECTION[0].activeSelf);
            Assert.Same(m.ITEM_COLLECTION[1], MouseRotate.Instance.TargetObject);
            Assert.True(m.withTshirt.activeSelf && !m.withoutTshirt.activeSelf);
            Assert.True(m.PoloSelection.activeSelf && !m.Mug_Wine_Choose_Panel.activeSelf);
        }

        [Fact]
        public void FilterViewAndVariants()
        {
            var s = StudioScene.Build().Shell();
            // A variant entry of the mug, listed first; Start gives it no button.
            var variant = UnityEngine.Object.Instantiate(s.Launcher.MugListMain[0]);
            variant.Is_Varient = true;
            s.Launcher.MugListMain.Insert(0, variant);
            Host.Step(2);
            var items = s.Launcher.MugListMain.GetRange(1, 2);
            // Filter 1 hides the first real item and keeps the second. Filter 3 shows the first
            // again along with the variant dropdown, where choice 1 leaves only its third variant
            // object active.
            s.FilterDropdown.value = 1;
            Assert.True(!items[0].Item_Button.activeSelf && items[1].Item_Button.activeSelf);
            s.FilterDropdown.value = 3;
            Assert.True(items[0].Item_Button.activeSelf);
            Assert.True(s.VariantDropdown.gameObject.activeInHierarchy);
            s.VariantDropdown.value = 1;
            Assert.Equal(new[] { false, false, true }, Array.ConvertAll(items[0].Varients, v => v.activeSelf));
            // Choosing the other item hides the variant dropdown.
            items[1].Item_Button.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.False(s.VariantDropdown.gameObject.activeInHierarchy);
            // On then off again, so the change event fires even if the toggle already read false;
            // afterwards the menu content is active and is the scroll rect's content.
            s.ViewToggle.isOn = true;
            s.ViewToggle.isOn = false;
            Assert.True(s.Launcher.Content_Menu.gameObject.activeSelf && !s.Launcher.Content_Item.gameObject.activeSelf);
            Assert.Same(s.Launcher.Content_Menu, s.Launcher.Scroll_Menu_Item.content);
        }

        [Fact]
        public void ColourButtonsAndGlitterGradients()
        {
            var s = Boot();
            var m = s.Manager;
            // A colour button sets both the side material's base colour and the glitter top
            // colour. Glitter preset 1 then sets blue and cyan, matching its button's gradient,
            // and turns on variant 1 of item 0.
            s.ColourButtons["#FF0000"].onClick.Invoke();
            Assert.Equal(Color.red, m.cupSideMaterial.GetColor("_BaseColor"));
            Assert.Equal(Color.red, s.GlitterMaterial.GetColor("Color_Top"));
            s.Glitter.buttons[1].onClick.Invoke();
            Assert.Equal((Color.blue, Color.cyan), (s.GlitterMaterial.GetColor("Color_Top"), s.GlitterMaterial.GetColor("Color_Bottom")));
            Assert.Equal(Color.blue, s.Glitter.buttons[1].GetComponent<UIGradient>().m_color1);
            Assert.True(s.Launcher.MugListMain[0].Varients[1].activeSelf);
        }

        [Fact]
        public void PerItemOptions()
        {
            var s = Boot();
            var m = s.Manager;
            // Pillow option 1 clears the back texture, and option 0 puts the linen texture back.
            s.PillowDropdown.value = 1;
            Assert.Null(m.vs_Pillow_back_Material.GetTexture("_BaseColorMap"));
            s.PillowDropdown.value = 0;
            Assert.Same(m.vs_Pillow_linen_Texture, m.vs_Pillow_back_Material.GetTexture("_BaseColorMap"));
            s.MousePadDropdown.value = 2;
            Assert.True(m.vs_MousePad_5mm.activeSelf && !m.vs_MousePad_3mm.activeSelf);
            // Switching the polo side makes the right side fully opaque and the left invisible,
            // and only the right material is kept in vs_All_Materials.
            s.PoloSideToggle.isOn = true;
            Assert.Equal((1f, 0f), (m.RightSideMaterial.GetFloat("_Alpha"), m.LeftSideMaterial.GetFloat("_Alpha")));
            Assert.Contains(m.RightSideMaterial, m.vs_All_Materials);
            Assert.DoesNotContain(m.LeftSideMaterial, m.vs_All_Materials);
        }

        [Fact]
        public void PlayTurnsTheItemAtTheChosenSpeed()
        {
            var s = Boot();
            var m = s.Manager;
            var mug = m.mugObject;
            // At speed 2 the item turns 90 degrees in one second of frames, rounded to the nearest
            // frame; DeltaAngle measures across the 360 wrap.
            m.speedSlider.value = 2;
            m.playButton.onClick.Invoke();
            var start = Angle(mug);
            Host.Step((int)Math.Round(1f / Host.DeltaTime));
            Assert.Equal(90f, Mathf.DeltaAngle(start, Angle(mug)), 1);
            // A second Play click stops the turn and shows stopSprite; the angle then holds until
            // Continue resumes it.
            m.playButton.onClick.Invoke();
            Host.Step(5);
            Assert.Same(m.stopSprite, m.playButton.image.sprite);
            var stopped = Angle(mug);
            Host.Step(5);
            Assert.Equal(stopped, Angle(mug));
            s.ContinueButton.onClick.Invoke();
            Host.Step(5);
            Assert.NotEqual(stopped, Angle(mug));
        }

        [Fact]
        public void RotationProfileIsSavedLoadedRestoredAndDeleted()
        {
            var s = Boot();
            var mug = s.Manager.mugObject;
            // Saving stores the current 40-degree yaw under the typed name in the
            // MUG_POS_USER_PROFIE preference, and loading puts it back after the item was zeroed.
            mug.transform.localEulerAngles = new Vector3(0, 40, 0);
            Host.TypeInto(s.Positions.Input_ProfileName, "Handle right");
            s.SaveProfileButton.onClick.Invoke();
            Assert.Contains("Handle right", PlayerPrefs.GetString("MUG_POS_USER_PROFIE"));
            mug.transform.localEulerAngles = Vector3.zero;
            s.LoadProfileButton.onClick.Invoke();
            Assert.Equal(40f, Angle(mug), 2);
            // With freeze on, the pose survives a restart: the rebooted item starts at 40 degrees.
            // Deleting the active, and only, profile then empties the dropdown.
            s.Positions.Toggle_freeze.isOn = true;
            Assert.True(Manager.Freeze);
            Reboot();
            Assert.Equal(40f, Angle(Manager.myInstance.mugObject), 2);
            PositionManager.Intance.Delete_Current_Active_Profile();
            Assert.Empty(PositionManager.Intance.Dropdown_Profiles.options);
        }

        [Fact]
        public void BackgroundImageWhiteBlackLightsAndTable()
        {
            var s = Boot();
            var m = s.Manager;
            var hd = m.Camera_Recorder_ScrenTaker.GetComponent<HDAdditionalCameraData>();
            // Background 2 sets a white camera background. Option 1 loads the image from the open
            // dialog into the wallpaper material, width 8, and shows the wallpaper. Option 0 sets
            // black and hides it.
            s.BackgroundDropdown.value = 2;
            Assert.Equal(Color.white, hd.backgroundColorHDR);
            var png = Path.Combine(data, "bg.png");
            var tex = new Texture2D(8, 4);
            File.WriteAllBytes(png, tex.EncodeToPNG());
            SFB.StandaloneFileBrowser.HostOpenAnswers.Enqueue(new[] { png });
            s.BackgroundDropdown.value = 1;
            Assert.Equal(8, m.vs_BackGroundImage_Material.GetTexture("_UnlitColorMap").width);
            Assert.True(m.vs_Wallpaper_object.activeSelf);
            s.BackgroundDropdown.value = 0;
            Assert.Equal(Color.black, hd.backgroundColorHDR);
            Assert.False(m.vs_Wallpaper_object.activeSelf);
            // Each toggle goes on then off so its off handler runs even if it started off;
            // afterwards every light and the table are inactive.
            s.LightsToggle.isOn = true;
            s.LightsToggle.isOn = false;
            s.TableToggle.isOn = true;
            s.TableToggle.isOn = false;
            Assert.True(s.Lights.Lights.TrueForAll(l => !l.activeSelf) && !s.Table.activeSelf);
        }
    }
}
