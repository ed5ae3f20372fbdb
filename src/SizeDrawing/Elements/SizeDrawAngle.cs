/*
 * Shows the angle between the previous wall direction and the point being tracked, using one or
 * two Angle objects chosen by a SizeDrawAngleMode. It registers itself with SizeDrawController as
 * a display, so the controller's UpdateDisplays passes it each preview or set point through
 * SetDisplayData. It also counts OnPointSet events and draws nothing until more than one point has
 * been set. ChangeMode picks which Angle is active and which update delegate runs. Dispose removes
 * the registrations and destroys both Angle objects.
 */
using System;
using UnityEngine;
using Garlarel;
using TMPro;
using SizeDrawing.Interfaces;

namespace SizeDrawing.Elements
{
    public class SizeDrawAngle : MonoBehaviour, ICameraNeeding, IDrawDataDisplay
    {
        private Angle _innerAngle;
        private Angle _outerAngle;

        private Action<Vector3> _angleUpdate;

        /// <summary>
        /// Incremented on each OnPointSet. The controller raises that event before UpdateDisplays,
        /// so the count already includes a new point when SetDisplayData sees it.
        /// </summary>
        private int _pointsCount;

        public SizeDrawAngle(SizeDrawAngleMode mode, Angle inner, Angle outer)
        {
            RegisterDisplay();

            this._innerAngle = inner;
            this._outerAngle = outer;
            _innerAngle.name = "InnerAngle";
            _outerAngle.name = "OuterAngle";

            ChangeMode(mode);

            SizeDrawController.OnPointSet += PointCounting;
        }
        public Camera Camera { get; set; }
        /// <summary>
        /// Outer and Inner move the controller's display registration from one Angle to the other.
        /// Both only activates both objects and leaves every registration as it was.
        /// </summary>
        public void ChangeMode(SizeDrawAngleMode mode)
        {
            switch (mode)
            {
                case SizeDrawAngleMode.Outer:
                    if(_innerAngle != null)
                    {
                        SizeDrawController.DisposeDisplay(_innerAngle);
                    }
                    _innerAngle.gameObject.SetActive(false);
                    _outerAngle.gameObject.SetActive(true);
                    _angleUpdate = OuterUpdate;
                    SizeDrawController.RegisterDisplay(_outerAngle);
                    break;
                case SizeDrawAngleMode.Inner:
                    if(_outerAngle != null)
                    {
                        SizeDrawController.DisposeDisplay(_outerAngle);
                    }
                    _outerAngle.gameObject.SetActive(false);
                    _innerAngle.gameObject.SetActive(true);
                    _angleUpdate = InnerUpdate;
                    SizeDrawController.RegisterDisplay(_innerAngle);
                    break;
                case SizeDrawAngleMode.Both:
                    _outerAngle.gameObject.SetActive(true);
                    _innerAngle.gameObject.SetActive(true);
                    _angleUpdate = BothUpdate;
                    break;
            }
        }
        public void RegisterDisplay()
        {
            SizeDrawController.RegisterDisplay(this);
        }
        public void SetDisplayData(Vector3 worldPosition)
        {
            // No angle is drawn with zero or one point set; updates start from the second
            // OnPointSet on.
            if (_pointsCount > 1)
            {
                _angleUpdate(worldPosition);
            }
        }
        public void SetInitPosition()
        {
            _innerAngle.transform.position = new Vector3(9999, 9999, 0);
            _outerAngle.transform.position = new Vector3(9999, 9999, 0);
        }
        private void PointCounting()
        {
            _pointsCount++;
        }
        private void InnerUpdate(Vector3 worldPosition)
        {
            Vector3 lastDir = SizeDrawController.LastDirection;
            // The angle sits between LastDirection and the segment running from the last set point
            // to the tracked one.
            Vector3 vectorFromLast = worldPosition - SizeDrawController.LastPosition;

            _innerAngle.SetByPointAndDirections(worldPosition, lastDir, vectorFromLast);
        }
        private void OuterUpdate(Vector3 worldPosition)
        {
            Vector3 lastDir = SizeDrawController.LastDirection;
            Vector3 vectorFromLast = worldPosition - SizeDrawController.LastPosition;

            _outerAngle.SetByPointAndDirections(worldPosition, lastDir, vectorFromLast);
        }
        private void BothUpdate(Vector3 worldPosition)
        {
            InnerUpdate(worldPosition);
            OuterUpdate(worldPosition);
        }

        public void Dispose()
        {
            DisposeDisplay();
            // OnPointSet is static, so without this line it would keep calling PointCounting on
            // this object after disposal.
            SizeDrawController.OnPointSet -= PointCounting;
            _innerAngle.DisposeDisplay();
            _outerAngle.DisposeDisplay();
            Destroy(_innerAngle.gameObject);
            Destroy(_outerAngle.gameObject);
        }
        public void DisposeDisplay()
        {
            SizeDrawController.DisposeDisplay(this);
        }
    }
}
