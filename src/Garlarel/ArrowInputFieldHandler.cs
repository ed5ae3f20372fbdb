/*
 * A size widget for one wall: a field shows a length in millimetres, with a lock toggle and left
 * and right toggles beside it. Each user change is sent as a static event that carries the parent
 * RectTransform (the Raw* arguments), so subscribers must map that rect back to a wall; the
 * Handled* arguments carry a Wall instead. Start must run before any edit, since it clones the
 * culture, wires every listener and moves the field under the grandparent. Update keeps the widget
 * facing the main camera and lets the mouse wheel change the size while the field has focus.
 * Deselecting raises OnEndEdit, and waits first while LockedByOutside is set.
 */
using Garlarel.CameraScripts;
using Garlarel.LiveCanvasModule.CanvasDrawing;
using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace Garlarel
{
    public class RawSizeChanged : EventArgs
    {
        public RectTransform Rect;
        public float NewSize;
        
        public RawSizeChanged(RectTransform rect, float size)
        {
            Rect = rect;
            NewSize = size;
        }
    }
    public class RawLockedChanged : EventArgs
    {
        public RectTransform Rect;
        public bool Value;
        
        public RawLockedChanged(RectTransform rect, bool value)
        {
            Rect = rect;
            Value = value;
        }
    }

    public class HandledSizeChanged : EventArgs
    {
        public Wall Wall;
        public float NewSize;
        
        public HandledSizeChanged(Wall wall, float size)
        {
            Wall = wall;
            NewSize = size;
        }
    }
    public class HandledLockedChanged : EventArgs
    {
        public Wall Wall;
        public bool Value;
        
        public HandledLockedChanged(Wall wall, bool value)
        {
            Wall = wall;
            Value = value;
        }
    }

    public class ArrowInputFieldHandler : MonoBehaviour, IDeselectHandler, ISelectHandler
    {
        /// <summary>
        /// Shared by every handler. While it is true, wheel edits are ignored and OnEndEdit waits
        /// until it clears.
        /// </summary>
        public static bool LockedByOutside = false;
        
        private CultureInfo CultureInfo;
        public static event EventHandler<RawSizeChanged> ChangedSize;
        public static event EventHandler<RawLockedChanged> ChangeLock;
        public static event EventHandler<RawWallMethodChanged> WallMethodChanged;
        public static event Action OnEndEdit;

        private float _size;
        /// <summary>
        /// The setter writes the text in millimetres, truncated toward zero, so 1.2345 shows as
        /// "1234".
        /// </summary>
        public float Size 
        {
            get => _size;
            set
            {
                _size = value;
                SizeField.text = ((int)(_size * 1000)).ToString();
            }
        }
        
        public InputField SizeField;
        public RectTransform SizeRect;
        
        public Toggle Locked;
        public Toggle Left, Right;
        /// <summary>
        /// Found in Start from the parent. It is the rect sent with every Raw* event.
        /// </summary>
        private RectTransform ParentRect;
        /// <summary>
        /// Set by an accepted keystroke or by a wheel step, and checked before OnEndEdit is raised.
        /// </summary>
        private bool ValueChanged = false;
        
        
        [NonSerialized] public float OldValue;

        void Start()
        {
            CultureInfo = (CultureInfo) CultureInfo.CurrentCulture.Clone();
            // The comma, the one separator the field admits, is the decimal separator: parsing with
            // NumberStyles.Any reads the currency separators first.
            CultureInfo.NumberFormat.CurrencyDecimalSeparator = ",";
            ParentRect = transform.parent.GetComponent<RectTransform>();
            SizeField.onEndEdit.AddListener((a) => { SizeChanged(); });
            SizeField.onValidateInput += delegate (string input, int charIndex, char addedChar) { return MyValidate(addedChar); };
            // Passing false keeps the field's local position, rotation and scale under its new
            // parent, so Update's rotation of this transform no longer reaches it.
            SizeField.transform.SetParent(ParentRect.parent, false);
            
            Locked.onValueChanged.AddListener(a => LockedChanged());
            Right.onValueChanged.AddListener(a => WallMethodChange());
            Left.onValueChanged.AddListener(a => WallMethodChange());
        }

        void Update()
        {
            if (UnityEngine.Camera.main == null) return;
            Quaternion camRotation = UnityEngine.Camera.main.transform.rotation;
            transform.rotation = camRotation;
            Right.transform.rotation = camRotation;
            Left.transform.rotation = camRotation;
            
            if (LockedByOutside) return;
            if (SizeField.isFocused)
            {
                float scrollDelta = Input.mouseScrollDelta.y;
                // With Unity's default fixed step of 0.02, one wheel notch of 1 becomes 0.06 m (60
                // mm). Steps below 0.01 m are dropped.
                scrollDelta *= Time.fixedDeltaTime * 3f;
                if (Mathf.Abs(scrollDelta) < 0.01) return;
                ValueChanged = true;
                // The setter rewrites the text first, and SizeChanged then parses that text, so
                // the size is cut to whole millimetres.
                Size += scrollDelta;
                SizeChanged();
           }
        }

        /// <summary>
        /// Zoom is turned off while the field is selected, so the wheel edits the size instead of
        /// moving the camera.
        /// </summary>
        public void OnSelect(BaseEventData eventData) => RotateAroundCamera.PossibleToZoom = false;
        
        public void OnDeselect(BaseEventData eventData)
        {
            RotateAroundCamera.PossibleToZoom = true;
            if (LockedByOutside)
            {
                StartCoroutine(WaitTillItUnlocked());
                return;
            }
            CallWallUpdate();
        }
        
        /// <summary>
        /// Checks once per frame and gives up the frame until the outside lock is released.
        /// </summary>
        private IEnumerator WaitTillItUnlocked()
        {
            while (LockedByOutside)
            {
                yield return null;
            }
            CallWallUpdate();
        }

        /// <summary>
        /// Tested against each added character alone, so it admits a single digit or a comma.
        /// Returning '\0' from the validator rejects the character.
        /// </summary>
        private Regex FloatSort = new Regex(@"^[0-9]*(?:\,[0-9]*)?$"); 
        private char MyValidate(char newSymbol)
        {
            if (FloatSort.IsMatch(newSymbol.ToString()))
            {
                ValueChanged = true;
                return newSymbol;
            }
            return '\0';
        }
        
        private void SizeChanged() 
        {
            if (ChangedSize != null)
            {
                // The text is in millimetres; the value is divided by 1000 to get metres. Text
                // that is not a number keeps the current size.
                float newValue = float.TryParse(SizeField.text, NumberStyles.Any, CultureInfo, out var typed) ? typed : Size * 1000;
                Size = newValue / 1000;
                RawSizeChanged message = new RawSizeChanged(ParentRect, Size);
                WindowUpdater.Stop();
                ChangedSize(this, message); 
            }
        }
        
        private void LockedChanged()
        {
            if (ChangeLock != null)
            {
                RawLockedChanged message = new RawLockedChanged(ParentRect, Locked.isOn);
                ChangeLock(this, message); 
            }
        }

        private void WallMethodChange()
        {
            if (WallMethodChanged != null)
            {
                // Both toggles are sent, so a subscriber sees both states whichever one changed.
                RawWallMethodChanged message = new (Left, Right, ParentRect);
                WallMethodChanged(this, message); 
            }
        }
        private void CallWallUpdate()
        {
            // Raised only when a value was typed or scrolled and someone is subscribed.
            if (ValueChanged && OnEndEdit != null)
            {
                OnEndEdit.Invoke();
            }
        }
    }
}
