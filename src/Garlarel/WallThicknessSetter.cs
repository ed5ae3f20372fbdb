using UnityEngine;
using UnityEngine.UI;
using System;

namespace Garlarel
{
	public class WallThicknessSetter : MonoBehaviour
	{
		private static WallThicknessSetter Instance;

		private InputField LeftInputField;

		private InputField RightInputField;

		/// <summary>
		/// Reads the text field each time; text that is not a number makes Convert throw, and empty
		/// text throws too.
		/// </summary>
		public static float LeftThickness
		{
			get
			{
				return Convert.ToSingle(Instance.LeftInputField.text);
			}
		}

		public static float RightThickness
		{
			get
			{
				return Convert.ToSingle(Instance.RightInputField.text);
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
