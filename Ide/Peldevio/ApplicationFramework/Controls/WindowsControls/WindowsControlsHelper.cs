/*
 * Tells whether two doubles differ: with the first flag set, only by more than the given
 * tolerance; otherwise by any exact inequality.
 */
using System;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.WindowsControls
{
    public class WindowsControlsHelper
    {
        internal static bool IsDifferenceSignificant(bool specifySign, double epsion, double sizeOne, double offSet)
        {
            // Example: flag true, tolerance 0.5, values 2.0 and 2.3 give false; with the flag
            // false the same values give true.
            if (
                (specifySign && Math.Abs(sizeOne - offSet) > epsion) ||
                (sizeOne != offSet && !specifySign)
                )
            {
                return true;
            }
            return false;
        }
    }
}
