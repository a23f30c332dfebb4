/*
 * Moves a project to another terminal and size. TransformProject takes optional flags, while
 * QueryTransformProject takes explicit ones plus a message header, an aspect-ratio limit and an
 * Action callback.
 */
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface ITerminalTargetChangeService
    {
        /// <summary>
        /// Every parameter after newTerminalSize has a default, false for the flags and null for
        /// uiElement, so a caller can pass only the project, terminal and size.
        /// </summary>
        bool TransformProject(IProject currentProject, ITerminal newTerminal, Size newTerminalSize, bool translateContent = false, bool forceDriverChange = false, bool allowClosingSolutionLoadingViewBySetup = false, FrameworkElement uiElement = null, bool saveProjectAfterTransform = false);
        bool QueryTransformProject(IProject currentProject, ITerminal newTerminal, Size newTerminalSize, string messageHeader, bool limitAspectRatio, System.Action onBeforeTransformElements, FrameworkElement uiElement, bool saveProjectAfterTransform, bool showTransformNoUndoMessage);
        void TransformUnsupportedAppearancePropertiesInCE(FrameworkElement designerSite);
        /// <summary>
        /// Scale factors are new size over old size. For example 800 to 1024 gives 1.28. The
        /// offset moves content after scaling.
        /// </summary>
        void TranslateScaleRotateAndRemoveObjectsInScreen(IScreenRootDesigner screenRootDesigner, double scaleFactorX, double scaleFactorY, bool translateContent, Point offset);
    }
}
