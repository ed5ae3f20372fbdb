/*
 * Runs one template thumbnail card: downloads the image at ThumbnailPath into Thumbnail with
 * limited retries, and its preview action asks OBVOLIA_Templates to show the full image at
 * Orignalpath. Both paths must be set before GetThumbnailAndSetIt is called.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class OBVOLIA_tempates_data_holder : MonoBehaviour
{
	
	public Image Thumbnail;
	public Button Preview;
	public string Orignalpath = "";
	public string ThumbnailPath = "";
	public bool Loaded = false;
	public Sprite Default_Sprite;
	public Sprite Load_Fail;

	/// <summary>
	/// Attempts left for the thumbnail; Retry restores it to 5.
	/// </summary>
	int RetryTime = 5;
	public void GetThumbnailAndSetIt()
	{
		StartCoroutine(URLinformation());
	}
	/// <summary>
	/// Shows the default sprite and starts a new run with the full attempt count.
	/// </summary>
	public void Retry()
	{
		Thumbnail.sprite = Default_Sprite;
		RetryTime = 5;
		GetThumbnailAndSetIt();
	}
	/// <summary>
	/// Waits frame by frame for the download, then builds a centred sprite from the whole texture
	/// and logs downloaded and raw texture sizes in kilobytes.
	/// </summary>
	public IEnumerator URLinformation()
	{

		WWW www = new WWW(ThumbnailPath);
		while (!www.isDone)
		{
			yield return null;
		}
		if (www.error == null)
		{
			Sprite TemporyLoad = Sprite.Create(www.texture, new Rect(0, 0, www.texture.width, www.texture.height), new Vector2(0.5f, 0.5f));
			Thumbnail.sprite = TemporyLoad;
			Loaded = true;

			print("URL:Download : " + ThumbnailPath + " Size :" + www.bytesDownloaded / 1024f+ "kb");
			print("File Name : " + Thumbnail.name + "Size :" + TemporyLoad.texture.GetRawTextureData().Length / 1024f + "kb");

		}
		else
		{
			// Starting at 5, failures count down to 0: the first download and four retries, then
			// Load_Fail is shown.
			yield return new WaitForSeconds(1); /// retry
			Loaded = true;
			RetryTime--;
			if (RetryTime > 0)
			{
				GetThumbnailAndSetIt();
			}
			else
			{
				Thumbnail.sprite = Load_Fail;
			}
		}
	}
	/// <summary>
	/// Opens the full-size image through the shared OBVOLIA_Templates instance.
	/// </summary>
	public void OnPreviewImage()
	{
		OBVOLIA_Templates.Instance.LoadOrignalImage(Orignalpath);

	}
}
