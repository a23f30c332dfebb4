/*
 * A progress bar with a fixed look (lime block bar, no value or percent text) whose visibility and
 * enabled state follow dynamic values. Each value is combined with a security check against the
 * owning form. Disabling dynamics outside design mode freezes the current state, and the blink
 * members of the visibility interface do nothing.
 */
using System.Drawing;
using System.Windows.Forms;

using Core.Component.Api.ComponentModel;
using Core.Controls.Api.Designer;

using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.ProgressBar;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Controls.Script;

namespace Peldevio.ApplicationFramework.Controls.Controls
{
	#region ProgressBar

	/// <summary>
	/// ProgressBar.
	/// </summary>
	[ScriptAdapter(typeof(ProgressBarCFAdapter))]
	public class ProgressBar : CustomProgressBar, IVisibilityBasedDynamicsSupport, IOwnedControl, IEnabledBasedDynamicsSupport
	{
		private bool m_VisibleDynamicsValue;
		/// <summary>
		/// While false, ReevaluateVisibility returns without touching Visible; it is cleared only
		/// by DisableVisibleDynamics outside design mode and is never set back.
		/// </summary>
		private bool m_VisibleDynamicsActive;
		private bool m_EnabledDynamicsValue;
		private bool m_EnabledDynamicsActive;

		public ProgressBar() : base()
		{
			this.ShowValueText = false;
			this.ShowPercentValueText = false;
			this.BarColor = Color.Lime;
			this.BarGradientColor = Color.Lime;
			this.DrawStyle = DrawStyle.Block;
			this.GradientStyle = GradientStyle.RightOnly;
			this.m_VisibleDynamicsValue = true;
			this.m_VisibleDynamicsActive = true;
			this.m_EnabledDynamicsValue = true;
			this.m_EnabledDynamicsActive = true;
		}

		#region Properties

		/// <summary>
		/// Redeclared so the value can carry the one-way binding attribute; reads and writes go to
		/// the base bar.
		/// </summary>
		[PeldevioBindable(PeldevioBindingDirection.OneWay)]
		public int Value
		{
			get { return base.Value; }
			set { base.Value = value; }
		}

		#region mutual implemented properties from IVisibilityBasedDynamicsSupport

		[PeldevioDefaultValue(true)]
		public bool VisibleDynamicsValue
		{
			get { return this.m_VisibleDynamicsValue; }
			set
			{
				// An unchanged value skips re-evaluation, so a change in security alone needs an
				// explicit ReevaluateVisibility call to take effect.
				if (this.m_VisibleDynamicsValue == value)
					return;
				this.m_VisibleDynamicsValue = value;
				this.ReevaluateVisibility();
			}
		}

		protected virtual void ReevaluateVisibility()
		{
			if ((!this.m_VisibleDynamicsActive == true))
				return;

		    // Visible is true only when the dynamic value is true and the hidden-security check
		    // passes; && skips the security lookup when the value is already false.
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

			// Same rule as visibility: Enabled needs both a true dynamic value and a passing
			// disabled-security check for the owning form.
			base.Enabled = (!this.EnabledDynamicsValue == false) && VisibilityBasedDynamicsHelper.HasDisabledSecurity(this, ((IOwnedControl)this).OwnerForm);
		}

		protected virtual void DisableEnabledDynamics()
		{
            if (PeldevioDesignerProperties.IsInDesignMode == false)
				this.m_EnabledDynamicsActive = false;
		}

		#endregion

		#endregion

		#region methods from IVisibilityBasedDynamicsSupport

		/// <summary>
		/// Blinking is not supported here: getters return fixed values and setters discard what
		/// they are given.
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
		/// The nearest Form up the parent chain, so a progress bar inside a panel still reports its
		/// form; null when there is none.
		/// </summary>
		Form IOwnedControl.OwnerForm
		{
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
	}
	#endregion
}
