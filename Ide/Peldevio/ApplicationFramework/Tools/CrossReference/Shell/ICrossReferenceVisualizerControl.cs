using System.Windows;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Shell
{
    /// <summary>
    /// Hosts the cross reference view: shows an item's references and creates the window's element.
    /// </summary>
    internal interface ICrossReferenceVisualizerControl
    {
        void ShowCrossReference(object parameter);

        FrameworkElement CreateUIElement();
    }
}
