/*
 * Moves this object one sibling position backward or forward among its siblings and then places
 * OrignalLayer at the index just after it, keeping the two in matching draw order. The current
 * index is read again on each call.
 */
using UnityEngine;

public class vs_LayerOrders : MonoBehaviour {

	public GameObject OrignalLayer;

	public int CurrentOrder = 0;
	// Use this for initialization
	private void Awake()
	{
		CurrentOrder = this.gameObject.transform.GetSiblingIndex();
	}
	public void SendBack()
	{
		CurrentOrder = this.gameObject.transform.GetSiblingIndex();
		// At index 0 the new order is -1, so nothing moves.
		CurrentOrder--;

		if(CurrentOrder >= 0){
			this.gameObject.transform.SetSiblingIndex(CurrentOrder);
			// Example: from index 3, this object moves to 2 and OrignalLayer to 3.
			OrignalLayer.transform.SetSiblingIndex(CurrentOrder+1);
		}
	}

	public void SendFront()
	{
		CurrentOrder = this.gameObject.transform.GetSiblingIndex();
		CurrentOrder++;

		// Moving past the last child is refused, so the last sibling stays where it is.
		if(CurrentOrder <= this.gameObject.transform.parent.childCount - 1){
			this.gameObject.transform.SetSiblingIndex(CurrentOrder);
			OrignalLayer.transform.SetSiblingIndex(CurrentOrder+1);
		}
	}
}
