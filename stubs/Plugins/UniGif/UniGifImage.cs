// Replacement for the UniGif plug-in's UniGifImage (ad GIF player): fetches the URL and shows the image's first frame on the RawImage beside it, still.
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UniGifImage : MonoBehaviour
{
    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true)
    {
        if (string.IsNullOrEmpty(url))
        {
            Debug.LogError("UniGifImage: no URL given");
            yield break;
        }
        var www = new WWW(url);
        yield return www;
        var texture = new Texture2D(2, 2);
        if (www.error != null)
        {
            Debug.LogError("UniGifImage: " + url + ": " + www.error);
        }
        else if (!texture.LoadImage(www.bytes))
        {
            Debug.LogError("UniGifImage: " + url + ": not an image");
        }
        else
        {
            GetComponent<RawImage>().texture = texture;
        }
    }
}
