/*
 * Declares a named symbol's integer System.Drawing size and whether it is animated.
 */
using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ISymbolSizeInfo
    {
        #region Properties

        string Name { get; }

        Size Size { get; }

        bool IsAnimated { get; }

        #endregion
    }
}
