/*
 * Sets the held RectTransform's size to the given value, without any scaling.
 */
using UnityEngine;

public class Vs_Resizable : MonoBehaviour {
	public RectTransform m_transform;
	
	public void vsResizeMe(Vector2 Pos,int Id = 0)
	{
		m_transform.sizeDelta = Pos;
	}
}
