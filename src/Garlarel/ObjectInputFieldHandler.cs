/*
 * Holds four arrow sets (rect, field, direction, old value) that ObjectCanvasDrawer fills. When
 * editing a field ends, the difference from its old value becomes a shift along that arrow's
 * direction, limited so the gap on the opposite side stays positive. The shift goes out through
 * the static OnPosChanged with this handler's rect. The arrows start hidden until
 * TurnDisplaying(true).
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace Garlarel
{
    public class OnSurfacePosChangedArgs : EventArgs
    {
        public Vector3 Direction;
        public float NewPos;
        public RectTransform RectTransform;
        
        public OnSurfacePosChangedArgs(Vector3 direction, float newPos, RectTransform rect)
        {
            Direction = direction;
            NewPos = newPos;
            RectTransform = rect;
        }
    }

    public class ObjectInputFieldHandler : MonoBehaviour
    {
        /// <summary>
        /// Built from the current culture's decimal separator, the same culture float.TryParse uses
        /// in PosChanged. Each typed character is tested alone.
        /// </summary>
        private Regex FloatSort = new Regex(@"^[0-9]*(?:" + Regex.Escape(System.Globalization.CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator) + "[0-9]*)?$");
        private RectTransform Rect;
        public Vector3[] OnSurfaceBounds;
        
        
        public RectTransform LeftArrow;
        public InputField LeftField;
        public float LeftOldValue;
        public Vector3 LeftDir;
        
        public RectTransform RightArrow;
        public InputField RightField;
        public float RightOldValue;
        public Vector3 RightDir;
        
        public RectTransform DownArrow;
        public InputField DownField;
        public float DownOldValue;
        public Vector3 DownDir;

        public RectTransform UpArrow;
        public InputField UpField;
        public float UpOldValue;
        public Vector3 UpDir;
        public static event EventHandler<OnSurfacePosChangedArgs> OnPosChanged;

        void Start()
        {
            LeftField.onValidateInput += 
                delegate (string input, int charIndex, char addedChar) { return Validate(addedChar); };
            RightField.onValidateInput += 
                delegate (string input, int charIndex, char addedChar) { return Validate(addedChar); };
            DownField.onValidateInput += 
                delegate (string input, int charIndex, char addedChar) { return Validate(addedChar); };
            UpField.onValidateInput += 
                delegate (string input, int charIndex, char addedChar) { return Validate(addedChar); };

            LeftField.onEndEdit.AddListener( (a) =>
            {
                // Each field is paired with the opposite field on the same axis: left with right,
                // down with up.
                PosChanged(LeftDir, LeftField, RightField, ref LeftOldValue);
            });
            RightField.onEndEdit.AddListener( (a) =>
            {
                PosChanged(RightDir, RightField, LeftField, ref RightOldValue);
            });
            DownField.onEndEdit.AddListener( (a) =>
            {
                PosChanged(DownDir, DownField, UpField, ref DownOldValue);
            });
            UpField.onEndEdit.AddListener( (a) =>
            {
                PosChanged(UpDir, UpField, DownField, ref UpOldValue);
            });

            Rect = GetComponent<RectTransform>();
            TurnDisplaying(false);
        }
        
        private char Validate(char newSymbol)
        {
            if (FloatSort.IsMatch(newSymbol.ToString()))
            {
                return newSymbol;
            }
            return '\0';
        }

        private void PosChanged(Vector3 dir, InputField field, InputField opposite, ref float oldValue)
        {
            if (OnPosChanged != null)
            {
                // An empty field keeps its side where it was; an empty opposite field is that of
                // an arrow hidden for being too short, so its side is at the edge.
                var newValue = float.TryParse(field.text, out var typed) ? typed : oldValue;
                var oppositeValue = float.TryParse(opposite.text, out var oppositeTyped) ? oppositeTyped : 0;
                // Example: left old 2.0, typed 1.5, right showing 1.0. The shift is 0.5 and the
                // old value becomes 1.5.
                var distance = oldValue - newValue;
                
                // prevent a situation, where value of sides would be negative 
                if (oppositeValue + distance < 0)
                {
                    distance = -oppositeValue + 0.05f;
                }
                // Only this side's old value is updated; the opposite field's value is left as it
                // is.
                oldValue -= distance;
                OnSurfacePosChangedArgs message = new OnSurfacePosChangedArgs(dir, distance, Rect);
                OnPosChanged(this, message); 
            }
        }
        
        public void TurnDisplaying(bool value)
        {
            LeftArrow.gameObject.SetActive(value);
            RightArrow.gameObject.SetActive(value);
            UpArrow.gameObject.SetActive(value);
            DownArrow.gameObject.SetActive(value);
        }
    }
}
