using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Controls.Layout;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// Undo of moving elements: their position (and, for lines, their points).
    /// </summary>
    public class UndoMove : UndoFrameworkElement
    {
        public UndoMove(string undoDescription, IEnumerable<FrameworkElement> elements, IPeldevioDesignerHost designerHost)
            : base(undoDescription, elements, designerHost)
        {
            Capture();
        }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            return GeometryProperties(element);
        }
    }

    /// <summary>
    /// Undo of resizing elements: position, size and points. The fixed corner is kept for callers.
    /// </summary>
    public class UndoResize : UndoFrameworkElement
    {
        public UndoResize(FrameworkElement element, Corner fixedCorner, IPeldevioDesignerHost designerHost)
            : this(string.Empty, new[] { element }, fixedCorner, designerHost)
        {
        }

        public UndoResize(string undoDescription, IEnumerable<FrameworkElement> elements, Corner fixedCorner, IPeldevioDesignerHost designerHost)
            : base(undoDescription, elements, designerHost)
        {
            FixedCorner = fixedCorner;
            Capture();
        }

        public Corner FixedCorner { get; private set; }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            return GeometryProperties(element);
        }
    }

    /// <summary>
    /// Undo of rotating an element: its transforms and, as rotating may shift it, its position.
    /// </summary>
    public class UndoRotate : UndoFrameworkElement
    {
        public UndoRotate(FrameworkElement element, IPeldevioDesignerHost designerHost)
            : base(string.Empty, new[] { element }, designerHost)
        {
            Capture();
        }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            return GeometryProperties(element).Concat(new[] { UIElement.RenderTransformProperty, UIElement.RenderTransformOriginProperty, FrameworkElement.LayoutTransformProperty });
        }
    }

    /// <summary>
    /// Undo of dragging the end points of a line.
    /// </summary>
    public class UndoMoveLinePoints : UndoFrameworkElement
    {
        public UndoMoveLinePoints(FrameworkElement element, IPeldevioDesignerHost designerHost)
            : base(string.Empty, new[] { element }, designerHost)
        {
            Capture();
        }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            return GeometryProperties(element);
        }
    }

    /// <summary>
    /// Undo of dragging the points of a polyline.
    /// </summary>
    public class UndoMovePolylinePoints : UndoFrameworkElement
    {
        public UndoMovePolylinePoints(FrameworkElement element, IPeldevioDesignerHost designerHost)
            : base(string.Empty, new[] { element }, designerHost)
        {
            Capture();
        }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            return GeometryProperties(element);
        }
    }

    /// <summary>
    /// Undo of a z-order change. Moving some elements forward or back renumbers the others too, so
    /// the z index of every root element of the screen is kept along with the given ones.
    /// </summary>
    public class UndoChangeZIndex : UndoFrameworkElement
    {
        public UndoChangeZIndex(string undoDescription, IEnumerable<FrameworkElement> elements, IPeldevioDesignerHost designerHost)
            : base(undoDescription, WithRootElements(elements, designerHost), designerHost)
        {
            Capture();
        }

        static IEnumerable<FrameworkElement> WithRootElements(IEnumerable<FrameworkElement> elements, IPeldevioDesignerHost designerHost)
        {
            var rootDesigner = designerHost != null ? designerHost.RootDesigner as Interfaces.IScreenRootDesigner : null;
            var rootElements = rootDesigner != null ? rootDesigner.RootElements : null;
            return (elements ?? Enumerable.Empty<FrameworkElement>()).Concat(rootElements ?? Enumerable.Empty<FrameworkElement>()).Distinct().ToList();
        }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            yield return Panel.ZIndexProperty;
        }
    }

    /// <summary>
    /// Undo of setting one named property on elements (a dependency property where the element has
    /// one of that name, else the plain property).
    /// </summary>
    public class UndoProperty : UndoFrameworkElement
    {
        readonly string m_PropertyName;

        public UndoProperty(FrameworkElement element, string propertyName, IPeldevioDesignerHost designerHost)
            : this(new[] { element }, propertyName, designerHost, propertyName)
        {
        }

        public UndoProperty(IEnumerable<FrameworkElement> elements, string propertyName, IPeldevioDesignerHost designerHost)
            : this(elements, propertyName, designerHost, propertyName)
        {
        }

        public UndoProperty(IEnumerable<FrameworkElement> elements, string propertyName, IPeldevioDesignerHost designerHost, string undoDescription)
            : base(string.IsNullOrEmpty(undoDescription) ? propertyName : undoDescription, elements, designerHost)
        {
            m_PropertyName = propertyName;
            Capture();
        }

        public string PropertyName
        {
            get { return m_PropertyName; }
        }

        protected override IEnumerable<DependencyProperty> GetProperties(FrameworkElement element)
        {
            var descriptor = DependencyPropertyDescriptor.FromName(m_PropertyName, element.GetType(), element.GetType());
            if (descriptor != null)
            {
                yield return descriptor.DependencyProperty;
            }
        }

        protected override IEnumerable<PropertyDescriptor> GetPlainProperties(FrameworkElement element)
        {
            if (DependencyPropertyDescriptor.FromName(m_PropertyName, element.GetType(), element.GetType()) != null)
            {
                yield break;
            }
            var descriptor = TypeDescriptor.GetProperties(element)[m_PropertyName];
            if (descriptor != null)
            {
                yield return descriptor;
            }
        }
    }
}
