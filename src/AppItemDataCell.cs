/*
 * Holds one catalogue item's inspector-set data: number, name, category, icon, prefab, front, back
 * and colour-changing materials, variants, panels, and flags for the colour panel and secondary
 * window.
 */
using UnityEngine;
using static VelsaTra.ItemLauncher;

[System.Serializable]
public class AppItemDataCell : MonoBehaviour {

	public bool Is_Varient = false;
	public int Item_Number = 0;
	public string Item_Name = "";
    public Item_Cat Item_type = Item_Cat.All;
	public Sprite Item_Icon;
	public GameObject Item_GameObject;

	public Material[] Front_Side_Materials;
	public Material[] Back_Side_Materials;


	public Material[] Color_Changing_Materias;


	public bool Enable_Color_Panel = false;
	public bool Enable_Secondary_Window = false;

    /// <summary>
    /// Stays public so scripts can assign the item's button, but is hidden from the inspector.
    /// </summary>
    [HideInInspector]
    public GameObject Item_Button;

	public GameObject[] Varients;
	public GameObject[] Panels;
}
