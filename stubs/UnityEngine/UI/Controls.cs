// Stand-in for the Unity engine: uGUI controls (Selectable, Button, Toggle, ToggleGroup, InputField, Dropdown, Slider, Scrollbar, ScrollRect).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler, ISelectHandler, IDeselectHandler
    {
        private bool m_Interactable = true;
        private Graphic m_TargetGraphic;

        public bool interactable
        {
            get => m_Interactable;
            set
            {
                if (m_Interactable == value)
                {
                    return;
                }
                m_Interactable = value;
                var es = EventSystem.Existing;
                if (!value && es != null && es.currentSelectedGameObject == gameObject)
                {
                    es.SetSelectedGameObject(null);
                }
            }
        }

        public Graphic targetGraphic
        {
            get
            {
                if (m_TargetGraphic == null)
                {
                    m_TargetGraphic = GetComponent<Graphic>();
                }
                return m_TargetGraphic;
            }
            set => m_TargetGraphic = value;
        }

        public Image image
        {
            get => targetGraphic as Image;
            set => m_TargetGraphic = value;
        }

        /// <summary>
        /// Unity's version also returns false when a parent CanvasGroup blocks interaction. This
        /// stub reads only the interactable flag, so a non-interactable CanvasGroup does not stop
        /// clicks, submits or typing here.
        /// </summary>
        public virtual bool IsInteractable() => m_Interactable;

        public virtual void Select()
        {
            var es = EventSystem.current;
            if (es == null || es.alreadySelecting)
            {
                return;
            }
            es.SetSelectedGameObject(gameObject);
        }

        /// <summary>
        /// Unity also skips selection when the navigation mode is None, and it tracks the pressed
        /// state for transitions. This stub selects the control on any left press while it is
        /// interactable.
        /// </summary>
        public virtual void OnPointerDown(PointerEventData eventData)
        {
            if (eventData.button != PointerEventData.InputButton.Left)
            {
                return;
            }
            if (IsInteractable())
            {
                EventSystem.current.SetSelectedGameObject(gameObject, eventData);
            }
        }

        /// <summary>
        /// These handlers are empty here, whereas Unity's update the hover, press and selection
        /// state and run colour or sprite transitions.
        /// </summary>
        public virtual void OnPointerUp(PointerEventData eventData) { }
        public virtual void OnPointerEnter(PointerEventData eventData) { }
        public virtual void OnPointerExit(PointerEventData eventData) { }
        public virtual void OnSelect(BaseEventData eventData) { }
        public virtual void OnDeselect(BaseEventData eventData) { }
    }

    public class Button : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent { }

        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();

        private void Press()
        {
            if (IsActive() && IsInteractable())
            {
                onClick.Invoke();
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                Press();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData) => Press();
    }

    public class Toggle : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class ToggleEvent : UnityEvent<bool> { }

        public ToggleEvent onValueChanged = new ToggleEvent();
        private ToggleGroup m_Group;
        private bool m_IsOn;

        public ToggleGroup group
        {
            get => m_Group;
            set => SetToggleGroup(value, true);
        }

        public bool isOn
        {
            get => m_IsOn;
            set => Set(value, true);
        }

        public void SetIsOnWithoutNotify(bool value) => Set(value, false);

        private void SetToggleGroup(ToggleGroup newGroup, bool setMemberValue)
        {
            if (m_Group != null)
            {
                m_Group.UnregisterToggle(this);
            }
            if (setMemberValue)
            {
                m_Group = newGroup;
            }
            if (newGroup != null && IsActive())
            {
                newGroup.RegisterToggle(this);
                if (m_IsOn)
                {
                    newGroup.NotifyToggleOn(this);
                }
            }
        }

        private void Set(bool value, bool sendCallback)
        {
            if (m_IsOn == value)
            {
                return;
            }
            var old = m_IsOn;
            m_IsOn = value;
            if (m_Group != null && m_Group.isActiveAndEnabled && IsActive())
            {
                if (m_IsOn || (!m_Group.AnyTogglesOn() && !m_Group.allowSwitchOff))
                {
                    m_IsOn = true;
                    m_Group.NotifyToggleOn(this, sendCallback);
                }
            }
            // Because of the old-value check, a toggle that its group forces back on sends no
            // callback here, while Unity's Toggle invokes onValueChanged whenever sendCallback is
            // true. Unity also updates the checkmark graphic, which this stub never does.
            if (sendCallback && m_IsOn != old)
            {
                onValueChanged.Invoke(m_IsOn);
            }
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            SetToggleGroup(m_Group, false);
        }

        protected override void OnDisable()
        {
            SetToggleGroup(null, false);
            base.OnDisable();
        }

        private void InternalToggle()
        {
            if (IsActive() && IsInteractable())
            {
                isOn = !isOn;
            }
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                InternalToggle();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData) => InternalToggle();
    }

    public class ToggleGroup : UIBehaviour
    {
        protected List<Toggle> m_Toggles = new List<Toggle>();

        public bool allowSwitchOff { get; set; }

        protected override void Start()
        {
            EnsureValidState();
            base.Start();
        }

        public void RegisterToggle(Toggle toggle)
        {
            if (!m_Toggles.Contains(toggle))
            {
                m_Toggles.Add(toggle);
            }
        }

        public void UnregisterToggle(Toggle toggle) => m_Toggles.Remove(toggle);

        /// <summary>
        /// Unity throws an ArgumentException when the toggle is not registered in this group. This
        /// stub skips that check and switches off every other member anyway.
        /// </summary>
        public void NotifyToggleOn(Toggle toggle, bool sendCallback = true)
        {
            foreach (var t in m_Toggles.ToArray())
            {
                if (t == toggle)
                {
                    continue;
                }
                if (sendCallback)
                {
                    t.isOn = false;
                }
                else
                {
                    t.SetIsOnWithoutNotify(false);
                }
            }
        }

        public void EnsureValidState()
        {
            if (!allowSwitchOff && !AnyTogglesOn() && m_Toggles.Count != 0)
            {
                m_Toggles[0].isOn = true;
                NotifyToggleOn(m_Toggles[0]);
            }
            var first = GetFirstActiveToggle();
            foreach (var t in ActiveToggles().ToArray())
            {
                if (t != first)
                {
                    t.isOn = false;
                }
            }
        }

        public bool AnyTogglesOn() => m_Toggles.Any(t => t.isOn);
        public IEnumerable<Toggle> ActiveToggles() => m_Toggles.Where(t => t.isOn);
        public Toggle GetFirstActiveToggle() => ActiveToggles().FirstOrDefault();
    }

    public class InputField : Selectable, IPointerClickHandler, ISubmitHandler
    {
        public delegate char OnValidateInput(string text, int charIndex, char addedChar);

        [Serializable]
        public class SubmitEvent : UnityEvent<string> { }

        [Serializable]
        public class EndEditEvent : UnityEvent<string> { }

        [Serializable]
        public class OnChangeEvent : UnityEvent<string> { }

        protected Text m_TextComponent;
        protected Graphic m_Placeholder;
        protected string m_Text = string.Empty;
        private bool m_AllowInput;
        private int m_Anchor;
        private int m_Focus;

        public OnValidateInput onValidateInput { get; set; }
        public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();
        public EndEditEvent onEndEdit { get; set; } = new EndEditEvent();
        public SubmitEvent onSubmit { get; set; } = new SubmitEvent();
        public bool onFocusSelectAll { get; set; } = true;
        public bool isFocused => m_AllowInput;

        public string text
        {
            get => m_Text;
            set => SetText(value, true);
        }

        public void SetTextWithoutNotify(string input) => SetText(input, false);

        /// <summary>
        /// Unlike Unity's InputField, there is no character limit, no single-line stripping and no
        /// built-in content-type validation. Null becomes empty, null characters are dropped and
        /// only onValidateInput filters the characters.
        /// </summary>
        private void SetText(string value, bool sendCallback)
        {
            value = (value ?? string.Empty).Replace("\0", string.Empty);
            if (onValidateInput != null)
            {
                var built = string.Empty;
                foreach (var ch in value)
                {
                    var c = onValidateInput(built, built.Length, ch);
                    if (c != '\0')
                    {
                        built += c;
                    }
                }
                value = built;
            }
            if (m_Text == value)
            {
                return;
            }
            m_Text = value;
            m_Anchor = Math.Min(m_Anchor, m_Text.Length);
            m_Focus = Math.Min(m_Focus, m_Text.Length);
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Text);
            }
            UpdateLabel();
        }

        private void UpdateLabel()
        {
            if (m_TextComponent != null)
            {
                m_TextComponent.text = m_Text;
            }
            if (m_Placeholder != null)
            {
                m_Placeholder.enabled = string.IsNullOrEmpty(m_Text);
            }
        }

        /// <summary>
        /// Unity defers activation to the next frame and may open an on-screen keyboard. Here focus
        /// starts at once.
        /// </summary>
        public void ActivateInputField()
        {
            if (m_AllowInput || !IsActive() || !IsInteractable())
            {
                return;
            }
            m_AllowInput = true;
            m_Anchor = onFocusSelectAll ? 0 : m_Text.Length;
            m_Focus = m_Text.Length;
        }

        public void DeactivateInputField()
        {
            if (!m_AllowInput)
            {
                return;
            }
            m_AllowInput = false;
            m_Anchor = m_Focus;
            if (IsInteractable())
            {
                onEndEdit.Invoke(m_Text);
            }
        }

        public void MoveTextEnd(bool shift)
        {
            m_Focus = m_Text.Length;
            if (!shift)
            {
                m_Anchor = m_Focus;
            }
        }

        internal void HostType(char ch)
        {
            if (!m_AllowInput)
            {
                return;
            }
            var start = Math.Min(m_Anchor, m_Focus);
            var end = Math.Max(m_Anchor, m_Focus);
            if (ch == '\b')
            {
                if (start == end && start > 0)
                {
                    start--;
                }
                if (start == end)
                {
                    return;
                }
            }
            else
            {
                if (onValidateInput != null)
                {
                    ch = onValidateInput(m_Text, start, ch);
                }
                if (ch == '\0')
                {
                    return;
                }
            }
            var insert = ch == '\b' ? string.Empty : ch.ToString();
            m_Text = m_Text.Substring(0, start) + insert + m_Text.Substring(end);
            m_Anchor = m_Focus = start + insert.Length;
            onValueChanged.Invoke(m_Text);
            UpdateLabel();
        }

        internal void HostSubmit()
        {
            ActivateInputField();
            if (!m_AllowInput)
            {
                return;
            }
            onSubmit.Invoke(m_Text);
            DeactivateInputField();
        }

        protected override void OnEnable()
        {
            base.OnEnable();
            UpdateLabel();
        }

        protected override void OnDisable()
        {
            DeactivateInputField();
            base.OnDisable();
        }

        public override void OnSelect(BaseEventData eventData)
        {
            base.OnSelect(eventData);
            ActivateInputField();
        }

        public override void OnDeselect(BaseEventData eventData)
        {
            DeactivateInputField();
            base.OnDeselect(eventData);
        }

        public virtual void OnPointerClick(PointerEventData eventData)
        {
            if (eventData.button == PointerEventData.InputButton.Left)
            {
                ActivateInputField();
            }
        }

        public virtual void OnSubmit(BaseEventData eventData)
        {
            if (IsActive() && IsInteractable() && !isFocused)
            {
                ActivateInputField();
            }
        }
    }

    public class Dropdown : Selectable, IPointerClickHandler, ISubmitHandler
    {
        [Serializable]
        public class OptionData
        {
            public OptionData() { }
            public OptionData(string text) => this.text = text;

            public string text { get; set; }
            public Sprite image { get; set; }
        }

        [Serializable]
        public class DropdownEvent : UnityEvent<int> { }

        private List<OptionData> m_Options = new List<OptionData>();
        private int m_Value;
        private bool m_Shown;

        public Text captionText { get; set; }
        public Image captionImage { get; set; }
        public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

        public List<OptionData> options
        {
            get => m_Options;
            set
            {
                m_Options = value;
                RefreshShownValue();
            }
        }

        public int value
        {
            get => m_Value;
            set => Set(value, true);
        }

        private void Set(int input, bool sendCallback)
        {
            if (m_Options.Count == 0)
            {
                return;
            }
            var v = Math.Clamp(input, 0, m_Options.Count - 1);
            if (v == m_Value)
            {
                return;
            }
            m_Value = v;
            RefreshShownValue();
            if (sendCallback)
            {
                onValueChanged.Invoke(m_Value);
            }
        }

        public void RefreshShownValue()
        {
            var data = m_Value >= 0 && m_Value < m_Options.Count ? m_Options[m_Value] : new OptionData();
            if (captionText != null)
            {
                captionText.text = data.text ?? string.Empty;
            }
            if (captionImage != null)
            {
                captionImage.sprite = data.image;
                captionImage.enabled = data.image != null;
            }
        }

        public void AddOptions(List<OptionData> options)
        {
            m_Options.AddRange(options);
            RefreshShownValue();
        }

        public void AddOptions(List<string> options) => AddOptions(options.Select(s => new OptionData(s)).ToList());

        public void ClearOptions()
        {
            m_Options.Clear();
            m_Value = 0;
            RefreshShownValue();
        }

        /// <summary>
        /// Only a flag is set, whereas Unity builds the option list from its template. Hide
        /// likewise destroys nothing.
        /// </summary>
        public void Show()
        {
            if (IsActive() && IsInteractable())
            {
                m_Shown = true;
            }
        }

        public void Hide() => m_Shown = false;

        public virtual void OnPointerClick(PointerEventData eventData) => Show();
        public virtual void OnSubmit(BaseEventData eventData) => Show();
    }

    public class Slider : Selectable
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float> { }

        private float m_MinValue;
        private float m_MaxValue = 1f;
        private bool m_WholeNumbers;
        protected float m_Value;

        public SliderEvent onValueChanged { get; set; } = new SliderEvent();

        public float maxValue
        {
            get => m_MaxValue;
            set
            {
                m_MaxValue = value;
                Set(m_Value, true);
            }
        }

        public bool wholeNumbers
        {
            get => m_WholeNumbers;
            set
            {
                m_WholeNumbers = value;
                Set(m_Value, true);
            }
        }

        public virtual float value
        {
            get => m_WholeNumbers ? MathF.Round(m_Value) : m_Value;
            set => Set(value, true);
        }

        /// <summary>
        /// The minimum stays 0, since there is no minValue setter, and no fill or handle rect
        /// moves, unlike Unity.
        /// </summary>
        protected virtual void Set(float input, bool sendCallback = true)
        {
            var v = Math.Clamp(input, Math.Min(m_MinValue, m_MaxValue), Math.Max(m_MinValue, m_MaxValue));
            if (m_WholeNumbers)
            {
                v = MathF.Round(v);
            }
            if (m_Value == v)
            {
                return;
            }
            m_Value = v;
            if (sendCallback)
            {
                onValueChanged.Invoke(v);
            }
        }
    }

    public class Scrollbar : Selectable
    {
        [Serializable]
        public class ScrollEvent : UnityEvent<float> { }

        private float m_Value;

        public ScrollEvent onValueChanged { get; set; } = new ScrollEvent();

        public float value
        {
            get => m_Value;
            set => Set(value, true);
        }

        /// <summary>
        /// Unlike Unity, there is no numberOfSteps snapping and no handle moves.
        /// </summary>
        private void Set(float input, bool sendCallback)
        {
            var v = Math.Clamp(input, 0f, 1f);
            if (v == m_Value)
            {
                return;
            }
            m_Value = v;
            if (sendCallback)
            {
                onValueChanged.Invoke(v);
            }
        }
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// Only the content reference is kept, and no dragging or scrolling happens, unlike Unity's
        /// ScrollRect.
        /// </summary>
        public RectTransform content { get; set; }
    }
}
