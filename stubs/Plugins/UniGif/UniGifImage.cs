// Replacement for the UniGif plug-in's UniGifImage (ad GIF player): nothing is downloaded or shown; the load yields one frame.
using System.Collections;
using UnityEngine;

public class UniGifImage : MonoBehaviour
{
    public IEnumerator SetGifFromUrlCoroutine(string url, bool autoPlay = true)
    {
        yield return null;
    }
}
