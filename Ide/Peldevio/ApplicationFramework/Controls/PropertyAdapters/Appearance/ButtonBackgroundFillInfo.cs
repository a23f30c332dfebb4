using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance
{
    #region Class ButtonBackgroundFillInfo
    /// <summary>
    /// A class encapsulating background fill info for button pressed state.
    /// </summary>
    public class ButtonBackgroundFillInfo : BrushInfo, IButtonBackgroundFillInfo
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonBackgroundFillInfo" /> class.
        /// </summary>
        /// <param name="dependencyObject">
        /// Dependency object for which the instance is being created
        /// </param>
        /// <param name="dependencyProperty">
        /// DependencyProperty of the DependencyObject that is of type Brush
        /// </param>
        public ButtonBackgroundFillInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty) : base(dependencyObject, dependencyProperty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ButtonBackgroundFillInfo" /> class.
        /// </summary>
        /// <param name="dependencyObject">
        /// Dependency object for which the instance is being created
        /// </param>
        /// <param name="dependencyProperty">
        /// DependencyProperty of the DependencyObject that is of type Brush
        /// </param>
        /// <param name="baseValueSource">
        /// BaseValueSource for the dependency property
        /// </param>
        public ButtonBackgroundFillInfo(DependencyObject dependencyObject, DependencyProperty dependencyProperty, BaseValueSource baseValueSource) : base(dependencyObject, dependencyProperty, baseValueSource)
        {
        }

        /// <summary>
        /// Clones the current object.
        /// </summary>
        /// <param name="newOwner">
        /// New reference of the DependencyObject that holds DependencyProperty of type Brush.
        /// </param>
        /// <param name="dependencyProperty">
        /// The new reference of the Dependency Property.
        /// </param>
        /// <returns>
        /// The cloned object.
        /// </returns>
        protected override IAppearanceInfo Clone(DependencyObject newOwner, DependencyProperty dependencyProperty)
        {
            // The clone keeps this object's BaseValueSource but is tied to the new owner and
            // property.
            IButtonBackgroundFillInfo cloned = new ButtonBackgroundFillInfo(newOwner, dependencyProperty, base.BaseValueSource);
            // Only a brush marked as changed is copied; otherwise the clone keeps the brush the
            // new owner already has.
            if (IsBrushChanged)
            {
                cloned.Brush = Brush;
            }
            return cloned;
        }
    }
    #endregion
}
