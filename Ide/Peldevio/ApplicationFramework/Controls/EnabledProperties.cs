/*
 * Registers an attached boolean property with a default of true, and recomputes a control's
 * enabled state whenever that property changes. The result is the attached value ANDed with an
 * access check from the security service. It is written to the dependency property that the
 * control resolves by the name of UIElement.IsEnabledProperty. ReevaluateEnabled runs the same
 * computation on demand, without touching the attached value.
 */
namespace Peldevio.ApplicationFramework.Controls
{
	using System;
	using System.ComponentModel;
	using System.Linq.Expressions;
	using System.Security;
	using System.Windows;
	using System.Windows.Controls;
	using Interfaces;
	using Common;
	using Core.Api.Service;

	public static class EnabledProperties
	{
		public const string EnabledDynamicsValueName = "EnabledDynamicsValue";
		public const string EnabledDynamicsValueDisplayName = "Property_IsEnabled";
		public const string EnabledDynamicsValueCategoryName = "PropertyCategory_Appearance";

		public static readonly DependencyProperty EnabledDynamicsValueProperty;

		static EnabledProperties()
		{
			// The change callback is what pushes the value into IsEnabled. Because a default never
			// raises it, an element that never sets the attached value is left as it is.
			EnabledDynamicsValueProperty = DependencyProperty.RegisterAttached(EnabledDynamicsValueName, typeof(Boolean),
				typeof(EnabledProperties), new UIPropertyMetadata(true, EnabledDynamicsChangedCallBack));
		}

        static void EnabledDynamicsChangedCallBack(DependencyObject obj, DependencyPropertyChangedEventArgs args)
        {
            // The cast throws InvalidCastException if the property is attached to a
            // DependencyObject that is not a FrameworkElement.
            var control = (FrameworkElement)obj;

            EvaluateEnabledDynamicsResult(control);
        }

        static void EvaluateEnabledDynamicsResult(FrameworkElement control)
        {
            DependencyProperty dependencyProperty = control.GetDependencyProperty(UIElement.IsEnabledProperty.Name);
            bool result = GetEnabledDynamicsValue(control);

            // The attached value can only be narrowed by the access check. True with access denied
            // gives false, and false stays false whatever the access.
            result &= EvaluateVisibilityResult(control);

            control.SetValue(dependencyProperty, result);
        }

        static bool EvaluateVisibilityResult(FrameworkElement control)
        {
            var securityService = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            // Access is checked only when a security service is available and reports the control
            // as Visible. Otherwise the method returns true and applies no restriction.
            if (securityService != null && securityService.GetVisibilityMode(control) == VisibilityModes.Visible)
            {
                DependencyObject parent = control.Parent;
                bool isAccessGranted = securityService.IsAccessGranted(control, parent, false);

                if (isAccessGranted == false)
                {
                    return false;
                }
            }

            return true;
        }

        [CategoryAttribute(EnabledDynamicsValueCategoryName), DisplayName(EnabledDynamicsValueDisplayName)]
		public static bool GetEnabledDynamicsValue(FrameworkElement element)
		{
			return (bool)element.GetValue(EnabledDynamicsValueProperty);
		}

		public static void SetEnabledDynamicsValue(FrameworkElement element, bool value)
		{
			element.SetValue(EnabledDynamicsValueProperty, value);
		}

		/// <summary>
		/// Use this when something other than the attached value, such as access rights, may have
		/// changed the outcome.
		/// </summary>
		public static void ReevaluateEnabled(FrameworkElement element)
		{
			EvaluateEnabledDynamicsResult(element);
		}
	}
}
