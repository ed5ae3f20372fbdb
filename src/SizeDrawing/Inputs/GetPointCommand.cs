/*
 * Mouse-cursor command bound to the left mouse button as a single command, exposing the base
 * command's hit point as Point.
 */
using UnityEngine;

namespace SizeDrawing.Inputs
{
    public class GetPointCommand : MouseCursorCommand
    {
        public Vector3 Point => HitPoint;

        public GetPointCommand() : base(false)
        {
            KeyCode = KeyCode.Mouse0;
            CommandType = CommandType.Single;
        }

        public override void Execute()
        {
            base.Execute();
        }
    }
}
