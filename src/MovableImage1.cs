/*
 * Drags a UI element by the pointer and keeps its local position inside a box after every step;
 * when the drag ends, the final local x and y go to the manager's RedrawTexture1 with false.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class MovableImage1 : MonoBehaviour, IDragHandler, IEndDragHandler
{
	public RectTransform m_transform;
	public void OnDrag(PointerEventData eventData)
	{
		// Moves by the raw pointer delta first; the checks below pull the result back into range
		// within the same call.
		m_transform.position+=new Vector3(eventData.delta.x,eventData.delta.y);
	
		int workingArea = 245;
		int width = (int)VelsaTra.Manager.myInstance.workbench.GetComponent<RectTransform>().sizeDelta.x;
		if (m_transform.localPosition.x <= 0)
		{
			m_transform.localPosition = new Vector3(0, m_transform.localPosition.y, m_transform.localPosition.z);
		}
		if (m_transform.localPosition.y > 0)
		{
			m_transform.localPosition = new Vector3(m_transform.localPosition.x, 0, m_transform.localPosition.z);
		}
		// The floor depends on this object's height: a height of 45 gives -245 + 45 = -200. This
		// check runs after the y <= 0 rule, so it wins for heights above 245.
		if (m_transform.localPosition.y <= -workingArea + gameObject.GetComponent<RectTransform>().sizeDelta.y)
		{
			m_transform.localPosition = new Vector3(m_transform.localPosition.x, -workingArea + gameObject.GetComponent<RectTransform>().sizeDelta.y, m_transform.localPosition.z);
		}
		if (m_transform.localPosition.x >= width - gameObject.GetComponent<RectTransform>().sizeDelta.x)
		{
			m_transform.localPosition = new	 Vector3(width - gameObject.GetComponent<RectTransform>().sizeDelta.x, m_transform.localPosition.y, m_transform.localPosition.z);
		}
	}

	public void OnEndDrag(PointerEventData eventData)
	{
		VelsaTra.Manager.myInstance.RedrawTexture1(m_transform.localPosition.x, m_transform.localPosition.y, false);
	}

	void Start()
	{
	}

	void Update()
	{
	}
}
