using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Interfaces;
using InvalidateEventArgs = System.Windows.Forms.InvalidateEventArgs;
using Orientation = System.Windows.Forms.Orientation;

namespace Peldevio.ApplicationFramework.Controls.ActionMenu;

/// <summary>
///     Action Menu custom control
/// </summary>
[Peldevio.ApplicationFramework.Attributes.CloneStrategy.DisablePhotographing]
[Core.Controls.Api.Attributes.HelpID("objects.html#action-menu-object")]
[Core.Controls.Api.ControlMetadata(typeof(ActionMenuHost), DefaultWidth = 200d, DefaultHeight = 300d, DisplayName = "ActionMenuObject", GroupName = "ObjectsGalleryGroupNameHmiControls", FontIconUniCodeCharacter = "\uF38D", Priority = 35)]
[Core.Controls.Api.Mappings.MappedCFType(typeof(ActionMenuHostCF))]
[Peldevio.ApplicationFramework.Attributes.ScriptAdapter(typeof(Peldevio.ApplicationFramework.Controls.Script.ActionMenuAdapter))]
[Peldevio.ApplicationFramework.Attributes.ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.ActionMenuDesigner, ControlsIde")]
[RibbonDefaultContext("General")]
[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.ActionMenu.SettingsViewModel, ControlsIde", SortOrder = 0)]
[RibbonContextContainer("Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TouchSettingsViewModel, ControlsIde", SortOrder = 1)]
public class ActionMenuHost : RescoHostCFContentHost, ISymbolBaseContainer, IActionContainer, ISubItems, ISubItemsBase, IParentContainer, IDisplayName
{
    /// <summary>
    ///     The Selected background property.
    /// </summary>
    public static readonly DependencyProperty SelectedBackgroundProperty;

    /// <summary>
    ///     The Selected foreground property.
    /// </summary>
    public static readonly DependencyProperty SelectedForegroundProperty;
    
    /// <summary>
    ///     The Group background property.
    /// </summary>
    public static readonly DependencyProperty GroupBackgroundProperty;

    /// <summary>
    ///     The Group foreground property.
    /// </summary>
    public static readonly DependencyProperty GroupForegroundProperty;

    /// <summary>
    ///     The Selected Group background property.
    /// </summary>
    public static readonly DependencyProperty SelectedGroupBackgroundProperty;

    /// <summary>
    ///     The Selected Group foreground property.
    /// </summary>
    public static readonly DependencyProperty SelectedGroupForegroundProperty;

    /// <summary>
    ///     The Separator color property
    /// </summary>
    public static readonly DependencyProperty SeparatorColorProperty;

    /// <summary>
    ///     The View Type property
    /// </summary>
    public static readonly DependencyProperty ViewTypeProperty;

    /// <summary>
    ///     Orientation for the ActionMenuObject
    /// </summary>
    public static readonly DependencyProperty OrientationProperty;

    /// <summary>
    ///     Initializes static members of the <see cref="ActionMenuHost"/> class.
    /// </summary>
    static ActionMenuHost()
    {
        // This OverrideMetadata call tells the system that this element wants to provide a style that is different than
        // its base class.
        DefaultStyleKeyProperty.OverrideMetadata(typeof(ActionMenuHost), new FrameworkPropertyMetadata(typeof(ActionMenuHost)));

        // AddOwner shares the property identity with the touch list box so styles and bindings for
        // that property apply here, while this owner gets its own default and change callback.
        SelectedBackgroundProperty = global::Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.SelectedBackgroundProperty.AddOwner(
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.LightGray, OnSelectedBackgroundChanged));

        SelectedForegroundProperty = global::Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.SelectedForegroundProperty.AddOwner(
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.Black, OnSelectedForegroundChanged));

        GroupBackgroundProperty = DependencyProperty.Register(
            "GroupBackground",
            typeof(Brush),
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.Gray, OnGroupBackgroundChanged));

        GroupForegroundProperty = DependencyProperty.Register(
            "GroupForeground",
            typeof(Brush),
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.White, OnGroupForegroundChanged));

        SelectedGroupBackgroundProperty = DependencyProperty.Register(
            "SelectedGroupBackground",
            typeof(Brush),
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.LightGray, OnSelectedGroupBackgroundChanged));

        SelectedGroupForegroundProperty = DependencyProperty.Register(
            "SelectedGroupForeground",
            typeof(Brush),
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.White, OnSelectedGroupForegroundChanged));

        SeparatorColorProperty = global::Peldevio.ApplicationFramework.Controls.TouchListBox.TouchListBoxHost.SeparatorColorProperty.AddOwner(
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Brushes.LightGray, OnSeparatorColorChanged));

        // The default here is Image, matching the DefaultValue attribute on the ViewType property.
        ViewTypeProperty = DependencyProperty.Register(
            "ViewType",
            typeof(ViewType),
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(ViewType.Image, OnViewTypeChanged));

        OrientationProperty = DependencyProperty.Register(
            "Orientation",
            typeof(Orientation),
            typeof(ActionMenuHost),
            new FrameworkPropertyMetadata(Orientation.Horizontal, OnOrientationChanged));

        // Keeps the control at least 35 units tall unless a larger minimum is set.
        MinHeightProperty.OverrideMetadata(typeof(ActionMenuHost), new FrameworkPropertyMetadata(35.0));
    }

    /// <summary>
    ///     Initializes a new instance of the <see cref="ActionMenuHost"/> class.
    /// </summary>
    public ActionMenuHost()
    {
        // The hosted control must exist before the event subscriptions below, because ActionMenuCF
        // is just a cast of HostedControl and would be null otherwise.
        this.HostedControl = new ActionMenuHostCF();

        // repaint on hosted control changes only in design mode.
        if (Core.Controls.Api.Designer.PeldevioDesignerProperties.IsInDesignMode)
        {
            // Repaint forwarding is only wired in design mode, so at run time invalidations inside
            // the hosted menu do not invalidate this host.
            this.ActionMenuCF.HostedControl.Invalidated += this.HostedControlInvalidated;
        }

        // Groups is owned by the hosted control; subscribing here lets every added group get this
        // host as its parent and keeps the designer informed of changes.
        this.ActionMenuCF.Groups.ListChanged += this.GroupsListChanged;
    }

    /// <inheritdoc/>
    protected override void InitializeHostedControlDefaultValues()
    {
        base.InitializeHostedControlDefaultValues();
        // The hosted compact-framework control is created before any dependency property changes,
        // so the default brush values never reach it through the change callbacks; replaying each
        // callback here pushes the current values across once the hosted control is ready.
        this.InvokePropertyChangedCallback(SelectedGroupForegroundProperty);
        this.InvokePropertyChangedCallback(SelectedBackgroundProperty);
        this.InvokePropertyChangedCallback(GroupBackgroundProperty);
        this.InvokePropertyChangedCallback(SelectedForegroundProperty);
        this.InvokePropertyChangedCallback(GroupForegroundProperty);
        this.InvokePropertyChangedCallback(SeparatorColorProperty);
        this.InvokePropertyChangedCallback(SelectedGroupBackgroundProperty);
    }

    private static void OnViewTypeChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ActionMenuHost)d).viewTypeChanged((ViewType)e.NewValue);
    }

    /// <summary>
    /// Gets or sets the border brush.
    /// </summary>
    [Browsable(false)]
    public override Brush BorderBrush
    {
        get { return base.BorderBrush; }
        set { base.BorderBrush = value; }
    }

    /// <summary>
    ///     Gets or sets the selected background brush.
    /// </summary>
    /// <value>The selected background brush.</value>
    [Peldevio.ApplicationFramework.Attributes.IsBindableAttribute(Peldevio.ApplicationFramework.Attributes.BindableTargets.Property | Peldevio.ApplicationFramework.Attributes.BindableTargets.Function)]
    [System.ComponentModel.DescriptionAttribute("Get and set the selected background color.")]
    [System.ComponentModel.CategoryAttribute("PropertyCategory_Appearance")]
    [System.ComponentModel.DisplayNameAttribute("Property_SelectedBackground")]
    public Brush SelectedBackground
    {
        get { return (Brush)this.GetValue(SelectedBackgroundProperty); }
        set { this.SetValue(SelectedBackgroundProperty, value); }
    }

    /// <summary>
    ///     Gets or sets the selected foreground brush.
    /// </summary>
    /// <value>The selected foreground brush.</value>
    [Peldevio.ApplicationFramework.Attributes.IsBindableAttribute(Peldevio.ApplicationFramework.Attributes.BindableTargets.Property | Peldevio.ApplicationFramework.Attributes.BindableTargets.Function)]
    [System.ComponentModel.DescriptionAttribute("Set and gets the selected foreground color.")]
    [System.ComponentModel.CategoryAttribute("PropertyCategory_Appearance")]
    [System.ComponentModel.DisplayNameAttribute("Property_SelectedForeground")]
    public Brush SelectedForeground
    {
        get { return (Brush)this.GetValue(SelectedForegroundProperty); }
        set { this.SetValue(SelectedForegroundProperty, value); }
    }

    /// <summary>
    ///     Gets or sets the group background brush.
    /// </summary>
    /// <value>The group background brush.</value>
    [Peldevio.ApplicationFramework.Attributes.IsBindableAttribute(Peldevio.ApplicationFramework.Attributes.BindableTargets.Property | Peldevio.ApplicationFramework.Attributes.BindableTargets.Function)]
    [System.ComponentModel.DescriptionAttribute("Set and gets the group background color.")]
    [System.ComponentModel.CategoryAttribute("PropertyCategory_Appearance")]
    [System.ComponentModel.DisplayNameAttribute("Property_GroupBackground")]
    public Brush GroupBackground
    {
        get { return (Brush)this.GetValue(GroupBackgroundProperty); }
        set { this.SetValue(GroupBackgroundProperty, value); }
    }

    /// <summary>
    ///     Gets or sets the group foreground brush.
    /// </summary>
    /// <value>The group foreground brush.</value>
    [Peldevio.ApplicationFramework.Attributes.IsBindableAttribute(Peldevio.ApplicationFramework.Attributes.BindableTargets.Property | Peldevio.ApplicationFramework.Attributes.BindableTargets.Function)]
    [System.ComponentModel.DescriptionAttribute("Set and gets the group foreground color.")]
    [System.ComponentModel.CategoryAttribute("PropertyCategory_Appearance")]
    [System.ComponentModel.DisplayNameAttribute("Property_GroupForeground")]
    public Brush GroupForeground
    {
        get { return (Brush)this.GetValue(GroupForegroundProperty); }
        set { this.SetValue(GroupForegroundProperty, value); }
    }

    /// <summary>
    ///     Gets or sets the selected group background brush.
    /// </summary>
    /// <value>The selected group background brush.</value>
    [Peldevio.ApplicationFramework.Attributes.IsBindableAttribute(Peldevio.ApplicationFramework.Attributes.BindableTargets.Property | Peldevio.ApplicationFramework.Attributes.BindableTargets.Function)]
    [System.ComponentModel.DescriptionAttribute("Set and gets the selected group background color.")]
    [System.ComponentModel.CategoryAttribute("PropertyCategory_Appearance")]
    [System.ComponentModel.DisplayNameAttribute("Property_SelectedGroupBackground")]
    public Brush SelectedGroupBackground
    {
        get { return (Brush)this.GetValue(SelectedGroupBackgroundProperty); }
        set { this.SetValue(SelectedGroupBackgroundProperty, value); }
    }

    /// <summary>
    ///     Gets or sets the selected group foreground brush.
    /// </summary>
    /// <value>The selected group foreground brush.</value>
    [Peldevio.ApplicationFramework.Attributes.IsBindableAttribute(Peldevio.ApplicationFramework.Attributes.BindableTargets.Property | Peldevio.ApplicationFramework.Attributes.BindableTargets.Function)]
    [System.ComponentModel.DescriptionAttribute("Set and gets the selected group foreground color.")]
    [System.ComponentModel.CategoryAttribute("PropertyCategory_Appearance")]
    [System.ComponentModel.DisplayNameAttribute("Property_SelectedGroupForeground")]
    public Brush SelectedGroupForeground
    {
        get { return (Brush)this.GetValue(SelectedGroupForegroundProperty); }
        set { this.SetValue(SelectedGroupForegroundProperty, value); }
    }

    /// <summary>
    ///     Gets or sets the type of the action menu view
    /// </summary>
    [DefaultValue(ViewType.Image)]
    [DisplayName("Property_ViewType")]
    public ViewType ViewType
    {
        get { return (ViewType)this.GetValue(ViewTypeProperty); }
        set { this.SetValue(ViewTypeProperty, value); }
    }

    private void viewTypeChanged(ViewType value)
    {
        // Only forwards and repaints when the hosted value really differs, avoiding redundant
        // redraws when the value is re-applied.
        if (this.ActionMenuCF.ViewType != value)
        {
            this.ActionMenuCF.ViewType = value;
            this.Invalidate();
        }
    }

    /// <summary>
    ///     Gets or sets the Orientation of the Action Menu object.
    /// </summary>
    /// <value>
    ///     <b>Orientation.Horizontal</b> - for horizontal menu, <br/>
    ///     <b>Orientation.Vertical</b> - for vertical menu, <br/>
    /// </value>
    [DefaultValue(Orientation.Horizontal)]
    [DisplayName("Property_Orientation")]
    [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.WinFormsOrientationEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public Orientation Orientation
    {
        get { return (Orientation)this.GetValue(OrientationProperty); }
        set { this.SetValue(OrientationProperty, value); }
    }

    private void orientationChanged(Orientation value)
    {
        // Same guard as the view type: repeated sets of an equal orientation cause no repaint.
        if (this.ActionMenuCF.Orientation != value)
        {
            this.ActionMenuCF.Orientation = value;
            this.Invalidate();
        }
    }

    private static void OnOrientationChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        ((ActionMenuHost)d).orientationChanged((Orientation)e.NewValue);
    }

    /// <summary>
    ///     Gets or sets ItemHeight of the Action Menu.
    /// </summary>
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_ItemHeight")]
    [DefaultValue(40)]
    public int ItemHeight
    {
        get { return this.ActionMenuCF.ItemHeight; }
        set
        {
            // The value lives only in the hosted control, not in a dependency property, so change
            // notification is raised by hand and only on an actual change.
            if (this.ActionMenuCF.ItemHeight != value)
            {
                this.ActionMenuCF.ItemHeight = value;
                this.FirePropertyChanged(() => this.ItemHeight);
                this.Invalidate();
            }
        }
    }

    /// <summary>
    ///     Gets or sets ItemWidth of the Action Menu.
    /// </summary>
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_ItemWidth")]
    [DefaultValue(40)]
    public int ItemWidth
    {
        get { return this.ActionMenuCF.ItemWidth; }
        set
        {
            if (this.ActionMenuCF.ItemWidth != value)
            {
                this.ActionMenuCF.ItemWidth = value;
                this.FirePropertyChanged(() => this.ItemWidth);
                this.Invalidate();
            }
        }
    }

    /// <summary>
    ///     Gets or sets the height of image of the Action Menu.
    /// </summary>
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_ImageHeight")]
    [DefaultValue(32)]
    public int ImageHeight
    {
        get { return this.ActionMenuCF.ImageHeight; }
        set
        {
            if (this.ActionMenuCF.ImageHeight != value)
            {
                this.ActionMenuCF.ImageHeight = value;
                this.FirePropertyChanged(() => this.ImageHeight);
                this.Invalidate();
            }
        }
    }

    /// <summary>
    ///     Gets or sets the width of image of the Action Menu.
    /// </summary>
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_ImageWidth")]
    [DefaultValue(32)]
    public int ImageWidth
    {
        get { return this.ActionMenuCF.ImageWidth; }
        set
        {
            if (this.ActionMenuCF.ImageWidth != value)
            {
                this.ActionMenuCF.ImageWidth = value;
                this.FirePropertyChanged(() => this.ImageWidth);
                this.Invalidate();
            }
        }
    }

    /// <summary>
    ///     Gets or sets the width of action menu's scroll-bar.
    /// </summary>
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_ScrollBarWidth")]
    public int ScrollBarWidth
    {
        get { return this.ActionMenuCF.ScrollBarWidth; }
        set
        {
            if (this.ActionMenuCF.ScrollBarWidth != value)
            {
                this.ActionMenuCF.ScrollBarWidth = value;
                this.FirePropertyChanged(() => this.ScrollBarWidth);
                this.Invalidate();
            }
        }
    }

    /// <summary>
    ///     Gets the action groups.
    /// </summary>
    [Localizable(true)]
    [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
    [Category("PropertyCategory_Appearance")]
    [DisplayName("Property_EditActions")]
    [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.ActionMenuActionsEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
    public ActionGroupListCF Groups
    {
        get { return this.ActionMenuCF.Groups; }
    }

    /// <summary>
    ///     Updates symbols.
    /// </summary>
    public void UpdateSymbols()
    {
        // Guards against a call when no hosted control is present; nothing is updated or repainted
        // then.
        if (this.ActionMenuCF == null)
        {
            return;
        }

        this.ActionMenuCF.UpdateSymbols();
        this.Invalidate();
    }

    private ActionMenuHostCF ActionMenuCF
    {
        get { return (ActionMenuHostCF)this.HostedControl; }
    }

    /// <summary>
    ///     Gets the symbols
    /// </summary>
    protected virtual IList<ISymbolBase> Symbols
    {
        get
        {
            // Union removes duplicates, so an object that is both a group and an item of a group
            // is listed once; groups come before items in the result.
            return this.Groups.OfType<ISymbolBase>()
                .Union(this.Groups.SelectMany(x => x.Items.OfType<ISymbolBase>()))
                .ToList();
        }
    }

    /// <summary>
    ///     Gets all actions.
    /// </summary>
    /// <returns>
    /// A list of all actions in the action menu.
    /// </returns>
    [SuppressMessage("Microsoft.Performance", "CA1822:MarkMembersAsStatic", Justification = "Used by reflection, returns list of actions.")]
    protected virtual List<IActionSupplierInfo> GetActions()
    {
        var actions = new List<IActionSupplierInfo>();

        // The host's own actions are added first with no description, followed by each item's
        // actions in group and item order.
        this.AddActions(actions, this, null);

        for (var i = 0; i < this.Groups.Count; i++)
        {
            var groupItems = this.Groups[i].Items;
            // Invariant culture keeps the path text stable regardless of the machine's locale,
            // e.g. group 2 item 5 gives "Groups[2].Items[5]".
            string index = string.Format(CultureInfo.InvariantCulture, "Groups[{0}]", i);

            for (var j = 0; j < groupItems.Count; j++)
            {
                var item = groupItems[j];

                // Groups[i].Items[j]
                this.AddActions(actions, (DependencyObject)item, string.Format(CultureInfo.InvariantCulture, "{0}.Items[{1}]", index, j));
            }
        }

        return actions;
    }

    private void AddActions(List<IActionSupplierInfo> actions, DependencyObject o, string description = null)
    {
        var list = ActionProperties.GetActions(o);

        // Objects with no action list contribute no entry, so the result can be shorter than the
        // number of items, and empty when nothing has actions.
        if (list == null)
        {
            // no ActionList set, so skip
            return;
        }

        var info = new ActionSupplierInfo(list, o, description);
        actions.Add(info);
    }

    /// <summary>
    /// Invalidates first so the menu redraws even when the added entry is not an ActionGroup.
    /// </summary>
    private void GroupsListChanged(object sender, global::System.ComponentModel.ListChangedEventArgs e)
    {
        this.Invalidate();

        // Only additions are handled; removed or replaced groups keep whatever Parent they had.
        if (e.ListChangedType == ListChangedType.ItemAdded)
        {
            // The cast is tolerant so entries of other types in the list are skipped rather than
            // throwing.
            var item = this.ActionMenuCF.Groups[e.NewIndex] as ActionGroup;

            if (item != null)
            {
                item.Parent = this;
            }
        }

        // Raised for every kind of list change, including resets and moves, so bindings on Groups
        // refresh.
        this.FirePropertyChanged(() => this.Groups);
    }

    private static void OnSelectedGroupForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        // Property changes can still arrive after the hosted control is disposed, for example from
        // bindings during teardown; writing to it then would fail, so the change is ignored.
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        // Foreground and separator values are converted to a single colour, while backgrounds go
        // through SetBrushProperty, so the hosted control receives colours for text and brushes
        // for fills.
        control.SetColorProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.SelectedGroupForeground = v);
    }

    private static void OnGroupForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        control.SetColorProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.GroupForeground = v);
    }

    private static void OnSelectedGroupBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        control.SetBrushProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.SelectedGroupBackground = v);
    }

    private static void OnSelectedForegroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        control.SetColorProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.SelectedForeground = v);
    }

    private static void OnGroupBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        control.SetBrushProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.GroupBackground = v);
    }

    private static void OnSeparatorColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        control.SetColorProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.SeparatorColor = v);
    }

    private static void OnSelectedBackgroundChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
    {
        var control = (ActionMenuHost)d;
        if (control.IsHostedControlDisposed)
        {
            return;
        }

        control.SetBrushProperty<ActionMenuHostCF>(control.ActionMenuCF, e.NewValue, (o, v) => o.SelectedBackground = v);
    }

    /// <summary>
    /// hosted control invalidated handler.
    /// </summary>
    /// <param name="sender"> originator of the event.</param>
    /// <param name="e">invalidate fired.</param>
    private void HostedControlInvalidated(object sender, InvalidateEventArgs e)
    {
        // Invalidation requests that arrive before initialization completes are dropped.
        if (!this.IsInitialized)
        {
            return;
        }

        this.Invalidate();
    }

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// Called from <see cref="Dispose()" /> with disposing=true and from the finalizer with disposing=false
    /// </summary>
    /// <param name="disposing"><c>true</c> to release both managed and unmanaged resources; <c>false</c> to release only unmanaged resources.</param>
    /// <remarks>
    /// If disposing equals true, the method has been called directly
    /// or indirectly by a user's code. Managed and unmanaged resources
    /// can be disposed.
    /// If disposing equals false, the method has been called by the
    /// runtime from inside the finalizer and you should not reference
    /// other objects. Only unmanaged resources can be disposed in
    /// this case.
    /// </remarks>
    protected override void Dispose(bool disposing)
    {
        // The designer-mode handler was only attached to ActionMenuCF.HostedControl, while this
        // detaches from HostedControl; removing a handler that was never added is a no-op, so this
        // is harmless outside design mode.
        if (this.HostedControl != null)
        {
            this.HostedControl.Invalidated -= this.HostedControlInvalidated;
        }

        // Detaches the groups handler so the list does not keep this host alive after disposal.
        if (this.ActionMenuCF.Groups != null)
        {
            this.ActionMenuCF.Groups.ListChanged -= this.GroupsListChanged;
        }

        base.Dispose(disposing);
    }

    IList<ISymbolBase> ISymbolBaseContainer.Symbols
    {
        get { return this.Symbols; }
    }

    List<IActionSupplierInfo> IActionContainer.GetActions()
    {
        return this.GetActions();
    }

    ICollection ISubItemsBase.Items
    {
        get { return this.Groups; }
    }

    /// <summary>
    /// The host is the top of its parent chain, so it reports no parent.
    /// </summary>
    object IParentContainer.Parent
    {
        get { return null; }
    }

    string IDisplayName.DisplayName
    {
        // The element name is used as the display name, so an unnamed control yields an empty or
        // null name.
        get { return this.Name; }
    }
}
