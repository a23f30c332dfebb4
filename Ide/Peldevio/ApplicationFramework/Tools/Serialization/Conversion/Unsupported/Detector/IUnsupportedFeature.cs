/*
 * Describes one unsupported feature: whether it is enabled in a project document, its error list
 * and dialog texts, its display options and its version.
 */
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector
{
    internal interface IUnsupportedFeature
    {
        bool IsEnabled(IProjectDocument projectDocument);
        string ErrorListMessage { get; }
        string DialogText { get; }
        string ExpandedDialogText { get; }
        bool IsDialogTextExpandable { get; }
        bool UseCustomDisplayLogic { get; }
        UnsupportedFeatureVersion Version { get; }
    }
}
