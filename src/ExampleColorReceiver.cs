/*
 * Keeps the last HSBColor passed to OnColorChange as a Color and draws its RGB hex code as a label
 * right of the main camera's centre on every GUI pass.
 */
using UnityEngine;


public class ExampleColorReceiver : MonoBehaviour
{

	Color color;

	void OnColorChange(HSBColor color)
	{
		this.color = color.ToColor();
	}

	void OnGUI()
	{
		Rect textRect = Camera.main.pixelRect;
		GUI.Label(
			new Rect(textRect.center.x + (textRect.height / 6) + 50, textRect.center.y, 100, 100), 
			"#" + ToHex(color.r) + ToHex(color.g) + ToHex(color.b)
			);
	}


	/// <summary>
	/// Truncates n*255 to an int before formatting: 0.5 gives 127, shown as 7F; values above 1 can
	/// give more than two digits.
	/// </summary>
	string ToHex(float n)
	{
		return ((int)(n * 255)).ToString("X").PadLeft(2, '0');
	}
}
