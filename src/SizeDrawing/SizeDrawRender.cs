/*
 * Builds the on-canvas drawing UI for each session. On OnDrawingBegins it creates a preview line,
 * an origin point and a SizeDrawAngle from two Angle prefabs. On OnDrawingEnds it disposes and
 * destroys them. The angle mode is kept in a static property so it can change before or during a
 * session. The static methods reach the session's objects through the instance stored in Awake.
 */
using System;
using UnityEngine;
using Garlarel;
using SizeDrawing.Elements;

namespace SizeDrawing
{
    public class SizeDrawRender : MonoBehaviour
    {
        public Camera Camera;
        [Range(1, 1.3f)]
        public float AngleSizeControlModifier = 1.2f;
        public static SizeDrawAngleMode AngleMode { get; private set; }

        [SerializeField] private Transform _canvasSizeContainer;
        [SerializeField] private SizeDrawAngleMode _angleMode;

        private Angle _anglePrefab => Resources.Load<Angle>("Angle");
        private SizeDrawLine _linePrefab => Resources.Load<SizeDrawLine>("ArrowBuildMode");
        private Point _pointPrefab => Resources.Load<Point>("Point");

        private SizeDrawLine _previewLine;
        private Point _coordStart;

        private SizeDrawAngle _previewAngle;
        private static SizeDrawRender _instance;
        private void Awake()
        {
            _instance = this;
        }

        private void Start()
        {
            AngleMode = _angleMode;
            SizeDrawController.OnDrawingBegins += StartRender;
            SizeDrawController.OnDrawingEnds += FinishRender;
        }
        private void StartRender()
        {
            _previewLine = CreateUI(_linePrefab);
            _previewLine.transform.position = new Vector3(9999, 9999, 0);
            // The line stays disabled until the first preview wall update enables it.
            _previewLine.enabled = false;

            _coordStart = CreateUI(_pointPrefab);
            _coordStart.Position = Vector3.zero;

            Angle inner = CreateUI(_anglePrefab);
            Angle outer = CreateUI(_anglePrefab);
            outer.GetComponent<Angle>().Inverted = true;

            _previewAngle = new SizeDrawAngle(AngleMode, inner, outer);
            _previewAngle.SetInitPosition();

            FloorMeshBuilder.OnPreviewWallUpdated += PreviewWallUpdated;
        }

        public static void ChangeAngleMode(SizeDrawAngleMode mode)
        {
            AngleMode = mode;

            // Before drawing has started there is no preview angle yet; StartRender takes the mode
            // from AngleMode.
            _instance._previewAngle?.ChangeMode(mode);
        }
        public static void RefreshDisplays(Vector3 worldPoint)
        {
            // Works only during a session, when _previewAngle exists.
            _instance._previewAngle.SetDisplayData(worldPoint);
        }
        private void FinishRender()
        {
            Destroy(_previewLine.gameObject);
            Destroy(_coordStart.gameObject);
            _previewAngle.Dispose();
            // Destroy takes effect at the end of the frame, so the line can still run
            // DisposeDisplay here.
            _previewLine.DisposeDisplay();

            FloorMeshBuilder.OnPreviewWallUpdated -= PreviewWallUpdated;
        }

        private void PreviewWallUpdated(Wall wall)
        {
            if (!_previewLine.enabled)
            {
                _previewLine.enabled = true;
            }
        }

        private void Update()
        {
            // Between sessions _coordStart is either null or destroyed, and Unity's null
            // comparison covers both cases.
            if(_coordStart != null)
            {
                _coordStart.UpdatePoint();
            }
        }

        private T CreateUI<T>(T prefab) where T : MonoBehaviour
        {
            var ui = Instantiate(prefab, transform);
            if(ui is ICameraNeeding)
            {
                (ui as ICameraNeeding).Camera = this.Camera;
            }
            // Instantiated under this transform first, then moved into the canvas container.
            ui.transform.SetParent(_canvasSizeContainer);
            return ui;
        }
    }
}
