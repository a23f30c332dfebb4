/*
 * Holds the active screen designer view and takes framework elements to add singly or in a batch,
 * remove, or clear.
 */
using System.Collections.Generic;
using System.Windows;

namespace Peldevio.ApplicationFramework.Interfaces
{
    public interface IObjectBrowserService
    {
        IScreenDesignerView ActiveScreenDesignerView { get; set; }
        void AddElements(List<FrameworkElement> elements);
        void AddElement(FrameworkElement element);
        void RemoveElement(FrameworkElement element);
        void ClearElements();
    }
}
