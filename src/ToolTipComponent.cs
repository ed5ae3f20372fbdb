/*
 * On pointer entry, hands the shared ToolTipManager this element's uppercased text, a position and
 * its timeout, so the manager shows the tooltip and hides it later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ToolTipComponent : MonoBehaviour, IPointerEnterHandler {

    public int Tool_id;

    //--------- Editable
    public string _Main_text = "Test Title Header";
    public float Time_out_seconds = 2f;
    public Vector3 Offset = Vector3.zero;

    //-------------------

    public void OnTextDislpay()
    {
         ToolTipManager.Instance.SetToopTipText(_Main_text.ToUpper());
        // The tooltip is placed 80 units above this RectTransform's world position, then shifted
        // by Offset.
        ToolTipManager.Instance.SetToopTipPos(this.transform.GetComponent<RectTransform>().position + new Vector3(0, 80, 0), Offset);
        ToolTipManager.Instance.Show(Time_out_seconds);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        OnTextDislpay();
    }
}
