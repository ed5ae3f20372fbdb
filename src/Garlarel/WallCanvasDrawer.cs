/*
 * Places an "ArrowEditMode" arrow beside a wall on a flat canvas. Position, length and rotation
 * come from the wall side chosen by Codirectional: the left side when true, the right side
 * otherwise. After the base placement, the size field rect is moved to the midpoint between the
 * wall's corners. World x and z become canvas x and y, scaled by 1/localScale.
 */
using UnityEngine;

namespace Garlarel
{
    public class WallCanvasDrawer : AbstractCanvasDrawer<CanvasWall>
    {
        public override void UpdateCanvasDisplaying(Canvas canvas, CanvasWall data)
        {
            base.UpdateCanvasDisplaying(canvas, data);
            // The size rect is placed on its own, at the midpoint of the two corners rather than
            // beside the side the arrow uses.
            var wallCenter = (data.Source.EndCorner.Position + data.Source.StartCorner.Position) / 2;
            var canvasPos = canvas.transform.position;
            // At localScale 0.01 this is 100 canvas units per world unit.
            var scaleMultiplier = 1f/canvas.transform.localScale.x;//magic
            var newPos = new Vector2((wallCenter.x - canvasPos.x) * scaleMultiplier, (wallCenter.z - canvasPos.z) * scaleMultiplier);
                
            data.AIFH.SizeRect.anchoredPosition = newPos;        
        }
        
        protected override RectTransform GenerateCanvasDisplaying(Canvas canvas, CanvasWall data)
        {
            var arrows = Resources.Load<GameObject>("ArrowEditMode");
            var obj = GameObject.Instantiate(arrows, canvas.transform);
            return obj.GetComponent<RectTransform>();
        }
        
        protected override Vector2 GeneratePosition(Canvas canvas, CanvasWall data)
        {
            // The wall must have a mesh before its arrow can be placed.
            if (data.Mesh == null)
            {
                throw new System.Exception("There is no wall at all!");
            }
            
            var canvasPos = canvas.transform.position; 
            var scaleMultiplier = 1f/canvas.transform.localScale.x;//magic
            Vector3 lineDir = (data.Source.EndCorner.Position - data.Source.StartCorner.Position);
            Vector3 point = (data.Source.EndCorner.Position + data.Source.StartCorner.Position) / 2;

            Vector3 anotherPoint;
            //Line direction, who does not overlap center of wall, can be 2 wariants:
            //LeftStart to LeftEnd, or RightStart to RightEnd
            if (data.Codirectional)
            {
                anotherPoint = ( data.Source.WallPoints.LeftStart +  data.Source.WallPoints.LeftEnd) / 2;
            }
            else
            {
                anotherPoint = ( data.Source.WallPoints.RightStart +  data.Source.WallPoints.RightEnd) / 2;
                lineDir = -lineDir;
            }
            //find perpendicular line from center to anotherLine and then find an anchor by adding this line to center
            Vector3 perpendicular = (anotherPoint - point).normalized;
            // Rotating lineDir by 90° about lineDir × perpendicular gives the part of
            // (anotherPoint − point) that is perpendicular to the wall. It points from the center
            // line toward the chosen side whatever the sign of lineDir.
            Vector3 normal = Vector3.Cross(lineDir, perpendicular);
            perpendicular = (Quaternion.AngleAxis(90, normal) * lineDir);
            // Moves 1/3 world unit further out. For a wall along x with its chosen side at z = 0.1
            // and the canvas at the origin, the arrow lands near canvas y = 43.3.
            anotherPoint += perpendicular.normalized/3;
            var newPos = new Vector2((anotherPoint.x - canvasPos.x) * scaleMultiplier, (anotherPoint.z - canvasPos.z) * scaleMultiplier);

            return newPos;
        }

        protected override Vector2 GenerateSize(Canvas canvas, CanvasWall data)
        {
            var scaleMultiplier = 1f/canvas.transform.localScale.x;
            Vector3 start, end;
            // ReSharper disable once PossibleNullReferenceException
            if (data.Codirectional)
            {
                start = data.Source.WallPoints.LeftStart;
                end = data.Source.WallPoints.LeftEnd;
            }
            else
            {
                start = data.Source.WallPoints.RightStart;
                end = data.Source.WallPoints.RightEnd;
            }
            // ReSharper disable once PossibleNullReferenceException
            return new Vector2(2, (end - start).magnitude * scaleMultiplier);
        }

        protected override Quaternion GenerateRotation(Canvas canvas, CanvasWall data)
        {
            //get direction of line, who does not overlap center of wall
            //by default Canvas is aligned with ForwardVector in [0, 0, 1] coordinates
            var canvasUpVector = canvas.transform.up;
                
            var lineDir = (data.Source.EndCorner.Position - data.Source.StartCorner.Position);
            if (!data.Codirectional) lineDir = -lineDir;
            // Find angle between lineDir and up vector
            float angle = Vector3.Angle(lineDir, canvasUpVector);
            // Angle alone is 0 to 180. The y sign of the cross product tells the two turning
            // directions apart, so the result covers 0 to 360.
            if (Vector3.Cross(lineDir, canvasUpVector).y < 0) angle = 360 - angle;

            // The computed angle is added to the z of a fixed (90, 90, 90) base rotation.
            return Quaternion.Euler(90, 90, 90+angle);
        }
    }
}
