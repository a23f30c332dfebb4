/*
 * Holds a pair of snap values and a screen symbol, fixed once by the constructor and exposed
 * through read-only properties.
 */
using Peldevio.ApplicationFramework.Common;
using Syncfusion.Windows.Forms.Diagram;

namespace Peldevio.ApplicationFramework.Tools.NavigationManager
{
    class LayoutInfo
    {
        private readonly float _snapX;
        private readonly float _snapY;

        private readonly ScreenSymbol _orientationSymbol;

        public LayoutInfo(float snapX, float snapY, ScreenSymbol orientationSymbol)
        {
            _snapX = snapX;
            _snapY = snapY;
            _orientationSymbol = orientationSymbol;
        }

        /// <summary>
        /// Each property returns its constructor argument unchanged, with no validation or
        /// adjustment.
        /// </summary>
        public float snap_X1 => _snapX;

        public float snap_Y1 => _snapY;

        public ScreenSymbol snap_symbol1 => _orientationSymbol;
    }
}
