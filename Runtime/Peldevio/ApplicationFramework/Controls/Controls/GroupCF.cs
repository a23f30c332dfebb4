/*
 * A group shape that holds child components, moves and resizes them through a GroupLogicCF, pushes
 * its fill, outline, outline thickness and visibility onto the children, and routes mouse input to
 * them. Children are created as adapters through an adapter service. Each group property setter
 * applies its value only to children that have no binding on that property. A null or undefined
 * group value restores the defaults that EndInit captured from each child. EndInit finishes nested
 * groups first, then initializes the logic, then stores the defaults. Mouse input goes to at most
 * one child per event, and MouseUp and Click follow the child that took the MouseDown.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Graphics.Logic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Layout;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;

#pragma warning disable 1591

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    [ScriptAdapter(typeof(GroupCFAdapter))]
    public class GroupCF : ShapeCF, IGroup, ISubItemsBase, ISupportInitialize
    {
        /// <summary>
        /// Marks a group outline thickness that is not set. The StrokeThickness setter then
        /// restores each child's stored thickness instead of forcing this value on the children.
        /// </summary>
        public static readonly int UndefinedThickness = int.MaxValue;
        /// <summary>
        /// A Visible value equal to this (true) restores each child's stored visibility where one
        /// exists. False is always pushed to unbound children. So showing the group again does not
        /// make visible a child whose default was hidden.
        /// </summary>
        public static readonly bool UndefinedVisibility = true;

        private readonly GroupLogicCF m_GroupLogic;
        private BindingList<IComponent> m_Components;
        private IAdapterService m_AdapterService;
        /// <summary>
        /// These four maps are keyed by child component and filled by StoreDefaultValues at the end
        /// of EndInit. Lookups for children added later miss, and those children are then left
        /// unchanged.
        /// </summary>
        private Dictionary<IComponent, BrushCF> m_DefaultBrushes;
        private Dictionary<IComponent, BrushCF> m_DefaultOutlineBrushes;
        private Dictionary<IComponent, double> m_DefaultOutlineThicknesses;
        private Dictionary<IComponent, bool> m_DefaultVisibility;
        /// <summary>
        /// Holds the children that accepted the last MouseDown. While this list is non-empty,
        /// MouseUp and Click go only to these children and skip hit testing.
        /// </summary>
        private readonly List<BaseObject> m_MouseDownChildren;
        /// <summary>
        /// Only ever holds this group. It records that the group raised its own MouseDown, so the
        /// matching MouseUp is raised even if the pointer has left the children.
        /// </summary>
        private readonly List<GroupCF> m_PressedGroups;
        private IGroup m_ParentGroup;

        private enum MouseOperation
        {
            MouseDown = 0,
            MouseUp = 1,
            Click = 2
        }

        private delegate void SetPropertyDelegate<T>(T adapter);

        #region Constructors

        public GroupCF()
        {
            m_GroupLogic = new GroupLogicCF(this, LayoutObjectAdapterFactoryCF.Instance);
            m_PressedGroups = new List<GroupCF>();
            // Starts the inherited thickness as undefined, so the group imposes no thickness on
            // its children until one is assigned.
            m_StrokeThickness = UndefinedThickness;
            m_MouseDownChildren = new List<BaseObject>();

        }

        #endregion

        #region Public properties

        public GroupLogicCF GroupLogic
        {
            get { return m_GroupLogic; }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        public BindingList<IComponent> Components
        {
            get
            {
                if (m_Components == null)
                {
                    m_Components = new BindingList<IComponent>();
                    // The handler is attached once, when the list is first created. It sets Parent
                    // only for added items and does nothing on removal or reset.
                    m_Components.ListChanged += delegate(object sender, ListChangedEventArgs e)
                    {
                        if (e.ListChangedType != ListChangedType.ItemAdded)
                            return;

                        // NewIndex is the position of the item just added. Items that are not
                        // BaseObject are stored but get no parent.
                        BaseObject baseObject = m_Components[e.NewIndex] as BaseObject;
                        if (baseObject != null)
                            baseObject.Parent = this;
                    };
                }
                return m_Components;
            }
        }

        public IGroup ParentGroup
        {
            get { return m_ParentGroup; }
            set { m_ParentGroup = value; }
        }

        public Dictionary<IComponent, BrushCF> DefaultOutlineBrushes
        {
            get { return m_DefaultOutlineBrushes ?? (m_DefaultOutlineBrushes = new Dictionary<IComponent, BrushCF>()); }
        }

        public Dictionary<IComponent, double> DefaultOutlineThicknesses
        {
            get { return m_DefaultOutlineThicknesses ?? (m_DefaultOutlineThicknesses = new Dictionary<IComponent, double>()); }
        }

        public Dictionary<IComponent, bool> DefaultVisibility
        {
            get { return m_DefaultVisibility ?? (m_DefaultVisibility = new Dictionary<IComponent, bool>()); }
        }
        #endregion

        #region Public overrides properties

        public override int Left
        {
            get { return base.Left; }
            set
            {
                if (Left == value)
                    return;

                // The delta is taken before the base value changes. For example, Left going from
                // 10 to 25 gives 15, which MoveX uses to shift the children by the same amount.
                double delta = value - Left;

                base.Left = value;
                // The group's own position is still updated. Only the child move is skipped while
                // the parent group is initializing.
                if (IsParentGroupInitializing) return;
                m_GroupLogic.MoveX(delta);
            }
        }

        public override int Top
        {
            get { return base.Top; }
            set
            {
                if (Top == value)
                    return;

                double delta = value - Top;

                base.Top = value;
                if (IsParentGroupInitializing) return;
                m_GroupLogic.MoveY(delta);
            }
        }

        public override int Width
        {
            get
            {
                return base.Width;
            }
            set
            {
                // Zero, negative or unchanged sizes are ignored. The logic receives base.Width as
                // read back after the base setter, not the raw argument.
                if (Width == value || (value <= 0))
                    return;

                base.Width = value;

                m_GroupLogic.Width = base.Width;
            }
        }

        public override int Height
        {
            get
            {
                return base.Height;
            }
            set
            {
                if (Height == value || (value <= 0))
                    return;

                base.Height = value;
                m_GroupLogic.Height = base.Height;
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override BrushCF Fill
        {
            get
            {
                return base.Fill;
            }
            set
            {
                base.Fill = value;

                // SetProperty builds a fresh adapter for each child. Only children whose adapter
                // is a ColorControlCFAdapter take part.
                SetProperty<ColorControlCFAdapter>((p) =>
                {
                    // A child with a binding on Fill keeps its bound value, so the group never
                    // overrides data-driven fills.
                    if (!GroupCF.IsUnbound(p, "Fill"))
                        return;

                    if (value != null)
                    {
                        p.Fill = value;
                        return;
                    }

                    // A null group fill restores the brush captured at EndInit. A child without a
                    // stored entry keeps its current fill.
                    BrushCF defaultBrush;
                    if (DefaultBrushes.TryGetValue(p.AdaptedObject as IComponent, out defaultBrush))
                        p.Fill = defaultBrush;
                });
            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override BrushCF Stroke
        {
            get
            {
                return base.Stroke;
            }
            set
            {
                base.Stroke = value;

                SetProperty<ColorControlCFAdapter>((p) =>
                {
                    // Same scheme as Fill, applied to the adapter's Outline property.
                    if (!GroupCF.IsUnbound(p, "Outline"))
                        return;

                    if (value != null)
                    {
                        p.Outline = value;
                        return;
                    }

                    BrushCF defaultBrush;
                    if (DefaultOutlineBrushes.TryGetValue(p.AdaptedObject as IComponent, out defaultBrush))
                        p.Outline = defaultBrush;
                });

            }
        }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override int StrokeThickness
        {
            get
            {
                return base.StrokeThickness;
            }
            set
            {
                base.StrokeThickness = value;

                SetProperty<ColorControlCFAdapter>((p) =>
                {
                    if (!GroupCF.IsUnbound(p, "OutlineThickness"))
                        return;

                    // Any value other than int.MaxValue is applied as is. The sentinel restores
                    // the per-child default instead.
                    if (value != UndefinedThickness)
                    {
                        p.OutlineThickness = value;
                        return;
                    }

                    double defaultThickness;
                    if (DefaultOutlineThicknesses.TryGetValue(p.AdaptedObject as IComponent, out defaultThickness))
                        p.OutlineThickness = defaultThickness;
                });
            }
        }

        public override bool Visible
        {
            get
            {
                return base.Visible;
            }
            set
            {
                base.Visible = value;

                SetProperty<ControlCFAdapter>((p) =>
                {
                    // A child that computes its own visibility is only told to re-evaluate it.
                    // Nothing is assigned, even when that child is unbound.
                    IVisibilityBasedDynamicsSupport v = p.AdaptedObject as IVisibilityBasedDynamicsSupport;

                    if (v != null)
                    {
                        v.ReevaluateVisibility();
                        return;
                    }

                    if (!GroupCF.IsUnbound(p, "Visible"))
                        return;

                    // For example, with a child default of false, setting the group's Visible to
                    // true leaves the child hidden, while false hides it. A true value with no
                    // stored default falls through and sets true.
                    if (value == GroupCF.UndefinedVisibility)
                    {
                        bool defaultVisible;
                        if (DefaultVisibility.TryGetValue(p.AdaptedObject as IComponent, out defaultVisible))
                        {
                            p.Visible = defaultVisible;
                            return;
                        }
                    }
                    p.Visible = value;
                });
            }
        }

        #endregion

        #region Public overrides methods

        public override void OnMouseDown(MouseEventArgs e)
        {
            // The group raises its own MouseDown only when the point lies on a child, not on empty
            // space inside its bounds. Dispatch to the children happens in either case.
            if (HitTestChildren(e.X, e.Y))
            {
                base.OnMouseDown(e);
                m_PressedGroups.Add(this);
            }

            DispatchToChildren(MouseOperation.MouseDown, e);
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            // The pressed list is cleared after each MouseUp, so a later MouseUp without a new
            // MouseDown relies on the child hit test alone.
            if ((m_PressedGroups.Count > 0 && m_PressedGroups.Contains(this)) || HitTestChildren(e.X, e.Y))
                base.OnMouseUp(e);

            m_PressedGroups.Clear();

            DispatchToChildren(MouseOperation.MouseUp, e);
        }

        public override void OnClick(MouseEventArgs e)
        {
            if (HitTestChildren(e.X, e.Y))
                base.OnClick(e);

            DispatchToChildren(MouseOperation.Click, e);
        }

        public override bool HitTest(Point point)
        {
            // A point must hit both the group's own shape and at least one child. Empty areas
            // inside the group do not count as hits.
            return HitTestWithChildren(point.X, point.Y, base.HitTest(point));
        }

        public override bool HitTestIgnoreEnabled(int x, int y)
        {
            return HitTestWithChildren(x, y, base.HitTestIgnoreEnabled(x, y));
        }

        #endregion

        #region Protected methods

        protected virtual RectangleD OriginalGroupBounds
        {
            get { return m_GroupLogic.OriginalGroupBounds; }
        }

        protected virtual bool IsInitialized
        {
            get { return m_GroupLogic.IsInitialized; }
        }

        /// <summary>
        /// Clearing the flag lets the next EndInit run again. Without it, EndInit returns at once.
        /// </summary>
        protected virtual void BeginInit()
        {
            m_GroupLogic.IsInitialized = false;
        }

        protected virtual void EndInit()
        {
            if (IsInitialized)
                return;

            // Nested groups finish their own initialization before this group's logic reads its
            // components.
            foreach (IComponent component in Components)
            {
                GroupCF childGroup = component as GroupCF;
                if (childGroup != null)
                    childGroup.EndInit();
            }

            // Initialize must run before InitialTranslationToWCS. The initialized flag is set only
            // after both, so child moves inside them are not blocked by IsParentGroupInitializing
            // checks in the children.
            m_GroupLogic.Initialize(Components);
            m_GroupLogic.InitialTranslationToWCS(Components);
            m_GroupLogic.IsInitialized = true;
            // Defaults are read from the children after initialization. A null or undefined group
            // value later restores these defaults. StoreDefaultValues overwrites stored entries,
            // so a later BeginInit and EndInit refreshes them.
            StoreDefaultValues();
        }

        #endregion

        #region Protected overrides methods
        protected override void Dispose(bool disposing)
        {
            // Children are disposed only when the list has been created.
            if (disposing && m_Components != null)
                m_Components.DisposeDisposable();

            base.Dispose(disposing);
        }
        #endregion

        #region Private methods

        private void SetProperty<T>(SetPropertyDelegate<T> setter) where T : class
        {
            foreach (var newObject in Components)
            {
                // Adapters are not cached. Each call creates one per component, and components the
                // service cannot adapt are skipped.
                var adapter = CreateAdapter(newObject) as T;
                if (adapter != null)
                {
                    setter(adapter);
                }
            }
        }

        private IAdapterService AdapterService
        {
            get { return m_AdapterService ?? (m_AdapterService = new ComponentAdapterService()); }
        }

        private Dictionary<IComponent, BrushCF> DefaultBrushes
        {
            get { return m_DefaultBrushes ?? (m_DefaultBrushes = new Dictionary<IComponent, BrushCF>()); }
        }

        private bool IsParentGroupInitializing
        {
            get
            {
                // True only while this group is initialized and its parent group is not. That is
                // the window in which a parent's initialization is moving this group.
                if (!IsInitialized || ParentGroup == null)
                    return false;

                return !ParentGroup.IsInitialized;
            }
        }

        private static bool IsUnbound(ObjectCFAdapter adapter, string p)
        {
            // Maps the adapter's property name to the adapted object's property name before the
            // binding lookup. An object with no property binder counts as unbound.
            string bindingPropertyName = adapter.GetAdaptedProperty(p);
            object adaptedObject = adapter.AdaptedObject;
            IPropertyBinder propertyBinder = PropertyBinderFactoryCF.GetPropertyBinder(adaptedObject);
            if (propertyBinder == null)
                return true;
            return propertyBinder.GetBinding(adaptedObject, bindingPropertyName) == null;
        }

        private void StoreDefaultValues()
        {
            foreach (IComponent component in Components)
            {
                ColorControlCFAdapter adapter = CreateColorControlAdapter(component);
                if (adapter == null)
                    continue;

                // The indexer overwrites existing entries, so repeated EndInit calls replace the
                // defaults rather than throwing.
                DefaultBrushes[component] = adapter.Fill;
                DefaultOutlineBrushes[component] = adapter.Outline;
                DefaultOutlineThicknesses[component] = adapter.OutlineThickness;
                DefaultVisibility[component] = adapter.Visible;
            }
        }

        private ColorControlCFAdapter CreateColorControlAdapter(object component)
        {
            return CreateAdapter(component) as ColorControlCFAdapter;
        }

        private ComponentCFAdapter CreateAdapter(object component)
        {
            IObjectCFAdapter adapter;
            // Returns null when the service cannot adapt the component or the adapter is not a
            // ComponentCFAdapter.
            if (AdapterService.TryCreateAdapter(component, out adapter))
                return adapter as ComponentCFAdapter;

            return null;
        }

        private bool HitTestWithChildren(int x, int y, bool baseHit)
        {
            // A miss on the group's own shape ends the test without checking the children.
            if (!baseHit)
                return baseHit;

            return HitTestChildren(x, y);
        }

        private bool HitTestChildren(int x, int y)
        {
            // Uses HitTestIgnoreEnabled, so disabled children still make the group respond even
            // though they do not receive dispatched events.
            for (int index = 0; index < Components.Count; index++)
            {
                BaseObject child = Components[index] as BaseObject;
                if (child != null && child.HitTestIgnoreEnabled(x, y))
                    return true;
            }

            return false;
        }

        private void DispatchToChildren(MouseOperation operation, MouseEventArgs e)
        {
            // Each new press starts a fresh capture, so an old capture never carries over to a new
            // gesture.
            if (operation == MouseOperation.MouseDown)
                m_MouseDownChildren.Clear();

            // Runs from the last component to the first and stops at the first child that handles
            // the event. At most one child receives each event.
            for (int index = Components.Count - 1; index >= 0; index--)
            {
                if (DispatchToChild(Components[index] as BaseObject, operation, e))
                    return;
            }
        }

        private bool DispatchToChild(BaseObject child, MouseOperation operation, MouseEventArgs e)
        {
            if (child == null)
                return false;

            bool handle;
            // When no child took the MouseDown, MouseUp and Click fall back to a hit test. That
            // test requires the child to be enabled.
            if (operation != MouseOperation.MouseDown && m_MouseDownChildren.Count > 0)
                handle = m_MouseDownChildren.Contains(child);
            else
                handle = child.HitTest(e.X, e.Y) && child.Enabled;

            if (!handle)
                return false;

            // A child denied by the security service is skipped, and dispatch moves on to the next
            // child below it.
            if (!ServiceContainerCF.GetService<ISecurityServiceCF>().IsAccessGranted(child, child.OwnerForm))
                return false;

            if (operation == MouseOperation.MouseDown)
                m_MouseDownChildren.Add(child);

            switch (operation)
            {
                case MouseOperation.MouseDown:
                    child.OnMouseDown(e);
                    break;
                case MouseOperation.MouseUp:
                    child.OnMouseUp(e);
                    break;
                case MouseOperation.Click:
                    child.OnClick(e);
                    break;
            }

            // True stops DispatchToChildren from offering the event to further children.
            return true;
        }

        #endregion

        #region Explicit interface member declarations

        /// <summary>
        /// These explicit members forward to the protected virtual methods, so subclass overrides
        /// also apply during designer or serializer initialization.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            BeginInit();
        }

        void ISupportInitialize.EndInit()
        {
            EndInit();
        }

        #endregion

        #region Implicit & explicit interface property declarations

        double IGroup.Left
        {
            get { return Left; }
            // The cast truncates toward zero, for example 12.7 becomes 12. The call then goes
            // through the normal setter, which moves the children.
            set { Left = (int)value; }
        }
        double IGroup.Top
        {
            get { return Top; }
            set { Top = (int)value; }
        }
        double IGroup.Width
        {
            get { return Width; }
            set { Width = (int)value; }
        }
        double IGroup.Height
        {
            get { return Height; }
            set { Height = (int)value; }
        }

        RectangleD IGroup.OriginalGroupBounds
        {
            get { return OriginalGroupBounds; }
        }

        bool IGroup.IsInitialized
        {
            get { return IsInitialized; }
        }

        IGroup IGroup.ParentGroup
        {
            get { return ParentGroup; }
        }
        #endregion

        #region Implicit & explicit interface properties declarations

        /// <summary>
        /// Returns the backing field without creating it, so the value is null until the Components
        /// getter has run once.
        /// </summary>
        ICollection ISubItemsBase.Items
        {
            get { return m_Components; }
        }
        #endregion
    }
}
