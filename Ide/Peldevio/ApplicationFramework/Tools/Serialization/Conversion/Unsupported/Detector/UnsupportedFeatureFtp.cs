/*
 * Reports an FTP application as an unsupported feature tagged with version V3_2_1. IsEnabled reads
 * the application configuration type from the project XML. The error list and the dialog show the
 * same FTP text, with no expandable part and no custom display logic.
 */
#region Using Directives


using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    internal sealed class UnsupportedFeatureFtp : IUnsupportedFeature
    {
        /// <inheritdoc />
        bool IUnsupportedFeature.IsEnabled(IProjectDocument projectDocument)
        {
            // Every step is null-conditional, so a missing element on the
            // Project/Configuration/Application/Configuration path or a missing Type attribute
            // yields null instead of throwing.
            string applicationType = projectDocument.Document.Element("Project")?.Element("Configuration")?.Element("Application")?.Element("Configuration")?.Attribute("Type")?.Value;
            // The string equality is ordinal and case-sensitive, so only "FTP" enables the
            // feature; "ftp" or null gives false.
            return applicationType == "FTP";
        }

        /// <inheritdoc />
        string IUnsupportedFeature.ErrorListMessage => TextsIde.UnsupportedFeatureFtp;

        /// <inheritdoc />
        string IUnsupportedFeature.DialogText => TextsIde.UnsupportedFeatureFtp;

        /// <inheritdoc />
        string IUnsupportedFeature.ExpandedDialogText => string.Empty;

        /// <inheritdoc />
        bool IUnsupportedFeature.IsDialogTextExpandable => false;

        /// <inheritdoc />
        bool IUnsupportedFeature.UseCustomDisplayLogic => false;

        /// <inheritdoc />
        UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V3_2_1;
    }
}
