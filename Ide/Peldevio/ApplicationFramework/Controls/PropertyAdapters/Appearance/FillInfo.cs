/*
 * Brush-only appearance info for a fill property: it adds no state to BrushInfo and only overrides
 * Clone, so that copies are FillInfo instances.
 */
using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    public class FillInfo : BrushInfo, IFillInfo
    {
        public FillInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty)
            : base(dependencyObject, dependencyProperty)
        {
        }

        public FillInfo(
            DependencyObject dependencyObject,
            DependencyProperty dependencyProperty,
            BaseValueSource baseValueSource)
            : base(dependencyObject, dependencyProperty, baseValueSource)
        {
        }

        /// <summary>
        /// Copies the brush only if it was edited; otherwise the copy's brush is whatever its
        /// constructor sets up for newOwner.
        /// </summary>
        protected override IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            var result = new FillInfo(newOwner, dependencyProperty, BaseValueSource);
            if (IsBrushChanged)
            {
                result.Brush = Brush;
            }

            return result;
        }
    }
}
