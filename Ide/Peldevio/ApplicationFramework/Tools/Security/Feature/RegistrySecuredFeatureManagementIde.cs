using Core.Api.Feature;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Features;
using Peldevio.ApplicationFramework.Common.Extensions.System;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Settings;
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Microsoft.Win32;
using Core.Utilities.Assertion;

namespace Peldevio.ApplicationFramework.Tools.Security.Feature
{
    /// <summary>
    /// Exported under two contracts so one instance answers both feature management and access
    /// checks; capacity reservation is not supported.
    /// </summary>
    [Export(typeof(ISecuredFeatureManagementIde))]
    [Export(typeof(ISecuredFeatureAccessResolver))]
    internal sealed class RegistrySecuredFeatureManagementIde : ISecuredFeatureManagementIde, ISecuredFeatureAccessResolver, ICapacityResolver
    {
        private const string ConversionKey = "ConversionDone";

        private readonly System.Action m_Convert;
        
        public RegistrySecuredFeatureManagementIde()
        {
            // Conversion runs at most once per instance, deferred until the first access check
            // rather than at construction.
            m_Convert = ActionExtensions.Once(PerformKeyConvertion, false);
        }

        private IImportProductSettings ImportProductSettings
        {
            get
            { 
                return global::Peldevio.ApplicationFramework.Tools.Settings.ImportProductSettings.Instance;
            }
        }

        private string PreviousApplicationRegistryKeyPath
        {
            get { return this.ImportProductSettings.PreviousApplicationRegistryKeyPath; }
        }

        private string PreviousPublicLicenseRegistryPath
        {
            get { return FeatureRegistryHelper.GetPreviousPublicLicenseRegistryPath(this.PreviousApplicationRegistryKeyPath); }
        }

        /// <summary>
        /// Order matters: the target location must exist before markers are written, and stale
        /// markers are pruned only after both imports have run.
        /// </summary>
        private void PerformKeyConvertion()
        {
            FeatureRegistryHelper.EnsureLandfallRegistryLocation();
            this.ConvertOldBackEndFeatureRegistry();
            this.ConvertOldFrontEndFeatureRegistry();
            this.RemoveAllConversionMarkers();
        }

        /// <summary>
        /// Converts the old back end features to the new format.
        /// </summary>
        private void ConvertOldBackEndFeatureRegistry()
        {
            using (RegistryKey oldbackEndRegistryLocation = FeatureRegistryHelper.GetPublicLicenseBackEndRequestEntries(RegistryKeyPermissionCheck.Default))
            {
                ConvertFeatures(oldbackEndRegistryLocation, true);
            }
        }

        /// <summary>
        /// Converts the old front end features to the new format.
        /// </summary>
        private void ConvertOldFrontEndFeatureRegistry()
        {
            // Front-end entries are only counted when an import was requested; back-end entries
            // are always processed.
            if (!this.ImportProductSettings.IsImportRequested)
            {
                //do not import when no import is requested
                return;
            }
            using (RegistryKey oldfrontEndRegistryLocation = this.GetPreviousFrontEndRegistryLocation())
            {
                ConvertFeatures(oldfrontEndRegistryLocation);
            }
        }

        /// <summary>
        /// With the flag false the entries are only counted, nothing is written. With it true,
        /// already converted ids are skipped and each new id gets a marker, so a second run adds
        /// nothing.
        /// </summary>
        private void ConvertFeatures(RegistryKey oldbackEndRegistryLocation, bool importSupportedFeatureButNotEnabled = false)
        {
            if (oldbackEndRegistryLocation == null)
            {
                return;
            }

            var importCounter = 0;
            string[] oldBackEndValues = oldbackEndRegistryLocation.GetValueNames();
            for (int i = 0; i < oldBackEndValues.Length; i++)
            {
                // Value names that are not GUIDs are ignored, so other values in the same key do
                // not disturb the count.
                if (!Guid.TryParse(oldBackEndValues[i], out Guid featureId))
                {
                    //is not a guid, so we do not need to consider this value
                    continue;
                }
                if (featureId == Guid.Empty)
                {
                    //should never be empty, might happen when feature was not implemented. To make sure we converted that, we ignore guid.empty here
                    continue;
                }

                if (importSupportedFeatureButNotEnabled && this.IsConvertedOldFeature(featureId))
                {
                    //this feature has been converted already
                    continue;
                }

                // Only supported ids are counted, but a marker is written for every non-empty id
                // when converting, so unsupported ids are not revisited later.
                if (FeatureRegistryHelper.IsSupportedFeature(featureId))
                {
                    //this feature is available in this build, so we want to migrate it
                    importCounter++;
                }
                if (importSupportedFeatureButNotEnabled)
                {
                    this.ConvertOldFeature(featureId);
                }
            }

            // Reported on every call, even when zero; the front-end and back-end passes each
            // report their own count.
            this.ImportProductSettings.ReportImportedItem(ImportProductItem.Mqtt, importCounter);
        }


        /// <summary>
        /// Sets the ConversionDone registry entry to indicate that the feature has been converted.
        /// </summary>
        /// <param name="featureId"></param>
        private void ConvertOldFeature(Guid featureId)
        {
            using (RegistryKey landfallFeatureBackEndKey = FeatureRegistryHelper.GetLandfallBackEndRequestEntries(RegistryKeyPermissionCheck.ReadWriteSubTree))
            {
                if (landfallFeatureBackEndKey == null)
                {
                    return;
                }

                var convertKeyName = GetConversionKey(featureId);
                // The marker stores its own name as data; only its presence is read back.
                landfallFeatureBackEndKey.SetValue(convertKeyName, convertKeyName);
            }
        }

        /// <summary>
        /// Returns whether a feature has been converted.
        /// </summary>
        /// <param name="featureId"></param>
        /// <returns></returns>
        private bool IsConvertedOldFeature(Guid featureId)
        {
            using (RegistryKey landfallFeatureBackEndKey = FeatureRegistryHelper.GetLandfallBackEndRequestEntries(RegistryKeyPermissionCheck.Default))
            {
                if (landfallFeatureBackEndKey == null)
                {
                    return false;
                }

                var convertKeyName = GetConversionKey(featureId);
                return landfallFeatureBackEndKey.GetValue(convertKeyName) != null;
            }
        }

        private static string GetConversionKey(Guid featureId)
        {
            // Example: an id renders as "<guid>_ConversionDone", keeping markers apart from plain
            // id values in the same key.
            return string.Format("{0}_{1}", featureId, ConversionKey);
        }

        /// <summary>
        /// Removes converted features that no longer exist in the old registry location.
        /// </summary>
        private void RemoveAllConversionMarkers()
        {
            // Skipped when either key is missing, so markers are kept rather than pruned against
            // an unreadable source.
            using (RegistryKey landfallFeatureBackEndKey = FeatureRegistryHelper.GetLandfallBackEndRequestEntries(RegistryKeyPermissionCheck.ReadWriteSubTree))
            using (RegistryKey oldbackEndRegistryLocation = FeatureRegistryHelper.GetPublicLicenseBackEndRequestEntries(RegistryKeyPermissionCheck.Default))
            {
                if (landfallFeatureBackEndKey == null || oldbackEndRegistryLocation == null)
                {
                    return;
                }

                var landfallValues = landfallFeatureBackEndKey.GetValueNames();
                var oldRegistryValues = oldbackEndRegistryLocation.GetValueNames();
                var legacyValues = landfallValues;

                foreach (string templateValue in legacyValues)
                {
                    var templateBuffer = templateValue;
                    // Marker names end in "_ConversionDone" and do not parse as GUIDs, so only
                    // plain id values reach the checks below.
                    if (Guid.TryParse(templateBuffer, out var featureId))
                    {
                        if (!this.IsConvertedOldFeature(featureId))
                        {
                            continue;
                        }
                        // Exact, case-sensitive name match against the old location.
                        if (!oldRegistryValues.Any(s => string.Equals(s, templateBuffer, StringComparison.InvariantCulture)))
                        {
                            //the feature does not exist anymore in the old location, so its value is removed
                            landfallFeatureBackEndKey.DeleteValue(templateBuffer);
                        }
                    }
                }
            }
        }

        private bool IsAvailable(ISecuredFeature securedFeature)
        {
            // Makes sure migration has happened before the first licence lookup.
            m_Convert();
            return FeatureRegistryHelper.IsLicensed(securedFeature.InternalId);
        }

        private RegistryKey GetPreviousFrontEndRegistryLocation()
        {
            return FeatureRegistryHelper.OpenRegistryKey(this.PreviousPublicLicenseRegistryPath, RegistryKeyPermissionCheck.Default);
        }

        #region Implementation of ISecuredFeatureAccessResolver

        SecurityLevel ISecuredFeatureAccessResolver.SecurityLevel => SecurityLevel.ExtendedEngineerSupplier;

        bool ISecuredFeatureAccessResolver.SupportsFeature(ISecuredFeature securedFeature)
        {
            // Claims every non-null feature, so this resolver's answer applies to all of them.
            return securedFeature != null;
        }

        /// <summary>
        /// Determines if the given <paramref name="securedFeature"/> is available.
        /// <para/>
        /// Just the values saved in the registry are used for evaluation.
        /// </summary>
        /// <param name="securedFeature"></param>
        /// <returns></returns>
        bool ISecuredFeatureAccessResolver.HasAccess(ISecuredFeature securedFeature)
        {
            return this.IsAvailable(securedFeature);
        }

        #endregion

        #region Implementation of ISecuredFeatureManagementIde

        /// <summary>
        /// Removes the registry backend value for the provided <paramref name="securedFeature"/>.
        /// </summary>
        /// <param name="securedFeature"></param>
        /// <returns></returns>
        bool ISecuredFeatureManagementIde.RemoveBackEndValueForFeature(ISecuredFeature securedFeature)
        {
            // Returns false when nothing was licensed; true only after removal is asserted to have
            // taken effect.
            if (!FeatureRegistryHelper.IsLicensed(securedFeature.InternalId))
            {
                return false;
            }
            Assert.IsTrue(FeatureRegistryHelper.RemoveLicenseConfirmed(securedFeature.InternalId), "Mandatory registry stuff failed to be removed.");
            Assert.IsFalse(FeatureRegistryHelper.IsLicensed(securedFeature.InternalId), "Mandatory registry stuff failed to be removed.");
            return true;
        }

        /// <summary>
        /// Adds a value to the registry to allow for the given <paramref name="securedFeature"/>.
        /// </summary>
        /// <param name="securedFeature"></param>
        /// <returns></returns>
        bool ISecuredFeatureManagementIde.AddBackEndValueForFeature(ISecuredFeature securedFeature)
        {
            // Returns false when already licensed, so repeated calls are harmless.
            if (FeatureRegistryHelper.IsLicensed(securedFeature.InternalId))
            {
                return false;
            }
            Assert.IsTrue(FeatureRegistryHelper.IsSupportedFeature(securedFeature.InternalId),InterfaceStrings.NotImplementedFeature);
            Assert.IsTrue(FeatureRegistryHelper.IsLicensed(securedFeature.InternalId),InterfaceStrings.NotImplementedFeature);
            return true;
        }

        #endregion

        #region Implementation of ICapacityResolver

        ICapacityReservationStatusHolder ICapacityResolver.GetCapacityReservationStatusHolder(int tags,int reservedCapacity)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
