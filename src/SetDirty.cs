using UnityEngine;
using UnityEngine.UI;

public class SetDirty : MonoBehaviour
{
	public Graphic m_graphic;
		

	//If you want to use this effect for your texts you need to place this gameOject for texts. 
	void Reset ()
	{
		// Reset runs when the component is added in the editor and fills in the graphic.
		m_graphic = GetComponent<Graphic>();
	}
	void Update ()
	{
		// Marking the vertices dirty every frame makes mesh effects rerun each frame.
		m_graphic.SetVerticesDirty();
	}
}
