/*
 * Drives the full studio scene through its export features and checks what each one leaves behind:
 * files on disk, PlayerPrefs counters, panel states, server requests and analytics events. Every
 * test instance gets its own temporary folder as the host's persistent data path. Dispose resets
 * the host, stops any local API server and deletes that folder. Tests build the scene with Start,
 * click buttons through onClick.Invoke and queue answers for the stubbed file dialogs. They then
 * advance frames with Host.Step or Host.RunUntil until the expected state appears.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Example;
using iTextSharp.text.pdf;
using SFB;
using StandIn;
using UnityEngine;
using UnityEngine.UI;
using VendorApi;
using Xunit;
using Path = System.IO.Path;

namespace Tests
{
    public class StudioExportTests : IDisposable
    {
        /// <summary>
        /// A GUID in the name gives each test instance, and xUnit makes one per test, a folder of
        /// its own; everything a test writes lands here and is removed in Dispose.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "h8b_" + Guid.NewGuid().ToString("N"));
        /// <summary>
        /// Only the tests that serve vendor data assign this, so Dispose stops it through the
        /// null-conditional call.
        /// </summary>
        ApiServer api;

        public StudioExportTests()
        {
            Directory.CreateDirectory(dir);
            Host.PersistentDataPath = dir;
            // The dialog answer queues are static, so answers left over from an earlier test are
            // cleared before this one can dequeue them.
            StandaloneFileBrowser.HostOpenAnswers.Clear();
            StandaloneFileBrowser.HostSaveAnswers.Clear();
        }

        public void Dispose()
        {
            // Host state is reset first, then the recursive delete removes every file the test
            // wrote, including subfolders such as vendor.
            Host.Reset();
            api?.Stop();
            Host.PersistentDataPath = Host.StreamingAssetsPath = null;
            Directory.Delete(dir, true);
        }

        /// <summary>
        /// The compiler fills in this source file's path, and two GetDirectoryName calls climb from
        /// tests/StudioExportTests.cs to the repository root. Test data is therefore found relative
        /// to the source, not the working directory.
        /// </summary>
        static string Root([CallerFilePath] string here = "") => Path.GetDirectoryName(Path.GetDirectoryName(here));

        /// <summary>
        /// Resolves the path under the test folder, creates its parent folders and writes a solid
        /// green PNG of w by h pixels. It returns the full path, which serves both files for the
        /// local server and images picked through the open dialog.
        /// </summary>
        string Png(string path, int w, int h)
        {
            path = Path.Combine(dir, path);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            var t = new Texture2D(w, h, TextureFormat.RGBA32, false);
            t.SetPixels(Enumerable.Repeat(Color.green, w * h).ToArray());
            File.WriteAllBytes(path, t.EncodeToPNG());
            return path;
        }

        /// <summary>
        /// Builds the scene with its commerce, shell, editing and export parts, then steps three
        /// frames so start-up code has run before any click.
        /// </summary>
        static StudioScene Start()
        {
            var s = StudioScene.Build().Commerce().Shell().Editing().Export();
            Host.Step(3);
            return s;
        }

        /// <summary>
        /// LoadImage replaces the 2x2 placeholder with the decoded image, so width and height then
        /// give the file's real pixel size.
        /// </summary>
        static (int w, int h) Size(string file)
        {
            var t = new Texture2D(2, 2);
            t.LoadImage(File.ReadAllBytes(file));
            return (t.width, t.height);
        }

        /// <summary>
        /// True once any analytics event named OnBuy has been recorded; the shared list is scanned
        /// under a lock on the list itself.
        /// </summary>
        static bool Bought()
        {
            lock (Host.AnalyticsEvents)
                return Host.AnalyticsEvents.Any(e => e.Name == "OnBuy");
        }

        [Fact]
        public void TemplatesAreBrowsedFromTheServerButUsingOneNeedsPro()
        {
            // Copies the stock vendor responses, then overwrites the two template endpoints with
            // one category, 7, whose image list names cake.png, which is served, and gone.png,
            // which has no file.
            var vendor = Path.Combine(dir, "vendor");
            Directory.CreateDirectory(vendor);
            foreach (var f in Directory.GetFiles(Path.Combine(Root(), "tests", "Data", "vendor")))
                File.Copy(f, Path.Combine(vendor, Path.GetFileName(f)));
            File.WriteAllText(Path.Combine(vendor, "get_templates.json"), "\uFEFF{\"ADS_APP\":[{\"category_id\":\"7\",\"category_name\":\"Birthday\"}]}");
            File.WriteAllText(Path.Combine(vendor, "get_template_images_7.json"), "\uFEFF{\"ADS_APP\":{\"path\":\"http://api.example/t/full/\",\"thumb_path\":"
                + "\"http://api.example/t/thumb/\",\"category_name\":\"Birthday\",\"category_images\":[{\"image_name\":\"cake.png\"},{\"image_name\":\"gone.png\"}]}}");
            // The thumbnail is 30x20 and the full image 300x200, so a later width check tells
            // which of the two was loaded.
            Png("vendor/t/thumb/cake.png", 30, 20);
            Png("vendor/t/full/cake.png", 300, 200);
            api = ApiServer.Start(0, vendor);
            // Requests to the API host name are redirected to this local server's port, so the
            // scene's URLs reach the files above.
            Host.HostMap["api.example"] = "127.0.0.1:" + api.Port;
            var s = Start();
            var t = s.Templates;
            s.EnterEditor.onClick.Invoke();
            s.TemplatesButton.onClick.Invoke();
            // The category row's third child holds its label and its second child the button that
            // opens the category's images.
            Assert.True(Host.RunUntil(() => t.Template_class_display_Parent.childCount == 1 && !t.Loading_screen.activeSelf, 5_000_000));
            var category = t.Template_class_display_Parent.GetChild(0);
            Assert.Equal("Birthday", category.GetChild(2).GetComponent<Text>().text);
            category.GetChild(1).GetComponent<Button>().onClick.Invoke();
            var thumbs = () => t.ImageData_display_Parent.GetComponentsInChildren<OBVOLIA_tempates_data_holder>();
            // The thumbnail that cannot be fetched ends showing its Load_Fail sprite, while the
            // first shows the 30-pixel-wide thumbnail, not the full image.
            Assert.True(Host.RunUntil(() => thumbs().Length == 2 && thumbs()[1].Thumbnail.sprite == thumbs()[1].Load_Fail, 5_000_000));
            Assert.Equal(30, thumbs()[0].Thumbnail.sprite.texture.width);
            int Asked(string path)
            {
                lock (api.Requests)
                    return api.Requests.Count(r => r == path);
            }
            // The missing thumbnail is requested five times before giving up. Retry resets the
            // sprite to Default_Sprite at once and runs another five attempts, ten in total.
            Assert.Equal(5, Asked("/t/thumb/gone.png"));
            var gone = thumbs()[1];
            gone.transform.Find("Retry").GetComponent<Button>().onClick.Invoke();
            Assert.Same(gone.Default_Sprite, gone.Thumbnail.sprite);
            Assert.True(Host.RunUntil(() => Asked("/t/thumb/gone.png") == 10 && gone.Thumbnail.sprite == gone.Load_Fail, 5_000_000));
            // Preview loads the full image: a width of 300 shows it came from the full path, and
            // the loading fill ends at 1.
            thumbs()[0].Preview.onClick.Invoke();
            Assert.True(Host.RunUntil(() => t.Orignal_Image.sprite != null && t.Orignal_Image.sprite.texture.width == 300, 5_000_000));
            Assert.Equal(1f, t.LadingImage.fillAmount);
            // Without pro, using a template opens the buy panel and the editor stays at three
            // layers.
            s.UseTemplate.onClick.Invoke();
            Assert.True(s.Manager.BuyPro.activeSelf);
            Assert.Equal(3, s.Editor.AllLayers.Count);
        }

        [Fact]
        public void AdsShowTheFirstFrameOfTheirImage()
        {
            // Copies the whole stock vendor tree, keeping subfolders by relative path, before the
            // advert list is replaced.
            var vendor = Path.Combine(dir, "vendor");
            Directory.CreateDirectory(Path.Combine(vendor, "img"));
            foreach (var f in Directory.GetFiles(Path.Combine(Root(), "tests", "Data", "vendor"), "*", SearchOption.AllDirectories))
                File.Copy(f, Path.Combine(vendor, Path.GetRelativePath(Path.Combine(Root(), "tests", "Data", "vendor"), f)));
            // A one-pixel red GIF for the splash ad.
            File.WriteAllBytes(Path.Combine(vendor, "img", "red.gif"), Convert.FromHexString("47494638396101000100800000FF00000000002C00000000010001000002024401003B"));
            // One advert entry as JSON; its image URL points at the API host, which the host map
            // sends to the local server.
            string Ad(int id, string type, string image) =>
                $"{{\"aid\":{id},\"ad_type\":\"{type}\",\"ad_lang\":\"English\",\"ad_url\":\"https://ads.example/{id}\",\"ad_image\":\"http://api.example/img/{image}\"}}";
            File.WriteAllText(Path.Combine(vendor, "advert_list.json"),
                $"\uFEFF{{\"ADS_APP\":[{Ad(1, "Splash ad", "red.gif")},{Ad(3, "Side ad", "banner.png")}]}}");
            api = ApiServer.Start(0, vendor);
            Host.HostMap["api.example"] = "127.0.0.1:" + api.Port;
            var m = Start().Manager;
            // The splash ad shows the GIF's first frame, so its first pixel reads red; the side ad
            // ends as a 1x1 texture.
            Assert.True(Host.RunUntil(() => m.mainAd.texture != null && m.sideAd.texture != null, 5_000_000));
            Assert.Equal(Color.red, ((Texture2D)m.mainAd.texture).GetPixel(0, 0));
            Assert.Equal((1, 1), (m.sideAd.texture.width, m.sideAd.texture.height));
        }

        [Fact]
        public void ScreenshotsSaveOneShotOrFourAngles()
        {
            var s = Start();
            var m = s.Manager;
            // Selects the first background type, and the queued path is what the stubbed save
            // dialog returns for the single shot.
            m.Toggles_Bg_Type[0].isOn = true;
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(Path.Combine(dir, "shot.png"));
            s.Screenshot.onClick.Invoke();
            Host.RunUntil(() => File.Exists(Path.Combine(dir, "shot.png")) && !m.progressPanel.activeSelf, 100);
            // A single shot is 1280x720, and the table is hidden afterwards.
            Assert.Equal((1280, 720), Size(Path.Combine(dir, "shot.png")));
            Assert.False(s.Table.activeSelf);
            // With single shot off, one capture writes four files, the chosen name plus _Front,
            // _Right, _Back and _Left, and the item's rotation is restored once it is rotating
            // again.
            m.Toggles_Shot_type_Single.isOn = false;
            var before = m.mugObject.transform.rotation;
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(Path.Combine(dir, "set.png"));
            s.Screenshot.onClick.Invoke();
            var files = new[] { "Front", "Right", "Back", "Left" }.Select(a => Path.Combine(dir, "set_" + a + ".png")).ToArray();
            Host.RunUntil(() => files.All(File.Exists) && m.bRotate, 200);
            Assert.Equal(before, m.mugObject.transform.rotation);
        }

        [Fact]
        public void GifExportSpendsTheDailyQuotaThenOffersPro()
        {
            // A play date of now keeps the day check from refilling the quota, so starting from 2
            // each GIF export takes exactly one.
            PlayerPrefs.SetString("PlayDate", Convert.ToString(DateTime.Now));
            PlayerPrefs.SetInt("OBVOLIA", 2);
            var s = Start();
            var m = s.Manager;
            s.SaveGifButton.onClick.Invoke();
            // The quota is spent on the first click, before a quality is picked.
            Assert.Equal(1, PlayerPrefs.GetInt("OBVOLIA"));
            Assert.True(m.qualityPanel.activeSelf);
            var gif = Path.Combine(dir, "spin.gif");
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(gif);
            s.GifQuality[0].onClick.Invoke();
            // Two frames after picking a quality, the progress text reads Animating; the export is
            // done when the file exists and the options panel is back.
            Host.Step(2);
            Assert.StartsWith("Animating (", m.progressBar.text);
            Host.RunUntil(() => File.Exists(gif) && m.optionsPanel.activeSelf, 500);
            var head = File.ReadAllBytes(gif);
            // The GIF header is the six-byte signature followed by the 16-bit little-endian width
            // and height, here 720 square.
            Assert.Equal(("GIF89a", 720, 720), (System.Text.Encoding.ASCII.GetString(head, 0, 6), BitConverter.ToUInt16(head, 6), BitConverter.ToUInt16(head, 8)));
            // The second export takes the quota from 1 to 0, and the button now opens the buy
            // panel instead of the quality panel.
            s.SaveGifButton.onClick.Invoke();
            Assert.Equal(0, PlayerPrefs.GetInt("OBVOLIA"));
            Assert.True(m.BuyPro.activeSelf && !m.qualityPanel.activeSelf);
        }

        [Fact]
        public void Mp4ExportSpendsARunThenClicksBuy()
        {
            // One run is left. The cancelled attempt does not spend it, the real recording does,
            // and the next click goes to buying.
            PlayerPrefs.SetInt("RunTime", 1);
            var s = Start();
            var m = s.Manager;
            s.Mp4Button.onClick.Invoke();
            Assert.True(m.Mp4Panel.activeSelf);
            // A cancelled save dialog records nothing and raises nothing.
            s.RecordMp4.onClick.Invoke();
            lock (Host.Logs)
                Assert.DoesNotContain(Host.Logs, l => l.Type == LogType.Exception);
            s.Mp4Button.onClick.Invoke();
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(Path.Combine(dir, "clip.mp4"));
            s.RecordMp4.onClick.Invoke();
            Assert.Equal(0, PlayerPrefs.GetInt("RunTime"));
            // After recording, no log message may mention PlayVideo.
            Host.RunUntil(() => File.Exists(Path.Combine(dir, "clip.mp4")), 500);
            Assert.True(File.Exists(Path.Combine(dir, "clip.mp4")));
            lock (Host.Logs)
                Assert.DoesNotContain(Host.Logs, l => l.Message.Contains("PlayVideo"));
            // With no runs left, the Mp4 button leaves its panel closed and records a buy event.
            s.Mp4Button.onClick.Invoke();
            Assert.False(m.Mp4Panel.activeSelf);
            Assert.True(Bought());
        }

        [Fact]
        public void InvoiceIsStampedWithTheFormViewsAndLogoThenRefusedAtZero()
        {
            // Streaming assets resolve to the repository's StreamingAssets folder here, and
            // Dispose clears the setting.
            Host.StreamingAssetsPath = Path.Combine(Root(), "StreamingAssets");
            var s = Start();
            s.CaptureViews.onClick.Invoke();
            // Capturing views writes image files up to S4.png into the test folder and ends with
            // the item rotating again.
            Host.RunUntil(() => File.Exists(Path.Combine(dir, "S4.png")) && s.Manager.bRotate, 200);
            // Maps each form element's ID to its data object so the values below can be typed into
            // the matching fields.
            var form = s.Pdf.GetComponentsInChildren<IFormElement>().ToDictionary(f => f.ID, f => f.myData);
            foreach (var (id, value) in new[] { ("C1", "Mug Shop"), ("A1", "Ann Lee"), ("P2", "2.5"), ("P5", "4"), ("P4", "10"), ("Curr", "$") })
                Host.TypeInto(form[id], value);
            StandaloneFileBrowser.HostOpenAnswers.Enqueue(new[] { Png("logo.png", 40, 40) });
            s.BrowseLogo.onClick.Invoke();
            var bill = Path.Combine(dir, "bill.pdf");
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(bill);
            s.CreatePdf.onClick.Invoke();
            // After one export, RunTimePDF reads 2.
            Assert.Equal(2, PlayerPrefs.GetInt("RunTimePDF"));
            var reader = new PdfReader(bill);
            // Walks every object number in the cross-reference table and keeps the streams.
            // Non-image streams are decoded as Latin-1, so PDF string literals such as (Invoice)
            // can be searched as plain text.
            var streams = Enumerable.Range(1, reader.XrefSize - 1).Select(reader.GetPdfObject).OfType<PrStream>().ToList();
            var text = string.Concat(streams.Where(p => !PdfName.Image.Equals(p.Get(PdfName.Subtype))).Select(p => System.Text.Encoding.Latin1.GetString(PdfReader.GetStreamBytes(p))));
            // No form fields remain in the file: the typed values appear as drawn page text.
            Assert.Empty(reader.AcroFields.Fields);
            Assert.All(new[] { "(Invoice)", "(Total $20)", "(Mug Shop)", "(Ann Lee)", "($2.5)", "($10)" }, v => Assert.Contains(v, text));
            // Exactly five image streams carry a soft mask.
            Assert.Equal(5, streams.Count(p => PdfName.Image.Equals(p.Get(PdfName.Subtype)) && p.Get(PdfName.Smask) != null));
            // A cancelled save dialog writes nothing and takes the progress panel down.
            s.CreatePdf.onClick.Invoke();
            Assert.False(s.Manager.progressPanel.activeSelf);
            lock (Host.Logs)
                Assert.DoesNotContain(Host.Logs, l => l.Type == LogType.Exception);
            // With language 1, the next export's first page carries the German heading.
            PlayerPrefs.SetInt("lang", 1);
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(bill);
            s.CreatePdf.onClick.Invoke();
            Assert.Contains("(Rechnung)", System.Text.Encoding.Latin1.GetString(new PdfReader(bill).GetPageContent(1)));
            // With RunTimePDF at zero, the export writes no file and records a buy event instead.
            PlayerPrefs.SetInt("RunTimePDF", 0);
            File.Delete(bill);
            StandaloneFileBrowser.HostSaveAnswers.Enqueue(bill);
            s.CreatePdf.onClick.Invoke();
            Assert.False(File.Exists(bill));
            Assert.True(Bought());
        }
    }
}
