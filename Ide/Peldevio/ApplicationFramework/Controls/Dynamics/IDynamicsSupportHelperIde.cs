using System.Windows;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// Tells whether a property may carry dynamics.
    /// </summary>
    public interface IDynamicsSupportHelperIde
    {
        bool IsDynamicsSupported(FrameworkElement element, string propertyName);

        bool IsBrushDynamicsSupported(IAppearanceInfo appearanceInfo);
    }
}
