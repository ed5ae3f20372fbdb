/*
 * Reads the next point from a distance and an angle typed into the two dynamic fields, with
 * keyboard control run by one coroutine at a time. StartInputD and StartInputA each stop the
 * running cycle before starting their own. The D cycle switches to A on the A key and the A cycle
 * switches to D on the D key; Return commits currentPoint through PointSetted and restarts the
 * same cycle, and Escape hands control back to the mouse reader. Pressing A inside the A cycle
 * toggles inner and outer angles by having the controller rebuild the reader.
 */
using SizeDrawing.Inputs.DynamicInputs;
using SizeDrawing.Inputs.StaticInputs;
using SizeDrawing.Interfaces;
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace SizeDrawing.Inputs.Readers
{
    public class PointReaderDADynamic : PointReaderDAStatic, IDrawInputActivator
    {
        /// <summary>
        /// The one running keyboard cycle. It is replaced whenever a cycle starts and stopped on
        /// dispose.
        /// </summary>
        private Coroutine _controlCycle;
        /// <summary>
        /// True while angles are outer; FieldUpdated then converts the typed angle back to an inner
        /// angle.
        /// </summary>
        private bool _invertedAngle;
        /// <summary>
        /// Characters typed in the frame the D cycle started, such as the digit that made the mouse
        /// reader switch here; they are written into the field a frame later.
        /// </summary>
        private string _openingText;

        protected void Start()
        {
            RegisterActivator();
        }

        public override Type[] RequiredInputs => new Type[]{
                typeof(DynamicField_D),
                typeof(DynamicField_A)
            };

        public override void Init(IDrawDataInput[] inputs = null)
        {
            // Both dynamic fields must be in inputs, matched by exact type; First throws when
            // either is absent or when inputs is null.
            _inputD = inputs.First(x => x.GetType() == typeof(DynamicField_D)) as DynamicField;
            _inputA = inputs.First(x => x.GetType() == typeof(DynamicField_A)) as DynamicField;

            _inputD.FieldUpdated += FieldUpdated;
            _inputA.FieldUpdated += FieldUpdated;

            // Starts from the controller's preview point, so a Return before any typing commits
            // the point already shown.
            currentPoint = SizeDrawController.PreviewPoint;
            
            Debug.Log("Dynamic DA input initialized");

            // The flag follows the render's angle mode at the moment Init runs.
            if (SizeDrawRender.AngleMode == SizeDrawAngleMode.Outer)
            {
                _invertedAngle = true;
            }
        }

        public void StartInputD()
        {
            if (_controlCycle != null)
            {
                StopCoroutine(_controlCycle);
            }
            _controlCycle = StartCoroutine(ControlCycleD());
        }
        public void StartInputA()
        {
            if (_controlCycle != null)
            {
                StopCoroutine(_controlCycle);
            }
            _controlCycle = StartCoroutine(ControlCycleA());
        }

        protected IEnumerator ControlCycleD()
        {
            _inputA.interactable = false;
            _inputD.interactable = true;
            _inputD.ActivateInputField();
            // Read before yielding, because Input.inputString only holds the characters of the
            // current frame.
            _openingText = Input.inputString;
            yield return null;
            _inputD.Select();

            // Writes the captured characters without raising change events, then moves the caret
            // after them.
            _inputD.SetTextWithoutNotify(_openingText);
            _inputD.MoveTextEnd(false);


            yield return null;

            while (true)
            {
                // Switches to the angle field and recomputes the preview from both current field
                // values.
                if (Input.GetKeyDown(KeyCode.A))
                {
                    StartInputA();
                    _inputD.interactable = false;
                    FieldUpdated(null);
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    FieldUpdated(null);
                    OnPointSetted(currentPoint);
                    StopCoroutine(_controlCycle);
                    StartInputD();
                    _inputD.text = "0";
                    _inputA.text = "0";
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    SizeDrawController.OnInputActivate(typeof(PointReaderMouse));
                    _inputD.interactable = false;
                    break;
                }
                yield return null;
            }
            yield return null;
        }
        /// <summary>
        /// Empty on purpose. The coroutines handle Return, and without this override the base
        /// Update would also raise PointSetted on every Return.
        /// </summary>
        protected override void Update()
        {
        }

        protected IEnumerator ControlCycleA()
        {
            _inputD.interactable = false;
            _inputA.interactable = true;
            _inputA.ActivateInputField();

            yield return null;

            // Fills the angle field silently from the current preview point before it is selected.
            _inputA.SetFromGlobalCoordinates(SizeDrawController.PreviewPoint);
            _inputA.Select();

            yield return null;

            while (true)
            {
                if (Input.GetKeyDown(KeyCode.D))
                {
                    FieldUpdated(null);
                    StartInputD();
                    _inputA.interactable = false;
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.A))
                {
                    // A pressed again toggles the angle mode. The render mode is flipped, this
                    // reader is disposed, and the controller activates a new reader for the angle
                    // field. That reader is read back as CurrentPointInput and gets the flag, both
                    // field values for the old currentPoint, a preview and a running A cycle.
                    if (!_invertedAngle)
                    {
                        SizeDrawRender.ChangeAngleMode(SizeDrawAngleMode.Outer);

                        SizeDrawController.DisposeReader();
                        SizeDrawController.OnInputActivate(typeof(DynamicField_A));
                        PointReaderDADynamic pr = SizeDrawController.CurrentPointInput as PointReaderDADynamic;
                        pr._invertedAngle = true;
                        pr._inputA.SetFromGlobalCoordinates(currentPoint);
                        pr._inputD.SetFromGlobalCoordinates(currentPoint);
                        pr.FieldUpdated(_inputA);
                        pr.StartInputA();
                    }
                    else
                    {
                        SizeDrawRender.ChangeAngleMode(SizeDrawAngleMode.Inner);

                        SizeDrawController.DisposeReader();
                        SizeDrawController.OnInputActivate(typeof(DynamicField_A));
                        PointReaderDADynamic pr = SizeDrawController.CurrentPointInput as PointReaderDADynamic;
                        pr._invertedAngle = false;
                        pr._inputA.SetFromGlobalCoordinates(currentPoint);
                        pr._inputD.SetFromGlobalCoordinates(currentPoint);
                        pr.FieldUpdated(_inputA);
                        pr.StartInputA();
                    }
                    // Puts the controller's preview point back at the old point after the swap.
                    SizeDrawController.SetPreviewPoint(currentPoint);
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.Return))
                {
                    FieldUpdated(null);
                    OnPointSetted(currentPoint);
                    StopCoroutine(_controlCycle);
                    _inputA.interactable = false;
                    _inputD.text = "";
                    _inputA.text = "";
                    StartInputA();
                    break;
                }
                else if (Input.GetKeyDown(KeyCode.Escape))
                {
                    // Escape asks the controller to activate the mouse reader.
                    SizeDrawController.OnInputActivate(typeof(PointReaderMouse));
                    _inputA.interactable = false;
                    break;
                }
                yield return null;
            }
        }

        /// <summary>
        /// Sequential variant: Return on the distance field moves focus to the angle field, a
        /// second Return commits the point, and the controller is asked to activate this reader
        /// type again.
        /// </summary>
        protected IEnumerator ControlCycleDA()
        {
            _inputD.interactable = true;
            _inputD.Select();
            _inputD.text = Input.inputString;
            yield return null;
            _inputD.MoveTextEnd(false);
            Debug.Log("Stadia A");
            while (!Input.GetKeyDown(KeyCode.Return))
            {
                yield return null;
            }
            FieldUpdated(null);
            yield return null;
            Debug.Log("Stadia B");
            _inputD.interactable = false;
            _inputA.interactable = true;
            _inputA.Select();
            while (!Input.GetKeyDown(KeyCode.Return))
            {
                yield return null;
            }
            _inputA.interactable = false;
            FieldUpdated(null);
            OnPointSetted(currentPoint);
            SizeDrawController.OnInputActivate(GetType());

        }

        public override void FieldUpdated(StaticField _input)
        {
            float height = SizeDrawController.CurrentHeight;
            // Returns early, keeping the previous currentPoint, until both texts parse; a
            // half-typed "-" therefore leaves the preview unchanged.
            if (!_inputD.GetFloat(out float distance) || !_inputA.GetFloat(out float angle))
            {
                return;
            }
            if (_invertedAngle)
            {
                // Converts an outer angle back to inner with the same formula the angle field uses
                // for display; for example, 330 becomes 30 and -330 becomes -30.
                angle = Math.Sign(angle) * (360 - Math.Abs(angle));
            }

            Vector3 point;
            // The distance field's Relative flag selects the math used for both values.
            if (!_inputD.Relative)
            {
                point = SizeDrawMath.GetWorldPointFromAbsoluteAngle(distance, angle);
            }
            else
            {
                point = SizeDrawMath.GetWorldPointFromRelativeAngle(distance, angle);
            }

            currentPoint = point;
            OnPointViewUpdated(point);
        }

        public override void DisposeInput()
        {
            Debug.Log("DA dynamic input disposed");
            // Unsubscribes first, so the fields no longer call back into this reader, then locks
            // both fields and destroys the component.
            _inputD.FieldUpdated -= FieldUpdated;
            _inputA.FieldUpdated -= FieldUpdated;

            // Stops the running cycle, if one was started, so it does not drive disposed fields.
            if (_controlCycle != null)
            {
                StopCoroutine(_controlCycle);
            }

            _inputA.interactable = false;
            _inputD.interactable = false;

            Destroy(this);
        }

        public event Action<Type> InputActivated;

        public void RegisterActivator()
        {
            SizeDrawController.RegisterActivator(this);
        }
    }
}
