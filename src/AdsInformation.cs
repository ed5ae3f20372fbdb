/*
 * Fetches version settings and the advert list from a web API and hands out ads filtered by type,
 * language and slot position. Start runs Version, which stores the settings response and only then
 * starts the GetAds coroutine, because GetAds reads those settings to decide whether to show the
 * new-version panel. Both GetAds overloads filter the advert list kept in ac1, so they need it
 * loaded first. GenerateThumbAds walks the launcher's thumbnail slots, asks the positional
 * overload for an ad for each, and loads that ad's GIF into the slot.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Text;
using System;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
public class AdsInformation : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points at whichever instance woke last; GenerateThumbAds goes through it
    /// rather than through this.
    /// </summary>
    public static AdsInformation Instance;
    public enum lang
    {
        en, de
    }

    public enum adType
    {
        Splash, Side, Banner,thubads
    }
    public AdsCell1 ac1;
    public Root JSON_Response_reader_app_Version;
    string adInfo;
    public VelsaTra.Manager mg;
    public float version;
    public Text whatsnew;

    public AdsCell FakeThumbAd1, FakeThumbAd2;

    public Transform ThumbParent;
    public GameObject ThumbPrefab;
    public GameObject ExitAds;
    void Awake()
    {
        Instance = this;
        mg = VelsaTra.Manager.myInstance;
    }

    void Start()
    {
        StartCoroutine(Version());
        DisableAllAds();
    }

    /// <summary>
    /// Shows the exit ad object only when the manager's ads flag is on.
    /// </summary>
    public void DisableAllAds()
    {
        if (!VelsaTra.Manager.myInstance.ads)
        {
            ExitAds.SetActive(false);
            return;
        }
        ExitAds.SetActive(true);
    }

    IEnumerator GetAds()
    {
        mg = VelsaTra.Manager.myInstance;
        WWW www = new WWW("http://api.example/MA4/api.php?advert_list");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // The first three bytes of the body are skipped before UTF-8 decoding, so the JSON
            // parser only sees the text after them.
            adInfo = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            //Convert data from UTF8;
            ac1 = JsonUtility.FromJson<AdsCell1>(adInfo);
            // All three branches load the texture ads. A null keys entry is treated like a
            // matching version. Only a WINDOWS_VERSION that differs from the running versionName
            // also fills the what's-new text and shows the version panel.
            if (JSON_Response_reader_app_Version.ADS_APP[0].keys == null)
                mg.LoadTextureAds();
            else if (JSON_Response_reader_app_Version.ADS_APP[0].keys.WINDOWS_VERSION == VelsaTra.Manager.myInstance.versionName)
                mg.LoadTextureAds();
            else
            {
                mg.LoadTextureAds();
                print(adInfo);
                whatsnew.text = JSON_Response_reader_app_Version.ADS_APP[0].keys.WINDOWS_DESCRIPTION;
                VelsaTra.Manager.myInstance.diffVersionPanel.SetActive(true);

            }
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }

    IEnumerator Version()
    {
        WWW www = new WWW("http://api.example/MA4/api.php?" + VelsaTra.Manager.myInstance.UserInfoString() + "&clientver=" + VelsaTra.Manager.myInstance.versionName + "&get_new_settings=1");
        Debug.Log(www.url);
        yield return www;


        if (string.IsNullOrEmpty(www.error))
        {
            string userInfo = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            //Convert data from UTF8;
            JSON_Response_reader_app_Version = JsonUtility.FromJson<Root>(userInfo);
            // GetAds is started only here, after the settings are parsed, since it reads
            // JSON_Response_reader_app_Version.
            StartCoroutine(GetAds());
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }


    /// <summary>
    /// Filters ac1 by language and type text and returns one match. It returns null when ads are
    /// off or nothing matches, the single entry when there is one match, and a random entry
    /// otherwise.
    /// </summary>
    public AdsCell GetAds(adType aT, lang ln)
    {
        if (!VelsaTra.Manager.myInstance.ads)
            return null;
        AdsCell1 matching = new AdsCell1();

        if (aT == adType.Side)
        {
            //Side ad
            if (ln == lang.de)
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "German" && X.ad_type == "Side ad");
            else
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "English" && X.ad_type == "Side ad");

        }
        else if (aT == adType.Banner)
        {
            //Banner ad
            if (ln == lang.de)
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "German" && X.ad_type == "Small Banner ad");
            else
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "English" && X.ad_type == "Small Banner ad");

        }
        else if (aT == adType.Splash)
        {
            //Splash ad
            if (ln == lang.de)
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "German" && X.ad_type == "Splash ad");
            else
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "English" && X.ad_type == "Splash ad");

        }
        else
        {
            // The thubads type matches entries whose type text is literally thubads.
            if (ln == lang.de)
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "German" && X.ad_type == "thubads");
            else
                matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "English" && X.ad_type == "thubads");
        }

        // Random.Range with ints excludes its upper bound, so for 3 matches the index is 0, 1 or
        // 2.
        int len = matching.ADS_APP.Count;
        if (len == 0)
            return null;
        else if (len > 1)
            return matching.ADS_APP[UnityEngine.Random.Range(0, len)];
        else
            return matching.ADS_APP[0];
    }
    /// <summary>
    /// The aT argument is not read here. This overload keeps Thumb ad entries for the given
    /// language whose ad_position equals pos, then picks one the same way as the other overload.
    /// </summary>
    public AdsCell GetAds(adType aT, lang ln, int pos)
    {
        if (!VelsaTra.Manager.myInstance.ads)
            return null;
        AdsCell1 matching = new AdsCell1();

        if (ln == lang.de)
            matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "German" && X.ad_type == "Thumb ad" && X.ad_position == pos);
        else
            matching.ADS_APP = this.ac1.ADS_APP.FindAll(X => X.ad_lang == "English" && X.ad_type == "Thumb ad" && X.ad_position == pos);


        int len = matching.ADS_APP.Count;
        if (len == 0)
            return null;
        else if (len > 1)
            return matching.ADS_APP[UnityEngine.Random.Range(0, len)];
        else
            return matching.ADS_APP[0];
    }

    public void StartIT()
    {
        if (!VelsaTra.Manager.myInstance.ads)
            return;
        StartCoroutine(GenerateThumbAds());
    }

    public IEnumerator GenerateThumbAds()
    {
        // A stored value of 0 selects English; any other stored value selects German.
        int lang = 0;
        lang = PlayerPrefs.GetInt("lang", 0);

        foreach (ThumbAds item in VelsaTra.ItemLauncher.Instance.ThumbAds_All)
        {
            // Slot positions start at zero while ad_position is matched one higher, so slot 0
            // takes the ad with ad_position 1.
            AdsCell singleAd = AdsInformation.Instance.GetAds(AdsInformation.adType.thubads, lang == 0 ? AdsInformation.lang.en : AdsInformation.lang.de, item.Position + 1);
            if (singleAd != null)
            {
                item.EnabeObject();
                print("Generating Ads " + item.Position);
                UniGifImage gifImage = item.GetUniGif;

                item.SetURL = singleAd.ad_url;
                item.SetID = singleAd.aid;
                item.IsAdsAvalible = true;
                // Waits until the slot is active in the hierarchy before loading the GIF. Because
                // the GIF load is also yielded on, slots fill one after another.
                yield return new WaitUntil(() => item.transform.gameObject.activeInHierarchy);
                yield return StartCoroutine(gifImage.SetGifFromUrlCoroutine(singleAd.ad_image, true));
            }
        }
        yield return null;
    }
}
