using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
	public class WallThicknessSetter : MonoBehaviour
	{
		private static WallThicknessSetter Instance;

		private InputField LeftInputField;

		private InputField RightInputField;

		private static float LastLeftThickness, LastRightThickness;

		/// <summary>
		/// Reads the text field each time; while the text is not a number, such as empty text, the
		/// last thickness read is kept, which the preview wall already shows.
		/// </summary>
		public static float LeftThickness
		{
			get
			{
				if (float.TryParse(Instance.LeftInputField.text, out var thickness))
					LastLeftThickness = thickness;
				return LastLeftThickness;
			}
		}

		public static float RightThickness
		{
			get
			{
				if (float.TryParse(Instance.RightInputField.text, out var thickness))
					LastRightThickness = thickness;
				return LastRightThickness;
			}
		}

		void Start()
		{
			Instance = this;
			// Expects at least two child input fields, with left first and right second in
			// hierarchy order.
			var inputs = GetComponentsInChildren<InputField>();
			LeftInputField = inputs[0];
			RightInputField = inputs[1];
		}
	}
}
