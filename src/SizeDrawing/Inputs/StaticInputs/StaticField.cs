/*
 * Base class for the numeric input fields. It is an InputField that registers itself with
 * SizeDrawController as activator, input and display, reports its own type through InputActivated
 * when selected, and raises FieldUpdated on every text change. Display updates arrive through
 * SetDisplayData, which each subclass handles in SetFromGlobalCoordinates by writing text without
 * notification. Because of that, values shown from the world do not feed back into FieldUpdated.
 */
using SizeDrawing.Interfaces;
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace SizeDrawing.Inputs.StaticInputs
{
    public abstract class StaticField : InputField, IDrawInputActivator, IDrawDataInput, IDrawDataDisplay
    {
        public event Action<StaticField> FieldUpdated;
        public event Action<Type> InputActivated;

        public bool Relative { get; protected set; }

        public bool GetFloat(out float num)
        {
            // float.TryParse uses the current culture; empty or partial text such as "-" or "."
            // returns false and sets num to 0.
            if (float.TryParse(text, out num))
            {
                return true;
            }
            return false;
        }

        protected virtual void SetSilent(string text)
        {
            // Unlike assigning text, this does not fire onValueChanged, so FieldUpdated is not
            // raised.
            SetTextWithoutNotify(text);
        }

        protected override void Start()
        {
            base.Start();
            // Fields start in relative mode until SetRelative changes it.
            Relative = true;
            RegisterActivator();
            RegisterInput();
            RegisterDisplay();

            // Any text change, whether typed or assigned, raises FieldUpdated with this field as
            // the sender; DynamicField removes this listener again.
            onValueChanged.AddListener((x) => FieldUpdated?.Invoke(this));
        }
        public override void OnSelect(BaseEventData data)
        {
            base.OnSelect(data);
            // Tells subscribers which concrete field type was selected.
            InputActivated?.Invoke(GetType());
        }

        public void RegisterActivator()
        {
            SizeDrawController.RegisterActivator(this);
        }

        public void RegisterInput()
        {
            SizeDrawController.RegisterInput(this);
        }

        public void RegisterDisplay()
        {
            SizeDrawController.RegisterDisplay(this);
        }

        public void SetDisplayData(Vector3 worldPosition)
        {
            SetFromGlobalCoordinates(worldPosition);
        }
        public void DisposeDisplay()
        {
            SizeDrawController.DisposeDisplay(this);
        }

        public void SetRelative(bool value)
        {
            Relative = value;
        }

        public abstract void SetFromGlobalCoordinates(Vector3 globalCoordinates);
    }
}
