/*
 * Collapses an element when the feature given by FeatureType is not activated, asking
 * IFeatureSecurityServiceIde only once, when the behavior attaches.
 */
namespace Peldevio.ApplicationFramework.Common.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Interactivity;
    using Core.Api.Feature;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using global::Core.Utilities.Assertion;


    public class VisibleOnFeatureEnabledBehavior : Behavior<UIElement>
    {
        private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityService;
        public static readonly DependencyProperty FeatureTypeProperty =
            DependencyProperty.Register("FeatureType", typeof(Type), typeof(VisibleOnFeatureEnabledBehavior));

        public VisibleOnFeatureEnabledBehavior() : this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>())
        {
        }

        /// <summary>
        /// Asserts that the lazy wrapper is non-null; the service itself is resolved only when
        /// OnAttached reads Value.
        /// </summary>
        public VisibleOnFeatureEnabledBehavior(ILazy<IFeatureSecurityServiceIde> featureSecurityService)
        {
            Assert.IsNotNull(featureSecurityService, "featureSecurityService");
            this.featureSecurityService = featureSecurityService;
        }

        public Type FeatureType
        {
            get { return (Type)GetValue(FeatureTypeProperty); }
            set { SetValue(FeatureTypeProperty, value); }
        }

        /// <summary>
        /// The check runs only here, so a later FeatureType change or activation does not update
        /// visibility. An activated feature leaves visibility as it was rather than setting
        /// Visible.
        /// </summary>
        protected override void OnAttached()
        {
            base.OnAttached();
            if (featureSecurityService.Value.IsActivated(FeatureType)) return;
            AssociatedObject.Visibility = Visibility.Collapsed;
        }
    }
}
