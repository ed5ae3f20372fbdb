/*
 * Lets the user drag an editor layer's RectTransform around the preview image owned by Vs_Editor.
 * Beginning a drag selects this layer and shows only its OBVOLIA_Transform. Each drag event moves
 * the layer by the pointer delta and, while Can_Editor_Panel is inactive, clamps it inside the
 * preview. Ending a drag reports the move to Vs_Editor and redraws. A text layer in edit mode
 * ignores all three drag steps, so its input field can be used instead.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovableImage : MonoBehaviour,IBeginDragHandler, IDragHandler, IEndDragHandler
{
	public RectTransform m_transform;
	public static float WorkSpaceHeight = (245f);

	Vector2 MaxX = Vector2.zero;
	Vector2 MaxY = Vector2.zero;
	public int LayerID = 0;
	public bool FreeTransform = false;

	public InputField InputField;
	public bool isText;
	/// <summary>
	/// Flips edit mode and makes the input field interactable only while edit mode is on;
	/// InputField must be assigned or this throws.
	/// </summary>
	public void ChangeMode()
	{
		if(Editmode)
		{
			InputField.interactable = false;
			Editmode = false;
		}
		else
		{
			InputField.interactable = true;
			Editmode = true;
		}
	}
	/// <summary>
	/// Bounds are half the preview size minus half the layer size, mirrored for the negative side:
	/// a 500-wide preview and a 100-wide layer give x limits of 200 and -200.
	/// </summary>
	public void Start()
	{

		int ImageWidth = (int) Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x;
		int ImageHeight = (int) Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y;

		MaxX.x = ( ImageWidth/2f) - (m_transform.sizeDelta.x / 2f);
		MaxX.y = MaxX.x * -1 ;

		MaxY.x = (ImageHeight / 2f) - (m_transform.sizeDelta.y / 2f);
		MaxY.y = MaxY.x * -1;
	}
	private bool Editmode = false;
	public void OnDrag(PointerEventData eventData)
	{

		if (isText && Editmode)
			return;
		// The pointer delta is added straight to the local position, so the layer follows the
		// pointer one event at a time before any clamping.
		m_transform.localPosition += (new Vector3(eventData.delta.x, eventData.delta.y));

		int ImageHeight = (int) Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.y;
		int ImageWidth = (int) Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta.x;

		MaxX.x = (ImageHeight/ 2f) - (m_transform.sizeDelta.x / 2);
		MaxX.y = MaxX.x * -1;


		MaxY.x = (ImageWidth / 2f) - (m_transform.sizeDelta.y / 2);
		MaxY.y = MaxY.x * -1;

		
		float  HorizontalPadding=0;

		// The clamps treat the layer's anchored origin as the preview's top-left: x is kept
		// between 0 and preview width minus layer width, y between 0 and minus (preview height
		// minus layer height).
		if (!Vs_Editor.Instance.Can_Editor_Panel.activeInHierarchy)
		{
			if (m_transform.anchoredPosition3D.x <= HorizontalPadding)
			{
				m_transform.anchoredPosition3D = new Vector3(HorizontalPadding, m_transform.anchoredPosition3D.y, m_transform.anchoredPosition3D.z);
			}

			if (m_transform.anchoredPosition3D.y > -HorizontalPadding)
			{
				m_transform.anchoredPosition = new Vector3(m_transform.anchoredPosition.x, -HorizontalPadding, m_transform.anchoredPosition3D.z);
			}

			// Example: a 400-high preview and a 100-high layer give a lowest y of -300; anything
			// below is set back to -300.
			if (m_transform.anchoredPosition3D.y <= -ImageHeight + gameObject.GetComponent<RectTransform>().sizeDelta.y)
			{
				m_transform.anchoredPosition = new Vector3(m_transform.anchoredPosition.x, -ImageHeight + gameObject.GetComponent<RectTransform>().sizeDelta.y, m_transform.anchoredPosition3D.z);
			}

			if (m_transform.anchoredPosition.x >= ImageWidth - gameObject.GetComponent<RectTransform>().sizeDelta.x)
			{
				m_transform.anchoredPosition = new Vector3(ImageWidth - gameObject.GetComponent<RectTransform>().sizeDelta.x, m_transform.anchoredPosition3D.y, m_transform.anchoredPosition3D.z);
			}
		}
	}
	

	public void OnEndDrag(PointerEventData eventData)
	{
		if (isText && Editmode)
			return;
		// Action_Move receives this layer's ID before the texture is rebuilt.
		Vs_Editor.Instance.Action_Move(LayerID);
		Vs_Editor.Instance.RedrowTexture(-1); // redraw
	}

	/// <summary>
	/// Marks this layer selected and shows OBVOLIA_Transform only on it; layers without one are
	/// skipped.
	/// </summary>
	public void SelectCurrent()
	{
		Vs_Editor.Instance.SelectedLayerID = LayerID;

		for(int x = 0; x < Vs_Editor.Instance.AllLayers.Count;x++)
		{
			if(Vs_Editor.Instance.AllLayers[x].LayerID != LayerID && Vs_Editor.Instance.AllLayers[x].OBVOLIA_Transform != null)
			{
				Vs_Editor.Instance.AllLayers[x].OBVOLIA_Transform.SetActive(false);
			} else if (Vs_Editor.Instance.AllLayers[x].LayerID == LayerID && Vs_Editor.Instance.AllLayers[x].OBVOLIA_Transform != null)
			{
				Vs_Editor.Instance.AllLayers[x].OBVOLIA_Transform.SetActive(true);
			}
		}
	}

	public void OnBeginDrag(PointerEventData eventData)
	{
		SelectCurrent();
	}
}
