using System.Collections.Generic;

namespace SizeDrawing
{
    /// <summary>
    /// On-screen debug text: keeps the last lines added.
    /// </summary>
    public static class DebugLabel
    {
        private const int MaxLines = 20;
        private static readonly Queue<string> _lines = new Queue<string>();

        public static void AddLine(string line)
        {
            _lines.Enqueue(line);
            if (_lines.Count > MaxLines)
            {
                _lines.Dequeue();
            }
        }
    }
}
