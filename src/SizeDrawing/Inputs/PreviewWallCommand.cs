using UnityEngine;

namespace SizeDrawing.Inputs
{
    /// <summary>
    /// The mouse point on the current floor plane for the preview wall end; FloorsBuilder snaps it.
    /// </summary>
    public class PreviewWallCommand
    {
        public Vector3 Execute()
        {
            return SetPointCommand.MousePointOnFloor();
        }
    }
}
