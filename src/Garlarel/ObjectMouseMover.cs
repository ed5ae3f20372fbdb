/*
 * Reacts to a selection made while the left button is down: the object's plane and grab offset are
 * captured, a coroutine then moves it every frame until release, and only after that are its
 * canvas display and WindowUpdate refreshed.
 */
using System;
using System.Collections;
using SceneSelection;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Drags the selected object on its surface's plane while the left button is held, and raises
    /// WindowUpdate at release so the tiles and reflections are rebuilt.
    /// </summary>
    public class ObjectMouseMover : BaseMouseMover
    {
        public static event Action WindowUpdate;

        private SelectableObject _moving;
        private Vector3 _offset;

        protected override void Start()
        {
            base.Start();
            ObjectSelector.ObjectSelected += ObjectSelected;
        }

        private void ObjectSelected(SelectableObject obj)
        {
            if (!Input.GetKey(KeyCode.Mouse0) || obj.Holder == null)
                return;
            // The plane passes through the object's current position with the holder surface's
            // normal, so dragging keeps it in that surface's plane.
            Plane = new Plane(obj.Holder.CoordinateSystem.Plane.normal, obj.transform.position);
            _moving = obj;
            // Keeps the grab point, e.g. object at (1,0,0) and mouse hit at (0.8,0,0) give offset
            // (0.2,0,0), so nothing jumps.
            _offset = obj.transform.position - GetMousePoint();
            StartCoroutine(MoveObjectCoroutine());
        }

        private IEnumerator MoveObjectCoroutine()
        {
            while (Input.GetKey(KeyCode.Mouse0))
            {
                _moving.transform.position = GetMousePoint() + _offset;
                yield return null;
            }

            if (_moving.CanvasObject != null)
                SceneLoader.LoadedBuilding.FloorEditors[FloorDisplayer.CurrFloor].CanvasSizesManager.UpdateObjectDisplaying(_moving.CanvasObject);
            _moving = null;
            WindowUpdate?.Invoke();
        }
    }
}
