/*
 * UpdateVision resets the object's rotation to identity, and UpdateText shows a scaled integer.
 */
using UnityEngine;
using TMPro;

namespace SizeDrawing
{
    public class TMP_Field : MonoBehaviour
    {
        [SerializeField] private TMP_Text _label;
        public void UpdateVision()
        {
            transform.rotation = Quaternion.Euler(Vector3.zero);
        }
        public void UpdateText(float num)
        {
            // Truncates toward zero: 1.2345 shows 1234, and -0.0005 shows 0.
            _label.text = ((int)(num * 1000)).ToString();
        }
    }
}
