/*
 * Creates a preview line, two angle markers and an origin point under its own transform and keeps
 * them in step with the preview wall reported by FloorMeshBuilder. The angle values come from a
 * PreviewAngleDrawer. They are exposed through static properties that read the single instance
 * stored in Awake.
 */
using System;
using UnityEngine;
using Garlarel;

namespace SizeDrawing
{
    public class SizeDrawManager : MonoBehaviour
    {
        public Camera Camera;
        [Range(1, 1.3f)]
        public float AngleSizeControlModifier = 1.2f;
        public SizeDrawAngleMode AngleMode;

        /// <summary>
        /// Each read of these properties calls Resources.Load again.
        /// </summary>
        private Angle _anglePrefab => Resources.Load<Angle>("Angle");
        private Line _linePrefab => Resources.Load<Line>("ArrowBuildMode");
        private Point _pointPrefab => Resources.Load<Point>("Point");

        private Line _previewLine;
        private Point _coordStart;

        private PreviewAngleDrawer _pad;
        private static SizeDrawManager _instance;

        /// <summary>
        /// Valid only after this object's Start has created _pad. The value stays 0 until a preview
        /// wall arrives while the floor already has walls.
        /// </summary>
        public static float InnerAngle
        {
            get
            {
                return _instance._pad.InnerAngle;
            }
        }
        public static float OuterAngle
        {
            get
            {
                return _instance._pad.OuterAngle;
            }
        }
        public static Vector3 LastDirection
        {
            get
            {
                return _instance._pad.LastDirection;
            }
        }

        private void Awake()
        {
            _instance = this;
        }
        private void Start()
        {
            _previewLine = CreateUI(_linePrefab);
            _previewLine.transform.position = new Vector3(9999, 9999, 0);

            Angle inner = CreateUI(_anglePrefab);
            Angle outer = CreateUI(_anglePrefab);
            // Only the second marker is marked Inverted; PreviewAngleDrawer uses it as the outer
            // angle.
            outer.GetComponent<Angle>().Inverted = true;

            _pad = new PreviewAngleDrawer(AngleMode, inner, outer);

            _coordStart = CreateUI(_pointPrefab);
            _coordStart.Position = Vector3.zero;

            FloorMeshBuilder.OnPreviewWallUpdated += PreviewWallUpdated;
        }

        private void PreviewWallUpdated(Wall wall)
        {
            _previewLine.UpdateLine(wall.StartCorner.Position, wall.EndCorner.Position);

            // PreviewAngleDrawer reads the floor's last wall, so angles update only once the floor
            // has one. The line updates on every call.
            if (SceneLoader.LoadedBuilding.Floors[FloorDisplayer.CurrFloor].Walls.Count > 0)
            {
                _pad.PreviewWallUpdated(wall);
            }
        }

        private void Update()
        {
            _coordStart.UpdatePoint();
        }

        private T CreateUI<T>(T prefab) where T : MonoBehaviour
        {
            var ui = Instantiate(prefab, transform);
            // Prefabs that implement ICameraNeeding receive this object's Camera.
            if(ui is ICameraNeeding)
            {
                (ui as ICameraNeeding).Camera = this.Camera;
            }
            return ui;
        }
    }
}
