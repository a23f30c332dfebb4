/*
 * Conversion notification titled from TextsIde.AlarmDistributionFeaturesNoLongerSupported. Its
 * lines are the SMS, print and external relay alarm distribution texts, followed by a reminder to
 * confirm this when building the project.
 */
using System.Collections.Generic;
using Core.Api.Feature;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.ConversionNotifications
{
    /// <summary>
    /// Alarm distribution features no longer supported conversion notification.
    /// </summary>
    internal class AlarmDistributionFeaturesNoLongerSupportedConversionNotification : IConversionNotification
    {
        #region Fields

        /// <summary>Whether or not this is visible.</summary>
        private bool isVisible;
        #endregion

        #region Methods

        /// <summary>                                                                                                
        /// Initializes a new instance of the AlarmDistributionFeaturesNoLongerSupportedConversionNotification class.
        /// </summary>
        /// <param name="featureSecurityService">The feature security service.</param>
        public AlarmDistributionFeaturesNoLongerSupportedConversionNotification(
            IFeatureSecurityService featureSecurityService)
        {
            // Only this constructor calls the private setter, so IsVisible stays false for the
            // object's lifetime.
            this.IsVisible = false;
        }
        #endregion

        #region Public Properties
        public string Title => TextsIde.AlarmDistributionFeaturesNoLongerSupported;

        public IReadOnlyList<string> Notifications
        {
            get
            {
                // A new array is built on each read, so callers cannot change the list another
                // caller sees, and the build reminder is always the last entry.
                return new[]
                {
                    TextsIde.AlarmDistributionSMS,
                    TextsIde.AlarmDistributionPrint,
                    TextsIde.AlarmDistributionRelayExternal,
                    TextsIde.YouMustLaterConfirmThisWhenBuildingTheProject
                };
            }
        }

        public bool IsVisible
        {
            get
            {
                return this.isVisible;
            }

            private set
            {
                this.isVisible = value;
            }
        }
        #endregion
    }
}
