using System.Windows;
namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The interface for a appearance info (eg. <see cref="IFillInfo"/> or <see cref="IStrokeInfo"/>).
    /// </summary>
    public interface IAppearanceInfo
    {
        #region Properties

        /// <summary>
        /// Gets the <see cref="DependencyObject"/> which owns the <see cref="DependencyProperty"/> this info corresponds to.
        /// </summary>
        DependencyObject DependencyObject { get; }

        /// <summary>
        /// The property on DependencyObject that this info reads and writes.
        /// </summary>
        DependencyProperty DependencyProperty { get; }
        /// <summary>
        /// The WPF source of the property's base value, which shows whether a value is local,
        /// styled or a default.
        /// </summary>
        BaseValueSource BaseValueSource { get; }
        /// <summary>
        /// True once any setting differs from the value read from the property.
        /// </summary>
        bool IsChanged { get; }

        /// <summary>
        /// Indicates if the settings of an IAppearanceAdapter support dynamics. Read <see cref="Peldevio.ApplicationFramework.Interfaces.IBrushInfo.StartGradientColor"/> for the reason of this property.
        /// </summary>
        /// <remarks>If SupportsDynamics is false all properties which does not return a dedicated dynamics object (like EndGradientColor) will throw an exception.</remarks>
        bool SupportsDynamics { get; }

        /// <summary>
        /// if true no direct local value is set
        /// </summary>
        bool BaseValueWasInherited { get; }

        #endregion Properties

        #region Methods

        /// <summary>
        /// Writes the changed settings back to DependencyProperty on DependencyObject.
        /// </summary>
        void Apply();
        void Clear();
        /// <summary>
        /// Copies this info so that it targets another owner and property.
        /// </summary>
        IAppearanceInfo Clone(DependencyObject newOwner,
                                     DependencyProperty dependencyProperty);
        /// <summary>
        /// With setAllPropertiesChanged true, the clone marks every setting as changed, so Apply
        /// writes all of them.
        /// </summary>
        IAppearanceInfo Clone(bool setAllPropertiesChanged);
        void SetAllPropertiesChanged();
        #endregion
    }
}
