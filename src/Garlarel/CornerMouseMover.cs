/*
 * Drags a wall corner with the mouse. When a corner is selected, it follows the cursor on the
 * building's plane and the floor is rebuilt every frame until the left button is released; then
 * OnEndEdit is raised.
 */
using SceneSelection;
using System.Collections;
using UnityEngine;

namespace Garlarel
{
    public class CornerMouseMover : BaseMouseMover
    {
        public static event System.Action OnEndEdit;

        private WallCorner _movingCorner;

        protected override void Start()
        {
            base.Start();
            // Paired with the unsubscribe in OnDestroy.
            CornerSelector.OnSelected += CornerSelected;
        }

        private void OnDestroy()
        {
            CornerSelector.OnSelected -= CornerSelected;
        }

        private void CornerSelected(CornerSelectable obj)
        {
            // The plane is read again at each selection.
            Plane = SceneLoader.LoadedBuilding.Plane;
            _movingCorner = obj.Corner;
            StartCoroutine(MoveWallCoroutine());
        }

        private IEnumerator MoveWallCoroutine()
        {
            // The loop stops on the first frame the button is not held. If the button is already
            // up, nothing moves and OnEndEdit fires at once.
            while (Input.GetKey(KeyCode.Mouse0))
            {
                Vector3 pos = GetMousePoint();
                
                // Only x and z change, so the corner keeps its height.
                _movingCorner.Position.x = pos.x;
                _movingCorner.Position.z = pos.z;
                
                SceneLoader.LoadedBuilding.FloorsBuilder.BuildFloor();
                yield return null;
            }

            _movingCorner = null;
            OnEndEdit?.Invoke();
        }
    }
}
