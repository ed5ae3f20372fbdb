using UnityEngine;

namespace SizeDrawing
{
    /// <summary>
    /// Line-drawing button of the older field UI: labels pause it while a value is typed.
    /// </summary>
    public class LineButton : MonoBehaviour
    {
        public bool Paused { get; private set; }

        public void Pause()
        {
            Paused = true;
        }

        public void ContinueOnMouse()
        {
            Paused = false;
        }
    }
}
