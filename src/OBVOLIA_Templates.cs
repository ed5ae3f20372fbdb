/*
 * Drives the template browser across three screens: a category list fetched as JSON, the image
 * thumbnails of one category, and a full-size preview. Category buttons call LoadCatagory,
 * thumbnail cards created here load their own images, and a card's preview calls LoadOrignalImage
 * through the static Instance. Thumbnail cards and downloaded full-size sprites are kept and
 * reused, by category and image name or by URL. SaveTemplate copies the last shown sprite into a
 * new layer in Vs_Editor.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using VelsaTra;

public class OBVOLIA_Templates : MonoBehaviour
{

	/// <summary>
	/// Set in Awake; thumbnail cards reach this component through it.
	/// </summary>
	public static OBVOLIA_Templates Instance;
	public GameObject Loading_screen;

	[Header("Catagories")]
	public Cointainer_Templates_Class Template_type_getter = new Cointainer_Templates_Class();
	public GameObject Template_class_display_Prefab;
	public Transform Template_class_display_Parent;



	public GameObject ImageData_display_Prefab;
	public Transform ImageData_display_Parent;

	[SerializeField]
	
	public string Server_Catagory_URL = "";

	[SerializeField]

	public string Server_Images_List_From_Catagory = "";

	/// <summary>
	/// Category buttons created from the last category response; destroyed and rebuilt on each
	/// successful fetch.
	/// </summary>
	private List<GameObject> Generated_Catagory = new List<GameObject>();
	
	[Header("Pages")]
	public GameObject Screen1;
	public GameObject Screen2;
	public GameObject Screen3;
	
	[Header("ImageList")]
	public Cointainer_ImgeData_class ImageDataGetter = new Cointainer_ImgeData_class();
	/// <summary>
	/// Every thumbnail card ever created, tagged with its category ID and image name; entries are
	/// hidden but never removed here.
	/// </summary>
	private List<Generated_ImgeData_class> Generated_Images = new List<Generated_ImgeData_class>();
	[Header("Orignal Template")]
	public UnityEngine.UI.Image Orignal_Image;
	private string LastPath = "";
	bool Loaded;
	public Sprite DefaultOrignalImage;
	/// <summary>
	/// Sprite last shown on the preview screen; SaveTemplate uses it.
	/// </summary>
	private Sprite LastSprite;
	public UnityEngine.UI.Image LadingImage;
	/// <summary>
	/// Download attempts left for full-size images; failures for any URL share this one counter.
	/// </summary>
	int RetryTime = 5;
	private void Awake()
	{
		Instance = this;
	}
	public void LoadDataFromServer()
	{
		Loading_screen.SetActive(true);
		StartCoroutine(UrlInformation_for_Catgory());
	}
	private void Clear_Catagory_Data()
	{
		Template_type_getter.ADS_APP.Clear();
		Template_type_getter = new Cointainer_Templates_Class();
		for(int x = 0; x < Generated_Catagory.Count; x++)
		{
			Destroy(Generated_Catagory[x].gameObject);
		}
		Generated_Catagory.Clear();
	}
	/// <summary>
	/// Old buttons are cleared only after a successful response, so a failed fetch leaves the
	/// previous list in place.
	/// </summary>
	private IEnumerator UrlInformation_for_Catgory()
	{
		WWW www = new WWW(Server_Catagory_URL);
		yield return www;

		if (string.IsNullOrEmpty(www.error)) {
			
			Clear_Catagory_Data();

			// The first three bytes of the response are dropped before decoding, so the JSON must
			// begin at the fourth byte.
			Template_type_getter = JsonUtility.FromJson<Cointainer_Templates_Class> (System.Text.Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
			

			foreach(Templates_Class item in Template_type_getter.ADS_APP)
			{
				GameObject TempGameobject = Instantiate(Template_class_display_Prefab, Template_class_display_Parent);
				TempGameobject.transform.GetChild(2).GetComponent<Text>().text = item.category_name;
				// The lambda captures the loop's own item, so each button passes its own
				// category_id.
				TempGameobject.transform.GetChild(1).GetComponent<Button>().onClick.AddListener(() => { LoadCatagory(item.category_id); });
				Generated_Catagory.Add(TempGameobject);
			}
			Loading_screen.SetActive(false);
			Debug.Log ("OBVOLIA_TemplatesManager || URL information recived" + www.text);
		} else {
			Loading_screen.SetActive(false);
			Debug.Log ("OBVOLIA_TemplatesManager || ERROR: " + www.error);
		}
	}
	#region ImageData

	/// <summary>
	/// Switches to the second screen and shows the loading screen until the image list coroutine
	/// ends.
	/// </summary>
	public void LoadCatagory(string Cat_Id)
	{
		Screen1.SetActive(false);
		Screen2.SetActive(true);
		Loading_screen.SetActive(true);
		
		StartCoroutine(UrlInformation_for_ImageList(Cat_Id));
		
		Debug.Log("OBVOLIA_TemplatesManager || Load catagory " + Cat_Id);
		
	}
	/// <summary>
	/// Hides every card; cards stay in Generated_Images for later reuse.
	/// </summary>
	public void ExitScreenFromPage2()
	{
		foreach (var value in Generated_Images)
		{
			value.Image_Gameobject.SetActive(false);
		}
	}
	private IEnumerator UrlInformation_for_ImageList (string CatID)
	{
		WWW www = new WWW (Server_Images_List_From_Catagory + CatID);
		yield return www;

		if (string.IsNullOrEmpty(www.error)) {
			
			ImageDataGetter = JsonUtility.FromJson<Cointainer_ImgeData_class> (System.Text.Encoding.UTF8.GetString(www.bytes, 3, www.bytes.Length - 3));
			
			// Cards from earlier visits are shown only when they belong to the requested category.
			foreach (var value in Generated_Images)
			{
				if (value.CatID != CatID) 
				{
					value.Image_Gameobject.SetActive(false);
				} else {
					value.Image_Gameobject.SetActive(true);
				}
			}
			// A card is created only when no stored entry has the same category ID and image name,
			// so revisiting a category adds just new images.
			foreach(Imagelist_class img in ImageDataGetter.ADS_APP.category_images)
			{
				bool AlreadylLoaded = false;
				foreach(Generated_ImgeData_class value in Generated_Images)
				{
					if(value.CatID == CatID && value.ImageName == img.image_name)
					{
						AlreadylLoaded = true;
					}
				}
				if(!AlreadylLoaded)
				{
					GameObject tempGameobject = Instantiate(ImageData_display_Prefab, ImageData_display_Parent);
					// Both URLs are the response's base paths followed by the image name; the
					// thumbnail download starts at once.
					tempGameobject.GetComponent<OBVOLIA_tempates_data_holder>().Orignalpath= ImageDataGetter.ADS_APP.path + img.image_name;
					tempGameobject.GetComponent<OBVOLIA_tempates_data_holder>().ThumbnailPath= ImageDataGetter.ADS_APP.thumb_path + img.image_name;
					tempGameobject.GetComponent<OBVOLIA_tempates_data_holder>().GetThumbnailAndSetIt();
				
					Generated_ImgeData_class GeneratedImagesObjectHolder = new Generated_ImgeData_class();
					GeneratedImagesObjectHolder.Image_Gameobject = tempGameobject;
					GeneratedImagesObjectHolder.ImageName = img.image_name;
					GeneratedImagesObjectHolder.CatID = CatID;
					Generated_Images.Add(GeneratedImagesObjectHolder);
				}
			}
			Loading_screen.SetActive(false);
			Debug.Log ("OBVOLIA_TemplatesManager || URL information recived" + www.text);
		} else {
			Loading_screen.SetActive(false);
			Debug.Log ("OBVOLIA_TemplatesManager || ERROR: " + www.error);
		}
	}

	#endregion
	#region OrignalImageLoader


	/// <summary>
	/// LastPath is stored first so RereshOrignalImage can repeat the same load.
	/// </summary>
	public void LoadOrignalImage(string ImageURL)
	{
		LastPath = ImageURL;
		Screen3.SetActive(true);
		StartCoroutine(URLinformation(ImageURL));
	}

	public void RereshOrignalImage()
	{
		LoadOrignalImage(LastPath);
	}
	/// <summary>
	/// Only resets the displayed sprite; LastSprite and the cache keep the loaded image.
	/// </summary>
	public void ExitScreenFromPage3()
	{
		Orignal_Image.sprite = DefaultOrignalImage;
	}
	public List<TemplatesData> OrignalImagesList = new List<TemplatesData>();
	/// <summary>
	/// Reuses a cached sprite when the URL was loaded before; otherwise downloads the image,
	/// updating LadingImage with progress each frame.
	/// </summary>
	public IEnumerator URLinformation(string ImageURL)
	{
		bool Alreadyloaded = false;


		// The loop does not stop at a match, so the last entry with this path is the one shown.
		foreach(TemplatesData value in OrignalImagesList)
		{
			if(value.path == ImageURL)
			{
				Alreadyloaded = true;
				Orignal_Image.sprite = value.GeneratedSprite;
				LastSprite = value.GeneratedSprite;
			}
		}
		if(!Alreadyloaded)
		{
			WWW www = new WWW(ImageURL);
			while (!www.isDone) {
				LadingImage.fillAmount = www.progress;
				yield return null;
			}
			if (www.error == null) {
				Texture2D WebTexture = www.texture;
				// The sprite covers the whole texture with a centred pivot and is cached under its
				// URL.
				Sprite TemporyLoad = Sprite.Create (WebTexture, new Rect (0, 0, WebTexture.width, WebTexture.height), new Vector2 (0.5f,0.5f));
				Orignal_Image.sprite = TemporyLoad;
				TemplatesData templateData = new TemplatesData();
				templateData.GeneratedSprite = TemporyLoad;
				templateData.path = ImageURL;
				OrignalImagesList.Add(templateData);
				LastSprite = TemporyLoad;

				Loaded = true;
				LadingImage.fillAmount = 1;
			} else {
				// After a one-second wait a fresh coroutine tries again; with the counter at 5,
				// five failures in total clear the sprite instead of retrying.
				yield return new WaitForSeconds (1); /// retry
				Loaded = true;
				RetryTime--;
				if (RetryTime > 0) {
					StartCoroutine (URLinformation (ImageURL));
				} else {
					Orignal_Image.sprite = null;
				}
			}
		}

		
	}

	#endregion
	/// <summary>
	/// Adds the preview sprite as a new template layer sized to its texture, then applies resize,
	/// move and maximum proportional sizing through Vs_Editor.
	/// </summary>
	public void SaveTemplate()
	{
		// A RetriveData result of 0 opens the BuyPro panel and adds nothing.
		if (vs_Control.My_Instance.RetriveData() == 0)
		{
			Manager.myInstance.BuyPro.SetActive(true);
			return;
		}
		try
		{
			// The layer is added before the image is set, so a failure in SetImage or later leaves
			// the layer in place.
			Vs_Editor.Instance.AddTemplateLayer();
			Vs_Editor.Instance.SetImage(
				LastSprite,
				new Vector3(LastSprite.texture.width, LastSprite.texture.height),
				new Vector2(LastSprite.texture.width, LastSprite.texture.height));
			Vs_Editor.Instance.Action_Resize(-1);
			Vs_Editor.Instance.Action_Move(-1);
			Vs_Editor.Instance.SetMaxPropotional();
		}catch (System.Exception e)
		{
			// A null LastSprite throws on .texture and ends up here, printed and otherwise
			// ignored.
			print(e);
		}

	}
	/// <summary>
	/// Json array format
	/// </summary>
	#region json class templates
	[System.Serializable]
	public class Templates_Class
	{
		public string category_id = "";
		public string category_name = "";
	}
	[System.Serializable]
	public class Cointainer_Templates_Class
	{
		/// <summary>
		/// Matches the top-level JSON key that holds the category array.
		/// </summary>
		public List<Templates_Class> ADS_APP = new List<Templates_Class>();
	}
	#endregion
	#region json class ImageData
	[System.Serializable]
	public class Imagelist_class
	{
		public string image_name;
	}
	[System.Serializable]
	public class ImgeData_class
	{
		public string path = "";
		public string thumb_path = "";
		public string cache_slug = "";
		public string category_name = "";
		public List<Imagelist_class> category_images = new List<Imagelist_class>();
	}
	[System.Serializable]
	public class Cointainer_ImgeData_class
	{
		/// <summary>
		/// For image lists the same key holds one object with the base paths and image names.
		/// </summary>
		public ImgeData_class ADS_APP = new ImgeData_class();
	}
	[System.Serializable]
	public class Generated_ImgeData_class
	{
		public GameObject Image_Gameobject;
		public string CatID = "";
		public string ImageName = "";
	}
	#endregion

	#region OrignalImages
	[System.Serializable]
	public class TemplatesData
	{
		public string path;
		public Sprite GeneratedSprite;
	}
	#endregion
}
