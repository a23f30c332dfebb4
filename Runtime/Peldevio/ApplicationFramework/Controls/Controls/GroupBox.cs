using System.ComponentModel;
using Core.Component.Api;
using Core.Component.Api.ComponentModel;
using Core.Controls.Api;
using Core.Controls.Api.Designer;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.Controls {
	/// <summary>
	/// The GroupBox control is a Peldevio version of <see cref="OpenNETCF.Windows.Forms.GroupBox"/>, which implements
	/// additional interfaces; <see cref="ISupportInitialize"/>,
	/// <see cref="IVisibilityBasedDynamicsSupport"/>,
	/// <see cref="IOwnedControl"/> and
	/// <see cref="IEnabledBasedDynamicsSupport"/>.
	/// </summary>
	/// <seealso cref="OpenNETCF.Windows.Forms.GroupBox"/>
	/// <seealso cref="ISupportInitialize"/>
	/// <seealso cref="IVisibilityBasedDynamicsSupport"/>
	/// <seealso cref="IOwnedControl"/>
	/// <seealso cref="IEnabledBasedDynamicsSupport"/>
	[ScriptAdapter(typeof(GroupBoxCFAdapter))]
	public class GroupBox : OpenNETCF.Windows.Forms.GroupBox, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport, ISupportInitialize {
		/// <summary>
		/// Both dynamics values start true, so the control stays visible and enabled until a
		/// dynamics value is changed.
		/// </summary>
		private bool visibleDynamicsValue = true;
		private bool visibleDynamicsSupported = true;
		private bool enabledDynamicsValue = true;
		private bool enabledDynamicsSupported = true;
		private string fontFamily;
		private int fontSizePixels;
		private bool isBold;
		private bool isItalic;

		/// <summary>
		/// Initializes a new instance of the <see cref="GroupBox"/> class.
		/// </summary>
		public GroupBox() {
			// These defaults apply before any designer values. They reach Font only through
			// EndInit.
			this.FontFamily = "Microsoft Sans Serif";
			this.FontSizePixels = 11;
			this.Bold = false;
			this.Italic = false;
		}

		/// <summary>
		/// Gets or sets the name of the font family.
		/// </summary>
		/// <value>The font family name.</value>
		/// <seealso cref="FontSizePixels"/>
		public string FontFamily {
			get { return fontFamily; }
			set { fontFamily = value; }
		}

		/// <summary>
		/// Gets or sets the font size in pixels.
		/// </summary>
		/// <value>The font size in pixels.</value>
		/// <seealso cref="FontFamily" />
		public int FontSizePixels {
			get { return fontSizePixels; }
			set { fontSizePixels = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GroupBox"/> is bold.
		/// </summary>
		/// <value><c>true</c> if bold; otherwise, <c>false</c>.</value>
		[PeldevioDefaultValue(false)]
		public bool Bold {
			get { return isBold; }
			set { isBold = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GroupBox"/> is italic.
		/// </summary>
		/// <value><c>true</c> if italic; otherwise, <c>false</c>.</value>
		[PeldevioDefaultValue(false)]
		public bool Italic {
			get { return isItalic; }
			set { isItalic = value; }
		}

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <returns>The text associated with this control.</returns>
		[PeldevioLocalizable(true)]
		public override string Text {
			get { return base.Text; }
			set { base.Text = value; }
		}

		#region BeginInitialization, EndInitialization

		/// <summary>
		/// Performs initialization processing.
		/// </summary>
		protected virtual void BeginInit() {
		}

		/// <summary>
		/// Performs processing at the end of control initialization.
		/// </summary>
		private void EndInit() {
			// The four font properties take effect only here: Font is built from them once, at the
			// end of initialization. Changing FontFamily, FontSizePixels, Bold or Italic later
			// leaves Font unchanged until EndInit runs again.
			Font = TextMeasurementHelper.GetFont(FontFamily, FontSizePixels, Bold, Italic, false);
		}

		#endregion

		#region Visibility dynamics

		/// <summary>
		/// Gets or sets a value indicating that Visible property is dynamic.
		/// </summary>
		/// <value>
		/// 	<c>true</c> if <see cref="Control.Visible"/> has dynamics support; otherwise, <c>false</c>.
		/// </value>
		[PeldevioDefaultValue(true)]
		public bool VisibleDynamicsValue {
			get { return visibleDynamicsValue; }
			set {
				// When the value is unchanged, nothing is re-evaluated. If the security level
				// changes, call ReevaluateVisibility directly.
				if (visibleDynamicsValue == value) {
					return;
				}
				visibleDynamicsValue = value;
				ReevaluateVisibility();
			}
		}

		/// <summary>
		/// Called when <see cref="VisibleDynamicsValue"/> property value changes.
		/// </summary>
		protected virtual void ReevaluateVisibility() {
			// Once disabled, visibility dynamics never touch Visible again. No shown code turns
			// the support back on.
			if (!visibleDynamicsSupported) {
				return;
			}
			// The control is shown only when both the dynamics value and the security check pass.
			// A false from either one hides it, whatever Visible was set to before.
			this.Visible = VisibleDynamicsValue &&
			               VisibilityBasedDynamicsHelper.HasHiddenSecurity(this, ((IOwnedControl)this).OwnerForm);
		}

		/// <summary>
		/// Disables support for <see cref="VisibleDynamicsValue"/> property.
		/// </summary>
		protected virtual void DisableVisibleDynamics() {
			// In design mode the request is ignored, so the dynamics stay active at design time.
			if (!PeldevioDesignerProperties.IsInDesignMode) {
				visibleDynamicsSupported = false;
			}
		}

		#endregion

		#region Enabled dynamics
		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="GroupBox"/>
		/// is enabled.
		/// </summary>
		/// <value><c>true</c> if enabled; otherwise, <c>false</c>.</value>
		public bool EnabledDynamicsValue {
			get { return enabledDynamicsValue; }
			set {
				// When the value is unchanged, nothing is re-evaluated. If the security level
				// changes, call ReevaluateEnabled directly.
				if (enabledDynamicsValue == value) {
					return;
				}
				enabledDynamicsValue = value;
				ReevaluateEnabled();
			}
		}

		/// <summary>
		/// Called when <see cref="EnabledDynamicsValue"/> property value changes.
		/// </summary>
		protected virtual void ReevaluateEnabled() {
			// Once disabled, enabled dynamics never touch Enabled again.
			if (!enabledDynamicsSupported) {
				return;
			}
			// The control is enabled only when both the dynamics value and the security check
			// pass.
			this.Enabled = EnabledDynamicsValue &&
			               VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);
		}

		/// <summary>
		/// Disables support for <see cref="EnabledDynamicsValue"/> property.
		/// </summary>
		protected virtual void DisableEnabledDynamics() {
			// In design mode the request is ignored, so the dynamics stay active at design time.
			if (!PeldevioDesignerProperties.IsInDesignMode) {
				enabledDynamicsSupported = false;
			}
		}

		#endregion

		#region ISupportInitialize Members

		/// <summary>
		/// The designer-generated BeginInit/EndInit calls are routed here, which is what applies
		/// the font.
		/// </summary>
		void ISupportInitialize.BeginInit() {
			BeginInit();
		}

		void ISupportInitialize.EndInit() {
			EndInit();
		}

		#endregion

		#region IVisibilityBasedDynamicsSupport

		/// <summary>
		/// Blinking is not supported. Setters discard their values and getters always return fixed
		/// values.
		/// </summary>
		bool IVisibilityBasedDynamicsSupport.IsBlinkEnabled {
			get { return false; }
			set { }
		}

		int IVisibilityBasedDynamicsSupport.BlinkInterval {
			get { return 0; }
			set { }
		}

		bool IVisibilityBasedDynamicsSupport.BlinkDynamicsValue {
			get { return false; }
			set { }
		}

		bool IVisibilityBasedDynamicsSupport.VisibleDynamicsValue {
			get { return VisibleDynamicsValue; }
			set { VisibleDynamicsValue = value; }
		}

		void IVisibilityBasedDynamicsSupport.ReevaluateVisibility() {
			ReevaluateVisibility();
		}

		void IVisibilityBasedDynamicsSupport.DisableVisibleDynamics() {
			DisableVisibleDynamics();
		}

		#endregion

		#region IOwnedControl

		Form IOwnedControl.OwnerForm {
			// Walks up the parent chain to the nearest Form, so a group box nested inside another
			// container still reports its form; null when there is none.
			get { return FormHelper.Instance.GetOwnerForm(this) as Form; }
		}

		#endregion

		#region IEnabledBasedDynamicsSupport

		void IEnabledBasedDynamicsSupport.ReevaluateEnabled() {
			ReevaluateEnabled();
		}

		void IEnabledBasedDynamicsSupport.DisableEnabledDynamics() {
			DisableEnabledDynamics();
		}

		#endregion
	}
}
