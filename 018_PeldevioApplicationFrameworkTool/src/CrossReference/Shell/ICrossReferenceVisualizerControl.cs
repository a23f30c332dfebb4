using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
    /// <summary>
    /// Hosts a cross reference view; Initialize must run before GetElement returns the element.
    /// </summary>
    internal interface ICrossReferenceVisualizerControl
    {
        void Initialize(object structuredReferenceItem);

        void ShowCrossReference(object parameter);

        FrameworkElement CreateUIElement();
    }
}
