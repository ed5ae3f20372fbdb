/*
 * Draws the move widget for an object placed on a canvas. The base class places a 100×100
 * "ObjMove" prefab instance at the canvas origin. Four arrows, from the object to the surface
 * edges, are then sized and turned, and each arrow's length goes into the handler's old value and
 * field.
 */
using UnityEngine;

namespace Garlarel
{
    internal class ObjectCanvasDrawer: AbstractCanvasDrawer<CanvasObject>
    {
        protected override RectTransform GenerateCanvasDisplaying(Canvas canvas, CanvasObject data)
        {
            var arrows = Resources.Load<GameObject>("ObjMove");
            var obj = GameObject.Instantiate(arrows, canvas.transform);
            return obj.GetComponent<RectTransform>();
        }

        public override void UpdateCanvasDisplaying(Canvas canvas, CanvasObject data)
        {
            base.UpdateCanvasDisplaying(canvas, data);

            var handler = data.OIFH;

            // Also fills handler.OnSurfaceBounds, which is passed directly as an out argument.
            PositionAndSizeFinder.CalculateArrowsPos(data, out var leftStart, out var leftEnd, out var rightStart, out var rightEnd, 
                out var upStart, out var upEnd, out var downStart, out var downEnd, out handler.OnSurfaceBounds);
            // Converts world units to canvas units. At localScale 0.01 this is 100, so a 1.5 m
            // arrow becomes 150 units long.
            float scaleMultiplier = 1f/canvas.transform.localScale.x;

            var canvasPos = canvas.transform.position;

            SetSizeAndPos(ref handler.LeftArrow, ref handler.LeftField, ref handler.LeftDir, ref handler.LeftOldValue, 
                canvasPos, scaleMultiplier, leftStart, leftEnd);
            
            SetSizeAndPos(ref handler.RightArrow, ref handler.RightField, ref handler.RightDir, ref handler.RightOldValue, 
                canvasPos, scaleMultiplier, rightStart, rightEnd);
            
            SetSizeAndPos(ref handler.UpArrow, ref handler.UpField, ref handler.UpDir, ref handler.UpOldValue, 
                canvasPos, scaleMultiplier, upStart, upEnd);
            
            SetSizeAndPos(ref handler.DownArrow, ref handler.DownField, ref handler.DownDir, ref handler.DownOldValue, 
                canvasPos, scaleMultiplier, downStart, downEnd);
        }

        protected override Vector2 GeneratePosition(Canvas canvas, CanvasObject data)
        {
            return Vector2.zero;
        }
        
        private void SetSizeAndPos(ref RectTransform arrow, ref UnityEngine.UI.InputField field, ref Vector3 dir, ref float oldValue, Vector3 canvasPos, float scale, Vector3 start, Vector3 end)
        {
            // An arrow whose ends differ in height by more than 0.01, or lie closer than 0.01
            // apart, is shrunk to zero and moved to (9000, 9000), out of view. Its dir, old value
            // and field keep their previous contents.
            if (Mathf.Abs(start.y - end.y) > 0.01f || Vector3.Distance(start, end) < 0.01f)
            {
                arrow.sizeDelta = Vector2.zero;
                arrow.anchoredPosition = new Vector2(9000, 9000);
                return;
            }
            var pos = (start + end) / 2;
            dir = end - start;

            // Vector3.Angle gives 0 to 180 and is unsigned, so the branch only turns exactly 180
            // into 0.
            float angle = Vector3.Angle(dir, Vector3.forward);
            if (angle >= 180f)
                angle -= 180f; 
                
            float distance = Vector3.Distance(start, end);
            var newSize = new Vector2(2, distance * scale);
            // World x and z become canvas x and y, taken from the canvas position, which assumes a
            // flat canvas.
            var newPos = new Vector2((pos.x - canvasPos.x) * scale, (pos.z - canvasPos.z) * scale);

            arrow.anchoredPosition = newPos;
            arrow.sizeDelta = newSize;
            arrow.rotation = Quaternion.Euler(90, 0, angle);

            // Stored in metres, and the field shows metres with the default float format, unlike
            // the wall field, which shows millimetres.
            oldValue = distance;
            field.text = distance.ToString();
        }
        protected override Quaternion GenerateRotation(Canvas canvas, CanvasObject data)
        {
            return Quaternion.Euler(90f, 90f, 90f);
        }

        protected override Vector2 GenerateSize(Canvas canvas, CanvasObject data)
        {
            return new Vector2(100f, 100f);
        }
    }
}
