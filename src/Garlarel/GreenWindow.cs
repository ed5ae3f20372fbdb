/*
 * Middle level of the window tree. The children of its Pivot are yellow windows, and Init links
 * each one back to this window before initializing it. BlackWindow is assigned by the parent's
 * Init.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Garlarel
{
    public class GreenWindow : AbstractWindow
    {
        public HorizontalAlignment HorizontalAlignment;
        public VerticalAlignment VerticalAlignment;

        public BlackWindow BlackWindow;


        public bool IsEmpty => YellowWindowCount == 0;

        public int YellowWindowCount => Pivot.childCount;

        public IEnumerable<YellowWindow> GetYellowWindows()
        {
            foreach (Transform child in Pivot)
            {
                YellowWindow yellowWindow = child.GetComponent<YellowWindow>();

                // Children are yielded without filtering, so each child is expected to carry a
                // YellowWindow component.
                yield return yellowWindow;
            }
        }

        public YellowWindow GetYellowWindow(int index)
        {
            return Pivot.GetChild(index).GetComponent<YellowWindow>();
        }

        public override void Init()
        {
            base.Init();

            foreach (YellowWindow yellowWindow in GetYellowWindows())
            {
                yellowWindow.GreenWindow = this;
                yellowWindow.Init();
            }
        }
    }
}
