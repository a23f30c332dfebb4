using System.Windows;
using Core.Api.Service;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Dynamics
{
    /// <summary>
    /// Asks the object property service whether a property supports dynamics; without that service
    /// every property does (as the element adapter service answers).
    /// </summary>
    public class DynamicsSupportHelperIde : IDynamicsSupportHelperIde
    {
        public bool IsDynamicsSupported(FrameworkElement element, string propertyName)
        {
            var objectPropertyService = ServiceContainerCF.GetServiceSafe<IObjectPropertyService>();
            if (objectPropertyService == null)
            {
                return true;
            }

            return objectPropertyService.SupportsDynamics(element, propertyName);
        }

        /// <summary>
        /// A brush dynamic sits on the appearance's property of the appearance's object.
        /// </summary>
        public bool IsBrushDynamicsSupported(IAppearanceInfo appearanceInfo)
        {
            var objectPropertyService = ServiceContainerCF.GetServiceSafe<IObjectPropertyService>();
            if (objectPropertyService == null)
            {
                return true;
            }

            return objectPropertyService.SupportsDynamics(appearanceInfo.DependencyObject, appearanceInfo.DependencyProperty.Name);
        }
    }
}
