/*
 * Builds two rows of colour buttons from the gradients list in Start and wires their clicks to
 * recolour shared materials. Each button's UIGradient gets the top and bottom colours of the
 * gradient at the same position. A click calls setGlitterToMats with that gradient's index, which
 * writes its colours into every material in glitterMats, and then calls the manager's
 * ChangeVarient(1). setGlitterColor instead writes one colour into both shader properties of the
 * glitterMats1color materials. Awake stores the component in the static instance that the click
 * handlers call through, so Awake must run before any click.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GlitterPresets : MonoBehaviour
{
    public static GlitterPresets instance;
    public List<GradientColor> gradients = new List<GradientColor>();
    public List<Material> glitterMats = new List<Material>();
    public List<Material> glitterMats1color = new List<Material>();
    /// <summary>
    /// buttons and buttons1 are matched to gradients by position, so each must have at least as
    /// many entries as gradients or Start throws ArgumentOutOfRangeException.
    /// </summary>
    public List<Button> buttons = new List<Button>();
    public List<Button> buttons1 = new List<Button>();
    [System.Serializable]
    public class GradientColor
    {
        public Color colorTop;
        public Color colorBottom;

        public GradientColor(Color A, Color B)
        {
            colorTop = A;
            colorBottom = B;
        }
    }
    private void Awake()
    {
        instance = this;
    }
    private void Start()
    {
        int id = 0;
        foreach (GradientColor x in gradients)
        {
            // Copying to a fresh local per iteration gives each lambda its own index; capturing id
            // itself would make every button use the final count.
            int gradientIndex = id;
            buttons[id].onClick.AddListener(delegate { instance.setGlitterToMats(gradientIndex); });
            buttons[id].onClick.AddListener(delegate { VelsaTra.Manager.myInstance.ChangeVarient(1); });
            buttons[id].GetComponent<UIGradient>().m_color1 = x.colorTop;
            buttons[id].GetComponent<UIGradient>().m_color2 = x.colorBottom;
            id++;
        }

        id = 0;
        foreach (GradientColor x in gradients)
        {
            int gradientIndex = id;
            buttons1[id].onClick.AddListener(delegate { instance.setGlitterToMats(gradientIndex); });
            buttons1[id].onClick.AddListener(delegate { VelsaTra.Manager.myInstance.ChangeVarient(1); });
            buttons1[id].GetComponent<UIGradient>().m_color1 = x.colorTop;
            buttons1[id].GetComponent<UIGradient>().m_color2 = x.colorBottom;
            id++;
        }
    }
    public void setGlitterToMats(int gradientIndex)
    {
        foreach (Material mat in glitterMats)
        {
            // Changing the Material objects affects every renderer that shares them; e.g. index 2
            // copies gradients[2]'s top and bottom colours into each material in glitterMats.
            mat.SetColor("Color_Top", gradients[gradientIndex].colorTop);
            mat.SetColor("Color_Bottom", gradients[gradientIndex].colorBottom);
        }
    }
    public void setGlitterColor(Color col)
    {
        foreach (Material mat in glitterMats1color)
        {
            mat.SetColor("Color_Top", col);
            mat.SetColor("Color_Bottom", col);
        }
    }
}
