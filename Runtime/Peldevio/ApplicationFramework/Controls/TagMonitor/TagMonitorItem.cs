/*
 * Presents one tag as a row of the tag monitor and adapts it to AlphaNumericLogic, which formats,
 * validates and edits the tag's value. Values flow in from the tag's ValueChange event (subscribed
 * only between OnActivated and OnDeactivated) into the logic. The logic's ValueChanged then raises
 * a PropertyChanged for all properties on the UI thread. Committed edits come back through
 * IAlphaNumericGUI.FireOnValueChange and are written to the tag. The class is also the GUI side
 * the logic calls for focus, text and value range; most of that interface's other members throw
 * NotSupportedException. Dispose detaches from the tag and disposes the edit box.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.MultiLanguage;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Controls;
using Peldevio.ApplicationFramework.Controls.Logic;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Resources.Texts;
using Resco.Controls.SmartGrid;
using Core.Controls.Api.Lifecycle;
using Core.Component.Api.ComponentModel;
using Core.Api.Service;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Controls.TagMonitor
{
	public sealed class TagMonitorItem : NotifyPropertyChangedCF, IAlphaNumericGUI, IHibernation, IDisposable
	{
		/// <summary>
		/// Lowest value per CLR type, as a double, that the logic receives as MinValue; bool maps
		/// to 0 and string to 0.
		/// </summary>
		public static readonly Dictionary<Type, double> MinDictionary;

		/// <summary>
		/// Highest value per type; bool allows 0 to 1, and string has 0 as both its lower and upper
		/// bound.
		/// </summary>
		public static readonly Dictionary<Type, double> MaxDictionary;

		private readonly IBasicTag tag;
		private readonly AlphaNumericLogic alphaNumericLogic;
		private readonly TagMonitorEditValue editValue;

		private SolidBrush backgroundBrush;
		private SolidBrush foregroundBrush;

		static TagMonitorItem()
		{
			Dictionary<Type, double> minDictionary = new Dictionary<Type, double>();
			minDictionary.Add(typeof(double), double.MinValue);
			minDictionary.Add(typeof(short), short.MinValue);
			minDictionary.Add(typeof(int), int.MinValue);
			minDictionary.Add(typeof(long), long.MinValue);
			minDictionary.Add(typeof(ushort), ushort.MinValue);
			minDictionary.Add(typeof(uint), uint.MinValue);
			minDictionary.Add(typeof(ulong), ulong.MinValue);
			minDictionary.Add(typeof(float), float.MinValue);
			minDictionary.Add(typeof(bool), 0);
			minDictionary.Add(typeof(string), 0);
			MinDictionary = minDictionary;

			Dictionary<Type, double> maxDictionary = new Dictionary<Type, double>();
			maxDictionary.Add(typeof(double), double.MaxValue);
			maxDictionary.Add(typeof(short), short.MaxValue);
			maxDictionary.Add(typeof(int), int.MaxValue);
			maxDictionary.Add(typeof(long), long.MaxValue);
			maxDictionary.Add(typeof(ushort), ushort.MaxValue);
			maxDictionary.Add(typeof(uint), uint.MaxValue);
			maxDictionary.Add(typeof(ulong), ulong.MaxValue);
			maxDictionary.Add(typeof(float), float.MaxValue);
			maxDictionary.Add(typeof(bool), 1);
			maxDictionary.Add(typeof(string), 0);
			MaxDictionary = maxDictionary;
		}

		public TagMonitorItem(TagMonitor tagMonitor, IBasicTag tag, Controls.Form ownerForm)
		{
			Assert.IsNotNull(tagMonitor);
			Assert.IsNotNull(tag);
			Assert.IsNotNull(ownerForm);

			this.tag = tag;

			alphaNumericLogic = new AlphaNumericLogic(this);
			// InternalValueType requires the tag's value to be a VariantValue wrapping a non-null
			// value at construction time.
			alphaNumericLogic.DisplayFormat = GetDisplayFormat(InternalValueType);
			alphaNumericLogic.ValueChanged += new EventHandler<ValueChangedEventArgs>(OnValueChanged);
			alphaNumericLogic.Value = this.tag.Value;

			// Created last, because the edit box reads the display format set on the logic above.
			editValue = new TagMonitorEditValue(tagMonitor, alphaNumericLogic, ownerForm);
		}

		public string Name
		{
			get { return tag.Name; }
		}

		public string Address
		{
			// Returns the ItemID of the first active connected data item, or an empty string when
			// there are none.
			get { return GetFirstActiveConnectedTagAddress(); }
		}

		public string Text
		{
			get { return alphaNumericLogic.Text; }
		}

		[PeldevioDefaultValue(typeof(SolidBrush), ";;None")]
		public SolidBrush BackgroundBrush
		{
			get { return backgroundBrush; }
			set 
			{
				// A null brush becomes a brush of Color.Empty, so the getter never returns null
				// after a set.
				if (value == null)
					value = new SolidBrush(Color.Empty);

				// Skipping equal brushes avoids raising a change notification when nothing has
				// changed.
				if (value.Equals(backgroundBrush)) 
					return;

				SetAndFirePropertyChanged("BackgroundBrush", ref backgroundBrush, value);
			}
		}

		[PeldevioDefaultValue(typeof(SolidBrush), ";;None")]
		public SolidBrush ForegroundBrush
		{
			get { return foregroundBrush; }
			set 
			{
				if (value == null)
					value = new SolidBrush(Color.Empty);

				if (value.Equals(foregroundBrush)) 
					return;

				SetAndFirePropertyChanged("ForegroundBrush", ref foregroundBrush, value);
			}
		}

		public void EditValue(Cell cell)
		{
			Assert.IsNotNull(cell);
			editValue.Edit(cell);
		}

		/// <summary>
		/// For example int, bool and long map to Integer, which makes the edit box numeric; string
		/// and DateTime map to String.
		/// </summary>
		public static AnalogNumericDisplayFormat GetDisplayFormat(Type valueType)
		{
			if (valueType == typeof(string))
				return AnalogNumericDisplayFormat.String;
			if (valueType == typeof(DateTime))
				return AnalogNumericDisplayFormat.String;
			if (valueType == typeof(float))
				return AnalogNumericDisplayFormat.Decimal;
			if (valueType == typeof(double))
				return AnalogNumericDisplayFormat.Decimal;			
			return AnalogNumericDisplayFormat.Integer;
		}

		private string GetFirstActiveConnectedTagAddress()
		{
			IEnumerable<IDataItem> dataItems = tag.GetConnectedDataItems(Core.Api.DataSource.AccessRights.None);
			if (dataItems != null)
			{
				foreach (IDataItem dataItem in dataItems)
					if (dataItem.IsActive)
						return dataItem.ItemID;
			}
			return string.Empty;
		}

		private Type InternalValueType
		{
			get
			{
				VariantValue value = tag.Value as VariantValue;
				// The wrapped value's runtime type, not the VariantValue's, selects the display
				// format and the range.
				return value.Value.GetType();
			}
		}

		private double MinValueDouble
		{
			get
			{
				double val;
				// Types missing from the dictionary, such as DateTime, leave val at 0, so such a
				// tag reports 0 as both its minimum and maximum.
				MinDictionary.TryGetValue(InternalValueType, out val);
				return val;
			}
		}

		private double MaxValueDouble
		{
			get
			{
				double val;
				MaxDictionary.TryGetValue(InternalValueType, out val);
				return val;
			}
		}
		#region Event Handling

		private void OnValueChanged(object sender, ValueChangedEventArgs e)
		{
			// Logic value changes can arrive on a non-UI thread; the handler re-invokes itself on
			// the UI thread before notifying.
			if (PeldevioApplication.InvokeRequired)
			{
				PeldevioApplication.InvokeSynchronized(new EventHandler<ValueChangedEventArgs>(this.OnValueChanged), new object[] { sender, e });
				return;
			}
			// An empty property name signals that every property may have changed, so bound views
			// refresh Text and the rest.
			FirePropertyChanged("");
		}

		private void OnTagValueChanged(object sender, ValueChangedEventArgs e)
		{
			// Setting the logic's value leads to OnValueChanged, which updates the display.
			alphaNumericLogic.Value = tag.Value;
		}
		#endregion

		#region IAlphaNumericGUI Members

		bool IAlphaNumericGUI.IsFocused()
		{
			return editValue.Focused;
		}

		void IAlphaNumericGUI.Focus()
		{
			editValue.Focus();
		}

		void IAlphaNumericGUI.SelectAll()
		{
			editValue.SelectAll();
		}

		void IAlphaNumericGUI.MoveFocus() { }

		string IAlphaNumericGUI.Text
		{
			// editValue is still unassigned while the constructor sets DisplayFormat and Value on
			// the logic. Calls arriving then read empty text, and their writes are dropped.
			get { return editValue == null ? string.Empty : editValue.Text; }
			set { if (editValue != null) editValue.Text = value; }
		}

		string IAlphaNumericGUI.SelectedText
		{
			get { throw new NotSupportedException(); }
		}

		bool IAlphaNumericGUI.ValueOutOfRangeHigh
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		bool IAlphaNumericGUI.ValueOutOfRangeLow
			{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		AnalogNumericDisplayFormat IAlphaNumericGUI.DisplayFormat
		{
			get { return alphaNumericLogic.DisplayFormat; }
			set { throw new NotSupportedException(); }
		}

		int IAlphaNumericGUI.NumberOfDecimals
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		int IAlphaNumericGUI.MaxNumberOfCharacters
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		bool IAlphaNumericGUI.LimitNumberOfCharacters
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		bool IAlphaNumericGUI.ZeroFill
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		double IAlphaNumericGUI.MinValue
		{
			get { return MinValueDouble;}
			set { throw new NotSupportedException(); }
		}

		double IAlphaNumericGUI.MaxValue
		{
			get { return MaxValueDouble; }
			set { throw new NotSupportedException(); }
		}

		bool IAlphaNumericGUI.ValidateValueOnInput
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		bool IAlphaNumericGUI.ValidateValueOnDisplay
		{
			get { throw new NotSupportedException(); }
			set { throw new NotSupportedException(); }
		}

		string IAlphaNumericGUI.Prefix
		{
			get { return string.Empty; }
			set { throw new NotSupportedException(); }
		}

		string IAlphaNumericGUI.Suffix
		{
			get { return string.Empty; }
			set { throw new NotSupportedException(); }
		}

		void IAlphaNumericGUI.ShowError(string message)
		{
			// Uses the registered message box service when there is one, and falls back to a plain
			// WinForms message box otherwise.
			IMessageBoxServiceCF service = ServiceContainerCF.GetServiceSafe<IMessageBoxServiceCF>();
			if (service != null)
				service.Show(message, TextsCF.Error.GetTranslation(), true, true, null);
			else
				MessageBox.Show(message);
		}

		void IAlphaNumericGUI.FireOnValueChange(object newValue)
		{
			// The logic calls this when an edit is committed, so the new value goes straight to
			// the tag.
			tag.Value = newValue;
		}

		IDataItemProxy IAlphaNumericGUI.DataItem
		{
			get { throw new NotSupportedException(); }
		}

		Type IAlphaNumericGUI.GetTypeOfValueSource()
		{
			return InternalValueType;
		}
		#endregion

		public void Dispose()
		{
			// Detaches from the tag first so no value event reaches a disposed edit box, then
			// disposes the box, which detaches itself from the logic.
			OnDeactivated();
			((IDisposable)editValue).Dispose();
		}

		public void OnActivated()
		{
			// Changes made while deactivated were not observed, so the current value is reloaded
			// before listening again.
			alphaNumericLogic.Value = tag.Value;
			tag.ValueChange += OnTagValueChanged;
		}

		public void OnDeactivated()
		{
			tag.ValueChange -= OnTagValueChanged;
		}
		
	}
}
