/*
 * Lays out a group of child graphics as a WPF items control and pushes the group's own Background,
 * BorderBrush and BorderThickness onto each child's fill and stroke through appearance adapters.
 * The constructor creates a GroupLogic and waits for Loaded. InitializeItems then hands Items to
 * GroupLogic, initializes nested layout handlers and, outside design mode, records each child's
 * own fill and stroke. The coerce callbacks for the three appearance properties change the
 * children and return the value as it came in. They skip any child whose target property is bound
 * and fall back to the recorded values when the group's value is null or undefined. Width and
 * Height changes are forwarded to GroupLogic.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Designer;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;

namespace Peldevio.ApplicationFramework.Controls
{
    [MappedCFProperty("Background", "Fill")]
    [MappedCFProperty("Visibility", "Visible")]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]
    [ScriptAdapter(typeof (Script.ColorElementAdapter))]
    [NoDefaultDataItem]
    [FillProperty("Background")]
    [StrokeProperty("BorderBrush")]
    [FontProperty("Foreground")]
    [TemplatePart(Name = CanvasTemplatePartName, Type = typeof (Canvas))]
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.GroupDesigner, ControlsIde")]
    [MappedCFType(typeof (Controls.GroupCF))]
    public class Group : ItemsControl, IGroup, ISubItemsBase, ISubitemLayoutHandler, IDisposable
    {
        #region fields

        /// <summary>
        /// Marker used as the BorderThickness default. OnCoerceBorderThickness reads a value equal
        /// to it as "not set by the group" and uses each child's recorded stroke thickness instead.
        /// </summary>
        public static readonly Thickness UndefinedThickness;

        /// <summary>
        /// Name of the template part for one containing the grouped graphics
        /// </summary>
        public const string CanvasTemplatePartName = "PART_Canvas";

        /// <summary>
        /// Resolved only on first use, which is the first IsBound call during coercion.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> propertyBinderFactoryLazy;

        /// <summary>
        /// Holds the layout state (size, original bounds, initialized flag). It is exposed to
        /// callers through GroupLogic and the IGroup members.
        /// </summary>
        private readonly GroupLogic groupLogic;

        #endregion

        #region private fields

        /// <summary>
        /// Cache filled by the Canvas property once the items presenter can be found.
        /// </summary>
        private Canvas canvas;
        /// <summary>
        /// Each child's own appearance, keyed by the child element and recorded on Loaded. The
        /// coerce callbacks restore these when the group's brush is null or its thickness is
        /// undefined.
        /// </summary>
        private Dictionary<DependencyObject, Brush> defaultFills;
        private Dictionary<DependencyObject, Brush> defaultStrokeBrushes;
        private Dictionary<DependencyObject, double> defaultStrokeThicknesses;

        #endregion

        /// <summary>
        /// Overrides metadata so the three appearance properties get coerce callbacks. Width and
        /// Height keep their base defaults but report changes. Groups are not focusable.
        /// </summary>
        static Group()
        {
            FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(Group), new FrameworkPropertyMetadata(typeof(Group)));
            // The cast selects the overload that takes a callback rather than a default value. A
            // bare null would be ambiguous, and passing it as a default would replace the
            // inherited one.
            var backgroundMetadata = new FrameworkPropertyMetadata((PropertyChangedCallback) null);
            backgroundMetadata.CoerceValueCallback += OnCoerceBackground;
            System.Windows.Controls.Control.BackgroundProperty.OverrideMetadata(typeof(Group), backgroundMetadata);
            var borderBrushMetadata = new FrameworkPropertyMetadata((PropertyChangedCallback) null);
            borderBrushMetadata.CoerceValueCallback += OnCoerceBorderBrush;
            System.Windows.Controls.Control.BorderBrushProperty.OverrideMetadata(typeof(Group), borderBrushMetadata);
            var borderThicknessMetadata = new FrameworkPropertyMetadata(UndefinedThickness);
            borderThicknessMetadata.CoerceValueCallback += OnCoerceBorderThickness;
            System.Windows.Controls.Control.BorderThicknessProperty.OverrideMetadata(typeof(Group), borderThicknessMetadata);
            var widthMetadata = new FrameworkPropertyMetadata(WidthProperty.DefaultMetadata.DefaultValue, OnWidthChanged);
            WidthProperty.OverrideMetadata(typeof(Group), widthMetadata);
            var heightMetadata = new FrameworkPropertyMetadata(HeightProperty.DefaultMetadata.DefaultValue, OnHeightChanged);
            HeightProperty.OverrideMetadata(typeof(Group), heightMetadata);
            UIElement.FocusableProperty.OverrideMetadata(typeof(Group), new FrameworkPropertyMetadata(false));
        }

        public Group()
        {
            propertyBinderFactoryLazy = ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>();
            // GroupLogic receives this group and the layout adapter factory, and reads the items
            // later in InitializeItems.
            groupLogic = new GroupLogic(this, LayoutObjectAdapterFactory.Instance);
            // Stays false until InitializeItems finds at least one item.
            groupLogic.IsInitialized = false;
            // Item setup and the recording of defaults wait for Loaded.
            Loaded += OnLoaded;
        }

        public GroupLogicCF GroupLogic => groupLogic;

        /// <summary>
        /// Null when the logical parent is anything other than a Group.
        /// </summary>
        public IGroup ParentGroup => Parent as Group;

        [Browsable(false)]
        public Canvas Canvas
        {
            get
            {
                // Searched for only while the cache is empty. If the ItemsPresenter is not in the
                // visual tree yet, null is returned and the next access searches again.
                if (canvas == null)
                {
                    ItemsPresenter visual = null;
                    if (ElementHelper.FindVisual(this, ref visual))
                        canvas = ItemsPanel.FindName(CanvasTemplatePartName, visual) as Canvas;
                }
                return canvas;
            }
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Runs before the recording step, so item layout is set up even in design mode.
            InitializeItems();
            // In design mode the default dictionaries stay empty, so a null group brush clears
            // child brushes instead of restoring them.
            if (PeldevioDesignerProperties.IsInDesignMode)
                return;
            StoreDefaultFills();
            StoreDefaultStrokes();
        }

        private void InitializeItems()
        {
            // An empty group returns here and leaves IsInitialized false.
            if (Items == null || Items.Count == 0)
                return;

            groupLogic.Initialize(Items);
            // Nested groups implement ISubitemLayoutHandler, so this initializes them in turn, and
            // so on down the tree.
            foreach (var subitemLayoutHandler in Items.OfType<ISubitemLayoutHandler>())
                subitemLayoutHandler.Initialize();
            groupLogic.IsInitialized = true;
        }

        /// <summary>
        /// Used for its side effect, since the value is returned unchanged. Example: with a group
        /// brush of Blue, every unbound fill becomes Blue. With null, a child recorded as Red gets
        /// Red back, and a child with no record gets null.
        /// </summary>
        private static object OnCoerceBackground(DependencyObject obj, object baseValue)
        {
            var group = (Group) obj;
            var brush = (Brush) baseValue;
            group.ApplyToItems<IFillInfo>(fi =>
            {
                Brush fillBrush;
                // A non-null group brush always wins. Otherwise TryGetValue supplies the recorded
                // brush, and when no record exists the null brush is used.
                if (brush != null || !group.DefaultFills.TryGetValue(fi.DependencyObject, out fillBrush))
                    fillBrush = brush;
                fi.Brush = fillBrush;
            });
            return baseValue;
        }

        /// <summary>
        /// Works like OnCoerceBackground but applies to stroke brushes and the DefaultStrokeBrushes
        /// record.
        /// </summary>
        private static object OnCoerceBorderBrush(DependencyObject obj, object baseValue)
        {
            var group = (Group) obj;
            var brush = (Brush) baseValue;
            group.ApplyToItems<IStrokeInfo>(delegate(IStrokeInfo si)
            {
                Brush strokeBrush;
                if (brush != null || !group.DefaultStrokeBrushes.TryGetValue(si.DependencyObject, out strokeBrush))
                    strokeBrush = brush;
                si.Brush = strokeBrush;
            });
            return baseValue;
        }

        /// <summary>
        /// Only the Top side is used, so Thickness(1,2,3,4) gives a stroke of 2. When the value is
        /// undefined and the child has no record, TryGetValue leaves the stroke at 0.
        /// </summary>
        private static object OnCoerceBorderThickness(DependencyObject obj, object baseValue)
        {
            var group = (Group) obj;
            var thickness = (Thickness) baseValue;
            group.ApplyToItems<IStrokeInfo>(delegate(IStrokeInfo si)
            {
                double strokeThickness;
                if (thickness != UndefinedThickness)
                    strokeThickness = thickness.Top;
                else
                    group.DefaultStrokeThicknesses.TryGetValue(si.DependencyObject, out strokeThickness);
                // Setting a child group's BorderThickness runs that group's own coerce callback,
                // which carries the thickness down to its children.
                if (si.DependencyObject is Group childGroup)
                    childGroup.BorderThickness = new Thickness(strokeThickness);
                else
                    si.Thickness = strokeThickness;
            });
            return baseValue;
        }

        /// <summary>
        /// Every item is cast to FrameworkElement, so an item of any other type throws. Items with
        /// no adapter, no default info of type T, or a bound target property are left alone.
        /// Otherwise the delegate changes the info and the adapter writes it back.
        /// </summary>
        private void ApplyToItems<T>(Group.SetPropertyDelegate<T> setProperty) where T : IAppearanceInfo
        {
            foreach (FrameworkElement current in Items)
            {
                var adapter = Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance.AppearanceAdapterService.GetAdapter(current);
                if (adapter != null)
                {
                    T containerDefaultInfo = adapter.GetDefaultInfo<T>();
                    if (containerDefaultInfo != null && !this.IsBound(containerDefaultInfo.DependencyObject, containerDefaultInfo.DependencyProperty))
                    {
                        setProperty(containerDefaultInfo);
                        adapter.ApplyDefaultInfo(containerDefaultInfo);
                    }
                }
            }
        }

        /// <summary>
        /// True only when the element's binder is an IPropertyBinderWpf that holds a binding for
        /// the property. Bound values are never overwritten by group appearance.
        /// </summary>
        private bool IsBound(DependencyObject dependencyObject, DependencyProperty dp)
        {
            var value = this.propertyBinderFactoryLazy.Value.GetPropertyBinder(dependencyObject) as IPropertyBinderWpf;
            return value != null && value.GetBinding(dependencyObject, dp) != null;
        }

        /// <summary>
        /// Keeps the group logic's size in step with the WPF Width. Height is handled the same way
        /// below.
        /// </summary>
        private static void OnWidthChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var group = (Group) obj;
            group.GroupLogic.Width = group.Width;
        }

        private static void OnHeightChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            var group = (Group) obj;
            group.GroupLogic.Height = group.Height;
        }

        protected virtual RectangleD OriginalGroupBounds
        {
            get
            {
                return groupLogic.OriginalGroupBounds;
            }
        }

        /// <summary>
        /// Reads and writes the Canvas.Left attached property on this group, which places it inside
        /// its parent canvas. Canvas here names the WPF type, not the Canvas property above.
        /// </summary>
        protected virtual double Left
        {
            get
            {
                return Canvas.GetLeft(this);
            }
            set
            {
                Canvas.SetLeft(this, value);
            }
        }

        protected virtual double Top
        {
            get
            {
                return Canvas.GetTop(this);
            }
            set
            {
                Canvas.SetTop(this, value);
            }
        }

        /// <summary>
        /// Runs on each Loaded and overwrites existing entries, so the record matches the children
        /// as of the latest load.
        /// </summary>
        private void StoreDefaultFills()
        {
            foreach (FrameworkElement current in Items)
            {
                var adapter = Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance.AppearanceAdapterService.GetAdapter(current);
                if (adapter != null)
                {
                    var defaultFillInfo = adapter.DefaultFillInfo;
                    if (defaultFillInfo != null)
                        this.DefaultFills[current] = defaultFillInfo.Brush;
                }
            }
        }

        /// <summary>
        /// Records brush and thickness together for each child that has stroke info.
        /// </summary>
        private void StoreDefaultStrokes()
        {
            foreach (FrameworkElement current in Items)
            {
                var adapter = Peldevio.ApplicationFramework.Controls.PropertyAdapters.Appearance.AppearanceAdapterService.GetAdapter(current);
                if (adapter != null)
                {
                    var defaultStrokeInfo = adapter.DefaultStrokeInfo;
                    if (defaultStrokeInfo != null)
                    {
                        this.DefaultStrokeBrushes[current] = defaultStrokeInfo.Brush;
                        this.DefaultStrokeThicknesses[current] = defaultStrokeInfo.Thickness;
                    }
                }
            }
        }

        /// <summary>
        /// Created on first access so coercion before Loaded sees an empty dictionary instead of
        /// null. The two dictionaries below work the same way.
        /// </summary>
        private Dictionary<DependencyObject, Brush> DefaultFills
        {
            get
            {
                if (defaultFills == null)
                    defaultFills = new Dictionary<DependencyObject, Brush>();
                return defaultFills;
            }
        }

        private Dictionary<DependencyObject, Brush> DefaultStrokeBrushes
        {
            get
            {
                if (defaultStrokeBrushes == null)
                    defaultStrokeBrushes = new Dictionary<DependencyObject, Brush>();
                return defaultStrokeBrushes;
            }
        }

        private Dictionary<DependencyObject, double> DefaultStrokeThicknesses
        {
            get
            {
                if (defaultStrokeThicknesses == null)
                    defaultStrokeThicknesses = new Dictionary<DependencyObject, double>();
                return defaultStrokeThicknesses;
            }
        }

        /// <summary>
        /// The IGroup position and size members forward to the virtual or WPF members, so
        /// subclasses that override Left, Top or OriginalGroupBounds change the interface behaviour
        /// too.
        /// </summary>
        double IGroup.Left
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Left;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                Left = value;
            }
        }

        double IGroup.Top
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Top;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                Top = value;
            }
        }

        double IGroup.Width
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Width;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                Width = value;
            }
        }

        double IGroup.Height
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Height;
            }
            [System.Diagnostics.DebuggerStepThrough]
            set
            {
                Height = value;
            }
        }

        RectangleD IGroup.OriginalGroupBounds
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return OriginalGroupBounds;
            }
        }

        /// <summary>
        /// Reports the same GroupLogic flag as ISubitemLayoutHandler.IsInitialized.
        /// </summary>
        bool IGroup.IsInitialized
        {
            get
            {
                return groupLogic.IsInitialized;
            }
        }

        IGroup IGroup.ParentGroup
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return ParentGroup;
            }
        }

        ICollection ISubItemsBase.Items
        {
            [System.Diagnostics.DebuggerStepThrough]
            get
            {
                return Items;
            }
        }

        bool ISubitemLayoutHandler.IsInitialized
        {
            get
            {
                return groupLogic.IsInitialized;
            }
        }

        /// <summary>
        /// Called by a parent group's InitializeItems, so a nested group sets itself up as part of
        /// its parent's setup.
        /// </summary>
        void ISubitemLayoutHandler.Initialize()
        {
            InitializeItems();
        }

        /// <summary>
        /// On disposal each item is passed to DisposeDisposable. The finalizer path (disposing
        /// false) does nothing.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposing)
                return;
            foreach (var o in Items)
                o.DisposeDisposable();
        }

        void IDisposable.Dispose()
        {
            Dispose(true);
            // Dispose(true) has already done the cleanup, so the finalizer is not needed.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Lets ApplyToItems take a fill or stroke callback with one generic helper.
        /// </summary>
        private delegate void SetPropertyDelegate<in T>(T p0) where T : IAppearanceInfo;
    }
}
