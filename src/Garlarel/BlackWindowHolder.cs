using UnityEngine;

namespace Garlarel
{
    /// <summary>
    /// Something with a mesh that can carry one black window (the top of a tile layout).
    /// </summary>
    public abstract class BlackWindowHolder : IMeshContainer
    {
        public MeshFilter Mesh { get; set; }
        public BlackWindow BlackWindow { get; private set; }

        public void SetBlackWindow(BlackWindow blackWindow)
        {
            BlackWindow = blackWindow;
        }
    }
}
