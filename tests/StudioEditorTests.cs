/*
 * xUnit tests that drive the studio editor scene through Host, which steps frames, drags, types
 * and records logs and opened URLs. File dialogs are answered from queues on
 * StandaloneFileBrowser. Each test builds the scene, presses buttons by invoking their onClick,
 * steps frames until results settle, then checks layers, textures, PlayerPrefs and written files.
 * xUnit creates a fresh instance per test, so the constructor and Dispose give every test its own
 * data folder and empty dialog queues.
 */
using System;
using System.IO;
using System.Linq;
using Example;
using SFB;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

namespace Tests
{
    public class StudioEditorTests : IDisposable
    {
        /// <summary>
        /// A GUID in "N" format makes the folder unique, so tests never see each other's written
        /// images.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "h8_" + Guid.NewGuid().ToString("N"));

        public StudioEditorTests()
        {
            Directory.CreateDirectory(dir);
            // Files the editor writes to its persistent data path, such as Image1.png and
            // vprinter.jpg, land in this folder.
            Host.PersistentDataPath = dir;
            // Leftover answers from an earlier test would otherwise be used by the next dialog.
            StandaloneFileBrowser.HostOpenAnswers.Clear();
            StandaloneFileBrowser.HostSaveAnswers.Clear();
        }

        public void Dispose()
        {
            // Host is reset first; StreamingAssetsPath is cleared too, since the print test sets
            // it.
            Host.Reset();
            Host.PersistentDataPath = Host.StreamingAssetsPath = null;
            // The recursive delete also removes the images and files the tests wrote.
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// Writes a solid-colour RGBA PNG into the test folder and returns its path, ready to queue
        /// as a dialog answer.
        /// </summary>
        string Png(string name, int w, int h, Color c)
        {
            var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            t.SetPixels(Enumerable.Repeat(c, w * h).ToArray());
            var path = Path.Combine(dir, name);
            File.WriteAllBytes(path, t.EncodeToPNG());
            return path;
        }

        // Opens the editor and imports a 400×200 front image, which becomes the fourth layer.
        void EditImportedArt(StudioScene s)
        {
            s.EnterEditor.onClick.Invoke();
            // The answer must be queued before the click, because the import's open dialog takes
            // it from the queue.
            StandaloneFileBrowser.HostOpenAnswers.Enqueue(new[] { Png("art.png", 400, 200, Color.green) });
            s.ImportFront.onClick.Invoke();
            // Two frames are stepped because the tests expect the import to finish within them.
            Host.Step(2);
        }

        StudioScene Start()
        {
            // Three frames are stepped before any test acts on the scene.
            var s = StudioScene.Build().Editing();
            Host.Step(3);
            return s;
        }

        [Fact]
        public void ImportingFrontAndBackPutsTheImagesOnTheProduct()
        {
            var s = Start();
            StandaloneFileBrowser.HostOpenAnswers.Enqueue(new[] { Png("front.png", 4096, 1000, Color.red) });
            s.ImportFront.onClick.Invoke();
            Host.Step(2);
            // The front import shows up as layer 101 and the back import as layer 201.
            var front = s.Editor.AllLayers.First(l => l.LayerID == 101);
            // A 4096 x 1000 image is expected at 2048 x 500, half on each side with the aspect
            // kept.
            Assert.Equal(new Vector2(2048, 500), new Vector2(front.Layer_Orignal_Image.img.sprite.texture.width, front.Layer_Orignal_Image.img.sprite.texture.height));
            // The product texture must be the very object the cup material uses as its base colour
            // map.
            Assert.Same(s.Manager.texture2D, s.Manager.cupMaterial.GetTexture("_BaseColorMap"));
            Assert.Equal(1160, s.Manager.texture2D.width);
            StandaloneFileBrowser.HostOpenAnswers.Enqueue(new[] { Png("back.png", 1000, 1740, Color.blue) });
            s.ImportBack.onClick.Invoke();
            Host.Step(2);
            var back = s.Editor.AllLayers.First(l => l.LayerID == 201).Layer_Orignal_Image.img.sprite.texture;
            // Likewise 1000 x 1740 becomes 500 x 870.
            Assert.Equal((500, 870), (back.width, back.height));
            Assert.Same(s.Manager._BackTex2d, s.Manager.Tsirt2Material.GetTexture("_BaseColorMap"));
            s.ResetArtwork.onClick.Invoke();
            Assert.All(s.Editor.AllLayers, l => Assert.False(l.Layer_Preview_Image.activeSelf));
            // After a reset, layer index 2 shows the FullBlack1 sprite.
            Assert.Same(s.Manager.FullBlack1, s.Editor.AllLayers[2].Layer_Orignal_Image.img.sprite);
        }

        [Fact]
        public void EditorEntriesSpendTheDailyQuotaThenOfferPro()
        {
            // A current PlayDate and EDL = 1 leave exactly one editor entry; the test expects it
            // spent to 0 on entering.
            PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now));
            PlayerPrefs.SetInt("EDL", 1);
            var s = Start();
            s.EnterEditor.onClick.Invoke();
            Assert.True(s.Editor.Can_Editor_Panel.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("EDL"));
            // The default canvas is 22 x 7 cm converted to pixels: centimetres times Dpi_settings
            // / 2.54.
            Assert.Equal(new Vector2(22f, 7f) * s.Editor.Dpi_settings / 2.54f, s.Editor.Canvas_Size_Orignal);
            var (front, back) = (s.Editor.Front_RT, s.Editor.Back_RT);
            s.PaperSize.value = 1;
            // Paper size 1 at 300 DPI: 29.7 * 300 / 2.54 = 3507.87 truncates to 3507, and 42 * 300
            // / 2.54 truncates to 4960.
            Assert.Equal(((int)(29.7f * 300 / 2.54f), (int)(42f * 300 / 2.54f)), (s.Editor.Front_RT.width, s.Editor.Front_RT.height));
            // The render textures of the previous size are released.
            Assert.True(Host.RunUntil(() => front == null && back == null, 2));
            s.Landscape.isOn = true;
            // Landscape puts the short side, 3507, on the height.
            Assert.Equal((int)(29.7f * 300 / 2.54f), s.Editor.Front_RT.height);
            Host.TypeInto(s.Editor.Size_X, "50");
            Host.Submit(s.Editor.Size_X);
            // Typing 50 and submitting is expected to give a canvas 45 cm wide, compared to two
            // decimal places.
            Assert.Equal(45 * s.Editor.Dpi_settings / 2.54f, s.Editor.Canvas_Size_Orignal.x, 2);
            s.Close.onClick.Invoke();
            s.EnterEditor.onClick.Invoke();
            // With the quota spent, a second entry keeps the panel closed and shows BuyPro.
            Assert.False(s.Editor.Can_Editor_Panel.activeSelf);
            Assert.True(s.Manager.BuyPro.activeSelf);
        }

        [Fact]
        public void LayersAreAddedMovedResizedOrderedAndDeleted()
        {
            var s = Start();
            var e = s.Editor;
            EditImportedArt(s);
            // The three starting layers plus the imported art.
            Assert.Equal(4, e.AllLayers.Count);
            var layer = e.AllLayers[3];
            Assert.Equal(e.SelectedLayerID, layer.LayerID);
            // The preview of the new layer goes under the front preview panel P1_FR_PR.
            Assert.Same(e.P1_FR_PR, layer.Layer_Preview_Image.transform.parent);
            var corner = layer.Layer_Preview_Image.GetComponentInChildren<ResizableImage>();
            var before = corner.m_transform.sizeDelta;
            // Dragging the layer moves it at its size; dragging its corner resizes it.
            Host.Drag(layer.Layer_Preview_Image, Vector2.zero, new Vector2(30, 20));
            // Ratio of full-size panel width to preview panel width; preview moves and sizes are
            // expected on the full-size image times this.
            var scale = e.P1_FR_OR.GetComponent<RectTransform>().sizeDelta.x / e.P1_FR_PR.GetComponent<RectTransform>().sizeDelta.x;
            Assert.Equal(30 * scale, layer.Layer_Orignal_Image.m_transform.anchoredPosition.x, 1);
            // The corner handle moves with the layer and keeps its size.
            Assert.Equal((new Vector2(30, 20), before), (corner.m_transform.anchoredPosition, corner.m_transform.sizeDelta));
            Host.Drag(corner.gameObject, Vector2.zero, new Vector2(-40, 0));
            // Dragging the corner 40 to the left narrows the width by 40 from the truncated
            // starting width.
            Assert.Equal((int)before.x - 40, corner.m_transform.sizeDelta.x);
            Assert.Equal(((int)before.x - 40) * scale, layer.Layer_Orignal_Image.m_transform.sizeDelta.x, 1);
            s.AddText.onClick.Invoke();
            Host.Step(1);
            var text = e.AllLayers[4];
            Assert.True(text.isTextLayer);
            var index = text.Layer_Preview_Image.transform.GetSiblingIndex();
            e.SelectLayer(text.LayerID);
            s.ToBack.onClick.Invoke();
            // ToBack lowers the text layer's preview by one sibling place.
            Assert.Equal(index - 1, text.Layer_Preview_Image.transform.GetSiblingIndex());
            s.DeleteLayer.onClick.Invoke();
            Host.Step(1);
            Assert.Equal(4, e.AllLayers.Count);
            // The deleted layer's preview is destroyed, which Unity's == reports as null.
            Assert.True(text.Layer_Preview_Image == null);
            e.SelectLayer(layer.LayerID);
            // Fit sizes the selected layer to the preview panel.
            s.Fit.onClick.Invoke();
            Assert.Equal(e.P1_FR_PR.GetComponent<RectTransform>().sizeDelta, corner.m_transform.sizeDelta);
        }

        [Fact]
        public void TextStyleReachesTheFullSizeText()
        {
            var s = Start();
            var e = s.Editor;
            s.EnterEditor.onClick.Invoke();
            s.AddText.onClick.Invoke();
            Host.Step(1);
            var text = e.AllLayers.Last().Layer_Orignal_Image.Orignal_Text;
            // Picks the last font in the list and expects the full-size text to use it by name.
            e.FontList.value = e.SystemFonts.Length - 1;
            Assert.Equal(e.SystemFonts.Last(), text.font.name);
            e.FontStyle_Bold.isOn = e.FontStyle_Italic.isOn = true;
            Assert.Equal(FontStyle.BoldAndItalic, text.fontStyle);
            e.Font_S.value = 80;
            // Moving the size slider updates both the input field text and the text's size.
            Assert.Equal(("80", 80), (e.Font_Size_IF.text, text.fontSize));
            Host.TypeInto(e.Font_Size_IF, "12");
            // Typing into the field and submitting sets the size back the other way.
            Host.Submit(e.Font_Size_IF);
            Assert.Equal(12, text.fontSize);
        }

        [Fact]
        public void ApplyingTheEditorWritesBothSidesAndDropsUserLayers()
        {
            var s = Start();
            s.EnterEditor.onClick.Invoke();
            s.AddText.onClick.Invoke();
            Host.Step(1);
            s.Apply.onClick.Invoke();
            // Forty frames give the save time to finish.
            Host.Step(40);
            // Both sides are written into the persistent data folder, i.e. this test's folder.
            Assert.True(File.Exists(Path.Combine(dir, "Image1.png")) && File.Exists(Path.Combine(dir, "Image2.png")));
            // The added text layer is dropped, leaving the three starting layers.
            Assert.Equal(3, s.Editor.AllLayers.Count);
            var front = s.Editor.AllLayers[0];
            Assert.True(front.Layer_Preview_Image.activeSelf);
            // The front layer then shows the product texture at its full width.
            Assert.Equal(s.Manager.texture2D.width, front.Layer_Orignal_Image.img.sprite.texture.width);
        }

        [Fact]
        public void FreeCopyCannotExportTheCanvas()
        {
            var s = Start();
            s.EnterEditor.onClick.Invoke();
            var target = Path.Combine(dir, "canvas.png");
            // A save answer is queued, so a failed check means the refusal came before any file
            // was written.
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(target);
            s.ExportCanvas.onClick.Invoke();
            // Waits up to 200 frames for BuyPro; the assert after it is what fails the test.
            Host.RunUntil(() => s.Manager.BuyPro.activeSelf, 200);
            Assert.True(s.Manager.BuyPro.activeSelf);
            Assert.False(File.Exists(target));
        }

        [Fact]
        public void PrintSpendsTheQuotaMirrorsAndCallsTheHelper()
        {
            var assets = Path.Combine(dir, "StreamingAssets");
            // The print helper is expected at this path under StreamingAssets, so the helper from
            // the repository's stubs folder is copied there.
            var helper = Path.Combine(assets, "ZenvilioPrint", "Windows", "ZenvilioPrint.exe");
            Directory.CreateDirectory(Path.GetDirectoryName(helper));
            File.Copy(Path.Combine(Root(), "stubs", "PrintHelper", "ZenvilioPrint.exe"), helper);
            Host.StreamingAssetsPath = assets;
            // One print is allowed; the test expects it spent to 0 right after the click.
            PlayerPrefs.SetInt("LTM_Print", 1);
            var s = Start();
            s.EnterEditor.onClick.Invoke();
            var tex = s.Manager.texture2D;
            // A white column at x = 0 of the product texture shows up on the right edge once
            // mirrored.
            for (var y = 0; y < tex.height; y++)
                tex.SetPixel(0, y, Color.white);
            s.Mirror.isOn = true;
            s.PrintButton.onClick.Invoke();
            Assert.Equal(0, PlayerPrefs.GetInt("LTM_Print"));
            var record = Path.Combine(Path.GetDirectoryName(helper), "printed.txt");
            // The helper is another process; a frame of the stand-in takes microseconds.
            Assert.True(Host.RunUntil(() => File.Exists(record) && File.ReadAllText(record).EndsWith("\n"), 5_000_000));
            var jpg = Path.Combine(dir, "vprinter.jpg");
            // The helper records the JPEG path and the 22 and 7 size, separated by '|'.
            Assert.Equal(jpg + "|22|7", File.ReadAllText(record).Trim());
            // The 2 x 2 size is only a start; LoadImage resizes the texture to the JPEG.
            var printed = new Texture2D(2, 2);
            printed.LoadImage(File.ReadAllBytes(jpg));
            // The bright column at the right edge and a dark left edge show the image was mirrored
            // horizontally.
            Assert.True(printed.GetPixel(printed.width - 1, 5).r > 0.8f && printed.GetPixel(0, 5).r < 0.2f);
            s.PrintButton.onClick.Invoke();
            // A second print with no quota left shows BuyPro instead.
            Assert.True(s.Manager.BuyPro.activeSelf);
        }


        [Fact]
        public void HandlesResizeFromAnEdgeOrACornerAndRotateTheLayer()
        {
            // This test builds the scene with more parts than Start does, then steps three frames.
            var s = StudioScene.Build().Commerce().Shell().Editing().Export();
            Host.Step(3);
            var e = s.Editor;
            EditImportedArt(s);
            var layer = e.AllLayers[3];
            var handles = layer.OBVOLIA_Transform.GetComponent<OBVOLIA_Transform_Control>();
            // Finds a handle's button object by its scale direction in the handle list.
            GameObject Handle(OBVOLIA_Transform_Control.ScaleDirection d) => handles.ALLControls.Find(c => c.ButtonName == d).Button_object.gameObject;
            var preview = handles.resizableimage.m_transform;
            // A zero-length drag selects the layer and shows its transform handles.
            Host.Drag(layer.Layer_Preview_Image, Vector2.zero, Vector2.zero);
            Assert.True(layer.OBVOLIA_Transform.activeSelf);
            var size = preview.sizeDelta;
            // An edge handle, grabbed where it sits, moves its edge with the pointer.
            foreach (var (d, by) in new[] { (OBVOLIA_Transform_Control.ScaleDirection.MiddleRight, new Vector2(25, 0)), (OBVOLIA_Transform_Control.ScaleDirection.TopCenter, new Vector2(0, 25)) })
            {
                // Each handle is grabbed where it sits on screen.
                Vector2 at = Handle(d).transform.position;
                Host.Drag(Handle(d), at, at + by);
                // The expected size accumulates: after both drags it is the start plus (25, 25).
                size += by;
                Assert.Equal(0f, (preview.sizeDelta - size).magnitude, 3);
            }
            var width = preview.sizeDelta.x + 40;
            // A bottom-right drag of (+40, -10) is expected to give width + 40 and height width /
            // 2, keeping the 400 x 200 art's 2:1 ratio.
            Host.Drag(Handle(OBVOLIA_Transform_Control.ScaleDirection.BottomRight), new Vector2(100, 100), new Vector2(140, 90));
            Assert.Equal(new Vector2(width, width / 2), preview.sizeDelta);
            var scale = e.P1_FR_OR.GetComponent<RectTransform>().sizeDelta.x / e.P1_FR_PR.GetComponent<RectTransform>().sizeDelta.x;
            // The full-size image follows at the preview-to-full scale.
            Assert.Equal(width * scale, layer.Layer_Orignal_Image.m_transform.sizeDelta.x, 1);
            Vector2 turn = Handle(OBVOLIA_Transform_Control.ScaleDirection.RotationTopRight).transform.position;
            // A zero-length drag on the rotation handle is expected to turn the layer clockwise by
            // 1 to 45 degrees, i.e. z from 315 to 359.
            Host.Drag(Handle(OBVOLIA_Transform_Control.ScaleDirection.RotationTopRight), turn, turn);
            var z = layer.Layer_Orignal_Image.m_transform.rotation.eulerAngles.z;
            Assert.InRange(z, 315f, 359f);
            // Preview and full-size image must share that angle.
            Assert.Equal(preview.rotation.eulerAngles.z, z, 3);
            // On the turned layer a corner follows the pointer along the layer's own width.
            width = preview.sizeDelta.x + 40;
            // The pointer moves 40 along the layer's turned x axis, so the width should grow by
            // exactly 40.
            Vector2 along = preview.rotation * new Vector3(40, 0);
            Host.Drag(Handle(OBVOLIA_Transform_Control.ScaleDirection.BottomRight), new Vector2(100, 100), new Vector2(100, 100) + along);
            Assert.Equal(width, preview.sizeDelta.x, 3);
        }

        [Fact]
        public void TextLayerTakesTypedTextAColourAndStaysPutInEditMode()
        {
            var s = Start();
            var e = s.Editor;
            s.EnterEditor.onClick.Invoke();
            s.AddText.onClick.Invoke();
            Host.Step(1);
            var layer = e.AllLayers.Last();
            var move = layer.Layer_Preview_Image.GetComponent<MovableImage>();
            var text = layer.Layer_Orignal_Image.Orignal_Text;
            s.TextColors[1].onClick.Invoke();
            // Colour button 1 is expected to be (255, 128, 0) and to show in the colour display
            // too.
            Assert.Equal((Color)new Color32(255, 128, 0, 255), text.color);
            Assert.Equal(text.color, e.FontColor_Display.color);
            var edit = layer.OBVOLIA_Transform.transform.Find("EditText").GetComponent<UnityEngine.UI.Button>();
            // The text input stays locked until EditText is pressed.
            Assert.False(move.InputField.interactable);
            edit.onClick.Invoke();
            Assert.True(move.InputField.interactable);
            Host.TypeInto(move.InputField, "Hello");
            // Clearing the selection ends typing, after which the full-size text must hold what
            // was typed.
            EventSystem.current.SetSelectedGameObject(null);
            Assert.Equal("Hello", text.text);
            var at = move.m_transform.anchoredPosition;
            Host.Drag(move.gameObject, Vector2.zero, new Vector2(30, 20));
            // While editing text, dragging does not move the layer.
            Assert.Equal(at, move.m_transform.anchoredPosition);
            // Pressing EditText again leaves edit mode, so the same drag moves it by (30, 20).
            edit.onClick.Invoke();
            Host.Drag(move.gameObject, Vector2.zero, new Vector2(30, 20));
            Assert.Equal(at + new Vector2(30, 20), move.m_transform.anchoredPosition);
        }

        // Leaving with the shirt shown: layer 101's preview sits on the hidden mug panel and is passed over, 102 is fitted.
        [Fact]
        public void LeavingTheEditorOnTheShirtFitsItsFrontLayer()
        {
            var s = Start();
            var e = s.Editor;
            // Picks the second product item, which the test treats as the shirt.
            s.Launcher.MugListMain[1].Item_Button.GetComponentInChildren<UnityEngine.UI.Button>().onClick.Invoke();
            StandaloneFileBrowser.HostOpenAnswers.Enqueue(new[] { Png("art.png", 400, 200, Color.green) });
            s.ImportFront.onClick.Invoke();
            Host.Step(2);
            var front = e.AllLayers.Single(l => l.LayerID == 102).Layer_Preview_Image.GetComponent<RectTransform>();
            var panel = e.P3_FR2_PR.GetComponent<RectTransform>().sizeDelta;
            // Before leaving, the front layer is not yet the panel's size, so the later check
            // shows a real change.
            Assert.NotEqual(panel, front.sizeDelta);
            s.EnterEditor.onClick.Invoke();
            s.Close.onClick.Invoke();
            // Within 200 frames after Close, layer 101 must be selected and layer 102's preview
            // fitted to P3_FR2_PR.
            Assert.True(Host.RunUntil(() => e.SelectedLayerID == 101 && front.sizeDelta.Equals(panel), 200));
            // Host.Logs is read under its lock; no exception may have been logged.
            lock (Host.Logs)
                Assert.DoesNotContain(Host.Logs, l => l.Type == LogType.Exception);
        }

        // Discard and Close leave without writing the sides and drop the user layers, as Apply does after writing.
        [Fact]
        public void DiscardAndCloseLeaveWithoutWritingAndDropUserLayers()
        {
            var s = Start();
            // Both buttons run in one test, so the Close pass starts from the state the Discard
            // pass left.
            foreach (var leave in new[] { s.Discard, s.Close })
            {
                s.EnterEditor.onClick.Invoke();
                s.AddText.onClick.Invoke();
                Host.Step(1);
                leave.onClick.Invoke();
                Host.Step(40);
                Assert.False(s.Editor.Can_Editor_Panel.activeSelf);
                Assert.Equal(3, s.Editor.AllLayers.Count);
                // Neither way of leaving writes a side image.
                Assert.False(File.Exists(Path.Combine(dir, "Image1.png")));
            }
        }

[Fact]
        public void WatermarkIsRefusedAndTheDataFolderOpens()
        {
            var s = Start();
            s.Watermark.onClick.Invoke();
            // The watermark is refused with BuyPro and its panel stays hidden.
            Assert.True(s.Manager.BuyPro.activeSelf);
            Assert.False(s.Launcher.Watermark_Panel.activeSelf);
            s.OpenData.onClick.Invoke();
            lock (Host.OpenedUrls)
                Assert.Contains(dir, Host.OpenedUrls);
        }

                /// <summary>
                /// CallerFilePath gives this source file's path, so two GetDirectoryName calls
                /// climb from the file past tests to the folder where stubs is looked up.
                /// </summary>
                static string Root([System.Runtime.CompilerServices.CallerFilePath] string here = "") => Path.GetDirectoryName(Path.GetDirectoryName(here));
    }
}
