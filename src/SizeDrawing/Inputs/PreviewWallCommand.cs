using UnityEngine;

namespace SizeDrawing.Inputs
{
    // The mouse point on the current floor plane for the preview wall end; FloorsBuilder snaps it.
    public class PreviewWallCommand
    {
        public Vector3 Execute()
        {
            return SetPointCommand.MousePointOnFloor();
        }
    }
}
