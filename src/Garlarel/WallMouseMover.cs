using SceneSelection;
using System.Collections;
using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Drags the selected wall, with both its corners, on the building plane while the left button
    /// is held.
    /// </summary>
    public class WallMouseMover : BaseMouseMover
    {
        public static event System.Action OnEndEdit;

        private Wall _movingWall;

        protected override void Start()
        {
            base.Start();
            WallSelector.Selected += WallSelected;
        }

        private void WallSelected(WallSelectable obj)
        {
            if (_movingWall != null || obj.Wall == null)
            {
                return;
            }
            Plane = SceneLoader.LoadedBuilding.Plane;
            _movingWall = obj.Wall;
            StartCoroutine(MoveWallCoroutine());
        }

        private IEnumerator MoveWallCoroutine()
        {
            var start = GetMousePoint();
            while (Input.GetKey(KeyCode.Mouse0))
            {
                var pos = GetMousePoint();
                var diff = pos - start;
                start = pos;

                // Only X and Z change, so the corners keep their height.
                foreach (var corner in new[] { _movingWall.StartCorner, _movingWall.EndCorner })
                {
                    corner.Position.x += diff.x;
                    corner.Position.z += diff.z;
                }

                SceneLoader.LoadedBuilding.FloorsBuilder.BuildFloor();
                yield return null;
            }

            // The 3D rebuild re-centres the camera, so it runs once at release, not while dragging.
            GetFloorEditor(_movingWall.Floor)?.UpdateRoom();

            _movingWall = null;
            OnEndEdit?.Invoke();
        }
    }
}
