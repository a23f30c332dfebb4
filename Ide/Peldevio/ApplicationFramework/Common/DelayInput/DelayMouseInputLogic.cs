/*
 * Decides whether the delay-input progress window fits at the given bounds by testing the bounds
 * against each attached monitor.
 */
using System;
using Peldevio.ApplicationFramework.Common.DelayInput;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Interfaces;
using Screen = System.Windows.Forms.Screen;

namespace Peldevio.ApplicationFramework.Common.DelayInput
{
    public class DelayMouseInputLogic : DelayMouseInputLogicCF
    {
        public DelayMouseInputLogic(IDelayInputProgressWindow progressWindow)
            : base(progressWindow)
        {
        }

        /// <summary>
        /// The method takes into consideration multiple monitors setups
        /// </summary>
        protected override bool IsWithinVisibleArea(System.Drawing.Rectangle progressWindowBounds)
        {
            // The rectangle must lie entirely inside one screen's full Bounds, which, unlike
            // WorkingArea, include areas such as the taskbar. A window straddling the border of
            // two side-by-side monitors fits neither screen alone, so the result is false.
            foreach (Screen screen in Screen.AllScreens)
            {
                System.Drawing.Rectangle workingArea = screen.Bounds;
                if (workingArea.Contains(progressWindowBounds))
                    return true;
            }
            return false;
        }
    }
}
