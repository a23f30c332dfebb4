
/*
 * Marks modern graphics as an unsupported feature tagged V4_0_1, enabled when MasterModelGenerator
 * finds a tagged control in the project. Its dialog text is the main text followed by a space and
 * an expand hint. The expanded text carries the instructions, and the feature asks for custom
 * display logic.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    internal sealed class UnsupportedFeatureModernGraphics : IUnsupportedFeature
    {
        /// <inheritdoc />
        bool IUnsupportedFeature.IsEnabled(IProjectDocument projectDocument)
        {
            // Detection is wholly delegated, and this class adds no checks of its own.
            return MasterModelGenerator.DoesTaggedControlExist(projectDocument);
        }

        /// <inheritdoc />
        string IUnsupportedFeature.ErrorListMessage => TextsIde.UnsupportedFeatureModernGraphics;

        /// <inheritdoc />
        string IUnsupportedFeature.DialogText => TextsIde.UnsupportedFeatureModernGraphics + " " + TextsIde.UnsupportedFeatureExpandForInstructions;

        /// <inheritdoc />
        string IUnsupportedFeature.ExpandedDialogText => TextsIde.UnsupportedFeatureModernGraphicsExpandedText;

        /// <inheritdoc />
        bool IUnsupportedFeature.IsDialogTextExpandable => true;

        /// <inheritdoc />
        bool IUnsupportedFeature.UseCustomDisplayLogic => true;

        /// <inheritdoc />
        UnsupportedFeatureVersion IUnsupportedFeature.Version => UnsupportedFeatureVersion.V4_0_1;
    }
}
