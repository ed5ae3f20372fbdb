/*
 * Holds an English and a German string for one UI Text, adds an entry describing them to the
 * manager's shared LangData list, and shows one of them according to the saved "lang" preference.
 * Requests to the Google Translate web endpoint fill the German string from the English one.
 * UpdateLangEntry copies both strings and the Text target into the shared entry. It reuses the
 * existing entry object, so the instance already added to LangData receives every later update.
 */
using UnityEngine;
using UnityEngine.UI;
using static VelsaTra.Manager;
using System.Collections;

using SimpleJSON;

public class Vs_Lang : MonoBehaviour
{
    public string English;

    private string translatedText = "";
    public string Germany;
    public Text mytext;
    public vs_Lang temp;

    public bool isDebug;

    // Use this for initialization
    void Start()
    {
        // mytext must be set before UpdateLangEntry so that DataHolder points at this Text.
        mytext = GetComponent<Text>();
        UpdateLangEntry();
        myInstance.LangData.Add(temp);

        if (!PlayerPrefs.HasKey("lang"))
        {
            ChangeLanguage(0);
        }
        else
        {
            ChangeLanguage(PlayerPrefs.GetInt("lang"));
        }
    }

    private void ChangeLanguage(int v)
    {

        // A value other than 0 selects German.
        if (v == 0)
        {
            mytext.text = English;      
        }
        else
        {
            mytext.text = Germany;
        }
    }

    public void Asn()
    {
        mytext = GetComponent<Text>();

        temp.DataHolder = mytext;
    }

    public void UpdateLangEntry()
    {
        // The entry is created only once, so the object already placed in LangData stays the one
        // being updated.
        var entry = temp ?? new vs_Lang();
        entry.English = English;
        entry.German = Germany;
        entry.DataHolder = mytext;
        temp = entry;
    }

    public void StartTranslation()
    {
        English = GetComponent<Text>().text;
        StartCoroutine(Process("de", English));
        // The coroutine runs only up to its first yield here, so this UpdateLangEntry still copies
        // the old German text; the response handler calls it again once the translation is parsed.
        temp.DataHolder = mytext;
        UpdateLangEntry();
    }

    public void StartT()
    {
         English = GetComponent<Text>().text;
        
    }

    public IEnumerator Process(string targetLang, string sourceText)
    {
        string Srclang = "auto";
        string url;
        url = "http://translate.googleapis.com/translate_a/single?client=gtx&" +
        "sl=" + Srclang + "&tl=" + targetLang + "&dt=t&q=" + System.Uri.EscapeDataString(sourceText);


        WWW www = new WWW(url);
        print(url);
        yield return www;

        if (www.isDone)
        {
            if (string.IsNullOrEmpty(www.error))
            {
                JSONNode translation = JSONNode.Parse(www.text);
                // For a response shaped like [[["Hallo","Hello"]]], this index path reads "Hallo".
                translatedText = (string)translation[0][0][0];
                Germany = translatedText;
                UpdateLangEntry();

                if (isDebug)
                {
                    print(translatedText);
                }
            }
            else
            {
                print(www.error);
            }
        }
    }

    /// <summary>
    /// This overload stores the result in translatedText only, leaving Germany and the shared entry
    /// unchanged, and ignores failed requests.
    /// </summary>
    public IEnumerator Process(string sourceLang, string targetLang, string sourceText)
    {
        string url = "https://translate.googleapis.com/translate_a/single?client=gtx&" +
            "sl=" + sourceLang +
            "&tl=" + targetLang +
            "&dt=t&q=" + WWW.EscapeURL(sourceText);
        WWW www = new WWW(url);
        yield return www;

        if (www.isDone && string.IsNullOrEmpty(www.error))
        {
            JSONNode translation = JSONNode.Parse(www.text);
            translatedText = (string)translation[0][0][0];

            if (isDebug)
                print(translatedText);
        }
    }
}
