/*
 * Finds the features and controls in a project document that an upgrade no longer supports, then
 * turns that finding into notifications. Detect goes through every UnsupportedFeatureVersion value
 * and skips two of them. It keeps only values newer than the document's
 * PreviousUpgradeAssistantVersion, builds the matching feature object and asks it whether the
 * document uses it. Features that list controls add control names; the others are collected whole.
 * CreateConversionNotifications then reads the UnsupportedResult that Detect returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    internal sealed class UnsupportedFeaturesDetector : IUnsupportedFeaturesDetector
    {
        /// <summary>
        /// This is an iterator, so nothing is read from result until the caller enumerates it. It
        /// yields zero, one or two notifications, with the feature notification always coming
        /// before the controls notification.
        /// </summary>
        public IEnumerable<IConversionNotification> CreateConversionNotifications(UnsupportedResult result)
        {
            {
                // Features that set UseCustomDisplayLogic are left out of this notification.
                IReadOnlyList<IUnsupportedFeature> requiredUserInputFeatures = result.UnsupportedFeatures.Where(x => x.UseCustomDisplayLogic == false).ToList();

                if (requiredUserInputFeatures.Count > 0)
                {
                    List<string> affectedItems = requiredUserInputFeatures.Select(x => x.ErrorListMessage).ToList();
                    // The confirmation line is added after the feature messages, so two features
                    // give three lines with the confirmation last.
                    affectedItems.Add(TextsIde.YouMustLaterConfirmThisWhenBuildingTheProject);
                    yield return new UnsupportedFeatureConversionNotification(affectedItems, TextsIde.FeatureBreakingChanges);
                }
            }

            // Control names from all control-listing features end up together in this single
            // notification.
            if (result.Controls.Count > 0)
            {
                yield return new UnsupportedFeatureConversionNotification(result.Controls, TextsIde.ExternalControlsNotSupported);
            }
        }

        public UnsupportedResult Detect(IProjectDocument document)
        {
            List<IUnsupportedFeature> unsupportedFeatures = new List<IUnsupportedFeature>();
            List<string> controls = new List<string>();

            // Enum.GetValues returns the values sorted by their numeric value, and the comparison
            // below is also numeric. For example, a document whose PreviousUpgradeAssistantVersion
            // equals Ftp is checked only for values above Ftp.
            foreach (UnsupportedFeatureVersion version in Enum.GetValues(typeof(UnsupportedFeatureVersion)))
            {
                bool isVersionSkipped;

                // GetUnsupportedFeature throws for the two versions skipped here, so skipping them
                // is what keeps Detect from throwing.
                if (version == UnsupportedFeatureVersion.RegionalSettings)
                {
                    isVersionSkipped = true;
                }
                else
                {
                    isVersionSkipped = version == UnsupportedFeatureVersion.RemoveDiagnosticsIn30;
                }

                if (isVersionSkipped == false && version > document.PreviousUpgradeAssistantVersion)
                {
                    IUnsupportedFeature unsupportedFeature = GetUnsupportedFeature(version);

                    if (unsupportedFeature.IsEnabled(document))
                    {

                        // A control-listing feature adds only its control names, so it never
                        // appears in the FeatureBreakingChanges notification.
                        if (unsupportedFeature is IUnsupportedControls unsupportedControlsFeature)
                        {
                            controls.AddRange(unsupportedControlsFeature.GetControls(document).ToList());
                        }
                        else
                        {
                            unsupportedFeatures.Add(unsupportedFeature);
                        }
                    }
                }
            }

            return new UnsupportedResult(unsupportedFeatures, controls);
        }

        /// <summary>
        /// Each call returns a new instance for the given version. A version with no case,
        /// including the two that Detect skips, throws ArgumentOutOfRangeException. A new enum
        /// value therefore needs a case here, or Detect throws for any document older than that
        /// value.
        /// </summary>
        private IUnsupportedFeature GetUnsupportedFeature(UnsupportedFeatureVersion version)
        {
            IUnsupportedFeature unsupportedFeature;
            switch (version)
            {
                case UnsupportedFeatureVersion.RegionalSettings: throw new ArgumentOutOfRangeException(nameof(version));
                case UnsupportedFeatureVersion.DateTimeSettings: unsupportedFeature = new UnsupportedFeatureSystemSettings(); break;
                case UnsupportedFeatureVersion.RemoveIn30: unsupportedFeature = new UnsupportedFeatureControlsRemovedIn30(); break;
                case UnsupportedFeatureVersion.KeyBeep: unsupportedFeature = new UnsupportedFeatureKeyBeep(); break;
                case UnsupportedFeatureVersion.VirtualKeyboard: unsupportedFeature = new UnsupportedFeatureVirtualKeyboard(); break;
                case UnsupportedFeatureVersion.KeyboardCulture: unsupportedFeature = new UnsupportedFeatureKeyboardCulture(); break;
                case UnsupportedFeatureVersion.Ftp: unsupportedFeature = new UnsupportedFeatureFtp(); break;
                case UnsupportedFeatureVersion.Watchdog: unsupportedFeature = new UnsupportedFeatureWatchdog(); break;
                case UnsupportedFeatureVersion.PinCode: unsupportedFeature = new UnsupportedFeaturePinCode(); break;
                case UnsupportedFeatureVersion.Print: unsupportedFeature = new UnsupportedFeaturePrint(); break;
                case UnsupportedFeatureVersion.ProjectTransferPassword: unsupportedFeature = new UnsupportedFeatureProjectTransferPassword(); break;
                case UnsupportedFeatureVersion.TopMostWindow: unsupportedFeature = new UnsupportedFeatureTopMostWindow(); break;
                case UnsupportedFeatureVersion.Vnc: unsupportedFeature = new UnsupportedFeatureVnc(); break;
                case UnsupportedFeatureVersion.WebServer: unsupportedFeature = new UnsupportedFeatureWebServer(); break;
                case UnsupportedFeatureVersion.ModernGraphics: unsupportedFeature = new UnsupportedFeatureModernGraphics(); break;
                case UnsupportedFeatureVersion.FreeCan: unsupportedFeature = new UnsupportedFeatureFreeCan(); break;
                case UnsupportedFeatureVersion.BrowseNameAddressing: unsupportedFeature = new UnsupportedFeatureBrowseNameAddressing(); break;
                case UnsupportedFeatureVersion.OpcUaCertificates: unsupportedFeature = new UnsupportedFeatureOPCUA_Certificates(); break;
                case UnsupportedFeatureVersion.OpcUaNonSecureConnections: unsupportedFeature = new UnsupportedFeatureOPCUA_NonSecureConnections(); break;
                case UnsupportedFeatureVersion.RemoveDiagnosticsIn30: throw new ArgumentOutOfRangeException(nameof(version));
                default: throw new ArgumentOutOfRangeException(nameof(version));
            }

            return unsupportedFeature;
        }
    }
}
