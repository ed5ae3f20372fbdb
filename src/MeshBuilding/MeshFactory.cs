namespace MeshBuilding
{
    /// <summary>
    /// Factory for different mesh builders for various purpose.
    /// To use, call a static property that represents mesh builder for a specific object.
    /// Example: MeshFactory.Surface - will return mesh builder for a surface of a floor.
    /// </summary>
    public class MeshFactory
    {
        private BoxMeshBuilder _boxMB;
        private CornerMeshBuilder _cornerMB;
        private RoomContourMeshBuilder _roomContourMB;
        private SurfaceMeshBuilder _surfaceMB;
        private WallMeshBuilder _wall2DMB;
        private WallMeshBuilder3D _wall3DMB;

        /// <summary>
        /// One shared set of builders is created when the class loads, so settings such as
        /// WallHeight or IsCeiling carry over between callers.
        /// </summary>
        private static MeshFactory _instance = new MeshFactory();

        /// <summary>
        /// Box Mesh builder
        /// </summary>
        public static BoxMeshBuilder Box
        {
            get { return _instance._boxMB; }
        }
        /// <summary>
        /// Corner Mesh builder
        /// </summary>
        public static CornerMeshBuilder Corner
        {
            get { return _instance._cornerMB; }
        }
        /// <summary>
        /// Room contour mesh builder
        /// </summary>
        public static RoomContourMeshBuilder RoomContour
        {
            get { return _instance._roomContourMB; }
        }
        /// <summary>
        /// Surface mesh builder
        /// </summary>
        public static SurfaceMeshBuilder Surface
        {
            get { return _instance._surfaceMB; }
        }
        /// <summary>
        /// 2D Wall mesh builder
        /// </summary>
        public static WallMeshBuilder Wall2D
        {
            get { return _instance._wall2DMB; }
        }
        /// <summary>
        /// 3D Wall mesh builder
        /// </summary>
        public static WallMeshBuilder3D Wall3D
        {
            get { return _instance._wall3DMB; }
        }
        private MeshFactory()
        {
            _boxMB = new BoxMeshBuilder();
            _cornerMB = new CornerMeshBuilder();
            _roomContourMB = new RoomContourMeshBuilder();
            _surfaceMB = new SurfaceMeshBuilder();
            _wall2DMB = new WallMeshBuilder();
            _wall3DMB = new WallMeshBuilder3D();
        }
    }
}
