/*
 * Forms the top of a window tree. The children of its Pivot that carry a GreenWindow are its green
 * windows. Init links each green window, and every Painter anywhere under the pivot, back to this
 * object and then initializes it. Children without a GreenWindow are skipped when enumerating but
 * still counted by GreenWindowCount.
 */
using System.Collections.Generic;
using UnityEngine;

using Garlarel.WallBuilding;

namespace Garlarel
{
    public class BlackWindow : AbstractWindow
    {
        public int GreenWindowCount => Pivot.childCount;

        public IEnumerable<GreenWindow> GetGreenWindows()
        {
            foreach (Transform child in Pivot)
            {
                GreenWindow greenWindow = child.GetComponent<GreenWindow>();

                if (greenWindow != null)
                    yield return greenWindow;
            }
        }

        public GreenWindow GetGreenWindow(int index)
        {
            // Unlike GetGreenWindows, this does not filter, so it returns null when the child at
            // that index has no GreenWindow.
            return Pivot.GetChild(index).GetComponent<GreenWindow>();
        }

        public override void Init()
        {
            base.Init();

            foreach (GreenWindow greenWindow in GetGreenWindows())
            {
                // The back reference is assigned before the child's Init call, so that call runs
                // with it already in place.
                greenWindow.BlackWindow = this;
                greenWindow.Init();
            }

            foreach (Painter painter in Pivot.GetComponentsInChildren<Painter>())
            {
                painter.BlackWindow = this;
                painter.Init();
            }
        }
    }
}
