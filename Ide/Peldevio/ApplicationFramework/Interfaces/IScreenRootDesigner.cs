/*
 * Root designer of a screen. Load and Save move state between the designer and an IScreenWindow.
 * The designer owns the element lists, lookups by name and the selection. Select overloads take
 * one element or a list, either alone or with a SelectionTypes value.
 */
namespace Peldevio.ApplicationFramework.Interfaces
{
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.Drawing;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;

    public interface IScreenRootDesigner : IDesignerBase
    {
        /* PUBLIC PROPERTIES AND METHODS */

        IScreenDesignerView DefaultView { get; }

        /// <summary>
        /// Both Load and Save take the IScreenWindow explicitly, in addition to the ScreenWindow
        /// property.
        /// </summary>
        void Load(IScreenWindow screen);
        void Save(IScreenWindow screen);
        
        IScreenWindow ScreenWindow { get; }

        IList<FrameworkElement> Elements { get; }
        bool ContainsElement(FrameworkElement element);

        IList<FrameworkElement> RootElements { get; }

        System.Windows.Media.Brush ElementsBrush { get; }

        /// <summary>
        /// Single-result and sequence forms of the same name lookup.
        /// </summary>
        FrameworkElement FindElementByName(string name);
        IEnumerable<FrameworkElement> FindElementsByName(string name);

        void ClearSelection();
        void Select(FrameworkElement element);
        void Select(FrameworkElement element, SelectionTypes selectionType);
        void Select(IList<FrameworkElement> elements);
        void Select(IList<FrameworkElement> elements, SelectionTypes selectionType);
        void SelectAll();
        void SelectOneElement();

        IList<FrameworkElement> SelectedElements { get; }

        FrameworkElement PrimarySelectedElement { get; }

        // Create the "screen thumbnail" that shows the background only
        System.Drawing.Image CreateBackgroundThumbnail(int width, int height);
    }
}
