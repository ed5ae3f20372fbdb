/*
 * Drag-to-resize for an element on the workbench. OnBeginDrag captures the local position and
 * size, and OnDrag sets the width to the start width plus the accumulated horizontal movement and
 * the height to the start height minus the accumulated vertical movement. The drag end and
 * SetTomax report the local position to the manager's RedrawTexture1. No aspect ratio is applied,
 * so the two sides change independently.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ResizableImage1 : MonoBehaviour, IDragHandler,IBeginDragHandler,IEndDragHandler
{
	/// <summary>
	/// start is 0 and Rotation is 1
	/// </summary>
    public int type;
	public RectTransform m_transform;
	private int iStartX;
    private int iStartY;
	public int startW;
	public int startH;
	private Vector3 moveVector;

	public void OnBeginDrag(PointerEventData eventData)
	{
		iStartX = (int)m_transform.localPosition.x;
        iStartY = (int)m_transform.localPosition.y;
		startW = (int)m_transform.sizeDelta.x;
		startH = (int)m_transform.sizeDelta.y;
		moveVector=new Vector3(0,0,0);
	}

	public void OnDrag(PointerEventData eventData)
	{
		Debug.Log("Dragging from: "+iStartX+" "+iStartY);
		if (type==0)
		{
			moveVector += new Vector3(eventData.delta.x, eventData.delta.y, 0);

			var newW = (startW + moveVector.x);
			var newH = (startH - moveVector.y);
			// Caps the height at the workbench height plus the start y: a start y of -40 with a
			// workbench 300 tall gives 260. The width is capped at the workbench width minus the
			// start x.
			if ((newH - this.iStartY) > VelsaTra.Manager.myInstance.workbench.GetComponent<RectTransform>().sizeDelta.y)
			{
				newH = VelsaTra.Manager.myInstance.workbench.GetComponent<RectTransform>().sizeDelta.y + this.iStartY;
			}
			if ((newW + this.iStartX) > VelsaTra.Manager.myInstance.workbench.GetComponent<RectTransform>().sizeDelta.x)
			{
				newW = VelsaTra.Manager.myInstance.workbench.GetComponent<RectTransform>().sizeDelta.x - this.iStartX;
			}
			m_transform.sizeDelta = new Vector2(newW, newH);
		}
	}
	public void SetTomax()
	{
		m_transform.anchoredPosition = Vector2.zero;
		m_transform.sizeDelta = new Vector2(VelsaTra.Manager.myInstance.workArea.sizeDelta.x,VelsaTra.Manager.myInstance.workArea.sizeDelta.y);
		VelsaTra.Manager.myInstance.RedrawTexture1(m_transform.localPosition.x,m_transform.localPosition.y,false);
	}
	public void OnEndDrag(PointerEventData eventData)
	{
		VelsaTra.Manager.myInstance.RedrawTexture1(m_transform.localPosition.x,m_transform.localPosition.y,false);
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
