/*
 * Applies positions, sizes, rotations and text scale to a layer's RectTransform. Values are
 * converted from preview space to original-image space by the ratio of the two parent sizes in
 * Vs_Editor. Resize methods move the pivot and anchors to the given pivot, then shift the object
 * back by however far its first child moved, so the layer does not move on screen.
 */
using UnityEngine;
using UnityEngine.UI;
public class Vs_MoveAble : MonoBehaviour {
	Vector3 SPointerLoc;
	Vector3 EPointerLoc;
	public Image img;
	public RectTransform m_transform;
	public Text Orignal_Text;
	public void vsMoveMe(Vector2 Pos)
	{
		Pos = UpscalePosition(Pos);
	
		m_transform.anchoredPosition3D = Pos;
	}

	public void vsSetImage(Sprite sprite)
	{
		img.sprite = sprite;
	}

	public void vsResizeMe(Vector2 Pos,Vector2 Pivot)
	{
		if(transform.childCount>0)
		{
		SPointerLoc = transform.GetChild(0).position;
		}
		m_transform.pivot = Pivot;
		m_transform.anchorMax = Pivot;
		m_transform.anchorMin = Pivot;

		Pos = UpscalePosition(Pos);
		m_transform.sizeDelta = Pos;
		if(transform.childCount>0)
		{
		EPointerLoc = transform.GetChild(0).position;
		}
		transform.position -= EPointerLoc - SPointerLoc;
	}

	public void vsRotateMe(Quaternion Rot)
	{
		m_transform.rotation = Rot;
	}

	public void vsResizeText(Vector2 Pos,Vector2 Pivot)
	{
		if(transform.childCount>0)
		{
		SPointerLoc = transform.GetChild(0).position;
		}
		m_transform.sizeDelta = Pos;
		m_transform.pivot = Pivot;
		m_transform.anchorMax = Pivot;
		m_transform.anchorMin = Pivot;
		Pos = UpscalePosition(Pos, true);
		if(transform.childCount>0)
		{
			EPointerLoc = transform.GetChild(0).position;
		}
		Debug.Log("TGT_Scale"+Pos);
		m_transform.localScale = new Vector3(Pos.x,Pos.y,1f);
	
		transform.position -= EPointerLoc - SPointerLoc;
	}

	/// <summary>
	/// Scales each axis by target over source. For example, source 500, target 1000 and value 120
	/// give 240; a zero source axis gives infinity.
	/// </summary>
	public Vector2 UpscalePosition(Vector2 Variable, Vector2 SourceMax, Vector2 TargetMax)
	{
		return new Vector2((TargetMax.x * Variable.x) / SourceMax.x, (TargetMax.y * Variable.y) / SourceMax.y);
	}
	public Vector2 UpscalePosition(Vector2 Variable)
	{
		return UpscalePosition(Variable, Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta,Vs_Editor.Instance.Orignal_Image_Parent.GetComponent<RectTransform>().sizeDelta);
	}


	/// <summary>
	/// Returns the upscaled value divided by the original, which is just the target-over-source
	/// ratio per axis, used as localScale. For example, 120 upscaled to 240 gives 2.
	/// </summary>
	public Vector2 UpscalePosition(Vector2 Variable ,bool Textt)
	{
		Vector2 TG = UpscalePosition(Variable, Vs_Editor.Instance.Preview_Image_Parent.GetComponent<RectTransform>().sizeDelta, Vs_Editor.Instance.Orignal_Image_Parent.GetComponent<RectTransform>().sizeDelta);
		Debug.Log("TG:" + TG + " VAR:" + Variable);
		return new Vector2(TG.x / Variable.x, TG.y / Variable.y);
	}

	public void ReciveText(Text txt)
	{
		Orignal_Text = txt;
	}
}
