/*
 * Runs a studio scene with its commerce parts against a local API server that serves files from a
 * data folder, with the site's host names mapped to that server. The tests cover registration,
 * licence checks at start, buying, ads, update notices, news and outbound links. Each test gets
 * its own temporary persistent data path, which Dispose deletes after resetting the host and
 * stopping the server. Replaced copies the data folder and rewrites one file, so a test can serve
 * different answers. Asked searches the server's recorded requests and Opened searches the URLs
 * the host has opened, each under a lock on the list it reads.
 */
using System;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using Example;
using StandIn;
using UnityEngine;
using UnityEngine.EventSystems;
using VendorApi;
using Xunit;

namespace Tests
{
    public class LicenceTests : IDisposable
    {
        /// <summary>
        /// A fresh GUID in "N" form (32 hex digits) keeps each test's folder apart from the others.
        /// </summary>
        readonly string prefs = Path.Combine(Path.GetTempPath(), "h9_" + Guid.NewGuid().ToString("N"));
        ApiServer api;

        public LicenceTests() => Host.PersistentDataPath = prefs;

        /// <summary>
        /// The host is reset before the server stops, and the folder is deleted together with
        /// everything in it.
        /// </summary>
        public void Dispose()
        {
            Host.Reset();
            api?.Stop();
            Host.PersistentDataPath = null;
            Directory.Delete(prefs, true);
        }

        /// <summary>
        /// CallerFilePath fills in this source file's path, so the data folder is found as
        /// Data/vendor beside it.
        /// </summary>
        static string Vendor([CallerFilePath] string here = "") => Path.Combine(Path.GetDirectoryName(here), "Data", "vendor");

        StudioScene Start(string folder = null)
        {
            api = ApiServer.Start(0, folder ?? Vendor());
            // Both host names lead to the same local server, at the port read from api.Port.
            Host.HostMap["api.example"] = Host.HostMap["www.vendor-site.example"] = "127.0.0.1:" + api.Port;
            var s = StudioScene.Build().Commerce();
            Host.Step(2);
            return s;
        }

        /// <summary>
        /// Every file is copied, then one is overwritten with the given JSON behind a U+FEFF byte
        /// order mark. The returned folder is what Start is given.
        /// </summary>
        string Replaced(string file, string json)
        {
            var folder = Path.Combine(prefs, "vendor");
            Directory.CreateDirectory(folder);
            foreach (var f in Directory.GetFiles(Vendor()))
                File.Copy(f, Path.Combine(folder, Path.GetFileName(f)));
            File.WriteAllText(Path.Combine(folder, file), "\uFEFF" + json);
            return folder;
        }

        /// <summary>
        /// Matches on a substring: "btn_id=8&amp;" matches a request with btn_id=8 but not one with
        /// btn_id=80.
        /// </summary>
        bool Asked(string part)
        {
            lock (api.Requests)
                return api.Requests.Any(r => r.Contains(part));
        }

        /// <summary>
        /// Null while the message panel is hidden, so tests can wait for a message to appear.
        /// </summary>
        string Message(StudioScene s) => s.Control.vs_Msg_Panel.activeSelf ? s.Control.msg_Message.text : null;

        static bool Opened(string url)
        {
            lock (Host.OpenedUrls)
                return Host.OpenedUrls.Contains(url);
        }

        [Fact]
        public void RegisterChecksFieldsConnectionAndKeyWithoutAskingTheServer()
        {
            var s = Start();
            s.RegisterButton.onClick.Invoke();
            // Empty fields are reported first.
            Assert.Equal("Please fill in all fields", Message(s));
            Host.TypeInto(s.Control.User_Email, "me@mail.example");
            foreach (var f in s.Control.User_Key)
                Host.TypeInto(f, "abcde");
            Host.InternetReachability = NetworkReachability.NotReachable;
            s.RegisterButton.onClick.Invoke();
            // With the key filled in, an unreachable network gives the connection message before
            // the key is judged.
            Assert.Equal("No connection to the server", Message(s));
            Host.InternetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
            s.RegisterButton.onClick.Invoke();
            Assert.Equal("Invalid licence key", Message(s));
            // The key fields show their text upper-cased.
            Assert.Equal("ABCDE", s.Control.User_Key[4].text);
            Host.Step(50);
            // Fifty more steps pass with no user_register request, so both refusals come without
            // any call to the server.
            Assert.False(Asked("user_register"));
        }

        [Fact]
        public void PasteSplitsTheKeyIntoTheFieldsAndTheKeyIsStillChecked()
        {
            var s = Start();
            GUIUtility.systemCopyBuffer = "X-Y";
            Host.KeyDown(KeyCode.LeftControl);
            Host.Press(KeyCode.V);
            Host.Step(2);
            Host.KeyUp(KeyCode.LeftControl);
            // A clipboard of "X-Y" fills none of the key fields.
            Assert.All(s.Control.User_Key, f => Assert.Equal("", f.text));
            GUIUtility.systemCopyBuffer = "AAAAA-BBBBB-CCCCC-DDDDD-EEEEE";
            // A Control or Command key alone pastes nothing; V pressed while one is held pastes.
            Host.Press(KeyCode.LeftControl);
            Host.Press(KeyCode.LeftCommand);
            Host.Step(2);
            Assert.All(s.Control.User_Key, f => Assert.Equal("", f.text));
            Host.KeyDown(KeyCode.RightControl);
            Host.Step(1);
            Host.Press(KeyCode.V);
            // V with RightControl held pastes, and the five dash-separated groups go one to each
            // field.
            Assert.True(Host.RunUntil(() => s.Control.User_Key[4].text != "", 10));
            Host.KeyUp(KeyCode.RightControl);
            Assert.Equal("AAAAA BBBBB CCCCC DDDDD EEEEE", string.Join(" ", s.Control.User_Key.Select(f => f.text)));
            GUIUtility.systemCopyBuffer = "FFFFF-GGGGG-HHHHH-IIIII-JJJJJ";
            Host.KeyDown(KeyCode.LeftCommand);
            Host.Step(1);
            Host.Press(KeyCode.V);
            // LeftCommand works as the modifier too.
            Assert.True(Host.RunUntil(() => s.Control.User_Key[0].text == "FFFFF", 10));
            Host.KeyUp(KeyCode.LeftCommand);
            Host.TypeInto(s.Control.User_Email, "me@mail.example");
            s.RegisterButton.onClick.Invoke();
            // A pasted key is refused just like a typed one.
            Assert.Equal("Invalid licence key", Message(s));
        }

        [Fact]
        public void StartCheckAsksTheLicenceServerWhichRefusesSoTheCopyStaysFree()
        {
            var s = Start();
            var macs = s.Control.GetMACAddress();
            // The full address string is sent first, and the limit of 5,000,000 steps leaves time
            // for the request to arrive.
            Assert.True(Host.RunUntil(() => Asked("user_mac_address_check=1&mac_address=" + macs), 5_000_000));
            Host.Step(20);
            // After twenty more steps, a check with only the first of the ';'-separated addresses
            // has also been sent.
            Assert.True(Asked("user_mac_address_check=1&mac_address=" + macs.Split(';')[0]));
            Assert.Equal(vs_Control.ApplicationState.FreeVersion, s.Control.RetriveData());
            // The free state shows the NotRegistered panel, hides Registered and turns ads on.
            Assert.True(s.Control.NotRegistered.activeSelf && !s.Control.Registered.activeSelf && s.Manager.ads);
            // Every holder shows the address string after "MA.".
            Assert.All(s.Control.Mac_Address_Holder, t => Assert.Equal("MA." + macs, t.text));
            Assert.Contains(Host.AnalyticsEvents, e => e.Name == "FreeUsers");
        }

        [Fact]
        public void StoredRegistrationIsCheckedAtStartAndTheRefusalCountsAsAFakeKey()
        {
            // A saved registration id makes the start check ask about it. The refusal is recorded
            // as a FakeKeys event and sets KeyError to 99.
            PlayerPrefs.SetString("Reginfo", "R-42");
            Start();
            Assert.True(Host.RunUntil(() => Host.AnalyticsEvents.Any(e => e.Name == "FakeKeys"), 5_000_000));
            Assert.True(Asked("user_registration_check=1&registration_id=R-42"));
            Assert.Equal(99, PlayerPrefs.GetInt("KeyError"));
        }

        [Fact]
        public void RemovingTheLicenceIsRefusedAndTheHiddenResetClearsEverything()
        {
            var s = Start();
            s.RemoveLicenceButton.onClick.Invoke();
            Assert.True(Host.RunUntil(() => Message(s) != null, 5_000_000));
            Assert.Equal("Licence refused.", Message(s));
            Assert.True(Asked("deregister=1"));
            // After the refusal the stored licence key is kept.
            Assert.True(PlayerPrefs.HasKey("OBVOLIA"));
            // Holding C and Delete together opens the hidden reset panel.
            Host.KeyDown(KeyCode.C);
            Host.KeyDown(KeyCode.Delete);
            Host.Step();
            Assert.True(s.Control.Reset.activeSelf);
            s.ClearRestButton.onClick.Invoke();
            Host.Step();
            // The reset removes that key and shows the exit box.
            Assert.False(PlayerPrefs.HasKey("OBVOLIA"));
            Assert.True(s.Manager.ExitBox.activeSelf);
        }

        [Fact]
        public void BuyOpensTheBannersBuyUrl()
        {
            var s = Start();
            // Waits for the second banner image to load.
            Assert.True(Host.RunUntil(() => s.Buy.BuyApp_Image[1].sprite != null, 5_000_000));
            Assert.Equal("29.99 EUR", s.Buy.BuyApp_Price[0].text);
            Assert.Equal("Full version: no ads, no limits", s.Buy.BuyApp_Info[1].text);
            s.Control.BuyButton.GetComponent<UnityEngine.UI.Button>().onClick.Invoke();
            Assert.True(Opened("https://www.vendor-site.example/buy"));
            Assert.Contains(Host.AnalyticsEvents, e => e.Name == "OnBuy");
        }

        [Fact]
        public void BuyItemButtonShowsTheEntryForTheItemAndLanguage()
        {
            var s = Start();
            // At start, the free copy asks for button 7 with the English item image.
            Assert.True(Host.RunUntil(() => Asked("btn_id=7&user_id=1&app_type=free") && Asked("/img/item_en.png"), 5_000_000));
            s.Buy.buymug.onClick.Invoke();
            Assert.True(Opened("https://shop.example/mug-en"));
            s.Manager.langDropDown.value = 1;
            var items = s.Launcher.MugListMain.Select(i => i.Item_Button.GetComponentInChildren<UnityEngine.UI.Button>()).ToArray();
            items[1].onClick.Invoke();
            // Choosing the second item hides the buy button.
            Assert.False(s.Buy.buymug.gameObject.activeSelf);
            items[0].onClick.Invoke();
            // The first item brings a request for button 8 with the German image, and the buy
            // button returns.
            Assert.True(Host.RunUntil(() => Asked("btn_id=8&") && Asked("/img/item_de.png") && s.Buy.buymug.gameObject.activeSelf, 5_000_000));
            s.Buy.buymug.onClick.Invoke();
            Assert.True(Opened("https://shop.example/mug-de"));
        }

        [Fact]
        public void UpdateCheckShowsTheNewVersionAndDownloadsForThePlatform()
        {
            var s = Start();
            Assert.True(Host.RunUntil(() => s.Manager.diffVersionPanel.activeSelf, 5_000_000));
            Assert.Equal("Version 15: PDF quotes", AdsInformation.Instance.whatsnew.text);
            s.DownloadButton.onClick.Invoke();
            // On the default platform the download opens the Windows 64-bit archive; with
            // OSXPlayer set, it opens the Mac one.
            Assert.True(Opened("https://www.vendor-site.example/dl/win64.zip"));
            Host.Platform = RuntimePlatform.OSXPlayer;
            s.DownloadButton.onClick.Invoke();
            Assert.True(Opened("https://www.vendor-site.example/dl/mac.zip"));
        }

        [Fact]
        public void SameVersionShowsNoUpdatePanel()
        {
            // The served settings give version 14 in place of the default data's.
            var s = Start(Replaced("get_new_settings.json", "{\"ADS_APP\":[{\"keys\":{\"WINDOWS_VERSION\":\"14\"}}]}"));
            // The panel is checked only after a thumb ad slot has filled.
            Assert.True(Host.RunUntil(() => s.Launcher.ThumbAds_All.Any(t => t.IsAdsAvalible), 5_000_000));
            Assert.False(s.Manager.diffVersionPanel.activeSelf);
        }

        [Fact]
        public void AdsFillEachSlotAndAClickOpensTheAdAndReportsIt()
        {
            var s = Start();
            var slots = s.Launcher.ThumbAds_All;
            Assert.True(Host.RunUntil(() => slots.Any(t => t.IsAdsAvalible), 5_000_000));
            // The main, side and banner ads get ads 1, 3 and 5 from the list.
            Assert.Equal(new[] { "https://ads.example/1", "https://ads.example/3", "https://ads.example/5" },
                new[] { s.Manager.mainAd, s.Manager.sideAd, s.Manager.bannerad }.Select(a => a.GetComponent<ClickableAd>().getMeUrl));
            var thumb = slots.Single(t => t.IsAdsAvalible);
            // Only the thumb slot at Position 1 fills, and the one at Position 0 is hidden.
            Assert.Equal(1, thumb.Position);
            Assert.False(slots.Single(t => t.Position == 0).gameObject.activeSelf);
            thumb.GetComponent<ClickableAd>().OnPointerClick(new PointerEventData(EventSystem.current));
            Assert.True(Opened("https://ads.example/6"));
            // A click opens ad 6 and sends its id together with user 1.
            Assert.True(Host.RunUntil(() => Asked("advert_id=6&user_id=1"), 5_000_000));
        }

        [Fact]
        public void GermanAdsFillTheirSlotsWhenNoGermanSideAdIsListed()
        {
            PlayerPrefs.SetInt("lang", 1);
            var s = Start(Replaced("advert_list.json", "{\"ADS_APP\":[{\"aid\":7,\"ad_type\":\"Thumb ad\",\"ad_lang\":\"German\",\"ad_url\":\"https://ads.example/7\",\"ad_position\":1}]}"));
            // The only ad listed has ad_position 1, yet it lands in the slot whose Position is 0.
            var slot = s.Launcher.ThumbAds_All.Single(t => t.Position == 0);
            Assert.True(Host.RunUntil(() => slot.IsAdsAvalible, 5_000_000));
            Assert.Equal("https://ads.example/7", slot.GetComponent<ClickableAd>().getMeUrl);
            Assert.True(s.Manager.continueButton.activeSelf);
        }

        [Fact]
        public void NewsMergesTheSavedListWithdrawsItemsAndOpensOnlyWebLinks()
        {
            // The saved list holds item 2, already read, with nControl "1".
            PlayerPrefs.SetString(NewsReciver.DB_KEY, "{\"ADS_APP\":[{\"nId\":\"2\",\"nText\":\"Old\",\"nDate\":\"2023\",\"nControl\":\"1\",\"nRead\":true}]}");
            var s = Start();
            // Merging with the served list gives three items, and item 2's nControl turns to "0".
            Assert.True(Host.RunUntil(() => s.News.LocalDB.ADS_APP.Count == 3, 5_000_000));
            Assert.Equal("0", s.News.LocalDB.ADS_APP.Single(n => n.nId == "2").nControl);
            Assert.True(s.News.NotificationDot.activeSelf);
            var cells = s.News.mNewsSpawnLocation.GetComponentsInChildren<NewsItemCell>(true);
            // Only "New" and "Kept" get cells; "Old" does not.
            Assert.Equal(new[] { "New", "Kept" }, cells.Select(c => c.NewsText.text));
            cells[0].NewsVisitButton.onClick.Invoke();
            cells[1].NewsVisitButton.onClick.Invoke();
            // Only the first cell's link opens, and it is the only URL opened.
            Assert.Equal(new[] { "https://news.example/1" }, Host.OpenedUrls);
            s.NewsReadButton.onClick.Invoke();
            Assert.False(s.News.NotificationDot.activeSelf);
            // Marking the news as read hides the dot, and the saved list keeps no unread item.
            Assert.DoesNotContain("\"nRead\":false", PlayerPrefs.GetString(NewsReciver.DB_KEY));
        }

        [Fact]
        public void LinksOpenTheirPagesAndUsageEventsAreRecorded()
        {
            var s = Start();
            // Every button in Links is invoked once.
            foreach (var b in s.Links.Values)
                b.onClick.Invoke();
            var page = "https://www.vendor-site.example/virtual-mug-animator-mock-free-software-download/";
            // Each button opens one page, in this order.
            Assert.Equal(new[] { "https://www.facebook.com/sharer/sharer.php?u=" + page, "http://twitter.com/home?status=" + page,
                "mailto:contact@vendor-site.example?subject=Mug%20Animator%20V6%20Support&body=", "https://www.facebook.com/VendorPage/?ref=content_filter",
                "https://mobile.twitter.com/VendorPage", "mailto:support@studiodesk.example", "http://www.mugstore.example" }, Host.OpenedUrls);
            // Two of the buttons record Share and three record Support.
            Assert.Equal(new[] { "Share", "Share", "Support", "Support", "Support" },
                Host.AnalyticsEvents.Select(e => e.Name).Where(n => n == "Share" || n == "Support"));
        }
    }
}
