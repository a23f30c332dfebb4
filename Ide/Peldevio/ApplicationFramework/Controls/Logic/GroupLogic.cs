using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;

namespace Peldevio.ApplicationFramework.Controls.Logic
{
    /// <summary>
    /// This implementation of <see cref="GroupLogicCF" /> class uses logical (WCS) coordinates during scaling.
    /// </summary>
    public class GroupLogic : GroupLogicCF
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="GroupLogic" /> class.
        /// </summary>
        /// <param name="group">Item group.</param>
        /// <param name="layoutObjectAdapterFactory">Factory for <see cref="ILayoutObjectAdapterCF" />.</param>
        public GroupLogic(IGroup group, ILayoutObjectAdapterFactoryCF layoutObjectAdapterFactory) :
            base(group, layoutObjectAdapterFactory)
        {
        }

        #endregion // Construction

        #region Protected methods

        /// <summary>
        /// Converts width to logical (WCS) value.
        /// </summary>
        /// <param name="value">Width to convert.</param>
        /// <param name="ratio">Ratio that indicates difference between original group bounds and current group bounds.</param>
        /// <returns>Scaled value.</returns>
        protected override double ScaleXToWCS(double value, double ratio)
        {
            // The value is already logical here, so no conversion is needed and the ratio is
            // ignored.
            return value;
        }

        /// <summary>
        /// Converts height to logical (WCS) value.
        /// </summary>
        /// <param name="value">Height to convert.</param>
        /// <param name="ratio">Ratio that indicates difference between original group bounds and current group bounds.</param>
        /// <returns>Scaled value.</returns>
        protected override double ScaleYToWCS(double value, double ratio)
        {
            // The value is already logical here, so no conversion is needed and the ratio is
            // ignored.
            return value;
        }

        /// <summary>
        /// Scales X axis.
        /// </summary>
        /// <param name="ratio">Scale ratio.</param>
        protected override void ScaleX(double ratio)
        {
            // With no stored original bounds there is nothing to scale.
            if (OriginalObjectBounds.Count == 0)
            {
                return;
            }

            foreach (var o in OriginalObjectBounds.Keys)
            {
                var adapter = LayoutObjectAdapterFactory.GetLayoutObjectAdapter(o);

                RectangleD bounds = OriginalObjectBounds[o];
                // Scaling starts from the stored original bounds each time, not the current ones,
                // so repeated resizes do not add up. For example, left 10 and width 20 at ratio
                // 1.5 become 15 and 30.
                adapter.Left = bounds.Left * ratio;
                adapter.Width = bounds.Width * ratio;
            }
        }

        /// <summary>
        /// Scales Y axis.
        /// </summary>
        /// <param name="ratio">Scale ratio.</param>
        protected override void ScaleY(double ratio)
        {
            if (OriginalObjectBounds.Count == 0)
            {
                return;
            }

            foreach (var o in OriginalObjectBounds.Keys)
            {
                var adapter = LayoutObjectAdapterFactory.GetLayoutObjectAdapter(o);

                RectangleD bounds = OriginalObjectBounds[o];
                // Scaling starts from the stored original bounds each time, not the current ones,
                // so repeated resizes do not add up. For example, top 10 and height 20 at ratio
                // 0.5 become 5 and 10.
                adapter.Top = bounds.Top * ratio;
                adapter.Height = bounds.Height * ratio;
            }
        }

        /// <summary>
        /// Gets object bounds.
        /// </summary>
        /// <param name="item">Item to get object bounds from.</param>
        /// <returns>Object bounds -</returns>
        protected override RectangleD GetObjectBounds(object item)
        {
            // The adapter is cast to ILayoutObjectAdapter to read ScaledSize, and position comes
            // from the ILayoutObjectAdapterCF members. Both casts throw if the factory returns an
            // adapter that lacks that interface.
            var adapter = (ILayoutObjectAdapter)LayoutObjectAdapterFactory.GetLayoutObjectAdapter(item);
            // The size comes from ScaledSize rather than Width and Height, so the bounds reflect
            // the scaled size.
            var size = adapter.ScaledSize;
            return new RectangleD(((ILayoutObjectAdapterCF)adapter).Left, ((ILayoutObjectAdapterCF)adapter).Top, size.Width, size.Height);
        }

        #endregion // Protected methods
    }
}
