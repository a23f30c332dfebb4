using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Core.Api.DataSource;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;
using Message = Microsoft.WindowsCE.Forms.Message;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	/// <summary>
	/// Represents a ComboBox control that can be populated with Texts
	/// </summary>
	[ScriptAdapter(typeof(ComboBoxCFAdapter))]
	public class ComboBox : System.Windows.Forms.ComboBox, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, ISupportInitialize, INotifyPropertyChanged, IValueSelector, IValue, IKeyPanelEditControl
	{
		#region Member fields

		private const int CB_SHOWDROPDOWN = 0x014F;
		private const int CB_GETDROPPEDSTATE = 0x0157;
		private readonly NotifyPropertyChangedHelperCF notifyPropertyChangedHelperCF;
		private readonly MultiTextLogicCF multiTextLogic;
		private readonly IntervalsSynchronizerCF<IInterval<string>> intervalsSynchronizer;
		private bool adjustingLogic;
		private bool visibleDynamicsValue;
		private bool visibleDynamicsIsSupported;
		private bool enabledDynamicsIsSupported;
		private bool enabledDynamicsValue;
		private bool disposed;
		private bool inEditMode;
		private object escValue;
		private bool cancelEditing;
		private bool isInitialized = false;
		private StringIntervalMapperCF intervalMapper;
		private VariantValue propertyValue;
		private string fontFamily;
		private int fontSizePixels;
		private bool bold;
		private bool italic;
		#endregion

		#region Constructor(s)

		/// <summary>
		/// Instantiate an instance of this ComboBox
		/// </summary>
		public ComboBox() : base()
		{
			FontFamily = "Microsoft Sans Serif";
			FontSizePixels = 11;
			Bold = false;
			Italic = false;
			notifyPropertyChangedHelperCF = new NotifyPropertyChangedHelperCF(this);
			multiTextLogic = new MultiTextLogicCF(this);
			intervalsSynchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
			adjustingLogic = false;
			visibleDynamicsValue = true;
			visibleDynamicsIsSupported = true;
			enabledDynamicsValue = true;
			enabledDynamicsIsSupported = true;
		}
		#endregion

		#region Properties 
		/// <summary>
		/// Gets or sets the FontFamily for the Text property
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

		/// <summary>
		/// Gets or sets the Font size for the text in Pixels
		/// </summary>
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

		/// <summary>
		/// Gets or sets a value determining if the Text is bold.
		/// </summary>
		[PeldevioDefaultValue(false)]
		public bool Bold
		{
			get 
			{
				return bold;
			}
			set 
			{
				this.bold = value;
			}
		}

		/// <summary>
		/// Gets or sets a value determining if the Text is italic.
		/// </summary>
		[PeldevioDefaultValue(false)]
		public bool Italic
		{
			get 
			{
				return italic;
			}
			set 
			{			
				 this.italic = value;
			}
		}
        
        /// <summary>
        /// Gets the Items for this class. Since Compact Framework has no native support for using Property Collections in the Designer we provide our own way of serializing.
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
		/// Gets or sets the IntervalMapper for this Control.
		/// </summary>
		[ComplexDefaultValue]
		public StringIntervalMapperCF IntervalMapper
		{
			get
			{
				// Created on first read so callers never get null. It goes through the setter so
				// the synchronizer and the text logic receive the same instance.
				if (intervalMapper == null)
					IntervalMapper = new StringIntervalMapperCF();

				return intervalMapper;
			}
			set
			{
				intervalMapper = value;
				// Keeps the texts, the intervals and the text logic on one mapper. Setting null
				// throws here, because value is dereferenced.
				intervalsSynchronizer.Intervals = value.Intervals;
				multiTextLogic.StringIntervalMapper = IntervalMapper;
			}
		}

		/// <summary>
		/// Gets or sets the Texts for this Control.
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
				if (value == null)
					return;

				// Guards against re-entry. UpdateStringsInControl rebuilds the items, which raises
				// selection events, and OnSelectedValueChanged ignores those while this flag is
				// set.
				if (adjustingLogic)
					return;

				adjustingLogic = true;

				intervalsSynchronizer.Texts = value;
				multiTextLogic.UpdateStringsInControl();

				// The flag is cleared before the selection is updated from Value, so that step
				// runs as a normal update. The flag is not reset if the synchronizer throws.
				adjustingLogic = false;

				UpdateSelectedItemText();
			}
		}

		/// <summary>
		/// Gets or sets the value of this control.
		/// </summary>
		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				return propertyValue;
			}
			set
			{
				// The value is wrapped so that a boxed value equal to the current one does not
				// count as a change. No notification or refresh happens when the value is equal.
				VariantValue newValue = new VariantValue(value);
				if (propertyValue == newValue)
					return;

				propertyValue = newValue;
				OnValueChange();
			}
		}
		#endregion

		/// <summary>
		/// This event is raised when the selection between the items is changed.
		/// </summary>
		public event EventHandler SelectionChanged
		{
			add
			{
				base.SelectedIndexChanged += value;
			}

			remove
			{
				base.SelectedIndexChanged -= value;
			}
		}

		#region Public Methods

		/// <summary>
		/// Checks if a ComboBox is in the Dropped-down state. 
		/// </summary>
		/// <param name="comboBox">Any ComboBox</param>
		/// <returns>True if it's dropped down, false otherwise.</returns>
		public static bool IsComboBoxDroppedDown(System.Windows.Forms.ComboBox comboBox)
		{
			// In simulation mode no native message is sent, and the list always counts as closed.
			if (PeldevioApplication.IsInCESimulationMode)
				return false;

			Message message = Message.Create(comboBox.Handle, CB_GETDROPPEDSTATE, IntPtr.Zero, IntPtr.Zero);
			MessageWindow.SendMessage(ref message);
			// CB_GETDROPPEDSTATE returns a nonzero result while the list is open.
			return (message.Result != IntPtr.Zero);
		}

		/// <summary>
		/// Sets a ComboBox to either fold up or drop down.
		/// </summary>
		/// <param name="comboBox">Any ComboBox</param>
		/// <param name="showDropDown">True if the ComboBox should be dropped down.</param>
		public static void SetComboBoxDroppedDown(System.Windows.Forms.ComboBox comboBox, bool showDropDown)
		{
			if (PeldevioApplication.IsInCESimulationMode)
				return;

			// CB_SHOWDROPDOWN takes 1 to open the list and 0 to close it in wParam.
			int nParam = (showDropDown ? 1 : 0);
			Message message = Message.Create(comboBox.Handle, CB_SHOWDROPDOWN, (IntPtr)nParam, IntPtr.Zero);
			MessageWindow.SendMessage(ref message);
		}
		#endregion

		#region Public Member Functions (for Dynamics)

		/// <summary>
		/// This method is required by the Peldevio Framework for the Interval Mapper to implement Design-time features implemented. (DO NOT DELETE!).
		/// </summary>
		/// <returns>True if the IntervalMapper should be serialized to design time code.</returns>
		public bool ShouldSerializeIntervalMapper()
		{
			if (IntervalMapper == null || IntervalMapper.Intervals == null)
				return false;

			// An empty interval list counts as default and is not serialized.
			return IntervalMapper.Intervals.Count != 0;
		}

		/// <summary>
		/// This method is required by the Peldevio Framework for the Interval Mapper to implement Design-time features implemented (DO NOT DELETE!)
		/// </summary>
		public void ResetIntervalMapper()
		{
			// Replaces only a mapper that has intervals, so designer edits are cleared.
			if (ShouldSerializeIntervalMapper())
				this.IntervalMapper = new StringIntervalMapperCF();
		}

		/// <summary>
		/// Set a new string for an interval.
		/// </summary>
		/// <remarks>
		/// if the index is a string set as a predefined value, then nothing happens.
		/// </remarks>
		/// <param name="index">Index of the interval to set the string.</param>
		/// <param name="stringToAdd">The string to add to the inteval.</param>
		/// <returns>True if the string was set for the interval; false otherwise.</returns>
		public bool AddString(int index, string stringToAdd)
		{
			return multiTextLogic.AddString(index, stringToAdd);
		}

		/// <summary>
		/// Removes a string from the inteval.
		/// </summary>
		/// <param name="index">Index of the interval to remove the string from.</param>
		/// <param name="stringToRemove">The string to remove from the interval.</param>
		public void RemoveString(int index, string stringToRemove)
		{
			multiTextLogic.RemoveString(index, stringToRemove);
		}
		#endregion

		#region Protected Methods

		/// <summary>
		/// This method disposes the control and its member object. This is a virtual method overridden from the base implementation.
		/// </summary>
		/// <param name="disposing">Indicator for explicit dispose call (DO NOT REMOVE).</param>
		protected override void Dispose(bool disposing)
		{
			// Runs once. Repeated Dispose calls only reach the base.
			if (disposing && !this.disposed)
			{
				if (this.multiTextLogic != null)
					this.multiTextLogic.DisposeDisposable();

				if (intervalMapper != null)
					intervalMapper.Dispose();

				this.disposed = true;
			}

			base.Dispose(disposing);
		}

		/// <summary>
		/// Handler for the SelectedValueChanged event.
		/// </summary>
		/// <param name="e">An EventArgs that contains the event data.</param>
		protected override void OnSelectedValueChanged(EventArgs e)
		{
			// Selection changes made while the texts are rebuilt, or while a cancelled edit is
			// restored, must not be written back into Value.
			if (adjustingLogic)
				return;

			if (cancelEditing)
				return;

			multiTextLogic.SetValueBasedOnSelection();
			base.OnSelectedValueChanged(e);
		}

		/// <summary>
		/// Called when [value change].
		/// </summary>
		private void OnValueChange()
		{
			// While editing, the selection drives the value, so the shown item is not reset from
			// Value and no change is raised until editing ends.
			if (InEditMode)
				return;

			notifyPropertyChangedHelperCF.FirePropertyChanged("Value");
			UpdateSelectedItemText();
		}

		private void SelectItem(bool dropDown)
		{
			if (!dropDown)
			{
				ToggleDroppedDown(false);
				return;
			}

			Focus();
			ToggleDroppedDown(true);
		}

		/// <summary>
		/// Updates the text in the control to the text selected in the dropdown box.
		/// </summary>
		private void UpdateSelectedItemText()
		{
			multiTextLogic.UpdateSelectedItemBasedOnValue();
		}

		/// <summary>
		/// Marks the control as not yet initialized.
		/// </summary>
		private void StartInitializing()
		{
			isInitialized = false;
		}

        /// <summary>
        /// Applies the font and the interval mapper and marks the control as initialized.
        /// </summary>
		private void LoadFinished()
		{
			// The font is built once, after all designer properties are set, rather than on each
			// property change. Changing FontFamily and the other font properties later has no
			// effect until the next EndInit.
			this.Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, false);
			multiTextLogic.StringIntervalMapper = IntervalMapper;
			// IValueSelector.IsInitialized reports true only after the first EndInit.
			isInitialized = true;
		}
		#endregion

		#region Private Properties

		private bool InEditMode
		{
			get
			{
				return inEditMode;
			}
			set
			{
				if (value == inEditMode)
					return;

				// Raises the change and refreshes the shown item before the flag flips. On entry
				// this is the last refresh before edit mode blocks further ones. On leaving, the
				// shown item is still the edited one at this point.
				OnValueChange();
				inEditMode = value;

				if (inEditMode)
				{
					// Keeps the value from before editing so KeyPanelCancelEdit can restore it.
					// cancelEditing is cleared so selections made while editing write back to the
					// value again.
					escValue = Value;
					cancelEditing = false;
				}

				// A second refresh after the flag is cleared. This refresh runs, while the one
				// above was blocked by InEditMode, so listeners see the value the edit produced.
				if (!inEditMode)
					OnValueChange();

				// Entering edit mode focuses the control and opens the list. Leaving edit mode
				// closes it.
				SelectItem(inEditMode);
			}
		}

		private bool IsDroppedDown
		{
			get
			{
				return IsComboBoxDroppedDown(this);
			}
		}

		private void ToggleDroppedDown(bool down)
		{
			SetComboBoxDroppedDown(this, down);
		}
		#endregion

		#region Properties and Member Fields (for Dynamics)

		/// <summary>
		/// Gets or sets a value determining how this control is set visible or hidden.
		/// </summary>
		[PeldevioDefaultValue(true)]
		public bool VisibleDynamicsValue
		{
			get
			{
				return visibleDynamicsValue;
			}

			set
			{
				if (visibleDynamicsValue == value)
					return;

				visibleDynamicsValue = value;
				ReevaluateVisibility();
			}
		}

		#region Visibility-based member functions

		/// <summary>
		/// This method is used to ReevaluateVisibility this control.
		/// </summary>
		protected virtual void ReevaluateVisibility()
		{
			if (!visibleDynamicsIsSupported)
				return;

			// The control is shown only when the dynamics value is true and the security check
			// also passes.
			Visible = VisibleDynamicsValue == true && VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, ((IOwnedControl)this).OwnerForm);
		}

		/// <summary>
		/// This method is used to DisableVisibleDynamics this control.
		/// </summary>
		protected virtual void DisableVisibleDynamics()
		{
			// Dynamics can be switched off only at run time. In design mode they stay supported.
			if (!PeldevioDesignerProperties.IsInDesignMode)
				this.visibleDynamicsIsSupported = false;
		}
		#endregion

		/// <summary>
		/// Gets or sets a value determining how this control is enabled or disabled.
		/// </summary>
		public bool EnabledDynamicsValue
		{
			get
			{
				return enabledDynamicsValue;
			}
			set
			{
				if (enabledDynamicsValue == value)
					return;

				enabledDynamicsValue = value;
				ReevaluateEnabled();
			}
		}

		#region Enabled-based member functions

		/// <summary>
		/// This method is used to ReevaluateEnabled this control.
		/// </summary>
		protected virtual void ReevaluateEnabled()
		{
			if (!enabledDynamicsIsSupported)
				return;

			// The control is enabled only when the dynamics value is true and the security check
			// also passes.
			Enabled = EnabledDynamicsValue == true && VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);
		}

		/// <summary>
		/// This method is used to DisableEnabledDynamics this control.
		/// </summary>
		protected virtual void DisableEnabledDynamics()
		{
			if (!PeldevioDesignerProperties.IsInDesignMode)
				this.enabledDynamicsIsSupported = false;
		}
		#endregion
         
		#endregion  

		#region Interface-based Event to support ISupportInitialize

		/// <summary>
		/// Signals that initialization of the control starts.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
			StartInitializing();
		}

		/// <summary>
		/// Signals that initialization of the control is complete.
		/// </summary>
		void ISupportInitialize.EndInit()
		{
			LoadFinished();
		}
		#endregion

		#region IValue implementation

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add { notifyPropertyChangedHelperCF.PropertyChanged += value; }
			remove { notifyPropertyChangedHelperCF.PropertyChanged -= value; }
		}

		object IValue.Value { get { return this.Value; } set { this.Value = value; } }

		event EventHandler<ValueChangedEventArgs> IValue.ValueChange
		{
			// Changes are raised through PropertyChanged("Value") instead. Handlers added here are
			// dropped and never called.
			add { }
			remove { }
		}
		#endregion

        #region IValueSelector Members

		object IValueSelector.SelectedItem { get { return SelectedItem; } set { SelectedItem = value; } }

		bool IValueSelector.IsInitialized
		{
			get { return isInitialized; }
		}
		void IValueSelector.Add(object obj)
		{
			this.Items.Add(obj);
		}

		void IValueSelector.Clear()
		{
			this.Items.Clear();
		}
        #endregion

		/// <summary>
		/// Gets or sets whether this control supports blinking.
		/// </summary>
		bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled
		{
			get
			{
				return false;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets the interval in milliseconds between two animation steps.
		/// </summary>
		int IVisibilityBasedDynamicsSupport.BlinkInterval
		{
			get
			{
				return 0;
			}
			set
			{
			}
		}

		/// <summary>
		/// Gets or sets a value determining how this control should blink.
		/// </summary>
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

		/// <summary>
		/// Gets or sets a value determining how this control is set visible or hidden.
		/// </summary>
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

		/// <summary>
		/// Gets the containing form of this control: the nearest Form up the parent chain, so a
		/// combo box inside a panel still reports its form; null when there is none.
		/// </summary>
		Form IOwnedControl.OwnerForm
		{
			get { return FormHelper.Instance.GetOwnerForm(this) as Form; }
		}

		#region Visibility-based member functions wrapper

		/// <summary>
		/// This method is used to ReevaluateVisibility this control.
		/// </summary>
		void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
		{
			this.ReevaluateVisibility();
		}

		/// <summary>
		/// This method is used to DisableVisibleDynamics this control.
		/// </summary>
		void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
		{
			this.DisableVisibleDynamics();
		}
		#endregion

		#region Enabled-based member functions wrapper

		/// <summary>
		/// This method is used to ReevaluateEnabled this control.
		/// </summary>
		void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
		{
			this.ReevaluateEnabled();
		}

		/// <summary>
		/// This method is used to DisableEnabledDynamics this control.
		/// </summary>
		void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
		{
			this.DisableEnabledDynamics();
		}
		#endregion

		#region IKeyPanelEditControl Implementation
		bool IKeyPanelEditControl.IsEditable { get { return true; } }

		bool IKeyPanelEditControl.IsSelectable { get { return true; } }

		bool IKeyPanelEditControl.IsSelected
		{
			get
			{
				return this.Focused;
			}
		}

		bool IKeyPanelEditControl.InEditMode
		{
			get
			{
				return InEditMode;
			}
			set
			{
				InEditMode = value;
			}
		}

		/// <summary>
		/// The list is opened and closed through InEditMode and Select, so toggling and raw keys
		/// are left to the caller.
		/// </summary>
		bool IKeyPanelEditControl.Toggle()
		{
			return false;
		}

		void IKeyPanelEditControl.Select()
		{
			SelectItem(true);
		}

		bool IKeyPanelEditControl.EnsureEditControlExists()
		{
			return false;
		}

		bool IKeyPanelEditControl.HandleKeyEvent(TerminalKeyEventArgs e)
		{
			return false;
		}

		void IKeyPanelEditControl.KeyPanelCancelEdit()
		{
			// Set first so the selection changes caused by restoring the value are not written
			// back through OnSelectedValueChanged. cancelEditing is cleared once the restore is
			// finished.
			cancelEditing = true;
			// Value ignores this call when escValue equals the current value. Its own refresh is
			// blocked while InEditMode is still true.
			Value = escValue;
			InEditMode = false;
			// Runs again after edit mode ends so the restored value is raised and shown, even when
			// the setter above did nothing.
			OnValueChange();
			cancelEditing = false;
		}
		#endregion
	}
}
