using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Adapts a project to a different terminal model and screen size.
    /// </summary>
    public interface ITerminalTargetChangeService
    {
        void TransformProject(IProject currentProject, ITerminal newTerminal, Size newTerminalSize, bool translateContent);
        /// <summary>
        /// Scale factors are new size over old size. For example 800 to 1024 gives 1.28. The
        /// offsets move content after scaling and default to 0.
        /// </summary>
        void TranslateScaleRotateAndRemoveObjectsInScreen(IScreenRootDesigner screenRootDesigner, double scaleFactorX, double scaleFactorY, bool translateContent, double topOffset = 0, double leftOffset = 0);
    }
}
