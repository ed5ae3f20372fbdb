/*
 * Reads points from the mouse and hands typing over to the field readers. Init starts the
 * MouseEdit coroutine. Each frame, the coroutine asks the controller for the distance reader on a
 * digit key or for the angle reader on A, and commits the clicked point on a left click outside
 * the UI. It publishes the cursor preview every frame until Escape or Return ends drawing.
 * DisposeInput stops the loop and destroys the component.
 */
using SizeDrawing.Inputs.DynamicInputs;
using SizeDrawing.Interfaces;
using System;
using System.Collections;
using UnityEngine;

namespace SizeDrawing.Inputs.Readers
{
    public class PointReaderMouse : PointReader, IDrawInputActivator
    {
        private SetPointCommand _setPoint;
        private PreviewWallCommand _preview;
        private Coroutine _mouseCoroutine;

        [SerializeField] private KeyCode[] _numberCodes;


        public void Start()
        {
            _setPoint = new SetPointCommand();
            _preview = new PreviewWallCommand();
            // Overwrites any serialized key list with Alpha0 to Alpha9, built by offsetting from
            // Alpha0 because those key codes are consecutive.
            _numberCodes = new KeyCode[10];
            for (int i = 0; i < 10; i++)
            {
                _numberCodes[i] = KeyCode.Alpha0 + i;
            }
        }

        public override Type[] RequiredInputs => new Type[0];

        public override void DisposeInput()
        {
            Debug.Log("Mouse input disposed");
            if (_mouseCoroutine != null)
            {
                StopCoroutine(_mouseCoroutine);
            }
            Destroy(this);
        }

        public override void Init(IDrawDataInput[] inputs = null)
        {
            Debug.Log("Mouse input initialized");
            _mouseCoroutine = StartCoroutine(MouseEdit());
        }

        IEnumerator MouseEdit()
        {
            // Waits one frame before reading keys, so a key pressed in the frame Init runs is not
            // seen by the loop.
            yield return null;

            while (true)
            {
                foreach(var c in _numberCodes)
                {
                    // Every digit pressed this frame triggers its own activation request, and the
                    // checks below still run in the same frame.
                    if (Input.GetKeyDown(c))
                    {
                        SizeDrawController.OnInputActivate(typeof(DynamicField_D));
                    }
                }

                // Only the first matching branch of A, left click, or Escape/Return is handled in
                // one frame.
                if (Input.GetKeyDown(KeyCode.A))
                {
                    SizeDrawController.OnInputActivate(typeof(DynamicField_A));
                }
                else if (Input.GetKeyDown(KeyCode.Mouse0))
                {
                    // Clicks over UI are not committed as points.
                    if (!_setPoint.IsClickOnUI())
                    {
                        OnPointSetted(_setPoint.Execute());
                    }
                }
                else if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.Return))
                {
                    // Ending drawing leaves the loop before the preview update, so no preview is
                    // sent for that frame and the coroutine finishes.
                    OnDrawingFinished();
                    break;
                }
                OnPointViewUpdated(_preview.Execute());
                yield return null;
            }
        }

        public event Action<Type> InputActivated;

        public void RegisterActivator()
        {
            SizeDrawController.RegisterActivator(this);
        }
    }
}
