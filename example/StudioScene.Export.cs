/*
 * Adds the online template browser and the capture, recording and invoice controls to a scene that
 * Build has made. The category and thumbnail prefabs are built first, then the three-page template
 * screen, whose object gets its fields and defaults before it is activated. The close buttons also
 * switch pages by activating and deactivating them. Export must run after Build has activated its
 * roots, because it looks up the PDF creator among active objects.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using static Example.Inspector;

namespace Example
{
    // The studio scene's online templates, screenshot, GIF, MP4 and PDF-invoice controls (the handlers the scene wires by hand).
    public partial class StudioScene
    {
        public Button TemplatesButton, UseTemplate, RefreshTemplate, CloseCategory, ClosePreview, Screenshot, SaveGifButton, Mp4Button, RecordMp4,
            CaptureViews, BrowseLogo, CreatePdf;
        public Button[] GifQuality;
        public OBVOLIA_Templates Templates;
        public Vs_PdfCreator Pdf;

        public StudioScene Export()
        {
            // Only a completed Export sets Templates, so a set value means the wiring is already
            // done.
            if (Templates != null)
                return this;
            var m = Manager;
            var e = Editor;
            var options = m.optionsPanel.transform;
            var screen = e.TemplatesScreen.transform;
            TemplatesButton = Wire("Templates", e.Can_Editor_Panel.transform, e.Opentemplates);
            var category = Prefab("TemplateCategory");
            Ui<Image>("Icon", category.transform);
            Ui<Button>("Button", category.transform);
            Ui<Text>("Label", category.transform);
            var thumb = Prefab("TemplateThumb");
            var holder = Add<OBVOLIA_tempates_data_holder>(thumb, ("Thumbnail", thumb.AddComponent<Image>()), ("Preview", Ui<Button>("Preview", thumb.transform)),
                ("Default_Sprite", Spr("TemplateLoading", Color.gray)), ("Load_Fail", Spr("TemplateFailed", Color.red)));
            Listen(holder.Preview.onClick, holder, nameof(holder.OnPreviewImage));
            Listen(Ui<Button>("Retry", thumb.transform).onClick, holder, nameof(holder.Retry));
            // Three pages go under the templates screen, and only Page1 starts active.
            var pages = new[] { "Page1", "Page2", "Page3" }.Select((n, i) => Ui(n, screen, i == 0)).ToArray();
            Templates = Add<OBVOLIA_Templates>(Obj("Templates", screen), ("Loading_screen", Ui("Loading", screen, false)),
                ("Template_class_display_Prefab", category), ("Template_class_display_Parent", Ui("Content", pages[0].transform).transform),
                ("ImageData_display_Prefab", thumb), ("ImageData_display_Parent", Ui("Content", pages[1].transform).transform),
                ("Server_Catagory_URL", "http://api.example/MA4/api.php?get_templates=1"),
                ("Server_Images_List_From_Catagory", "http://api.example/MA4/api.php?get_template_images="),
                ("Screen1", pages[0]), ("Screen2", pages[1]), ("Screen3", pages[2]), ("Orignal_Image", Ui<Image>("Original", pages[2].transform)),
                ("DefaultOrignalImage", Spr("TemplateNone", Color.white)), ("LadingImage", Ui<Image>("Progress", pages[2].transform)));
            // These components were added after Build's Defaults pass, so they get their empty
            // strings, lists and arrays here. This happens before the templates object is
            // activated.
            Defaults(Templates);
            Defaults(holder);
            Templates.gameObject.SetActive(true);
            UseTemplate = Wire("UseTemplate", pages[2].transform, Templates.SaveTemplate);
            RefreshTemplate = Wire("Refresh", pages[2].transform, Templates.RereshOrignalImage);
            ClosePreview = Wire("ClosePreview", pages[2].transform, Templates.ExitScreenFromPage3);
            ClosePreview.onClick.AddListener(() => pages[2].SetActive(false));
            CloseCategory = Wire("CloseCategory", pages[1].transform, Templates.ExitScreenFromPage2);
            // Leaving the image list returns to the category page.
            CloseCategory.onClick.AddListener(() => { pages[1].SetActive(false); pages[0].SetActive(true); });

            Screenshot = Wire("Screenshot", options, () => m.SaveScreenshot(0));
            SaveGifButton = Wire("SaveGif", options, m.SaveGif);
            // This makes buttons Quality1 to Quality3 under the quality panel, each passing its
            // own level to SaveGifWithQuality.
            GifQuality = new[] { 1, 2, 3 }.Select(q => Wire("Quality" + q, m.qualityPanel.transform, () => m.SaveGifWithQuality(q))).ToArray();
            Mp4Button = Wire("Mp4", options, m.StartMovieRecording);
            RecordMp4 = Wire("Record", m.Mp4Panel.transform, m.smr);
            RecordMp4.onClick.AddListener(() => m.Mp4Panel.SetActive(false));
            // Object.FindObjectOfType sees only active objects, so this finds the creator on
            // Build's PdfForm once the canvas root is active. If none is found, Pdf is null and
            // the next line throws.
            Pdf = Object.FindObjectOfType<Vs_PdfCreator>();
            CaptureViews = Wire("CaptureViews", Pdf.transform, m.Start4Dcamera);
            BrowseLogo = Wire("BrowseLogo", Pdf.transform, Pdf.BrowseImage);
            CreatePdf = Wire("CreatePdf", Pdf.transform, Pdf.CreatePDF);
            return this;
        }
    }
}
