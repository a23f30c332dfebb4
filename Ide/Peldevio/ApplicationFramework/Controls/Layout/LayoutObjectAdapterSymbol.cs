using Peldevio.ApplicationFramework.Controls.Symbol;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Layout
{
    /// <summary>
    /// Implementation of the <see cref="LayoutObjectAdapter" /> that provides access to object's layout properties (left, top, width, height).
    /// </summary>
    public class LayoutObjectAdapterSymbol : LayoutObjectAdapter
    {
        #region Fields

        private readonly global::Peldevio.ApplicationFramework.Controls.Symbol.Symbol baseSymbol;

        #endregion // Fields

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="LayoutObjectAdapterSymbol" /> class.
        /// </summary>
        /// <param name="symbol">The symbol.</param>
        public LayoutObjectAdapterSymbol(global::Peldevio.ApplicationFramework.Controls.Symbol.Symbol symbol)
            : base((FrameworkElement)symbol)
        {
            baseSymbol = symbol;
        }

        #endregion // Construction

        #region Protected methods

        /// <summary>
        /// Indicates whether width change is allowed with specified fixed corner.
        /// </summary>
        /// <param name="fixedCorner">Fixed corner (anchor).</param>
        /// <returns>True if change is allowed; otherwise false.</returns>
        protected override bool IsWidthChangeAllowed(Corner fixedCorner)
        {
            // A symbol that does not stretch may always change width, whatever corner is fixed.
            // Only a stretching symbol uses the base class rule.
            if (!baseSymbol.Stretch)
            {
                return true;
            }

            return base.IsWidthChangeAllowed(fixedCorner);
        }

        /// <summary>
        /// Indicates whether height change is allowed with specified fixed corner.
        /// </summary>
        /// <param name="fixedCorner">Fixed corner (anchor).</param>
        /// <returns>True if change is allowed; otherwise false.</returns>
        protected override bool IsHeightChangeAllowed(Corner fixedCorner)
        {
            // A symbol that does not stretch may always change height, whatever corner is fixed.
            // Only a stretching symbol uses the base class rule.
            if (!baseSymbol.Stretch)
            {
                return true;
            }

            return base.IsHeightChangeAllowed(fixedCorner);
        }

        #endregion // Protected methods
    }
}
