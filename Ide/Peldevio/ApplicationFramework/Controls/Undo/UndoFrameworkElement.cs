using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Shapes;
using Core.Component.Api.Design;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Controls.Undo
{
    /// <summary>
    /// An undo unit holding property values of screen elements: made before a change, it keeps the
    /// values the change alters; undo puts them back. Its redo unit is a copy holding the values
    /// as they are at undo time.
    /// </summary>
    public abstract class UndoFrameworkElement : UndoUnitBase
    {
        #region Nested types

        /// <summary>
        /// One property of one element and the value it had: its local value, its binding, or
        /// none (then undo clears the local value again).
        /// </summary>
        sealed class PropertyState
        {
            public FrameworkElement Element;
            public DependencyProperty DependencyProperty;
            public PropertyDescriptor Descriptor;
            public object Value;
            public BindingBase Binding;
        }

        #endregion

        #region Fields

        readonly List<FrameworkElement> m_Elements;
        List<PropertyState> m_States = new List<PropertyState>();

        #endregion

        #region Constructors

        protected UndoFrameworkElement(string undoDescription, IEnumerable<FrameworkElement> elements, IPeldevioDesignerHost designerHost)
            : base(undoDescription, designerHost)
        {
            m_Elements = elements == null ? new List<FrameworkElement>() : elements.Where(element => element != null).ToList();
        }

        #endregion

        #region Properties

        public IList<FrameworkElement> Elements
        {
            get { return m_Elements; }
        }

        /// <summary>
        /// The first element the unit holds.
        /// </summary>
        public FrameworkElement FrameworkElement
        {
            get { return m_Elements.FirstOrDefault(); }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The dependency properties this unit keeps of the element.
        /// </summary>
        protected abstract IEnumerable<DependencyProperty> GetProperties(FrameworkElement element);

        /// <summary>
        /// Plain (non-dependency) properties this unit keeps of the element.
        /// </summary>
        protected virtual IEnumerable<PropertyDescriptor> GetPlainProperties(FrameworkElement element)
        {
            return Enumerable.Empty<PropertyDescriptor>();
        }

        /// <summary>
        /// Takes the values the properties have now. Derived constructors call it once their own
        /// fields are set.
        /// </summary>
        protected void Capture()
        {
            m_States = new List<PropertyState>();
            foreach (var element in m_Elements)
            {
                foreach (var dependencyProperty in GetProperties(element).Where(p => p != null).Distinct())
                {
                    var state = new PropertyState { Element = element, DependencyProperty = dependencyProperty };
                    var localValue = element.ReadLocalValue(dependencyProperty);
                    var expression = localValue as BindingExpressionBase;
                    if (expression != null)
                    {
                        state.Binding = expression.ParentBindingBase;
                    }
                    else
                    {
                        state.Value = CopyOf(localValue);
                    }
                    m_States.Add(state);
                }
                foreach (var descriptor in GetPlainProperties(element).Where(p => p != null))
                {
                    m_States.Add(new PropertyState { Element = element, Descriptor = descriptor, Value = CopyOf(descriptor.GetValue(element)) });
                }
            }
        }

        protected override void DoUndo()
        {
            foreach (var state in m_States)
            {
                var element = Resolve(state.Element);
                if (state.Descriptor != null)
                {
                    if (!state.Descriptor.IsReadOnly)
                    {
                        state.Descriptor.SetValue(element, CopyOf(state.Value));
                    }
                }
                else if (state.Binding != null)
                {
                    BindingOperations.SetBinding(element, state.DependencyProperty, state.Binding);
                }
                else if (state.Value == DependencyProperty.UnsetValue)
                {
                    element.ClearValue(state.DependencyProperty);
                }
                else
                {
                    element.SetValue(state.DependencyProperty, CopyOf(state.Value));
                }
            }
            foreach (var element in m_Elements)
            {
                OnComponentChanged(Resolve(element));
            }
        }

        protected override IUndoUnit CreateRedoUnit()
        {
            var redoUnit = (UndoFrameworkElement)MemberwiseClone();
            redoUnit.Capture();
            return redoUnit;
        }

        /// <summary>
        /// Values that can change in place (brushes, transforms, point lists) are kept as copies.
        /// </summary>
        static object CopyOf(object value)
        {
            var freezable = value as Freezable;
            return freezable != null && !freezable.IsFrozen ? freezable.Clone() : value;
        }

        /// <summary>
        /// The properties that place and size an element on the screen: its position, its size and,
        /// for lines and polylines, their points.
        /// </summary>
        protected static IEnumerable<DependencyProperty> GeometryProperties(FrameworkElement element)
        {
            yield return Canvas.LeftProperty;
            yield return Canvas.TopProperty;
            yield return FrameworkElement.WidthProperty;
            yield return FrameworkElement.HeightProperty;
            if (element is Line)
            {
                yield return Line.X1Property;
                yield return Line.Y1Property;
                yield return Line.X2Property;
                yield return Line.Y2Property;
            }
            if (element is Polyline)
            {
                yield return Polyline.PointsProperty;
            }
            if (element is Polygon)
            {
                yield return Polygon.PointsProperty;
            }
        }

        #endregion
    }
}
