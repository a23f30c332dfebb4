/*
 * Builds a designer text box control on top of TextBoxBase and exposes it through the ITextItem
 * and ITextAlignmentItem interfaces. The static constructor registers the MultiLine dependency
 * property and hooks font-related properties, so their changes reach a shared TextHelper. That
 * helper owns the FontChanged, AlignChanged, MultiLineChanged, WordWrapChanged and TextChanged
 * events, and the explicit interface events attach subscribers straight to it. Property setters
 * and change callbacks call the helper's Fire methods after they change state. An edit session
 * snapshots the text on start so that cancelling can restore it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Peldevio.ApplicationFramework.Attributes;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Attributes;
using Core.Controls.Api.Mappings;
using Peldevio.ApplicationFramework.Attributes;
using Core.Controls.Api.Variations;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using ApNum = Peldevio.ApplicationFramework.Interfaces.AnalogNumericDisplayFormat;

namespace Peldevio.ApplicationFramework.Controls
{
    /// <summary>
    /// The attributes describe the control to the designer: a default size of 100 by 30, the script
    /// adapter, the designer helper, and ribbon context panels ordered by SortOrder. MappedCFEvent
    /// pairs each listed WPF event name with a second name, for example PreviewMouseUp with
    /// MouseUp.
    /// </summary>
    [HelpID("objects.html#text-box-object")]
    [ControlMetadata(typeof(TextBox),
        DefaultHeight = 30,
        DefaultWidth = 100,
        DisplayName = "TextBoxObject",
        GroupName = "ObjectsGalleryGroupNameWindowsControls",
        FontIconUniCodeCharacter = "\uDB81\uDFD3",
        IsKeyPanelType = true)]
    [MappedCFType(typeof(Peldevio.ApplicationFramework.Controls.Controls.TextBox))]
    [MappedCFEvent("MouseEnter", "MouseEnter")]
    [MappedCFEvent("MouseLeave", "MouseLeave")]
    [MappedCFEvent("PreviewMouseUp", "MouseUp")]
    [MappedCFEvent("PreviewMouseDown", "MouseDown")]
    [ScriptAdapter(typeof(TextBoxAdapter))]
    [NoDefaultDataItem]
    [HotSpot]
    [ControlsDesignerHelper("Peldevio.ApplicationFramework.Controls.Designer.TextBoxDesigner, ControlsIde")]
    [SupportsSaveVariation(true)]
    [RibbonDefaultContext("General")]
    [RibbonContextContainer(
     "Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.VisibilityViewModel, ControlsIde",
     SortOrder = 3)]
    [RibbonContextContainer(
     "Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextAlignmentViewModel, ControlsIde",
     SortOrder = 2)]
    [RibbonContextContainer(
     "Peldevio.ApplicationFramework.Controls.Ribbon.Context.ViewModels.TextBox.ReadOnlyTextViewModel, ControlsIde",
     SortOrder = 1)]
    public class TextBox : TextBoxBase, ITextItem, ITextAlignmentItem
    {
        static TextBox()
        {
            // MultiLine defaults to true and is flagged AffectsMeasure, so switching it makes WPF
            // measure the control again.
            var metadata = new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.AffectsMeasure, MultiLine_Changed);
            MultiLineProperty = DependencyProperty.Register("MultiLine", typeof(bool), typeof(TextBox), metadata);
            // Each font-related override keeps the inherited default value and only adds the
            // FontChanged callback, so ITextItem subscribers hear about foreground, decoration,
            // family, size, weight and style changes.
            Control.ForegroundProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(Control.ForegroundProperty.DefaultMetadata.DefaultValue, FontChanged));
            System.Windows.Controls.TextBox.TextDecorationsProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(System.Windows.Controls.TextBox.TextDecorationsProperty.DefaultMetadata.DefaultValue, FontChanged));
            Control.FontFamilyProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(Control.FontFamilyProperty.DefaultMetadata.DefaultValue, FontChanged));
            Control.FontSizeProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(Control.FontSizeProperty.DefaultMetadata.DefaultValue, FontChanged));
            Control.FontWeightProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(Control.FontWeightProperty.DefaultMetadata.DefaultValue, FontChanged));
            Control.FontStyleProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(Control.FontStyleProperty.DefaultMetadata.DefaultValue, FontChanged));
            // These overrides only change the defaults for this type: a border one unit thick on
            // every side, in black.
            Control.BorderThicknessProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(new Thickness(1, 1, 1, 1)));
            Control.BorderBrushProperty.OverrideMetadata(typeof(TextBox), new FrameworkPropertyMetadata(Brushes.Black));
        }

        public TextBox()
        {
            // The helper must exist before any setter below runs, because each setter calls into
            // it.
            m_textItem = new TextHelper(this);
            // MultiLine is still at its default of true here, so the control starts out accepting
            // Return. MultiLine_Changed only runs on a later change, and that is where MaxLines
            // gets set.
            AcceptsReturn = MultiLine;
        }

        //
        // Pubic Properties
        //
        [DisplayName("Property_MultiLine")]
        [Bindable(false)]
        public virtual bool MultiLine
        {
            get { return (bool)GetValue(MultiLineProperty); }
            set { SetValue(MultiLineProperty, value); }
        }

        [PeldevioCategory("PropertyCategory_Text")]
        [DisplayName("Property_TextHorizontalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextHorizontalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual HorizontalAlignment TextHorizontalAlignment
        {
            // The text alignment properties are views over the content alignment properties. When
            // the new value equals the current one, the setter returns early, so no AlignChanged
            // event is raised for a no-op.
            get { return HorizontalContentAlignment; }
            set
            {
                if (HorizontalContentAlignment == value)
                    return;
                HorizontalContentAlignment = value;
                m_textItem.FireAlignChanged();
            }
        }

        [PeldevioCategory("PropertyCategory_Text")]
        [DisplayName("Property_TextVerticalAlignment")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.TextVerticalAlignmentEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual VerticalAlignment TextVerticalAlignment
        {
            get { return VerticalContentAlignment; }
            set
            {
                if (VerticalContentAlignment == value)
                    return;
                VerticalContentAlignment = value;
                m_textItem.FireAlignChanged();
            }
        }

        [DisplayName("Property_WordWrap")]
        public virtual bool WordWrap
        {
            // Only TextWrapping.Wrap reads as true. With WrapWithOverflow the getter returns
            // false, and setting false then returns early at the equality check, leaving
            // WrapWithOverflow in place.
            get { return TextWrapping == TextWrapping.Wrap; }
            set
            {
                if (value == WordWrap)
                    return;
                // Each value maps to exactly one setting: true gives Wrap and false gives NoWrap.
                // WordWrapChanged is raised only after the wrapping really changes.
                TextWrapping = value ? TextWrapping.Wrap : TextWrapping.NoWrap;
                m_textItem.FireWordWrapChanged();
            }
        }

        protected virtual IFontInfo FontInfo
        {
            // Font information is stored in the helper rather than on the control, which lets
            // ITextItem callers read and replace it as one object.
            get { return m_textItem.FontInfo; }
            set { m_textItem.FontInfo = value; }
        }

        [DisplayName("Property_ReadOnly")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual bool ReadOnly
        {
            // ReadOnly only renames IsReadOnly and raises no helper event.
            get { return IsReadOnly; }
            set { IsReadOnly = value; }
        }

        [DisplayName("Property_Text")]
        [PeldevioCategory("PropertyCategory_Text")]
        [PeldevioPropertyEditor("Peldevio.ApplicationFramework.Controls.PropertyGrid.Editors.MultiLineTextEditor, ControlsIde, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null")]
        [Localizable(true)]
        public string Text
        {
            // Reading returns exactly what is stored. Every write goes through the line-break
            // filter, including writes made by CancelEdit and by ITextItem.Text.
            get { return base.Text; }
            set
            {
                // if not multi-line, remove new lines and return characters
                base.Text = Peldevio.ApplicationFramework.Controls.Controls.TextBase.RemoveLineBreaks(MultiLine, value);
            }
        }

        // We are using DependencyProperty instead of MultiLineProperty field for mutli-line property as 
        // we need to handle Undo and Redo operation, [See defect: #293076]: TextBox Undo, Redo doesn't work,
        // For multi-line property we need to implement INotifyPropertyChanged interface
        // or we need to use Propery.Register(System.Windows.DependencyProperty,Type, OnPropertyChangedCallback )
        // but as we haven't changed namespace of Multi line property in SettingsAdv.xml so we had no other 
        // go but to use following approach, also DependencyProperty don't need NotifyPropertyChange.
        public static readonly DependencyProperty MultiLineProperty;

        private static void MultiLine_Changed(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The sender is always a TextBox, because the metadata holding this callback is
            // registered only for this type.
            var tb = (TextBox)d;
            bool multiLine = (bool)e.NewValue;
            tb.AcceptsReturn = multiLine;
            // A single-line box is capped at one visible line and refuses Return. For example,
            // setting MultiLine to false gives AcceptsReturn false and MaxLines 1, while true
            // gives int.MaxValue lines.
            tb.MaxLines = multiLine ? int.MaxValue : 1;
            tb.m_textItem.FireMultiLineChanged();
        }

        private static void FontChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The guard is needed because a font property can change before the constructor has
            // assigned m_textItem, for example during base construction. While the helper is still
            // null, the notification is dropped.
            if (((TextBox)d).m_textItem != null)
                ((TextBox)d).m_textItem.FireFontChanged();
        }

        private readonly TextHelper m_textItem;
        /// <summary>
        /// Holds the text to roll back to on cancel. It starts empty, so cancelling before any
        /// StartEdit clears the text.
        /// </summary>
        private string beforeText = string.Empty;

        //
        // Public methods
        //
        protected override void OnTextChanged(TextChangedEventArgs e)
        {
            // The base handler runs first, so TextChanged subscribers see the control already
            // updated.
            base.OnTextChanged(e);
            m_textItem.FireTextChanged();
        }
        protected override void StartEdit()
        {
            // The snapshot is taken before the base edit starts, so it holds the committed text.
            // After the base start, an on-screen keyboard opens over the control's screen
            // rectangle with the numeric display format set to Off.
            beforeText = Text;
            base.StartEdit();
            ShowKeyboard(this.ScreenRectangle, ApNum.Off);
        }

        protected override void EndEdit()
        {
            // Refreshing the snapshot at commit means a later cancel rolls back only to the last
            // committed text, not to an older value.
            beforeText = Text;
            base.EndEdit();
        }

        protected override void CancelEdit()
        {
            // The text is restored through the Text setter before the base cancel runs. The
            // snapshot therefore passes through the line-break filter again under the current
            // MultiLine value.
            Text = beforeText;
            base.CancelEdit();
        }

        /// <summary>
        /// The explicit implementations forward to the public members, so interface callers get the
        /// same filtering, equality checks and change events.
        /// </summary>
        string ITextItem.Text
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return Text; }
            [System.Diagnostics.DebuggerStepThrough]
            set { Text = value; }
        }

        bool ITextItem.MultiLine
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return MultiLine; }
            [System.Diagnostics.DebuggerStepThrough]
            set { MultiLine = value; }
        }

        bool ITextItem.WordWrap
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return WordWrap; }
            [System.Diagnostics.DebuggerStepThrough]
            set { WordWrap = value; }
        }

        IFontInfo ITextItem.FontInfo
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return FontInfo; }
            [System.Diagnostics.DebuggerStepThrough]
            set { FontInfo = value; }
        }

        /// <summary>
        /// Through the interface, Background and Foreground can only be written. A Foreground write
        /// still reaches FontChanged through the metadata override.
        /// </summary>
        Brush ITextItem.Background
        {
            [System.Diagnostics.DebuggerStepThrough]
            set { Background = value; }
        }

        Brush ITextItem.Foreground
        {
            [System.Diagnostics.DebuggerStepThrough]
            set { Foreground = value; }
        }

        event System.EventHandler ITextItem.FontChanged
        {
            // The handler is stored on the helper, not on this control, so it fires whenever the
            // helper's Fire method for that event runs.
            add { m_textItem.FontChanged += value; }
            remove { m_textItem.FontChanged -= value; }
        }

        event System.EventHandler ITextItem.AlignChanged
        {
            add { m_textItem.AlignChanged += value; }
            remove { m_textItem.AlignChanged -= value; }
        }

        event System.EventHandler ITextItem.MultiLineChanged
        {
            add { m_textItem.MultiLineChanged += value; }
            remove { m_textItem.MultiLineChanged -= value; }
        }

        event System.EventHandler ITextItem.WordWrapChanged
        {
            add { m_textItem.WordWrapChanged += value; }
            remove { m_textItem.WordWrapChanged -= value; }
        }

        event System.EventHandler ITextItem.TextChanged
        {
            add { m_textItem.TextChanged += value; }
            remove { m_textItem.TextChanged -= value; }
        }

        /// <summary>
        /// These forward to the public alignment setters, so a write through ITextAlignmentItem
        /// raises AlignChanged on ITextItem only when the value actually changes.
        /// </summary>
        HorizontalAlignment ITextAlignmentItem.TextHorizontalAlignment
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return TextHorizontalAlignment; }
            [System.Diagnostics.DebuggerStepThrough]
            set { TextHorizontalAlignment = value; }
        }

        VerticalAlignment ITextAlignmentItem.TextVerticalAlignment
        {
            [System.Diagnostics.DebuggerStepThrough]
            get { return TextVerticalAlignment; }
            [System.Diagnostics.DebuggerStepThrough]
            set { TextVerticalAlignment = value; }
        }
    }
}
