/*
 * Wraps a platform-created roller panel as a value selector that can be bound to data. Value is
 * stored as a VariantValue. Setting it raises PropertyChanged with an empty name and asks
 * MultiTextLogicCF to select the matching item. When the user changes the selection, the panel's
 * event makes MultiTextLogicCF derive Value from that selection, and SelectedValueChanged is then
 * raised. The m_IsUpdating flag is set around programmatic changes to the items, texts or binding,
 * so selection events raised by the panel during those changes are not fed back into Value. The
 * interval mapper supplies the intervals kept in step by the synchronizer and used by
 * MultiTextLogicCF.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Core.Api.DataSource;
using Core.Api.DI.PlatformFactory;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Dynamics;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.PropertyChangeHelpers;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Controls.Script;
using Peldevio.ApplicationFramework.Interfaces;
namespace Peldevio.ApplicationFramework.Controls.RollerPanel
{
	[ScriptAdapter(typeof(RollerPanelCFAdapter))]
	public class RollerPanelHostCF : RollerPanelHostBaseCF, INotifyPropertyChanged, IValueSelector, IValue
	{
		public event EventHandler SelectedValueChanged;

		private readonly NotifyPropertyChangedHelperCF m_NotifyPropertyChangedHelper;

		private readonly MultiTextLogicCF m_MultiTextLogic;

		private readonly IntervalsSynchronizerCF<IInterval<string>> m_IntervalsSynchronizer;

		/// <summary>
		/// While true, RollerPanelCF_SelectedValueChanged ignores panel selection events. It also
		/// blocks re-entrant Texts assignments.
		/// </summary>
		private bool m_IsUpdating;

		private bool m_IsDisposed;

		private IRollerPanel m_RollerPanel;

		private StringIntervalMapperCF m_IntervalMapper;

		private VariantValue m_Value;

		[PeldevioLocalizable(true)]
		public string Title
		{
			get
			{
				return this.RollerPanel.Title;
			}
			set
			{
				this.RollerPanel.Title = value;
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public override string Text
		{
			get
			{
				object selectedItem;
				// An empty selection reads as an empty string, not null.
				if ((selectedItem = this.RollerPanel.SelectedItem) != null)
				{
					return selectedItem.ToString();
				}
				return string.Empty;
			}
		}

		[ComplexDefaultValue]
		public StringIntervalMapperCF IntervalMapper
		{
			get
			{
				if (this.m_IntervalMapper == null)
				{
					// Created through the setter so that the synchronizer and MultiTextLogicCF are
					// wired to the new mapper.
					this.IntervalMapper = new StringIntervalMapperCF();
				}
				return this.m_IntervalMapper;
			}
			set
			{
				this.m_IntervalMapper = value;
				this.m_IntervalsSynchronizer.Intervals = this.m_IntervalMapper.Intervals;
				this.m_MultiTextLogic.StringIntervalMapper = this.IntervalMapper;
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public BindingList<string> Texts
		{
			get
			{
				return this.m_IntervalsSynchronizer.Texts;
			}
			set
			{
				// A null list is ignored, and so is any assignment made while another update is in
				// progress.
				if (value == null)
				{
					return;
				}
				if (this.m_IsUpdating)
				{
					return;
				}
				// The guard keeps the panel's selection events, raised while strings are replaced,
				// from overwriting Value. The selection is then re-derived from the current Value.
				this.m_IsUpdating = true;
				this.m_IntervalsSynchronizer.Texts = value;
				this.m_MultiTextLogic.UpdateStringsInControl();
				this.UpdateSelectedItemBasedOnValue();
				this.m_IsUpdating = false;
			}
		}

		[PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get
			{
				return this.m_Value;
			}
			set
			{
				VariantValue variantValue = new VariantValue(value);
				// Assigning an equal value does nothing and raises no event.
				if (this.m_Value == variantValue)
				{
					return;
				}
				this.m_Value = variantValue;
				// The empty property name signals a change to the object as a whole rather than to
				// one named property.
				this.m_NotifyPropertyChangedHelper.FirePropertyChanged("");
				this.UpdateSelectedItemBasedOnValue();
			}
		}

		protected virtual object SelectedItem
		{
			get
			{
				return this.RollerPanel.SelectedItem;
			}
			set
			{
				this.RollerPanel.SelectedItem = value;
			}
		}

		private IRollerPanel RollerPanel
		{
			get
			{
				return (IRollerPanel)this.HostedControl;
			}
		}

		public int GetTitleHeight()
		{
			return ((IRollerPanelIde)this.RollerPanel).GetTitleHeight();
		}

		public bool ShouldSerializeIntervalMapper()
		{
			// Designer serialization of the mapper happens only when it holds at least one
			// interval.
			return this.IntervalMapper != null && this.IntervalMapper.Intervals != null && this.IntervalMapper.Intervals.Count != 0;
		}

		public void ResetIntervalMapper()
		{
			// A fresh mapper replaces the current one only when there is something to reset.
			if (this.ShouldSerializeIntervalMapper())
			{
				this.IntervalMapper = new StringIntervalMapperCF();
			}
		}

		event PropertyChangedEventHandler INotifyPropertyChanged.PropertyChanged
		{
			add
			{
				this.m_NotifyPropertyChangedHelper.PropertyChanged += value;
			}
			remove
			{
				this.m_NotifyPropertyChangedHelper.PropertyChanged -= value;
			}
		}

		object IValue.Value
		{
			get
			{
				return this.Value;
			}
			set
			{
				this.Value = value;
			}
		}

		event EventHandler<ValueChangedEventArgs> IValue.ValueChange
		{
			add
			{
			}
			remove
			{
			}
		}

		object IValueSelector.SelectedItem
		{
			get
			{
				return this.SelectedItem;
			}
			set
			{
				this.SelectedItem = value;
			}
		}

		bool IValueSelector.IsInitialized
		{
			get
			{
				return this.m_IsInitialized;
			}
		}

		public RollerPanelHostCF()
		{
			this.m_NotifyPropertyChangedHelper = new NotifyPropertyChangedHelperCF(this);
			this.m_MultiTextLogic = new MultiTextLogicCF(this);
			this.m_IntervalsSynchronizer = new IntervalsSynchronizerCF<IInterval<string>>();
			this.m_IsUpdating = false;
		}

		protected override Control CreateHostedControl()
		{
			// The typed reference is kept so Dispose can unsubscribe from the same panel.
			this.m_RollerPanel = ServiceContainerCF.GetService<IPlatformFactoryService>().Create<IRollerPanel>();
			this.m_RollerPanel.SelectedValueChanged += new EventHandler(this.RollerPanelCF_SelectedValueChanged);
			return this.m_RollerPanel as Control;
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			// Height always follows the host, but width only off WinCE.
			if (!PeldevioApplication.IsWinCEPlatform)
			{
				this.HostedControl.Width = base.Width;
			}
			this.HostedControl.Height = base.Height;
		}

		protected override void OnBindingContextChanged(EventArgs e)
		{
			// The previous flag is saved and restored so that an outer update stays guarded. The
			// binding change may push values that trigger selection events.
			bool wasUpdating = this.m_IsUpdating;
			this.m_IsUpdating = true;
			base.OnBindingContextChanged(e);
			this.m_MultiTextLogic.UpdateSelectedItemBasedOnValue();
			this.m_IsUpdating = wasUpdating;
		}

		protected override void EndInit()
		{
			base.EndInit();
			// Reapplies the mapper once initialization ends, so MultiTextLogicCF uses whatever
			// mapper was set during it.
			this.m_MultiTextLogic.StringIntervalMapper = this.IntervalMapper;
		}

		protected virtual void Add(object item)
		{
			// The flag is saved and restored as in OnBindingContextChanged, so selection events
			// raised while items change do not alter Value.
			bool wasUpdating = this.m_IsUpdating;
			this.m_IsUpdating = true;
			this.RollerPanel.Add(item);
			this.m_IsUpdating = wasUpdating;
		}

		protected virtual void Clear()
		{
			bool wasUpdating = this.m_IsUpdating;
			this.m_IsUpdating = true;
			this.RollerPanel.Clear();
			this.m_IsUpdating = wasUpdating;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
			{
				// The flag makes repeated Dispose calls release the helpers and unsubscribe only
				// once.
				if (!this.m_IsDisposed)
				{
					if (this.m_MultiTextLogic != null)
					{
						this.m_MultiTextLogic.DisposeDisposable();
					}
					if (this.m_IntervalMapper != null)
					{
						this.m_IntervalMapper.Dispose();
					}
					if (this.m_RollerPanel != null)
					{
						this.m_RollerPanel.SelectedValueChanged -= new EventHandler(this.RollerPanelCF_SelectedValueChanged);
					}
					this.m_IsDisposed = true;
				}
			}
			base.Dispose(disposing);
		}

		private void FireSelectedValueChanged()
		{
			if (this.SelectedValueChanged != null)
			{
				this.SelectedValueChanged(this, EventArgs.Empty);
			}
		}

		private void RollerPanelCF_SelectedValueChanged(object sender, EventArgs e)
		{
			// Selection changes caused by this host's own updates neither rewrite Value nor raise
			// SelectedValueChanged.
			if (this.m_IsUpdating)
			{
				return;
			}
			this.m_MultiTextLogic.SetValueBasedOnSelection();
			this.FireSelectedValueChanged();
		}

		private void UpdateSelectedItemBasedOnValue()
		{
			this.m_MultiTextLogic.UpdateSelectedItemBasedOnValue();
		}

		void IValueSelector.Add(object item)
		{
			this.Add(item);
		}

		void IValueSelector.Clear()
		{
			this.Clear();
		}
	}
}
