/*
 * A Windows Forms radio button extended with a bindable Checked, localizable Text, and a font
 * described by family, pixel size, bold and italic. It also carries visibility and enabled
 * dynamics tied to form security, and key-panel handling. The font properties only store values,
 * and Font is built from them when ISupportInitialize.EndInit runs. Later changes to them do not
 * show until EndInit runs again. On a key panel the button is selectable but not editable, and
 * toggling flips Checked.
 */
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;

using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;

using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.KeyPanel;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;
using System.Linq;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
    #region RadioButton
    /// <summary>
    /// RadioButton.
    /// </summary>
    [ScriptAdapter(typeof(RadioButtonCFAdapter))]
    public class RadioButton : System.Windows.Forms.RadioButton, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, ISupportInitialize, IKeyPanelEditControl
	{
		private bool m_VisibleDynamicsValue;
		private bool m_VisibleDynamicsActive;
		private bool m_EnabledDynamicsValue;
		private bool m_EnabledDynamicsActive;
		private string m_FontFamily;
		private int m_FontSizePixels;
		private bool m_Bold;
		private bool m_Italic;
		/// <summary>
		/// Stored for the key panel through InEditMode; nothing else in the control reads it.
		/// </summary>
		private bool m_InEditMode;
    
		#region constructor / destructor

		public RadioButton()
			:base()
		{
			// These defaults feed EndInit; until it runs, the control keeps the inherited Font.
			this.FontFamily = "Microsoft Sans Serif";
			this.FontSizePixels = 11;
			this.Bold = false;
			this.Italic = false;
			this.m_VisibleDynamicsValue = true;
			this.m_VisibleDynamicsActive = true;
			this.m_EnabledDynamicsValue = true;
			this.m_EnabledDynamicsActive = true;
		}
		#endregion

		#region properties

		#region new properties

		/// <summary>
		/// Redeclared only to mark Checked for two-way binding; with AutoCheck on, setting it true
		/// clears the other auto-check radio buttons in the same container.
		/// </summary>
		[PeldevioBindable(PeldevioBindingDirection.TwoWay)]
		public new bool Checked
		{
			get
			{
				return base.Checked;
			}
			set
			{
				base.Checked = value;
			}
		}

		[PeldevioLocalizable(true)]
		public override string Text
		{
			get
			{
				return base.Text;
			}
			set
			{
				base.Text = value;
			}
		}

		#endregion

		#region properties of Font Collection editor

		public string FontFamily
		{
			get { return this.m_FontFamily; }
			set { this.m_FontFamily = value; }
		}

		public int FontSizePixels
		{
			get { return this.m_FontSizePixels; }
			set { this.m_FontSizePixels = value; }
		}

		[PeldevioDefaultValue(false)]
		public bool Bold
		{
			get { return this.m_Bold; }
			set { this.m_Bold = value; }
		}

		[PeldevioDefaultValue(false)]
		public bool Italic
		{
			get { return this.m_Italic; }
			set { this.m_Italic = value; }
		}

		/// <summary>
		/// Hides any base EndInit and is reached through the explicit ISupportInitialize.EndInit;
		/// the final argument passed to GetFont is always false.
		/// </summary>
		protected new void EndInit()
		{
			this.Font = TextMeasurementHelper.GetFont(this.FontFamily, this.FontSizePixels, this.Bold, this.Italic, false);
		}
		#endregion

		#region mutual implemented properties from IVisibilityBasedDynamicsSupport

		[PeldevioDefaultValue(true)]
		public bool VisibleDynamicsValue
		{
			get { return this.m_VisibleDynamicsValue; }
			set
			{
				if (this.m_VisibleDynamicsValue == value)
					return;
				this.m_VisibleDynamicsValue = value;
				this.ReevaluateVisibility();
			}
		}

		protected virtual void ReevaluateVisibility()
		{
			// Once DisableVisibleDynamics has run outside design mode, visibility is no longer
			// recomputed.
			if ((!this.m_VisibleDynamicsActive == true))
				return;

			// Visible needs both a true dynamic value and a passing hidden-security check; the
			// check is skipped when the value is false.
			base.Visible = (!this.VisibleDynamicsValue == false) && VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, ((IOwnedControl)this).OwnerForm);		
		}

		protected virtual void DisableVisibleDynamics()
		{
            if (PeldevioDesignerProperties.IsInDesignMode == false)
				this.m_VisibleDynamicsActive = false;
		}

		#endregion

		#region mutual implemented properties from IEnabledBasedDynamicsSupport

		public bool EnabledDynamicsValue
		{
			get { return this.m_EnabledDynamicsValue; }
			set
			{
				// Setting the current value again does not re-evaluate, so security changes alone
				// need ReevaluateEnabled.
				if (this.m_EnabledDynamicsValue == value)
					return;
				this.m_EnabledDynamicsValue = value;
				this.ReevaluateEnabled();
			}
		}

		protected virtual void ReevaluateEnabled()
		{
			if ((!this.m_EnabledDynamicsActive == true))
				return;

			base.Enabled = (!this.EnabledDynamicsValue == false) && VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);
		}

		protected virtual void DisableEnabledDynamics()
		{
            if (PeldevioDesignerProperties.IsInDesignMode == false)
				this.m_EnabledDynamicsActive = false;
		}

		#endregion
		#endregion

		#region methods from System.ComponentModel.ISupportInitialize

		/// <summary>
		/// Nothing is deferred at the start of initialization; all font work happens in EndInit.
		/// </summary>
		void ISupportInitialize.BeginInit()
		{
		}

		void ISupportInitialize.EndInit()
		{
			this.EndInit();
		}
		#endregion

		#region methods from IVisibilityBasedDynamicsSupport

		/// <summary>
		/// The blink members are inert: fixed getters, ignored setters.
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
				return this.VisibleDynamicsValue;
			}
			set
			{
				this.VisibleDynamicsValue = value;
			}
		}

		void IVisibilityBasedDynamicsSupport.ReevaluateVisibility()
		{
			this.ReevaluateVisibility();
		}

		void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics()
		{
			this.DisableVisibleDynamics();
		}
		#endregion

		#region implements IOwnedControl

		/// <summary>
		/// The nearest Form up the parent chain, so a radio button inside a panel still reports its
		/// form; null when there is none.
		/// </summary>
		Form IOwnedControl.OwnerForm
		{
			// Resolved on each read.
			get { return FormHelper.Instance.GetOwnerForm(this) as Form; }
		}
		#endregion

		#region methods from IEnabledBasedDynamicsSupport

		void IEnabledBasedDynamicsSupport.ReevaluateEnabled()
		{
			this.ReevaluateEnabled();
		}

		void IEnabledBasedDynamicsSupport.DisableEnabledDynamics()
		{
			this.DisableEnabledDynamics();
		}
		#endregion

		#region IKeyPanelEditControl Members

		/// <summary>
		/// The key panel may select and toggle the button but never opens an editor for it;
		/// IsSelected always reports true.
		/// </summary>
		bool IKeyPanelEditControl.IsEditable
		{
			get { return false;  }
		}

		bool IKeyPanelEditControl.IsSelectable
		{
			get { return true; }
		}

		bool IKeyPanelEditControl.IsSelected
		{
			get { return true; }
		}

		bool IKeyPanelEditControl.InEditMode
		{
			get
			{
				return this.m_InEditMode;
			}
			set
			{
				this.m_InEditMode = value;
			}
		}

        /// <summary>
        /// Flips Checked and reports success; toggling a checked button leaves it unchecked, even
        /// if no other button in its group is checked.
        /// </summary>
        bool IKeyPanelEditControl.Toggle()
		{
			this.Checked = !this.Checked;
			return true;
		}

        void IKeyPanelEditControl.Select()
		{
			this.Focus();
		}

		bool IKeyPanelEditControl.EnsureEditControlExists()
		{
			return false;
		}

		/// <summary>
		/// Returns false for every key, so the key panel sees no key as consumed here.
		/// </summary>
		bool IKeyPanelEditControl.HandleKeyEvent(TerminalKeyEventArgs key)
		{
			return false;
		}

		/// <summary>
		/// Cancelling has nothing to undo because no edit control is ever created.
		/// </summary>
		void IKeyPanelEditControl.KeyPanelCancelEdit()
		{
		}

		#endregion
	}

	#endregion
}
