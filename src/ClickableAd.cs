/*
 * Turns a UI object into an ad: a pointer click reports its id to the web API and opens its link.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;

public class ClickableAd : MonoBehaviour, IPointerClickHandler
{
    public string getMeUrl;
    public int id;
    public void OnPointerClick(PointerEventData eventData)
    {

        // The report runs as a coroutine and the link opens right away, without waiting for the
        // request to finish.
        StartCoroutine(GetAdsID());
        Application.OpenURL(getMeUrl);
    }
    IEnumerator GetAdsID()
    {
        WWW www = new WWW("http://api.example/MA4/api.php?advert_id=" + id + "&" + VelsaTra.Manager.myInstance.UserInfoString());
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
}
