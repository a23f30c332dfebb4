/*
 * Flags the key beep setting as an unsupported feature tagged V3_2_1 when the project's
 * Environment element has KeyBeep switched on. The same text is used for both the error list and
 * the dialog.
 */
#region Using Directives


using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

#endregion

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    internal sealed class UnsupportedFeatureKeyBeep : IUnsupportedFeature
    {
        /// <inheritdoc />
        bool IUnsupportedFeature.IsEnabled(IProjectDocument projectDocument)
        {
            // A missing Project or Environment element or KeyBeep attribute gives null rather than
            // an exception.
            string keyBeep = projectDocument.Document.Element("Project")?.Element("Environment")?.Attribute("KeyBeep")?.Value;

            // This is an exact, case-sensitive match: "On" enables the feature, while "on", "Off"
            // or null do not.
            return keyBeep == "On";
        }

        /// <inheritdoc />
        string IUnsupportedFeature.ErrorListMessage => TextsIde.UnsupportedFeatureKeyBeep;

        /// <inheritdoc />
        string IUnsupportedFeature.DialogText => TextsIde.UnsupportedFeatureKeyBeep;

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
