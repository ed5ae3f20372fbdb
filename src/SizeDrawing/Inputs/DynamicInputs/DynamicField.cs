/*
 * Base class for fields that the readers fill in rather than the user. Start makes the field
 * non-interactable and relative, registers it with SizeDrawController, and removes the
 * value-changed listener that StaticField added, so text writes do not raise FieldUpdated. Dispose
 * reverses the three registrations and runs on destroy.
 */
using SizeDrawing.Inputs.StaticInputs;

namespace SizeDrawing.Inputs.DynamicInputs
{
    public abstract class DynamicField : StaticField
    {
        protected override void Start()
        {
            base.Start();
            interactable = false;
            Relative = true;
            RegisterActivator();
            RegisterInput();
            RegisterDisplay();

            onValueChanged.RemoveAllListeners();
        }
        public void Dispose()
        {
            SizeDrawController.DisposeDisplay(this);
            SizeDrawController.DisposeActivator(this);
            SizeDrawController.DisposeInput(this);
        }
        protected override void OnDestroy()
        {
            base.OnDestroy();
            Dispose();
        }
    }
}
