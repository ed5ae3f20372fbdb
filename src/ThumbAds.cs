/*
 * Exposes an ad thumbnail's parts: the URL and ID setters write straight into the ClickableAd on
 * the same object, GetUniGif returns its UniGifImage, and two methods switch the object's active
 * state.
 */
using UnityEngine;

public class ThumbAds : MonoBehaviour
{
    public int Position;
    public string SetURL
    {
        set { transform.gameObject.GetComponent<ClickableAd>().getMeUrl = value; }
    }
    public int SetID
    {
        set { transform.gameObject.GetComponent<ClickableAd>().id = value; }
    }
    public bool IsAdsAvalible;
    public UniGifImage GetUniGif
    {
        get { return transform.gameObject.GetComponent<UniGifImage>(); }       
    }

    public void DisableObject()
    {
        transform.gameObject.SetActive(false);
    }
    public void EnabeObject()
    {
        transform.gameObject.SetActive(true);
    }


}
