/*
 * Loads the buy-mug button ad, the buy-app banner and per-platform download links from a web API
 * and wires them into the UI. Start requests the mug list and the banner only when the manager's
 * ads flag is on, but always requests the download links. The mug list feeds ImageDownload, which
 * picks the entry for the current cup and language and hands it to MugNumber. MugNumber fetches
 * the image, sets the button's link and reports the shown id. The serializable classes mirror the
 * JSON shapes, so their field names must match the response keys for JsonUtility to fill them.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using System.Text;
using System.IO;
using System;
using UnityEngine.SceneManagement;

[Serializable]

public class BuyMug
{
    public int id;
    /// <summary>
    /// Matched against the manager's cupIndex plus one in ImageDownload.
    /// </summary>
    public int index;
    public string language;
    public string start_date;
    public string end_date;
    public string Url;
    public string Img;

}
[Serializable]
public class BuyMug1
{
    public List<BuyMug> ADS_APP;
}
[Serializable]
public class BuyApp
{
    public string banner_image="";
    public string buy_url="";
    public string price="";
    public string banner_information = "";

    

}
[System.Serializable]
public class BuyApp2
{
    public BuyApp data;
    public bool success;
}
[Serializable]
public class BuyApp1
{
    /// <summary>
    /// JsonUtility fills this chain as ADS_APP, then data, then the banner fields.
    /// </summary>
    public BuyApp2 ADS_APP;
}
//URLinfo
[Serializable]
public class URLinfocell
{
    
    public string mac_url;
    public string windows_32_url;
    public string windows_64_url;
}
[Serializable]
public class URLinfocell1
{
    public URLinfocell data;
    public bool success;
}
[Serializable]
public class URLinfo
{
    /// <summary>
    /// GetDownLoadUrl reads the per-platform links through ADS_APP.data.
    /// </summary>
    public URLinfocell1 ADS_APP;
}

public class BuyManager : MonoBehaviour {
    public static BuyManager Instance;
    public BuyMug1 bm1;
    public BuyApp1 BuyAppContainer;
    public enum lang

    {
        en, de
    }
    string mugInfo;
    public Image buyMugSprite;
    public Button buymug;
    public VelsaTra.Manager mg;
    public URLinfo Uinfo;

    [Header("BuyApp Management")]
    public Image[] BuyApp_Image;
    public Text[] BuyApp_Price;
    public string BuyApp_URL;
    public Text[] BuyApp_Info;
    void Awake()
    {
        Instance = this;
    }
    void Start()
    {
        if (VelsaTra.Manager.myInstance.ads)
        {
            StartCoroutine(MugInformation());
            StartCoroutine(BuyAppInformation());
        }
        StartCoroutine(UrlInformation());
    }

    public void DisableAllAds()
    {
        // Stops every coroutine on this component, including pending mug, banner or link
        // downloads, before toggling the mug button.
        StopAllCoroutines();
        if (!VelsaTra.Manager.myInstance.ads)
        {
            buymug.gameObject.SetActive(false);
            return;
        }
        buymug.gameObject.SetActive(true);
    }
    IEnumerator MugInformation()
    {

        WWW www = new WWW("http://api.example/MA4/api.php?btn_list");
        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            // Skips the first three bytes before decoding, as the other requests here do.
            mugInfo = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            //Convert data from UTF8;
            bm1 = JsonUtility.FromJson<BuyMug1>(mugInfo);
            ImageDownload();
        }
        else
        {
            buyMugSprite.transform.gameObject.SetActive(false);
            Debug.Log("ERROR: " + www.error);
        }

    }
    IEnumerator UrlInformation()
    {

        WWW www = new WWW("https://api.example/MA4/api.php?get_url=1&get_new_settings=1");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            // If this request fails, Uinfo keeps whatever it held before, and GetDownLoadUrl reads
            // that.
            Uinfo = JsonUtility.FromJson<URLinfo>(Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
            Debug.Log("URL::__-- " + www.text);

        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }
    IEnumerator BuyAppInformation()
    {
        WWW www = new WWW("http://api.example/MA4/api.php?get_banner=1");
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            mugInfo = Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3);
            Debug.Log(www.text);
            //Convert data from UTF8;
            BuyAppContainer = JsonUtility.FromJson<BuyApp1>(mugInfo);
            // Both banner slots get the same text and price here, and the same sprite further
            // down.
            BuyApp_Info[0].text = BuyAppContainer.ADS_APP.data.banner_information;
            BuyApp_Price[0].text = BuyAppContainer.ADS_APP.data.price;

            BuyApp_Info[1].text = BuyAppContainer.ADS_APP.data.banner_information;
            BuyApp_Price[1].text = BuyAppContainer.ADS_APP.data.price;
            BuyApp_URL = BuyAppContainer.ADS_APP.data.buy_url;

            WWW uriImg = new WWW(BuyAppContainer.ADS_APP.data.banner_image);
            // Polls once per frame until the image download finishes. On an error the banner
            // images keep their current sprites.
            while (!uriImg.isDone) { yield return null; }
            if (uriImg.error == null)
            {
                uriImg.texture.filterMode = UnityEngine.FilterMode.Trilinear;
                // The pivot at 0.5, 0.5 centres the sprite, which covers the whole texture.
                Sprite s = Sprite.Create(uriImg.texture,
                                                    new Rect(0, 0, uriImg.texture.width, uriImg.texture.height),
                                                    new Vector2(0.5f, 0.5f));
                BuyApp_Image[0].sprite = s;
                BuyApp_Image[1].sprite = s;

            }
        }
        else
        {
            Debug.Log("ERROR GETTING BUYAPP1 : " + www.error);
        }
    }
    public void ImageDownload()
    {
        BuyMug bm;
        // A stored lang of 1 selects German and any other value selects English. Find returns the
        // first match or null. For example, with cupIndex 2 the entry with index 3 is used.
        if (PlayerPrefs.GetInt("lang", 0) == 1)
        {
            bm = bm1.ADS_APP.Find(X => X.language == "German" && X.index == mg.cupIndex + 1);
        }
        else
        {
            bm = bm1.ADS_APP.Find(X => X.language == "English" && X.index == mg.cupIndex + 1);
        }


        // Without a match the mug button image is hidden and no download starts.
        if (bm != null)
        {
            buyMugSprite.transform.gameObject.SetActive(true);
            StartCoroutine(MugNumber(bm.Img, bm.Url, bm.id));
        }
        else
        {
            buyMugSprite.transform.gameObject.SetActive(false);
        }
    }


    IEnumerator MugNumber(string UrlImage, string urlOnClick, int id)
    {
        WWW www = new WWW(UrlImage);

        while (!www.isDone) { yield return null; }

        if (www.error == null)
        {

            www.texture.filterMode = UnityEngine.FilterMode.Trilinear;
            Sprite s = Sprite.Create(www.texture,
                                                new Rect(0, 0, www.texture.width, www.texture.height),
                                                new Vector2(0.5f, 0.5f));
            buyMugSprite.sprite = s;
            // Old listeners are removed so that a click opens only the latest mug link.
            buymug.onClick.RemoveAllListeners();
            buymug.onClick.AddListener(() => { Application.OpenURL(urlOnClick); });

            // The id is reported once the image is shown, not when the button is clicked.
            StartCoroutine(OnClickMugObj(id));
        }
    }

    IEnumerator OnClickMugObj(int id)
    {
        // Sends the mug id plus the manager's user info string. The response only decides which
        // message is logged.
        WWW www = new WWW("http://api.example/MA4/api.php?btn_id=" + id + "&" + VelsaTra.Manager.myInstance.UserInfoString());
        Debug.Log(www.url);

        yield return www;

        if (string.IsNullOrEmpty(www.error))
        {
            print("Succ");
        }
        else
        {
            Debug.Log("ERROR: " + www.error);
        }
    }

    public void OpenPayPal()
    {
        Application.OpenURL(BuyApp_URL);
    }

    /// <summary>
    /// Chooses the download link by platform. Windows gets the 64-bit or 32-bit link based on
    /// pointer size, macOS gets the Mac link, and any other platform also gets the Mac link.
    /// </summary>
    public string GetDownLoadUrl()
    {
        if ((Application.platform == RuntimePlatform.WindowsPlayer))
        {
            // IntPtr.Size is 8 in a 64-bit process and 4 in a 32-bit one.
            if (IntPtr.Size == 8) //64 bit windows
            {
                //Use windows 64 zip
                return Uinfo.ADS_APP.data.windows_64_url;
            }
            else
            {
                //Use windows 32 zip
                return Uinfo.ADS_APP.data.windows_32_url;
            }

        }
        else if ((Application.platform == RuntimePlatform.OSXPlayer))
        {
            //Use Mac Zip
            return Uinfo.ADS_APP.data.mac_url;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            // The Windows editor follows the same pointer-size rule as the Windows player.
            if (IntPtr.Size == 8) //64 bit windows
            {
                //Use windows 64 zip
                return Uinfo.ADS_APP.data.windows_64_url;
            }
            else
            {
                //Use windows 32 zip
                return Uinfo.ADS_APP.data.windows_32_url;
            }
        }
        else
        {
            return Uinfo.ADS_APP.data.mac_url;
        }
    }
}
