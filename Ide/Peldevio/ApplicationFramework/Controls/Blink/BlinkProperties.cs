using System.ComponentModel;
using Core.Api.Service;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using System.Windows;
using System;

namespace Peldevio.ApplicationFramework.Controls.Blink
{
    /// <summary>
    /// BlinkProperties that get attached to an element.
    /// </summary>
    public static class BlinkProperties
    {
        //names of properties defined in XAML
        public const string IsBlinkEnabledName = "IsBlinkEnabled";

        /// <summary>
        /// These names must match the strings passed to RegisterAttached below, since XAML refers
        /// to the properties by name.
        /// </summary>
        public const string BlinkIntervalName = "BlinkInterval";
        public const string VisibleDynamicsValueName = "VisibleDynamicsValue";

        public static readonly DependencyProperty IsBlinkEnabledProperty;
        public static readonly DependencyProperty BlinkIntervalProperty;
        public static readonly DependencyProperty VisibleDynamicsValueProperty;

        /// <summary>
        /// Full names take the form "BlinkProperties.IsBlinkEnabled", the owner type name joined to
        /// the property name with a dot.
        /// </summary>
        public static readonly string IsBlinkEnabledPropertyFullName;
        public static readonly string BlinkIntervalPropertyFullName;

        static BlinkProperties()
        {
            //property for blink mode (yes/no)
            IsBlinkEnabledProperty = DependencyProperty.RegisterAttached("IsBlinkEnabled", typeof(bool), typeof(BlinkProperties),
                                            new UIPropertyMetadata(false, IsBlinkEnabledChanged));

            //property for blink interval (in milliseconds)
            BlinkIntervalProperty = DependencyProperty.RegisterAttached("BlinkInterval", typeof(int), typeof(BlinkProperties),
                                            new UIPropertyMetadata(Peldevio.ApplicationFramework.Common.Constants.ApplicationConstantsCF.DefaultBlinkInterval, BlinkIntervalChanged, CoerceBlinkInterval));

            //property for the visibility of the actual element
            VisibleDynamicsValueProperty = DependencyProperty.RegisterAttached("VisibleDynamicsValue",
                typeof(bool), typeof(BlinkProperties),
                new UIPropertyMetadata(true, VisibleDynamicsValueChanged));

            // These are built after registration because they read the Name of the registered
            // properties; moving them above the registrations would dereference null fields.
            IsBlinkEnabledPropertyFullName = typeof(BlinkProperties).Name + "." + IsBlinkEnabledProperty.Name;
            BlinkIntervalPropertyFullName = typeof(BlinkProperties).Name + "." + BlinkIntervalProperty.Name;
        }

        #region Getters and setters

        /// <summary>
        /// IsBlinkEnabled property getter.
        /// </summary>
        /// <param name="element">element index is retrieved from</param>
        /// <returns>IsBlinkEnabled property value</returns>
        [Category("PropertyCategory_Dynamics")]
        [DisplayName("Property_IsBlinkEnabled")]
        [Browsable(true)]
        public static bool GetIsBlinkEnabled(FrameworkElement element)
        {
            return (bool)element.GetValue(IsBlinkEnabledProperty);
        }

        /// <summary>
        /// IsBlinkEnabled property setter.
        /// </summary>
        /// <param name="element">element index is being set on</param>
        /// <param name="value">IsBlinkEnabled property value to be set</param>
        public static void SetIsBlinkEnabled(FrameworkElement element, bool value)
        {
            element.SetValue(IsBlinkEnabledProperty, value);
        }

        /// <summary>
        /// BlinkInterval property getter.
        /// </summary>
        /// <param name="element">element index is retrieved from</param>
        /// <returns>BlinkInterval property value</returns>
        [Category("PropertyCategory_Appearance")]
        [DisplayName("Property_BlinkInterval")]
        [Browsable(false)]
        public static int GetBlinkInterval(FrameworkElement element)
        {
            return (int)element.GetValue(BlinkIntervalProperty);
        }

        /// <summary>
        /// BlinkInterval property setter.
        /// </summary>
        /// <param name="element">element index is being set on</param>
        /// <param name="value">BlinkInterval property value to be set</param>
        public static void SetBlinkInterval(FrameworkElement element, int value)
        {
            element.SetValue(BlinkIntervalProperty, value);
        }

        [Category("PropertyCategory_Dynamics")]
        [DisplayName("Property_Visibility")]
        public static bool GetVisibleDynamicsValue(FrameworkElement element)
        {
            return (bool)element.GetValue(VisibleDynamicsValueProperty);
        }

        public static void SetVisibleDynamicsValue(FrameworkElement element, bool value)
        {
            element.SetValue(VisibleDynamicsValueProperty, value);
        }
        #endregion Getters and setters
				
        private static bool IsInPreviewMode
        {
            get
            {
                // Preview mode means the current target is the simulation target; without a target
                // service this reports false.
                var tgtSvc = ServiceContainerCF.GetServiceSafe<Core.Api.ProjectTarget.ITargetService>();
                if (tgtSvc != null && tgtSvc.CurrentTarget.Id == Core.Api.Platform.TargetPlatform.Simulation)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Coerce callback of the BlinkInterval property. Adjusts the interval
        /// to one that is supported by the current target.
        /// </summary>
        /// <param name="obj">This is the object that the DependencyProperty was associated with</param>
        /// <param name="value">This is the value that was passed to the property setter (the newly set value)</param>
        /// <returns>The adjusted blink interval.</returns>
        private static object CoerceBlinkInterval(DependencyObject obj, object value)
        {
            // Every interval set on an element passes through here first, so the stored value and
            // the value seen by the change handler are always the adjusted interval.
            return BlinkHelper.AdjustBlinkInterval(Convert.ToInt32(value), IsInPreviewMode);
        }

        /// <summary>
        /// Handles changes to the IsBlinkEnabled property.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="args"></param>
        private static void IsBlinkEnabledChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            // In the designer no blink service is told of changes, so nothing blinks while
            // editing.
            if (PeldevioDesignerProperties.IsInDesignMode)
            {
                return;
            }

            var element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }

            // The service is looked up from the element's own service provider, so each screen can
            // use its own blink service; when none is found the change is ignored.
            var blinkService = (IScreenBlinkService)d.GetServiceProvider().GetService(typeof(IScreenBlinkService));
            if (blinkService != null)
            {
                blinkService.IsBlinkEnabledChanged(element, GetIsBlinkEnabled(element), GetBlinkInterval(element));
            }
        }

        /// <summary>
        /// Handles changes to the VisibleDynamicsValue property.
        /// </summary>
        /// <param name="d"></param>
        /// <param name="args"></param>
        private static void VisibleDynamicsValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
        {
            ReevaluateVisibility((FrameworkElement)d);
        }

        /// <summary>
        /// The security check wins over the dynamics value: an element the user may not see stays
        /// Hidden even when VisibleDynamicsValue is true.
        /// </summary>
        public static void ReevaluateVisibility(FrameworkElement element)
        {
            Visibility visibility;
            DependencyProperty visibilityProperty = element.GetDependencyProperty("Visibility");

            bool visibleChange = GetVisibleDynamicsValue(element);
            if (IsElementVisibleAccordingSecurity(element))
            {
                // Hidden rather than Collapsed keeps the element's layout space while it is not
                // shown.
                visibility = visibleChange ? Visibility.Visible : Visibility.Hidden;
            }
            else
            {
                visibility = Visibility.Hidden;
            }

            element.SetValue(visibilityProperty, visibility);
        }

        /// <summary>
        /// Only the UserReferenced mode restricts visibility; with any other mode, or when no
        /// security service is registered, the element counts as visible.
        /// </summary>
        private static bool IsElementVisibleAccordingSecurity(FrameworkElement element)
        {
            ISecurityServiceCF svc = ServiceContainerCF.GetServiceSafe<ISecurityServiceCF>();
            if (svc != null )
            {
                switch (svc.GetVisibilityMode(element))
                {
                    case VisibilityModes.IfUserHasAccess:
                        if (svc.IsAccessGranted(element, element.Parent, true) )
                        {
                            return true;
                        }
                        else return false;
                }
            }

            return true;
        }

		// Will invoke when prop changed
		private static void BlinkIntervalChanged(DependencyObject d, DependencyPropertyChangedEventArgs args)
		{
			if (PeldevioDesignerProperties.IsInDesignMode)
			{
				return;
			}
            var element = d as FrameworkElement;
            if (element == null)
            {
                return;
            }

            var blinkService = (IScreenBlinkService)d.GetServiceProvider().GetService(typeof(IScreenBlinkService));
            if (blinkService != null)
            {
                // The old and new values are already coerced, so the service sees intervals the
                // target supports.
                blinkService.BlinkIntervalChanged(element, GetIsBlinkEnabled(element), (int) args.OldValue, (int) args.NewValue);
            }
		}
	}
}
