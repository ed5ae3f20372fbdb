/*
 * Writes values into the attached Text as Head, value, Tail; number values are multiplied by MUL
 * first.
 */
using UnityEngine;
using UnityEngine.UI;
public class Vs_Text : MonoBehaviour {

    private Text _Text;
    public string Head;
    public string Tail;

    [Header("maths")]
    public int MUL = 1;

    private void Awake()
    {
        _Text = this.GetComponent<Text>();
    }


    public void SetValue(string Data)
    {
        _Text.text = Head + Data + Tail;
    }
    public void SetValue(float Data)
    {
        // Floats are scaled, then rounded, e.g. 0.456 with MUL 100 shows 46.
        _Text.text = Head + Mathf.Round(Data * MUL) + Tail;
    }
    public void SetValue(int Data)
    {
        _Text.text = Head + Data * MUL + Tail;
    }
    public void SetValue(bool Data)
    {
        _Text.text = Head + Data.ToString() + Tail;
    }
}
