/*
 * View that edits one screen. Load takes an IScreenWindow, and Xaml exposes the screen's markup.
 * Its element lists can be read and cloned, and elements can be added or removed one at a time or
 * in batches. It also exposes the root designer, the screen editor, a context menu and the primary
 * selected control designer, and it applies adorners and pastes properties onto selected elements.
 */
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Interfaces
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;

    public interface IScreenDesignerView : IDesignerView
    {
        IScreenRootDesigner RootDesigner { get; }
        event EventHandler ScreenLoaded;
        bool IsLoading { get; }

        void Load(IScreenWindow window);

        string Xaml { get; set; }
        IList<FrameworkElement> GetElementClones();

        IList<FrameworkElement> Elements { get; }
        IList<FrameworkElement> RootElements { get; }
        void AddElement(FrameworkElement newElement);
        IList<FrameworkElement> AddElements(IList<FrameworkElement> newElements);
        void RemoveElement(FrameworkElement element);
        void RemoveElements(IList<FrameworkElement> elements);

        IScreenEditor ScreenEditor { get; }        

        ContextMenu ObjectContextMenu { get; }

        /// <summary>
        /// rePosition picks one of the SetElementPositionEnum placements (None, PasteWithOffset,
        /// UseDeltaOffset or UseNewPosition), and startPosition is the point passed along with that
        /// choice.
        /// </summary>
        void AddContent(IDataObject dataObject, SetElementPositionEnum rePosition, Point startPosition, bool ignoreSizeCheck, string undoText);

        IScreenDataObject GetScreenDataObject();

        IControlDesigner PrimarySelectedControlDesigner { get; }

        IList<Rect> GetBoundingBoxes();

        // Informationpanel
        void ShowInfo();
        bool IsInfoVisible { get; }

        void ApplyAdorners(IList<FrameworkElement> affectedElements);

        /// <summary>
        /// Pastes copied properties onto the selected elements; false when nothing was pasted.
        /// </summary>
        bool PasteProperties(IDataObject dataObject);

        /// <summary>
        /// Reapplies the resize adorners to all selected elements.
        /// </summary>
        void ApplyAdornersOnSelectedElements();
    }
}
