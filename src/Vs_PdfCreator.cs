/*
 * Fills an invoice PDF template from on-screen form fields and keeps some company values between
 * sessions. Each IFormElement in the scene carries an ID and a text. FillByUserData copies those
 * texts into FormData and saves them as JSON under the PlayerPrefs key aData, and Initform reads
 * that JSON back into the fields. CreatePDF picks a template by the saved lang setting, asks for a
 * save path, writes field values plus signature and logo images through iTextSharp's PdfStamper,
 * and flattens the result.
 */
using iTextSharp.text;
using iTextSharp.text.pdf;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class Vs_PdfCreator : MonoBehaviour {

    [Serializable]
    public class FormData
    {
        public string Company_Logo_Path;
        public string Header_Company_Name;
        public string Header_Company_Address;
        public string Header_Company_Contact;
        public string Header_Company_OrderNumber;
        public string Customer_Name;
        public string Customer_CompanyName;
        public string Customer_Contact;
        public string Customer_Address;
        public string Customer_PostalCode;
        public string Customer_Email;
        public string Product_Name;
        public string Product_Price;
        public string Product_Size;
        public string Product_Quantity;
        public string Product_ArtCharge;
        public string Product_OtherInfo;
        public string PaymentInfo;
        public string Notes;
        public string TermsConditions;
        public string Csign;

        /// <summary>
        /// Only six ids are stored; any other id, such as the customer or product ids, is ignored
        /// here, so those values never reach the saved JSON.
        /// </summary>
        public void SetData(string id,string Data)
        {
            switch(id)
            {
                case "C1":
                    Header_Company_Name=Data;
                    break;
                case "C2":
                    Header_Company_Address=Data;
                    break;
                case "C3":
                    Header_Company_Contact=Data;
                    break;
                case "C4":
                    TermsConditions=Data;
                    break;
                case "logo":
                    Company_Logo_Path=Data;
                    break;
                case "Curr":
                    Csign=Data;
                    break;
            }
        }
        /// <summary>
        /// Unknown ids return an empty string, and C5 returns a dash whatever was set.
        /// </summary>
        public string GetData(string id)
        {
            switch(id)
            {
                case "C1":
                    return Header_Company_Name;
                case "C2":
                    return Header_Company_Address;
                case "C3":
                    return Header_Company_Contact;
                case "C4":
                    return TermsConditions;
                case "C5":
                    return "-";
                case "logo":
                    return Company_Logo_Path;
                case "Curr":
                    return Csign;
                default:
                    return "";
            }
        }
    }

    [Serializable]
    public class DHolder
    {
        public FormData MyList=new FormData();
    }

    private iTextSharp.text.Document doc;

    public DHolder DataKeep=new DHolder();
    public string templatePDf;
    string Ss1;
    string Ss2;
    string Ss3;
    string Ss4;
    string cLogo;
    PdfWriter writer;

    public List<IFormElement> UserData=new List<IFormElement>();
    /// <summary>
    /// Runs from both OnEnable and Start, so on first activation the saved data is loaded twice,
    /// and the second pass repeats the same assignments.
    /// </summary>
    void OnEnable()
    {
        Initform();
    }

    void Start()
    {
        Initform();
    }

    public void Initform()
    {
        // These fixed files under persistentDataPath are embedded later as S1 to S4; they are only
        // built here, so CreatePDF relies on Initform having run.
        Ss1=Application.persistentDataPath+"/S1.png";
        Ss2=Application.persistentDataPath+"/S2.png";
        Ss3=Application.persistentDataPath+"/S3.png";
        Ss4=Application.persistentDataPath+"/S4.png";
        if(PlayerPrefs.GetString("aData","null")!="null")
        {
            DataKeep=JsonUtility.FromJson<DHolder>(PlayerPrefs.GetString("aData"));
            UserData=FindObjectsOfType<IFormElement>().ToList();
            // An exception from any element silently stops the rest of the loop; elements already
            // filled keep their text.
            try
            {
                foreach(var any in UserData)
                {
                    any.myData.text=DataKeep.MyList.GetData(any.ID);
                }
            }
            catch{}
        }
    }

    public void BrowseImage()
    {
        UserData=FindObjectsOfType<IFormElement>().ToList();
        // Multiple selection is allowed, but only the first path is used.
        var paths = SFB.StandaloneFileBrowser.OpenFilePanel("Open File","","",true);
        if (paths == null || paths.Length == 0)
        {
            return;
        }
        if (paths.Length>1)
		{
			if (Application.platform == RuntimePlatform.OSXPlayer)
			{
				// On macOS with more than one selection, the first path loses its first seven
				// characters and is unescaped, then it is unescaped again below.
				paths[0] = paths[0].Substring(7);
				paths[0] = WWW.UnEscapeURL(paths[0]);
			}
		}
		string imgPath = WWW.UnEscapeURL(paths[0]);
        DataKeep.MyList.SetData("logo",imgPath);
        UserData.Find(X=>X.ID=="logo").myData.text=imgPath;
	}

    public void CreatePDF()
    {
        // The RunTimePDF counter starts at 3 and drops by one per export. With ads on outside the
        // editor, a fresh install exports at 3, 2 and 1; the fourth call finds 0 and presses the
        // buy button instead. Without ads the counter keeps falling below zero.
        int adforthis = PlayerPrefs.GetInt("RunTimePDF",3);
        if(VelsaTra.Manager.myInstance.ads && !Application.isEditor && adforthis<1)
        {
           vs_Control.My_Instance.BuyButton.GetComponent<Button>().onClick.Invoke();
           return;
        }
        adforthis--;
        PlayerPrefs.SetInt("RunTimePDF",adforthis);
        VelsaTra.Manager.myInstance.progressPanel.SetActive(true);
        // Saves the current field texts before any are read, so the logo path comes from the
        // latest entry.
        FillByUserData();
        cLogo=DataKeep.MyList.GetData("logo");
        if(PlayerPrefs.GetInt("lang",0)==0) //English
        {    
            templatePDf = Application.streamingAssetsPath+"/Pdf/ma_invoice_en.pdf";
        }
        else
        {
            templatePDf = Application.streamingAssetsPath+"/Pdf/ma_invoice_ge.pdf";
        }
        PdfReader reader = new PdfReader(templatePDf);
        var savePath= SFB.StandaloneFileBrowser.SaveFilePanel("Save File",  string.Empty, "Bill","pdf");
        // Cancelling the dialog closes the reader and hides the progress panel before returning.
        if (string.IsNullOrEmpty(savePath))
        {
            reader.Close();
            VelsaTra.Manager.myInstance.progressPanel.SetActive(false);
            return;
        }
        PdfStamper stamp = new PdfStamper(reader,new FileStream(savePath,FileMode.Create));
        AcroFields fields=stamp.AcroFields;
        float totalprice=0;
        // The total is P2 times P5 plus P4, so 10, 3 and 5 give 35. A parse failure stops the sum
        // at that step, so a bad P5 leaves the total equal to P2.
        try
        {
            totalprice=float.Parse(GetFieldData("P2"));
            totalprice*=float.Parse(GetFieldData("P5"));
            totalprice+=float.Parse(GetFieldData("P4"));
        }
        catch
        {
        }
        fields.SetField("cTotalPayment","Total "+GetFieldData("Curr")+totalprice);
        fields.SetField("cName",GetFieldData("C1"));
        fields.SetField("cAddress",GetFieldData("C2"));
        fields.SetField("cContact",GetFieldData("C3"));
        fields.SetField("cOrderno",GetFieldData("P9"));
        fields.SetField("cTerms",GetFieldData("C4"));
        fields.SetField("aName",GetFieldData("A1"));
        fields.SetField("aCompany",GetFieldData("A2"));
        fields.SetField("aContact",GetFieldData("A4"));
        fields.SetField("aEmail",GetFieldData("A6"));
        fields.SetField("aAddress",GetFieldData("A3"));
        fields.SetField("aPostal",GetFieldData("A5"));
        fields.SetField("pProduct",GetFieldData("P1"));
        fields.SetField("pPrice",GetFieldData("Curr")+GetFieldData("P2"));
        fields.SetField("pSize",GetFieldData("P3"));
        fields.SetField("pQuantity",GetFieldData("P5"));
        fields.SetField("pOther",GetFieldData("P6"));
        fields.SetField("cPayment",GetFieldData("P7"));
        fields.SetField("pArt",GetFieldData("Curr")+GetFieldData("P4"));
        fields.SetField("cNotes",GetFieldData("P8"));
        fields.SetField("aPostal",GetFieldData("A5"));
        // Each signature field is replaced by a pushbutton that shows the matching S image alone,
        // scaled proportionally.
        PushbuttonField button=fields.GetNewPushbuttonFromField("S1");
        button.Layout=PushbuttonField.LAYOUT_ICON_ONLY;
        button.ProportionalIcon=true;
        button.Image=iTextSharp.text.Image.GetInstance(Ss1);
        fields.ReplacePushbuttonField("S1", button.Field);
        button=fields.GetNewPushbuttonFromField("S2");
        button.Layout=PushbuttonField.LAYOUT_ICON_ONLY;
        button.ProportionalIcon=true;
        button.Image=iTextSharp.text.Image.GetInstance(Ss2);
        fields.ReplacePushbuttonField("S2", button.Field);
        button=fields.GetNewPushbuttonFromField("S3");
        button.Layout=PushbuttonField.LAYOUT_ICON_ONLY;
        button.ProportionalIcon=true;
        button.Image=iTextSharp.text.Image.GetInstance(Ss3);
        fields.ReplacePushbuttonField("S3", button.Field);
        button=fields.GetNewPushbuttonFromField("S4");
        button.Layout=PushbuttonField.LAYOUT_ICON_ONLY;
        button.ProportionalIcon=true;
        button.Image=iTextSharp.text.Image.GetInstance(Ss4);
        fields.ReplacePushbuttonField("S4", button.Field);
        // The logo button is only replaced when a path is stored; an empty path leaves the
        // template's logo field as it is.
        if(cLogo!="")
        {
            button=fields.GetNewPushbuttonFromField("logo");
            button.Layout=PushbuttonField.LAYOUT_ICON_ONLY;
            button.ProportionalIcon=true;
            button.Image=iTextSharp.text.Image.GetInstance(cLogo);
            fields.ReplacePushbuttonField("logo", button.Field);
        }
        // Flattening turns the fields into fixed page content, and Close writes the file before
        // the progress panel is hidden.
        stamp.FormFlattening=true;  
        stamp.Close();
        VelsaTra.Manager.myInstance.progressPanel.SetActive(false);
    }

    void AddImageToPDF()
    {
        var picturePath = SFB.StandaloneFileBrowser.OpenFilePanel("OpenFile", "", "gif", false);	
        var image = iTextSharp.text.Image.GetInstance(picturePath[0]);
        var headening=new iTextSharp.text.Paragraph("Jordan Pike");
        image.ScaleToFit(140f,120f);
        image.SpacingBefore = 10f;
        image.SpacingAfter = 1f;
        image.Alignment = iTextSharp.text.Image.ALIGN_LEFT;
        doc.Add(headening);
        doc.Add(image);
    }
    public void FillByUserData()
    {
        // Adds scene elements not yet in the list, then stores every listed element's text by its
        // ID and saves the JSON.
        foreach(IFormElement any in FindObjectsOfType<IFormElement>())
        {
            if(!UserData.Contains(any))
            {
                UserData.Add(any);
            }
        }
        foreach(var any1 in UserData)
        {            
            DataKeep.MyList.SetData(any1.ID,any1.myData.text);
        }
        var myString=JsonUtility.ToJson(DataKeep);
        PlayerPrefs.SetString("aData",myString);
    }

    public string GetFieldData(string Id)
    {
        // The first matching element wins. The stored value answers only when no element has the
        // ID, and that is an empty string for ids FormData does not know.
        foreach(IFormElement any in UserData)
        {
            if(any.ID==Id)
            {
                return any.myData.text;
            }
        }
        return DataKeep.MyList.GetData(Id);
    }
}
