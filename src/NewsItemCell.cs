/*
 * Displays one news item. Init copies the text, date, link and preview-image URL from a news
 * record and wires the visit button to open the link only when it is an absolute http or https
 * address. OnEnable downloads the image at NewsPreviewURL and, once it arrives, sets it as the
 * cell's sprite. When the template is active, Unity runs OnEnable during Instantiate, before Init,
 * so that first download uses the URL the field already holds.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class NewsItemCell : MonoBehaviour
{

    public Text NewsText;
    public Text Date;
    public Button NewsVisitButton;
    public Image PreviewImage;

    public string NewsURL = "https://en.wikipedia.org/wiki/Main_Page";
    public string NewsPreviewURL = "https://www.vuelio.com/uk/wp-content/uploads/2019/02/Breaking-News.jpg";

    private Texture2D myImage;

    //Call from News manager
    public void Init(NewsReciver.ADSAPP news)
    {
        NewsText.text = news.nText;
        Date.text = news.nDate;
        NewsURL = news.nLinkU;
        NewsPreviewURL = news.nPrevImage;
        NewsVisitButton.onClick.AddListener(delegate
        {
            if (IsWebUrl(NewsURL))
                Application.OpenURL(NewsURL);
            else
                Debug.Log("Ignored news link: " + NewsURL);
        });
    }

    /// <summary>
    /// Requires an absolute URL with an http or https scheme; e.g. a link without a scheme fails as
    /// relative, and a file link fails the scheme check.
    /// </summary>
    private static bool IsWebUrl(string url)
    {
        Uri uri;
        return !string.IsNullOrEmpty(url)
            && Uri.TryCreate(url.Trim(), UriKind.Absolute, out uri)
            && (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps);
    }

    private void Start()
    {
    }

    private void OnEnable()
    {
        StartCoroutine(MediaDownloader(NewsPreviewURL));
    }

    public IEnumerator MediaDownloader(string mUrl)
    {
        UnityWebRequest request = UnityWebRequestTexture.GetTexture(mUrl);
        yield return request.SendWebRequest();
        if (request.isNetworkError || request.isHttpError)
            Debug.Log(request.error);
        else
        {
            myImage = ((DownloadHandlerTexture)request.downloadHandler).texture;
        }
        // On a failed request myImage keeps any texture from an earlier download, so that image is
        // applied again.
        if (myImage != null)
        {
            PreviewImage.sprite = Sprite.Create(myImage, new Rect(Vector2.zero, new Vector2(myImage.width, myImage.height)), Vector2.zero);
        }
        yield return null;
    }
}
