/*
 * Owns a single tooltip object that callers fill, place and show, and that hides itself after a
 * delay; Awake publishes the last awakened manager as Instance.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToolTipManager : MonoBehaviour {

    public static ToolTipManager Instance;
    [Header("Template")]
    public GameObject ToolTipObject;
    public Text ToolTip_Text;
    public Vector2 Offset = Vector2.zero;
    public Vector3 ToolTip_Position_Data;

    private void Awake()
    {
        Instance = this;
    }

    public void SetToopTipText(string Data)
    {
        ToolTip_Text.text = Data;
    }
    public void SetToopTipPos(Vector3 Data, Vector3 Offset)
    {
        ToolTipObject.GetComponent<RectTransform>().position = Data + Offset;
    }


    public void Show()
    {
        ToolTipObject.SetActive(true);
        // With no argument the tooltip stays up for 2 seconds.
        DisableTimer(2);
    }
    public void Show(float Seconds)
    {
        ToolTipObject.SetActive(true);
        DisableTimer(Seconds);
    }

    internal void DisableTimer(float Seconds)
    {
        // Each call schedules its own hide and earlier ones still run, so the tooltip disappears
        // at the first pending deadline.
        Invoke("_delayCallToDisable", Seconds);
    }
    void _delayCallToDisable()
    {
        ToolTipObject.SetActive(false);
    }
}
