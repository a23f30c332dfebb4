using System;
using System.ComponentModel;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Designer
{
    /// <summary>
    /// Creates the controls designer helper an element's type names in its ControlsDesignerHelperAttribute.
    /// </summary>
    public static class ControlDesignerFactory
    {
        /// <summary>
        /// Returns a new helper for the element, or null when its type names none or the named type cannot be loaded.
        /// </summary>
        public static IControlsDesignerHelper GetControlDesignerHelper(FrameworkElement element, IServiceProvider serviceProvider)
        {
            if(element == null)
                return null;

            var attribute = TypeDescriptor.GetAttributes(element)[typeof(ControlsDesignerHelperAttribute)] as ControlsDesignerHelperAttribute;
            if(attribute == null)
                return null;

            Type helperType = attribute.ControlsDesignerType;
            if(helperType == null)
                return null;

            // The helper hands its service provider back through IControlsDesignerHelper.ServiceProvider.
            return Activator.CreateInstance(helperType, serviceProvider) as IControlsDesignerHelper;
        }
    }
}
