/*
 * Resizes an editor layer by dragging and offers one-shot presets that size it to the available
 * area. OnBeginDrag records the starting anchored position and size, and OnDrag grows the size
 * from those values by the accumulated pointer movement. The drag end or a preset then reports the
 * change through the editor's Action_Resize and redraws through RedrowTexture. Delete and text
 * calls pass LayerID on to the editor.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResizableImage : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler
{
	/// <summary>
	/// start is 0 and Rotation is 1
	/// </summary>
    public int type;
	public RectTransform m_transform;
	public int iStartX;
    public int iStartY;
	public int startW;
	public int startH;
	private Vector3 moveVector;
	public int LayerID;
	public Text PreviewText;
	public bool FreeTrasnsform=false;

	public void OnBeginDrag(PointerEventData eventData)
	{
		iStartX = (int)m_transform.anchoredPosition.x;
		iStartY = (int)m_transform.anchoredPosition.y;
		startW = (int)m_transform.sizeDelta.x;
		startH = (int)m_transform.sizeDelta.y;
		moveVector=new Vector3(0,0,0);
	}

	public void OnDrag(PointerEventData eventData)
	{
		// Only type 0 resizes; any other value leaves OnDrag doing nothing.
		if (type==0)
		{
			moveVector += new Vector3(eventData.delta.x, eventData.delta.y, 0);

			float newW = (startW + moveVector.x);
			// Dragging down gives a negative delta.y, so subtracting it grows the height.
			float newH = (startH - moveVector.y);
			// The first resize with no stored original size records the current size on the
			// manager as the aspect reference for later drags.
			if (VelsaTra.Manager.myInstance.OrignalH==0 | VelsaTra.Manager.myInstance.OrignalW==0)
			{
				VelsaTra.Manager.myInstance.OrignalH=m_transform.sizeDelta.y;
				VelsaTra.Manager.myInstance.OrignalW=m_transform.sizeDelta.x;
			}
			if (FreeTrasnsform==false)
			{
				
				var ratio=VelsaTra.Manager.myInstance.OrignalW/VelsaTra.Manager.myInstance.OrignalH;
				// Height follows width: an original of 200x100 gives a ratio of 2, so a width of
				// 300 yields a height of 150.
				newH=newW/ratio;
			}
			// These bounds run after the ratio step, so a clamped side no longer keeps the ratio.
			// With iStartY at -50 and a parent 400 tall, the height is capped at 400 + (-50) =
			// 350.
			if ((newH - this.iStartY) > Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y)
			{
				newH = Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y + this.iStartY;
			}
			if ((newW + this.iStartX) > Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x)
			{
				newW = Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x - this.iStartX;
			}
			m_transform.sizeDelta = new Vector2(newW, newH);
		}
	}
	public void SetTomax()
	{
		m_transform.anchoredPosition = Vector2.zero;
		m_transform.sizeDelta = Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta;
		Vs_Editor.Instance.Action_Resize(LayerID);
		Vs_Editor.Instance.RedrowTexture(0);
	}
	public void SetTomaxP()
	{
		m_transform.anchoredPosition = Vector2.zero;
		Vector2 maxCasv = Vs_Editor.Instance.P1_FR_PR.GetComponent<RectTransform>().sizeDelta;
		// Fits the image inside a square on the canvas's shorter side. An 800x600 canvas gives
		// 600, so a 1200x800 image becomes 600x400 and a 600x900 image becomes 400x600.
		float totalMax = maxCasv.x < maxCasv.y ? maxCasv.x : maxCasv.y;
		Vector2 orignalImage =  Vs_Editor.Instance.GetCurrentImageSize();
		Vector2 finalVector = new Vector2(0, 0);
		float imageRatio = orignalImage.x / orignalImage.y;
		if (orignalImage.x > orignalImage.y)
		{
			float sizex = totalMax;
			float sizey = sizex / imageRatio;
			finalVector = new Vector2(sizex, sizey);
		}
		else
		{
			float sizey = totalMax;
			float sizex = sizey * imageRatio;
			finalVector = new Vector2(sizex, sizey);
		}
		m_transform.sizeDelta = finalVector;
		Vs_Editor.Instance.Action_Resize(LayerID);
		Vs_Editor.Instance.RedrowTexture(0);
	}
	public void SetTomax_propsnal_main()
	{
		m_transform.anchoredPosition = Vector2.zero;
		// Stays zero if none of the three panels is active; when both checks hold, the second
		// canvas size wins.
		Vector2 maxCasv = new Vector2(0f, 0f);
		if (Vs_Editor.Instance.P3_FR1_PR.gameObject.activeInHierarchy)
		{
			maxCasv = Vs_Editor.Instance.MaxCanvasFront1.GetComponent<RectTransform>().sizeDelta;
		}
		if(Vs_Editor.Instance.P3_FR2_PR.gameObject.activeInHierarchy || Vs_Editor.Instance.P3_BK_PR.gameObject.activeInHierarchy)
		{
			maxCasv = Vs_Editor.Instance.MaxCanvasFront2.GetComponent<RectTransform>().sizeDelta;
		}
		var totalMax = maxCasv.x > maxCasv.y ? maxCasv.x : maxCasv.y;
		var orignalImage =  Vs_Editor.Instance.GetCurrentImageSize();
		Vector2 finalVector = new Vector2(0, 0);
		float imageRatio = orignalImage.x / orignalImage.y;
		if (orignalImage.x > orignalImage.y)
		{
			var sizex = totalMax;
			var sizey = sizex / imageRatio;
			finalVector = new Vector2(sizex, sizey);
		}
		else
		{
			var sizey = totalMax;
			var sizex = sizey * imageRatio;
			finalVector = new Vector2(sizex, sizey);
		}
		try
		{
			// Each pass rebuilds the size from the current totalMax and only then lowers it by
			// one, so the result is the first size that fits. For example, an 800x600 canvas with
			// a 600x900 image starts at 533x800 and ends at 400x600, which is built when totalMax
			// reaches 600.
			while (finalVector.x > maxCasv.x || finalVector.y > maxCasv.y)
			{
				if (orignalImage.x > orignalImage.y)
				{
					var sizex = totalMax;
					var sizey = sizex / imageRatio;
					finalVector = new Vector2(sizex, sizey);
				}
				else
				{
					var sizey = totalMax;
					var sizex = sizey * imageRatio;
					finalVector = new Vector2(sizex, sizey);
				}
				totalMax--;
			}
		}
		catch (Exception)
		{
			// Any exception here falls back to filling the parent, which does its own resize and
			// redraw.
			SetTomax();
			return;
		}
		m_transform.sizeDelta = finalVector;
		Vs_Editor.Instance.Action_Resize(LayerID);
		Vs_Editor.Instance.RedrowTexture(0);

	}
	public void SetTomax1()
	{
		m_transform.anchoredPosition = Vector2.zero;
		// Unlike SetTomax, Action_Resize runs here before the new size is applied, and the redraw
		// passes 1.
		Vs_Editor.Instance.Action_Resize(LayerID);
		m_transform.sizeDelta = Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta;
		Vs_Editor.Instance.RedrowTexture(1);
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		Vs_Editor.Instance.Action_Resize(LayerID);
		// Text update failures are swallowed so the redraw below still happens.
		try
		{
			if (PreviewText!=null)
			{
				Vs_Editor.Instance.SendTextUpdate(PreviewText,LayerID);
			}
		}
		catch
		{
			
		}
		Vs_Editor.Instance.RedrowTexture(-1);
	}
	public void DeleteCurrent()
	{
		Vs_Editor.Instance.Action_Delete(LayerID);
	}
	public void ChangeText()
	{
		Vs_Editor.Instance.SendTextUpdate(PreviewText,LayerID);
	}
}
