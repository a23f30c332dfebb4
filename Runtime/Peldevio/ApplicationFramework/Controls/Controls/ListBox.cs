/*
 * A Windows Forms list box whose item strings come from a Texts list kept in step with a string
 * interval mapper. A helper logic object moves data between Value, the selected item and the item
 * strings. Setting Value raises PropertyChanged("Value") and reselects the matching item, and a
 * user selection writes back to Value. While a key panel has the control in edit mode,
 * notification is deferred: entering edit mode snapshots Value, leaving it publishes, and
 * cancelling restores the snapshot. Visibility and Enabled are recomputed from dynamics values
 * combined with security checks against the owner form, and the font is applied only at EndInit.
 */
namespace Peldevio.ApplicationFramework.Controls.Controls
{
    using System;
    using System.ComponentModel;
    using System.Data;
    using System.Drawing;
    using Peldevio.ApplicationFramework.Common.MultiLanguage;
    using Peldevio.ApplicationFramework.Attributes;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Controls.Logic;
    using Peldevio.ApplicationFramework.Common.Dynamics;
    using Peldevio.ApplicationFramework.PropertyChangeHelpers;
    using Peldevio.ApplicationFramework.Interfaces.KeyPanel;

    using Core.Component.Api.ComponentModel;
    using Core.Controls.Api.Designer;
    using Core.Api.DataSource;

    [ScriptAdapter(typeof(Script.ListBoxCFAdapter))]
    public class ListBox : System.Windows.Forms.ListBox, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, ISupportInitialize, INotifyPropertyChanged, IValueSelector, IValue, IKeyPanelEditControl
    {
        /// <summary>
        /// Holds the PropertyChanged subscribers that the explicit INotifyPropertyChanged event
        /// forwards to.
        /// </summary>
        private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelper;
        /// <summary>
        /// Moves values between Value, the selected item and the control's item strings, using the
        /// current interval mapper.
        /// </summary>
        private readonly MultiTextLogicCF multiTextLogic;
        /// <summary>
        /// Holds the Texts list and the mapper's intervals, and keeps the two in step.
        /// </summary>
        private readonly IntervalsSynchronizerCF<IInterval<string>> intervalsSynchronizer;
        /// <summary>
        /// Stays true while a Texts assignment rebuilds the item strings. During that time,
        /// selection events are swallowed and nested Texts assignments are ignored.
        /// </summary>
        private bool suppressTextUpdate;
        /// <summary>
        /// Backing field of VisibleDynamicsValue; it starts true.
        /// </summary>
        private bool suppressVisibilityDynamics;
        /// <summary>
        /// Once cleared by DisableVisibleDynamics, ReevaluateVisibility does nothing. No code here
        /// sets it back to true.
        /// </summary>
        private bool isVisibilityDynamicsSupportEnabled;
        private bool suppresEnabledDynamics;
        private bool isEnabledDynamicsSupportEnabled;
        private bool isDisposed;
        /// <summary>
        /// Snapshot of Value taken when edit mode is entered; KeyPanelCancelEdit writes it back.
        /// </summary>
        private object valueWhenEnteringEdit;
        // Indicates whether the control has been fully initialized and values can be set.
        private bool isInitialized;
        private StringIntervalMapperCF stringIntervalMapper;
        /// <summary>
        /// Remains null until Value is first set, and the Value getter returns it as an object.
        /// </summary>
        private VariantValue value;
        private string fontFamily;
        private int fontSizePixels;
        private bool bold;
        private bool italic;
        private bool inEditMode;

        /// <summary>
        /// The font fields are plain stores, so setting them before the helpers exist is harmless.
        /// Both dynamics values start true, so each control state depends only on its security
        /// check until a value changes.
        /// </summary>
        public ListBox()
            : base()
        {
            isInitialized = false;
            FontFamily = "Microsoft Sans Serif";
            FontSizePixels = 11;
            Bold = false;
            Italic = false;
            notifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
            multiTextLogic = new MultiTextLogicCF(this);
            intervalsSynchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
            suppressTextUpdate = false;
            suppressVisibilityDynamics = true;
            isVisibilityDynamicsSupportEnabled = true;
            suppresEnabledDynamics = true;
            isEnabledDynamicsSupportEnabled = true;
        }

        /// <summary>
        /// This and the next three properties only store their values. InitializeLogic turns them
        /// into Font at EndInit, and changing them later does not alter Font.
        /// </summary>
        public string FontFamily
        {
            get
            {
                return fontFamily;
            }
            set
            {
                fontFamily = value;
            }
        }

        public int FontSizePixels
        {
            get
            {
                return fontSizePixels;
            }
            set
            {
                fontSizePixels = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool Bold
        {
            get
            {
                return bold;
            }
            set
            {
                bold = value;
            }
        }

        [PeldevioDefaultValue(false)]
        public bool Italic
        {
            get
            {
                return italic;
            }
            set
            {
                italic = value;
            }
        }

        /// <summary>
        /// Use property Texts instead.  <see cref="ListBox.Texts"/>.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public new ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }

        /// <summary>
        /// Value to text mapping.
        /// </summary>
        [ComplexDefaultValue()]
        public StringIntervalMapperCF IntervalMapper
        {
            get
            {
                // The new mapper is assigned through the setter, not the field, so the
                // synchronizer and the text logic get attached to it as well.
                if (stringIntervalMapper == null)
                {
                    IntervalMapper = new StringIntervalMapperCF();
                }
                return stringIntervalMapper;
            }
            set
            {
                // The value must not be null, because the next line reads its Intervals.
                stringIntervalMapper = value;
                intervalsSynchronizer.Intervals = stringIntervalMapper.Intervals;
                multiTextLogic.StringIntervalMapper = IntervalMapper;
            }
        }

        /// <summary>
        /// Texts to be displayed in the list box.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public BindingList<string> Texts
        {
            get
            {
                return intervalsSynchronizer.Texts;
            }
            set
            {
                // A null list is ignored, and the current texts remain.
                if (value == null)
                {
                    return;
                }
                // If a Texts update is already running, this assignment is dropped.
                bool canChangeIndex = !suppressTextUpdate;
                if (!canChangeIndex)
                {
                    return;
                }
                // The flag is set while the control's strings are rebuilt, so
                // OnSelectedValueChanged does not push rebuild-time selections into Value.
                suppressTextUpdate = true;
                intervalsSynchronizer.Texts = value;
                multiTextLogic.UpdateStringsInControl();
                suppressTextUpdate = false;
                // After the rebuild, the item matching the current Value is reselected.
                SelectItemBasedOnValue();
            }
        }

        /// <summary>
        /// The value of the control that reflects the selected value.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public object Value
        {
            get
            {
                return this.value;
            }
            set
            {
                // The incoming object is wrapped and compared using VariantValue's equality
                // operator; an equal value returns without notifying or reselecting.
                var valueToSet = new VariantValue(value);
                if (this.value == valueToSet)
                {
                    return;
                }
                this.value = valueToSet;
                SelectionChangedInternal();
            }
        }

        private bool InEditMode
        {
            get
            {
                return inEditMode;
            }
            set
            {
                // Setting the same mode again does nothing, so an existing snapshot is not
                // overwritten.
                if (value == inEditMode)
                {
                    return;
                }
                inEditMode = value;
                if (value == true)
                {
                    // Records the value to restore on cancel, then takes focus for key input.
                    valueWhenEnteringEdit = Value;
                    this.Focus();
                }
                else
                {
                    // While in edit mode, SelectionChangedInternal skipped its work, so leaving
                    // edit mode now publishes the value and reselects.
                    SelectionChangedInternal();
                }
            }
        }

        /// <summary>
        /// Occurs when the selection in the control changes.
        /// </summary>
        public event EventHandler SelectionChanged
        {
            add
            {
                // The event has no storage of its own; handlers attach directly to
                // SelectedIndexChanged.
                SelectedIndexChanged += value;
            }
            remove
            {
                SelectedIndexChanged -= value;
            }
        }

        /// <summary>
        /// Determines whether the instance of <see cref="StringIntervalMapperCF "/>
        /// should be serialized to a form's source code.
        /// </summary>
        /// <returns>
        /// True is the instance should be serialized; otherwise - false.
        /// </returns>
        public bool ShouldSerializeIntervalMapper()
        {
            // True only when the mapper has at least one interval.
            return IntervalMapper != null && IntervalMapper.Intervals != null && IntervalMapper.Intervals.Count > 0;
        }

        /// <summary>
        /// Resets the value of the property <see cref="IntervalMapper"/>
        /// to it's default value.
        /// </summary>
        public void ResetIntervalMapper()
        {
            // The mapper is replaced with a new empty one only when it has intervals; a mapper
            // without intervals is kept.
            if (ShouldSerializeIntervalMapper())
            {
                IntervalMapper = new StringIntervalMapperCF();
            }
        }

        /// <summary>
        /// Adds a string to the collection of items in the control.
        /// </summary>
        /// <param name="index">
        /// The index at which to add the item.
        /// </param>
        /// <param name="stringToAdd">
        /// The item to be added.
        /// </param>
        /// <returns>
        /// <b>true</b> if the item was added; <b>false</b> if the item already exists in the control.
        /// </returns>
        public bool AddString(int index, string stringToAdd)
        {
            // Delegates to the text logic, which returns the success flag.
            return multiTextLogic.AddString(index, stringToAdd);
        }

        /// <summary>
        /// Removes a string from the item collection of the control.
        /// </summary>
        /// <param name="index">
        /// The index of the item.
        /// </param>
        /// <param name="stringToRemove">
        /// The item to be removed.
        /// </param>
        public void RemoveString(int index, string stringToRemove)
        {
            multiTextLogic.RemoveString(index, stringToRemove);
        }

        /// <summary>
        /// Releases the unmanaged resources and optionally releases the managed resources.
        /// </summary>
        /// <param name="disposing">
        /// true to release both managed and unmanaged resources; false to release only unmanaged resources.
        /// </param>
        protected override void Dispose(bool disposing)
        {
            // isDisposed keeps a second Dispose(true) from disposing the helpers again; the base
            // class is called every time.
            if (disposing && !isDisposed)
            {
                multiTextLogic.DisposeDisposable();
                if (stringIntervalMapper != null)
                {
                    stringIntervalMapper.Dispose();
                }
                isDisposed = true;
            }
            base.Dispose(disposing);
        }

        protected override void OnSelectedValueChanged(EventArgs e)
        {
            // During a Texts rebuild the whole call returns early, base included, so
            // SelectedValueChanged subscribers are not raised for rebuild-time changes.
            if (suppressTextUpdate)
            {
                return;
            }
            // Value is updated from the new selection before the base class raises the event, so
            // handlers see the updated value.
            multiTextLogic.SetValueBasedOnSelection();
            base.OnSelectedValueChanged(e);
        }

        private void SelectionChangedInternal()
        {
            // While in edit mode, both notification and reselection wait until InEditMode is set
            // to false.
            if (InEditMode)
            {
                return;
            }
            // The notification fires first, and the item matching the new Value is selected
            // afterwards.
            notifyPropertyChangedHelper.FirePropertyChanged("Value");
            SelectItemBasedOnValue();
        }

        private void SelectItemBasedOnValue()
        {
            multiTextLogic.UpdateSelectedItemBasedOnValue();
        }

        private void InitializeConstComponents()
        {
            isInitialized = false;
        }

        private void InitializeLogic()
        {
            // The font is built from the four stored font properties at EndInit.
            this.Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, false);
            // Attaches the current mapper again, so a mapper set during initialization is used by
            // the text logic.
            multiTextLogic.StringIntervalMapper = IntervalMapper;
            isInitialized = true;
        }

        [PeldevioDefaultValue(true)]
        public bool VisibleDynamicsValue
        {
            get
            {
                return suppressVisibilityDynamics;
            }
            set
            {
                // An unchanged value returns early and skips reevaluation.
                if (suppressVisibilityDynamics == value)
                {
                    return;
                }
                suppressVisibilityDynamics = value;
                ReevaluateVisibility();
            }
        }

        protected virtual void ReevaluateVisibility()
        {
            if (!isVisibilityDynamicsSupportEnabled)
            {
                return;
            }
            // The control is visible only when the dynamics value and the hidden-security check
            // are both true.
            Visible = VisibleDynamicsValue && VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, ((IOwnedControl)this).OwnerForm);
        }

        protected virtual void DisableVisibleDynamics()
        {
            // In design mode this call has no effect, so dynamics keep working in the designer.
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                isVisibilityDynamicsSupportEnabled = false;
            }
        }

        public bool EnabledDynamicsValue
        {
            get
            {
                return suppresEnabledDynamics;
            }
            set
            {
                if (suppresEnabledDynamics == value)
                {
                    return;
                }
                suppresEnabledDynamics = value;
                ReevaluateEnabled();
            }
        }

        protected virtual void ReevaluateEnabled()
        {
            if (!isEnabledDynamicsSupportEnabled)
            {
                return;
            }
            // The control is enabled only when the dynamics value and the disabled-security check
            // are both true.
            Enabled = EnabledDynamicsValue && VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);
        }

        protected virtual void DisableEnabledDynamics()
        {
            if (!PeldevioDesignerProperties.IsInDesignMode)
            {
                isEnabledDynamicsSupportEnabled = false;
            }
        }

        #region ISupportInitialize Members

        /// <summary>
        /// BeginInit marks the control as uninitialized; IValueSelector.IsInitialized reports false
        /// until EndInit.
        /// </summary>
        void ISupportInitialize.BeginInit()
        {
            InitializeConstComponents();
        }

        /// <summary>
        /// EndInit applies the font, attaches the mapper and marks the control initialized.
        /// </summary>
        void ISupportInitialize.EndInit()
        {
            InitializeLogic();
        }

        #endregion

        #region INotifyPropertyChanged Members

        event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
        {
            add
            {
                notifyPropertyChangedHelper.PropertyChanged += value;
            }
            remove
            {
                notifyPropertyChangedHelper.PropertyChanged -= value;
            }
        }

        #endregion

        #region IValue Members

        object IValue.Value
        {
            get
            {
                return Value;
            }
            set
            {
                Value = value;
            }
        }

        event EventHandler<ValueChangedEventArgs> IValue.ValueChange
        {
            add { }
            remove { }
        }

        #endregion

        #region IValueSelector

        object IValueSelector.SelectedItem
        {
            get { return SelectedItem; }
            set
            {
                // A null selection clears it by setting SelectedIndex to -1.
                if (value == null)
                {
                    SelectedIndex = -1;
                    return;
                }
                SelectedItem = value;
            }
        }

        bool IValueSelector.IsInitialized
        {
            get { return isInitialized; }
        }

        void IValueSelector.Add(object item)
        {
            // Adds straight to the base item collection.
            Items.Add(item);
        }

        void IValueSelector.Clear()
        {
            Items.Clear();
        }

        #endregion

        #region IVisibilityBasedDynamicsSupport Members

        /// <summary>
        /// Blinking is reported as off with a zero interval, and values assigned to these members
        /// are discarded.
        /// </summary>
        bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
        {
            get
            {
                return false;
            }
            set
            {
                return;
            }
        }

        int IVisibilityBasedDynamicsSupport.BlinkInterval
        {
            get
            {
                return 0;
            }
            set
            {
                return;
            }
        }

        bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue
        {
            get
            {
                return VisibleDynamicsValue;
            }
            set
            {
                VisibleDynamicsValue = value;
            }
        }

        #endregion

        #region IOwnedControl Members

        Form IOwnedControl.OwnerForm
        {
            // Walks up the parent chain to the nearest Form, so a list box inside a panel still
            // reports its form; returns null when there is none.
            get { return FormHelper.Instance.GetOwnerForm(this) as Form; }
        }

        #endregion

        void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
        {
            ReevaluateVisibility();
        }

        void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
        {
            DisableVisibleDynamics();
        }

        void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
        {
            ReevaluateEnabled();
        }

        void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
        {
            DisableEnabledDynamics();
        }

        #region IKeypanelEditControl Members

        bool IKeyPanelEditControl.IsEditable
        {
            get { return true; }
        }

        bool IKeyPanelEditControl.IsSelectable
        {
            get { return true; }
        }

        bool IKeyPanelEditControl.IsSelected
        {
            get { return Focused; }
        }

        /// <summary>
        /// Routed through the private InEditMode property, so entering edit mode snapshots Value
        /// and focuses the control, and leaving it publishes the value.
        /// </summary>
        bool IKeyPanelEditControl.InEditMode
        {
            get { return InEditMode; }
            set { InEditMode = value; }
        }

        /// <summary>
        /// Returns false and does nothing.
        /// </summary>
        bool IKeyPanelEditControl.Toggle()
        {
            return false;
        }

        void IKeyPanelEditControl.Select()
        {
            Focus();
        }

        bool IKeyPanelEditControl.EnsureEditControlExists()
        {
            return false;
        }

        /// <summary>
        /// Returns false for every key, without examining it.
        /// </summary>
        bool IKeyPanelEditControl.HandleKeyEvent(Interfaces.Events.TerminalKeyEventArgs e)
        {
            return false;
        }

        /// <summary>
        /// If edit mode is still on when this runs, the Value setter stores the snapshot but
        /// SelectionChangedInternal returns early. Notification and reselection then wait until
        /// InEditMode becomes false. When edit mode was never entered, the snapshot is null.
        /// </summary>
        void IKeyPanelEditControl.KeyPanelCancelEdit()
        {
            Value = valueWhenEnteringEdit;
        }

        #endregion
    }
}
