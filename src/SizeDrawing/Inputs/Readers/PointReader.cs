/*
 * Abstract base for the components that produce drawing points. Subclasses keep currentPoint up to
 * date from their inputs and call the protected raisers: PointViewUpdated for previews,
 * PointSetted for committed points and DrawingFinished when drawing ends. Init receives the field
 * objects whose types RequiredInputs lists, and DisposeInput tears the reader down.
 */
using SizeDrawing.Interfaces;
using System;
using UnityEngine;

namespace SizeDrawing.Inputs.Readers
{
    public abstract class PointReader : MonoBehaviour, IDrawPointReader
    {
        protected Vector3 currentPoint;

        public abstract Type[] RequiredInputs { get; }

        public event Action<Vector3> PointViewUpdated;
        public event Action<Vector3> PointSetted;
        public event Action DrawingFinished;

        public abstract void Init(IDrawDataInput[] inputs = null);

        protected void OnPointViewUpdated(Vector3 point)
        {
            PointViewUpdated?.Invoke(point);
        }

        protected void OnPointSetted(Vector3 point)
        {
            PointSetted?.Invoke(point);
        }

        protected void ActivateInput()
        {
            // Makes this reader the controller's current point input.
            SizeDrawController.SetPointInput(this);
        }

        protected void OnDrawingFinished()
        {
            DrawingFinished?.Invoke();
        }

        public abstract void DisposeInput();
    }
}
