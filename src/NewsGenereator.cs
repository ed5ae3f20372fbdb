/*
 * Fetches a news list as JSON from the server, merges it into a copy stored in PlayerPrefs and
 * spawns a UI cell for each item the server marks as shown. Start loads the stored copy, then
 * starts the request. On success WebRunner parses the reply into root and passes its items to
 * VerifyDB. VerifyDB reloads the stored copy, adds new IDs, flags withdrawn ones with nControl
 * "0", saves, then calls GenerateNews. SaveDB also turns on the notification dot while any stored
 * item is unread. SetNotificationDotInActive marks all stored items read and hides the dot.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Networking;

public static class GlobalVariables
{
    /// <summary>
    /// Ends with '?' so a query such as ApiURL can be appended by plain concatenation.
    /// </summary>
    public static string ServerURL = "http://api.example/MA4/api.php?";
}

public class NewsReciver : MonoBehaviour
{
    /// <summary>
    /// PlayerPrefs key under which SaveDB stores LocalDB as JSON; changing it leaves earlier stored
    /// news unread by LoadDB.
    /// </summary>
    public static string DB_KEY = "m_db_news_list";
    private string ApiURL = "get_news=1";
    /// <summary>
    /// root holds the latest server reply and LocalDB the persisted merge; GenerateNews builds
    /// cells from root, not from LocalDB.
    /// </summary>
    public Root root = new Root();
    public Root LocalDB = new Root();

    [System.Serializable]
    public class ADSAPP
    {
        public string nId;
        public string nText;
        public string nLinkU;
        public string nDate;

        public string nControl;
        public string nPrevImage;

        public bool nRead;

        public DateTime dateTime;
        public int newsID;

        /// <summary>
        /// Fills newsID for sorting; if nId is null or not an integer the exception is swallowed
        /// and newsID keeps its current value, 0 for a freshly parsed item.
        /// </summary>
        public  void Convert()
        {
            try
            {
                newsID = int.Parse(nId);
            }
            catch(Exception e)
            {
            }

        }

    }
    [System.Serializable]
    public class Root
    {
        public List<ADSAPP> ADS_APP = new List<ADSAPP>();
    }


    private void Start()
    {
        LoadDB();
        ReciveMessageFromURL();
    }

    public void ReciveMessageFromURL()
    {
        StartCoroutine(WebRunner(GlobalVariables.ServerURL + ApiURL));
    }

    public GameObject NotificationDot;

    public IEnumerator WebRunner(string mURL)
    {
        UnityWebRequest www = UnityWebRequest.Get(mURL);
        yield return www.SendWebRequest();
        // On an HTTP or network error nothing is parsed, so root, LocalDB and any spawned cells
        // stay as they were.
        if (!www.isHttpError && !www.isNetworkError)
        {

            string data = Encoding.UTF8.GetString(www.downloadHandler.data);

            Debug.Log("Server Data" + data);

            // JsonUtility needs a top-level object whose ADS_APP array items have field names
            // matching ADSAPP; unmatched fields keep their defaults.
            root = JsonUtility.FromJson<Root>(data);
            VerifyDB(root.ADS_APP);
            Debug.Log(root.ADS_APP.Count);
            foreach (ADSAPP x in root.ADS_APP)
            {
                Debug.LogFormat("Notification {0} Recived", x.nId);

            }
        }
        yield return null;
    }
    public void VerifyDB(List<ADSAPP> mList)
    {
        try
        {
            LoadDB();

            // Snapshot of the stored IDs, used to decide whether each server item is new or
            // already known.
            List<string> IdList = new List<string>();
            foreach (ADSAPP x in LocalDB.ADS_APP)
            {
                IdList.Add(x.nId);
            }

            foreach (ADSAPP x in mList)
            {
                // if server says no Remove
                if (x.nControl == "0")
                {
                    // if we already have the information delete it
                    if (IdList.Contains(x.nId))
                    {
                        // Known items are flagged rather than removed, so their nRead state
                        // persists; e.g. server item "7" with nControl "0" sets stored item 7's
                        // nControl to "0".
                        LocalDB.ADS_APP.Find(X => X.nId == x.nId).nControl = "0";
                    }
                }
                else // if the server wants to use add it
                {
                    if (!IdList.Contains(x.nId))
                    {
                        // Unless the reply sets nRead, a new item arrives with nRead false, so the
                        // SaveDB call below shows the dot.
                        LocalDB.ADS_APP.Add(x);
                    }
                }
            }
            SaveDB();

            GenerateNews();

        }
        catch (Exception e)
        {
            // A failure anywhere in the merge, save or spawn is only logged; changes already made
            // to LocalDB are kept.
            Debug.Log(e.StackTrace);
        }
    }

    public void LoadDB()
    {
        // The literal "null" is the default for a missing key and selects an empty Root.
        string data = PlayerPrefs.GetString(DB_KEY, "null");

        if (data == "null")
        {
            LocalDB = new Root();
        }
        else
        {
            LocalDB = JsonUtility.FromJson<Root>(data);
        }
    }
    public void SaveDB()
    {
        // The swapped lambda parameters sort in descending order; nDate is compared as text, so
        // the order is newest first only when dates are stored in a sortable form such as
        // year-month-day.
        LocalDB.ADS_APP.Sort((Y, X) => X.nDate.CompareTo(Y.nDate));
        string data = JsonUtility.ToJson(LocalDB);
        PlayerPrefs.SetString(DB_KEY, data);
        PlayerPrefs.Save();


        // Each unread item activates the dot; this method never hides it.
        foreach(ADSAPP x in LocalDB.ADS_APP)
        {
            if (x.nRead == false)
            {
                SetNotificationDotActive();
            }
        }
    }

    public void SetNotificationDotActive()
    {
        NotificationDot.SetActive(true);
    }
    public void SetNotificationDotInActive()
    {
        foreach (ADSAPP x in LocalDB.ADS_APP)
        {
            // Marking every item read before SaveDB means its unread check finds nothing, so the
            // dot is not reactivated before it is hidden.
            x.nRead = true;
        }
        SaveDB();
        NotificationDot.SetActive(false);
    }

    public GameObject mNewsCellTemplate;
    public Transform mNewsSpawnLocation;
    public void GenerateNews()
    {
        // IDs are converted first because the sort compares newsID; e.g. IDs "3", "10", "7" give
        // cells in the order 10, 7, 3.
        foreach(ADSAPP x in root.ADS_APP)
        {
            x.Convert();
        }
        root.ADS_APP.Sort((X, Y) => Y.newsID.CompareTo(X.newsID) );
        foreach (ADSAPP x in root.ADS_APP)
        {
            // Only items not flagged "0" get a cell; each call adds cells under mNewsSpawnLocation
            // without removing earlier ones.
            if (x.nControl != "0")
            {
                GameObject mSpawned = Instantiate(mNewsCellTemplate, mNewsSpawnLocation);
                NewsItemCell mNewsItemCell = mSpawned.GetComponent<NewsItemCell>();
                mNewsItemCell.Init(x);
            }
        }
    }
}
public class AddsInfo
{

    public string appversion;

    public string mainAdA;
    public string mainAdUrlA;

    public string mainAdB;
    public string mainAdUrlB;

    public string mainAdC;
    public string mainAdUrlC;

    public string sideAd1;
    public string sideAdUrl1;

    public string sideAd2;
    public string sideAdUrl2;

    public string sideAd3;
    public string sideAdUrl3;

    public string sideAd4;
    public string sideAdUrl4;

    public string sideAd5;
    public string sideAdUrl5;


    public string latestVersion;
}
[System.Serializable]
public class AdsCell
{
    public int aid;

    public string ad_type;
    public string ad_lang;
    public string start_date;
    public string end_date;
    public string ad_url;
    public string ad_image;
    public int ad_position;
}
[System.Serializable]
public class AdsCell1
{
    public List<AdsCell> ADS_APP;
}
[System.Serializable]
public class VertionData
{
    public string app_version;
    public string app_description;
}
[System.Serializable]
public class VertionData1
{
    public List<VertionData> ADS_APP;
}
[System.Serializable]
public class Keys
{ 
    public string WINDOWS_VERSION;
    public string WINDOWS_DESCRIPTION;

    public string MAC_VERSION;
    public string MAC_DESCRIPTION;


}

/// <summary>
/// These top-level ADSAPP and Root share names with NewsReciver's nested classes; code inside
/// NewsReciver binds to the nested ones.
/// </summary>
[System.Serializable]
public class ADSAPP
{
    public string app_version;
    public string app_description;
    public Keys keys;

}

[System.Serializable]
public class Root
{
    public List<ADSAPP> ADS_APP;
}
