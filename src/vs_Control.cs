/*
 * Switches the application between a free and a registered state, using a product key typed into
 * several input fields plus an email. OnRegister joins the fields, checks the key locally with
 * PkvKeyCheck, then sends the email, key and the device's network hardware addresses to ServerURL.
 * A successful JSON reply stores the registration id in PlayerPrefs under Reginfo, and every later
 * state check compares that value against the Free Version string. On startup, registered installs
 * are rechecked with the server, while free installs ask whether their hardware address is already
 * registered. Message panels, share and support links, and deregistration are also handled here,
 * most with an analytics event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.NetworkInformation;
using System.Text;
using AppSoftware.LicenceEngine.Common;
using AppSoftware.LicenceEngine.KeyVerification;
using UnityEngine;
using UnityEngine.Analytics;
using UnityEngine.Networking;
using UnityEngine.UI;

public class vs_Control : MonoBehaviour
{
    /// <summary>
    /// Default for the Reginfo preference; a stored value equal to it means no registration.
    /// </summary>
    public static string _FREEVERSION = "Free Version";
    /// <summary>
    /// Message table used when the lang preference is 0; vsMessageRecordG is used for any other
    /// value. ShowResult looks entries up by msg_Code.
    /// </summary>
    public List<vsMessages> vsMessageRecord = new List<vsMessages>();
    public List<vsMessages> vsMessageRecordG = new List<vsMessages>();

    [Header("Sliders")] public Scrollbar Scrollbar_H;

    [Header("KEY/MESSAGES")] public bool FreeVersion;
    public bool EnableDebug;

    public GameObject vs_Msg_Panel;
    public Text msg_Header;
    public Text msg_Message;

    /// <summary>
    /// Built by chaviman as the key fields joined with hyphens; MakeRegisterString sends it later,
    /// so chaviman must run first.
    /// </summary>
    private string userEnteredLicenceKeyStr = "";

    [Header("KEYMAN")] public List<InputField> User_Key;
    public InputField User_Email;

    /// <summary>
    /// Outcome of the last local key check. OnRegister resets it to KeyInvalid before each check so
    /// that an earlier KeyOK cannot carry over.
    /// </summary>
    private PkvLicenceKeyResult result = PkvLicenceKeyResult.KeyInvalid;
    private int vsInternalServer;
    public string ServerURL;

    /// <summary>
    /// Overwritten by each URL builder with the last full request URL.
    /// </summary>
    [Header("Key-Server")] public string ServerHost = "";

    [Header("Extra task")] private string User_RegDataRaw;

    public GameObject NotRegistered;
    public GameObject Registered;
    public InputField RegNumber;

    /// <summary>
    /// Set in Awake to the most recently awoken instance.
    /// </summary>
    public static vs_Control My_Instance;

    public Text[] Mac_Address_Holder;
    public GameObject Reset;
    /// <summary>
    /// cc holds the last parsed reply from register, lookup and deregister requests; Chr holds the
    /// reply from the startup registration check.
    /// </summary>
    public ContinerClass cc = new ContinerClass();
    public ContinerClass Chr = new ContinerClass();

    /// <summary>
    /// Set to 1, 2 or 3 by shareFB, shareTW and SupportEmail.
    /// </summary>
    [Header("Social Media")] private int ShareID;
    public GameObject BuyButton;
    public GameObject JalNishan;

    public void MoveScroll(bool Next)
    {
        // Steps by 0.05 per call, so from 0.5 a Next call gives 0.55; the Scrollbar keeps its
        // value within 0 to 1.
        Scrollbar_H.value = Scrollbar_H.value + (Next ? 0.05f : -0.05f);
    }

    /// <summary>
    /// Finds entries whose msg_Code matches Code in the table for the current language, copies
    /// header text, header colour and detail into the panel, and shows it. A non-empty
    /// CustomMessage replaces only the detail and keeps the table's header. If several entries
    /// share a code, the last one wins; if none match, the panel is left as it was.
    /// </summary>
    public void ShowResult(int Code, string CustomMessage = "")
    {
        if (PlayerPrefs.GetInt("lang") == 0)
            foreach (vsMessages msg in vsMessageRecord)
            {
                if (msg.msg_Code == Code)
                {
                    msg_Header.text = msg.msg_Header_Text;
                    msg_Header.color = msg.msg_Header_Color;
                    msg_Message.text = msg.msg_Detail;

                    if (CustomMessage != "") msg_Message.text = CustomMessage;

                    vs_Msg_Panel.SetActive(true);
                }
            }
        else
            foreach (vsMessages msg in vsMessageRecordG)
            {
                if (msg.msg_Code == Code)
                {
                    msg_Header.text = msg.msg_Header_Text;
                    msg_Header.color = msg.msg_Header_Color;
                    msg_Message.text = msg.msg_Detail;

                    if (CustomMessage != "") msg_Message.text = CustomMessage;

                    vs_Msg_Panel.SetActive(true);
                }
            }
    }

    /// <summary>
    /// Uppercases each key field in place and joins the fields with hyphens in list order, so
    /// fields abcd and EF12 give ABCD-EF12. It then runs the partial key verification with the key
    /// byte sets and base value and stores the verdict in result. With an empty User_Key list the
    /// string stays empty.
    /// </summary>
    protected void chaviman()
    {
        userEnteredLicenceKeyStr = "";
        foreach (InputField o in User_Key)
        {
            o.text = o.text.ToUpper();
            // The first field gets no leading hyphen.
            if (userEnteredLicenceKeyStr == "")
                userEnteredLicenceKeyStr += o.text;
            else
                userEnteredLicenceKeyStr = userEnteredLicenceKeyStr + "-" + o.text;
        }

        PkvKeyCheck pkvKeyCheck = new PkvKeyCheck();
        KeyByteSet[] m_PublicSignaturePaddingSetArray =
        {
            new KeyByteSet(5, 0, 0, 0),
            new KeyByteSet(9, 0, 0, 0)
        };
        result = pkvKeyCheck.CheckKey(userEnteredLicenceKeyStr, m_PublicSignaturePaddingSetArray, 10);
    }

    // Fills the key fields from a copied key "XXXX-XXXX-..."; the key is still checked on register.
    public void onPasteListner()
    {
        // A null clipboard counts as empty. The text must split into exactly as many
        // hyphen-separated parts as there are key fields, or nothing changes; with four fields,
        // AAAA-BBBB-CCCC gives three parts and is ignored.
        string[] parts = (GUIUtility.systemCopyBuffer ?? "").Trim().Split('-');
        if (parts.Length != User_Key.Count)
            return;
        for (int i = 0; i < parts.Length; i++)
            User_Key[i].text = parts[i].Trim();
    }

    /// <summary>
    /// Starts the server registration only after a local KeyOK. An empty email or any empty key
    /// field shows 204, no network shows 404, a rejected key shows 104, and any exception thrown
    /// here is also shown as 404.
    /// </summary>
    public void OnRegister()
    {
        try
        {
            if (User_Email.text == "" || User_Key.FindAll(X =>
                {
                    return X.text == "";
                }).Count != 0)
            {
                ShowResult(204);
                return;
            }

            if (Application.internetReachability == NetworkReachability.NotReachable)
                ShowResult(404);
            else
            {
                result = PkvLicenceKeyResult.KeyInvalid;
                chaviman();

                if (result != PkvLicenceKeyResult.KeyOK)
                    ShowResult(104);
                else
                    StartCoroutine(RegisterKey());
            }
        }
        catch
        {
            ShowResult(404);
        }
    }

    /// <summary>
    /// Sends the registration request and waits for it. On a successful reply, cc is parsed; a
    /// success flag shows 302 with the server's text and applies the registered state, otherwise
    /// 304 shows with that text. A transport error shows 404.
    /// </summary>
    public System.Collections.IEnumerator RegisterKey()
    {
        WWW myWww = new WWW(MakeRegisterString());

        yield return myWww;
        if (string.IsNullOrEmpty(myWww.error))
        {
            // The first three bytes of the body are skipped before UTF-8 decoding; a body shorter
            // than three bytes makes GetString throw.
            string GetServerRawData = Encoding.UTF8.GetString(myWww.bytes, 3, myWww.bytes.Length - 3);
            cc = JsonUtility.FromJson<ContinerClass>(GetServerRawData);
            Debug.Log("@@@@@::__SERVER_RESp ::::" + cc.ADS_APP.msg);
            if (cc.ADS_APP.success)
            {
                ShowResult(302, cc.ADS_APP.msg);
                RegSuccess(GetServerRawData);
            }
            else
            {
                ShowResult(304, cc.ADS_APP.msg);
            }
        }
        else
        {
            ShowResult(404);

            UnityEngine.Debug.Log("ERROR: " + myWww.error.ToString());
        }
    }

    private string MakeRegisterString()
    {
        string MacAddress = GetMACAddress();
        // Sends the email, the full semicolon-joined address string and the hyphen-joined key as
        // query values.
        string ServerString = ServerURL + "?user_register=1&user_id=" + User_Email.text + "&mac_address=" +
                              MacAddress + "&user_key=" + userEnteredLicenceKeyStr;
        ServerHost = ServerString;
        Debug.Log("@@@@@::__SERVER_STRING ::::" + ServerURL);
        return ServerString;
    }

    /// <summary>
    /// Works from cc, not RawData, so cc must already hold a reply with user_info filled in. It
    /// saves and shows the registration id, switches panels, turns ads off through three managers,
    /// hides the buy button and JalNishan, and logs the key to analytics.
    /// </summary>
    public void RegSuccess(string RawData)
    {
        PlayerPrefs.SetString("Reginfo", cc.ADS_APP.user_info.registration_id);
        RegNumber.text = cc.ADS_APP.user_info.registration_id;
        NotRegistered.SetActive(false);
        Registered.SetActive(true);
        VelsaTra.Manager.myInstance.ads = false;
        VelsaTra.Manager.myInstance.DisableAllAds();
        AdsInformation.Instance.DisableAllAds();
        BuyManager.Instance.DisableAllAds();
        BuyButton.SetActive(false);
        JalNishan.SetActive(false);
        Analytics.CustomEvent("AppPurchase", new Dictionary<string, object>
        {
            { "Data", cc.ADS_APP.user_info.user_key }
        });
    }

    private void Awake()
    {
        // Awake runs before Start, so every URL builder sees this value, and it replaces any value
        // set in the Inspector.
        ServerURL = "https://www.vendor-site.example/MA4/premium/api.php";
        My_Instance = this;
    }

    /// <summary>
    /// Sets the panels first, then branches on the stored registration. Free installs look up their
    /// hardware addresses on the server; registered installs recheck their id and hide purchase UI.
    /// Each branch logs its own analytics event.
    /// </summary>
    private void Start()
    {
        InitProgram();
        if (PlayerPrefs.GetString("Reginfo", _FREEVERSION) == _FREEVERSION)
        {
            StartCoroutine(RetriveSum());

            Analytics.CustomEvent("FreeUsers", new Dictionary<string, object>
            {
                { "UserDevices", SystemInfo.operatingSystem + ":::" + GetMACAddress() }
            });
        }
        else
        {
            StartCoroutine(Checksum());

            BuyButton.SetActive(false);
            JalNishan.SetActive(false);

            Analytics.CustomEvent("RegisteredUsers", new Dictionary<string, object>
            {
                { "UserRegInfo", PlayerPrefs.GetString("Reginfo") }
            });
        }

        // Each holder label shows the address string prefixed with MA.
        foreach (Text txt in Mac_Address_Holder) txt.text = "MA." + GetMACAddress();
    }

    /// <summary>
    /// Appends every interface's physical address followed by a semicolon, so two interfaces give
    /// A;B; and no interfaces give an empty string. Other methods compare against or split this
    /// exact format.
    /// </summary>
    public string GetMACAddress()
    {
        NetworkInterface[] networkInterfaces = NetworkInterface.GetAllNetworkInterfaces();
        String MacAdressList = String.Empty;

        foreach (NetworkInterface item in networkInterfaces)
        {
            item.GetIPProperties();
            MacAdressList = MacAdressList + item.GetPhysicalAddress() + ";";
        }

        return MacAdressList;
    }

    /// <summary>
    /// Shows one of the two panels based on the stored Reginfo value; a registered install also
    /// shows its stored id.
    /// </summary>
    private void InitProgram()
    {
        if (PlayerPrefs.GetString("Reginfo", _FREEVERSION) == _FREEVERSION)
        {
            NotRegistered.SetActive(true);
            Registered.SetActive(false);
        }
        else
        {
            RegNumber.text = PlayerPrefs.GetString("Reginfo", _FREEVERSION);
            NotRegistered.SetActive(false);
            Registered.SetActive(true);
        }
    }

    /// <summary>
    /// Checks the stored registration with the server. It passes if the server's stored address
    /// equals the device's unique identifier or appears in the local address string. Otherwise the
    /// KeyError counter, which starts at 100, is decremented and saved, so the first mismatch
    /// stores 99. The panels are refreshed once any reply arrives; transport errors are only
    /// logged.
    /// </summary>
    public System.Collections.IEnumerator Checksum()
    {
        String matchineID = SystemInfo.deviceUniqueIdentifier;
        String macaddress = GetMACAddress();
        if (PlayerPrefs.GetString("Reginfo", _FREEVERSION) != _FREEVERSION)
        {
            WWW myWww = new WWW(MakeCheckString());
            yield return myWww;
            if (string.IsNullOrEmpty(myWww.error))
            {
                string GetServerRawData = Encoding.UTF8.GetString(myWww.bytes, 3, myWww.bytes.Length - 3);
                Chr = JsonUtility.FromJson<ContinerClass>(GetServerRawData);
                JsonUtility.ToJson(Chr);
                if (Chr.ADS_APP.user_info.mac_address == matchineID || macaddress.Contains(Chr.ADS_APP.user_info.mac_address))
                {
                    Debug.Log("Legit key ");
                }
                else
                {
                    int vx = PlayerPrefs.GetInt("KeyError", 100);
                    vx--;
                    PlayerPrefs.SetInt("KeyError", vx);
                    Debug.Log("Key error  " + vx);
                    Analytics.CustomEvent("FakeKeys", new Dictionary<string, object>
                    {
                        { "Data",  macaddress}
                        
                    });
                }

                InitProgram();
            }
            else
            {
                UnityEngine.Debug.Log("ERROR: " + myWww.error.ToString());
            }
        }
    }

    private string MakeCheckString()
    {
        String RegID = PlayerPrefs.GetString("Reginfo", _FREEVERSION);
        string ServerString = ServerURL + "?user_registration_check=1&registration_id=" + RegID + "&clientver=" +
                              VelsaTra.Manager.myInstance.versionName;
        ServerHost = ServerString;

        return ServerString;
    }

    /// <summary>
    /// Looks for an existing registration for this device. Candidates are the pieces of the address
    /// string split on ';', including the empty piece after the last ';', followed by the whole
    /// string. A reply with a non-empty registration_id applies the registered state, and a success
    /// flag without one stops the lookup. Otherwise one more lookup is made with the whole address
    /// string.
    /// </summary>
    public System.Collections.IEnumerator RetriveSum()
    {
        List<string> list = GetMACAddress().Split(';').ToList();
        list.Add(GetMACAddress());
        foreach (string a in list)
        {
            WWW myWww = new WWW(MakeMkeString(a));
            yield return myWww;
            if (string.IsNullOrEmpty(myWww.error))
            {
                string GetServerRawData = Encoding.UTF8.GetString(myWww.bytes, 3, myWww.bytes.Length - 3);
                cc = JsonUtility.FromJson<ContinerClass>(GetServerRawData);
                Debug.Log(cc.ADS_APP.msg);
                JsonUtility.ToJson(cc);
                if (cc.ADS_APP.user_info.registration_id != "")
                {
                    RegSuccess("");
                    InitProgram();
                    break;
                }

                if (cc.ADS_APP.success)
                {
                    break;
                }

                WWW myWww2 = new WWW(MakeMkeString1());
                yield return myWww2;
                if (string.IsNullOrEmpty(myWww2.error))
                {
                    string GetServerRawData2 = Encoding.UTF8.GetString(myWww2.bytes, 3, myWww2.bytes.Length - 3);
                    cc = JsonUtility.FromJson<ContinerClass>(GetServerRawData2);
                    Debug.Log(cc.ADS_APP.msg);
                    if (cc.ADS_APP.user_info.registration_id != "")
                    {
                        RegSuccess("");
                        InitProgram();
                        break;
                    }
                }

                break;
            }

            // Reached only when the request for the current candidate failed in transport.
            UnityEngine.Debug.Log("ERROR: " + myWww.error.ToString());
            break;
        }
    }

    /// <summary>
    /// Fetches the registration record and, when its stored address differs from the whole current
    /// address string, asks the server to replace it. A single matching interface does not count as
    /// equal here. The reply is parsed into a local Chr, leaving the field of that name unchanged,
    /// and a failed update is not reported.
    /// </summary>
    public System.Collections.IEnumerator UpdateMac()
    {
        Debug.Log("UPDATE MAC ----called");
        WWW myWww = new WWW(MakeCheckString());
        yield return myWww;
        if (string.IsNullOrEmpty(myWww.error))
        {
            string GetServerRawData = Encoding.UTF8.GetString(myWww.bytes, 3, myWww.bytes.Length - 3);
            ContinerClass Chr = JsonUtility.FromJson<ContinerClass>(GetServerRawData);
            Debug.Log("Checking For MacAddress Update!!");
            if (Chr.ADS_APP.user_info.mac_address != GetMACAddress())
            {
                Debug.Log("different Mac Found For MacAddress Update!!");
                WWW UpdateMAC = new WWW(MakeUpdateMacString());
                yield return UpdateMAC;
                if (string.IsNullOrEmpty(UpdateMAC.error))
                {
                    Debug.Log("Mac Address Updated");
                }
            }
            else
            {
                Debug.Log("Mac Address Found ok!");
            }
        }
        else
        {
            UnityEngine.Debug.Log("ERROR: " + myWww.error.ToString());
        }
    }

    /// <summary>
    /// The lookup builders differ only in the address they send: the device identifier, the given
    /// value, or the full address string.
    /// </summary>
    private string MakeMkeString()
    {
        string MacAddress = SystemInfo.deviceUniqueIdentifier;
        string ServerString = ServerURL + "?user_mac_address_check=1&mac_address=" + MacAddress;
        ServerHost = ServerString;

        return ServerString;
    }

    private string MakeMkeString(string dataa)
    {
        string MacAddress = SystemInfo.deviceUniqueIdentifier;
        string ServerString = ServerURL + "?user_mac_address_check=1&mac_address=" + dataa;
        ServerHost = ServerString;

        return ServerString;
    }

    private string MakeMkeString1()
    {
        string MacAddress = GetMACAddress();
        string ServerString = ServerURL + "?user_mac_address_check=1&mac_address=" + MacAddress;
        ServerHost = ServerString;

        return ServerString;
    }

    private string MakeUpdateMacString()
    {
        // Pairs the full address string with the stored registration id.
        string MacAddress = GetMACAddress();
        string ServerString = ServerURL + "?user_mac_address_update=1&mac_address=" + MacAddress +
                              "&registration_id=" + PlayerPrefs.GetString("Reginfo", _FREEVERSION);
        ServerHost = ServerString;

        return ServerString;
    }

    private void LateUpdate()
    {
        // Checked every frame; holding C and Delete together shows the Reset object.
        if (Input.GetKey(KeyCode.C) && Input.GetKey(KeyCode.Delete)) Reset.SetActive(true);
    }

    public enum ApplicationState
    {
        FreeVersion,
        Registered
    }

    /// <summary>
    /// Decided only by whether Reginfo differs from the free-version default; no server check is
    /// made.
    /// </summary>
    public ApplicationState RetriveData()
    {
        if (PlayerPrefs.GetString("Reginfo", _FREEVERSION) == _FREEVERSION)
            return ApplicationState.FreeVersion;
        
        return ApplicationState.Registered;
    }

    [System.Serializable]
    public class vsMessages
    {
        public int msg_Code;
        public string msg_Header_Text;
        public Color msg_Header_Color;
        public string msg_Detail;

        public vsMessages()
        {
        }
    }

    [System.Serializable]
    public class vservermsgformat
    {
        public bool success;
        public string msg;
        public User_info user_info;

        [System.Serializable]
        public class User_info
        {
            public string user_id;
            public string mac_address;
            public string user_key;
            public string registration_id;
            public string registration_date;
        }
    }

    [System.Serializable]
    public class ContinerClass
    {
        public vservermsgformat ADS_APP;
    }

    /// <summary>
    /// Opens a share page for the download page and logs the device identifier with the service
    /// name.
    /// </summary>
    public void shareFB()
    {
        Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=" +
                             Uri.EscapeUriString("https://www.vendor-site.example/virtual-mug-animator-mock-free-software-download/"));
        
        Analytics.CustomEvent("Share", new Dictionary<string, object>
        {
            { "Data", SystemInfo.deviceUniqueIdentifier},
            {"Domain", "Facebook" }
        });
        ShareID = 1;
    }

    public void shareTW()
    {
        Application.OpenURL("http://twitter.com/home?status=" +
                             Uri.EscapeUriString("https://www.vendor-site.example/virtual-mug-animator-mock-free-software-download/"));
        ShareID = 2;
        
        Analytics.CustomEvent("Share", new Dictionary<string, object>
        {
            { "Data", SystemInfo.deviceUniqueIdentifier},
            {"Domain", "Twitter" }
        });
    }

    /// <summary>
    /// Opens the mail client with a fixed subject and an empty body, both escaped by MyEscapeURL.
    /// </summary>
    public void SupportEmail()
    {
        string emailAdd = "contact@vendor-site.example";
        string email_Subject = MyEscapeURL("Mug Animator V6 Support");
        string description = MyEscapeURL("");

        Application.OpenURL("mailto:" + emailAdd + "?subject=" + email_Subject + "&body=" + description);
        ShareID = 3;
        
        Analytics.CustomEvent("Support", new Dictionary<string, object>
        {
            { "Data", SystemInfo.deviceUniqueIdentifier},
            {"Via", "Email" }
        });
    }
    private string MyEscapeURL(string url)
    {
        return WWW.EscapeURL(url).Replace("+","%20");
    }
    
    public void ContactUSFB()
    {
        Application.OpenURL("https://www.facebook.com/VendorPage/?ref=content_filter");
        Analytics.CustomEvent("Support", new Dictionary<string, object>
        {
            { "Data", SystemInfo.deviceUniqueIdentifier},
            {"Via", "Facebook" }
        });
    }

    public void ContactUSTW()
    {
        Application.OpenURL("https://mobile.twitter.com/VendorPage");
        Analytics.CustomEvent("Support", new Dictionary<string, object>
        {
            { "Data", SystemInfo.deviceUniqueIdentifier},
            {"Via", "Twitter" }
        });
    }

    /// <summary>
    /// Opens the payment page through BuyManager and logs the device with the current date.
    /// </summary>
    public void OnBuy()
    {
        BuyManager.Instance.OpenPayPal();
        
        Analytics.CustomEvent("OnBuy", new Dictionary<string, object>
        {
            { "Data", SystemInfo.deviceUniqueIdentifier},
            {"Time", DateTime.Now.ToLongDateString() }
        });
    }

    /// <summary>
    /// Deletes every stored preference, including Reginfo, and quits without contacting the server.
    /// </summary>
    public void ClearRest()
    {
        PlayerPrefs.DeleteAll();
        Application.Quit();
    }

    /// <summary>
    /// Deregisters through the server only when online and registered. Offline shows 404, and a
    /// free install returns without a request.
    /// </summary>
    public void ClearLiceane()
    {
        string regno = PlayerPrefs.GetString("Reginfo");

        if (Application.internetReachability == NetworkReachability.NotReachable)
        {
            ShowResult(404);
            return;
        }

        if (regno != null)
        {
            if (regno == _FREEVERSION)
                return;


            StartCoroutine(ClearLiceanceWeb(regno));
        }
    }

    private string DeregisterURL = "";

    /// <summary>
    /// On a success flag, all preferences are cleared, a confirmation shows for three seconds, and
    /// the app quits. A server refusal shows 304 with its text, and a transport error shows 404.
    /// </summary>
    public System.Collections.IEnumerator ClearLiceanceWeb(string regid)
    {
        DeregisterURL = ServerURL + "?deregister=1&registration_id=" + regid;
        Debug.Log("Dereg URL " + DeregisterURL);
        WWW myWww = new WWW(DeregisterURL);

        yield return myWww;
        if (string.IsNullOrEmpty(myWww.error))
        {
            string GetServerRawData = Encoding.UTF8.GetString(myWww.bytes, 3, myWww.bytes.Length - 3);
            cc = JsonUtility.FromJson<ContinerClass>(GetServerRawData);

            if (cc.ADS_APP.success)
            {
                PlayerPrefs.DeleteAll();
                ShowResult(302, "Liceanse Removed!");
                yield return new WaitForSeconds(3);
                Application.Quit();
            }
            else
            {
                ShowResult(304, cc.ADS_APP.msg);
                Debug.Log("ERROR: " + cc.ADS_APP.msg);
            }
        }
        else
        {
            ShowResult(404);

            UnityEngine.Debug.Log("ERROR: " + myWww.error.ToString());
        }
    }
}
