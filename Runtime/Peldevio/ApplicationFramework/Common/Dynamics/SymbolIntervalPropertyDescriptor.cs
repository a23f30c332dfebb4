/*
 * Exposes one field of a SymbolInterval to data binding, chosen by the descriptor's name: Start,
 * End, or the value's SymbolName or Transparent flag. GetValue, PropertyType and SetValue each
 * switch on the name against the public constants. A name outside those cases reads as null,
 * reports a null property type and ignores writes. Values cannot be reset, and
 * ShouldSerializeValue always reports false.
 */
using System;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Common.Dynamics
{
	public class SymbolIntervalPropertyDescriptor : PropertyDescriptor
	{
		#region Constructor
		public SymbolIntervalPropertyDescriptor(string name)
			: base(name, null)
		{
		}
		#endregion

		#region Public fields

		public const string StartString = "Start";
		public const string EndString = "End";
		public const string ValueSymbolNameString = "Value.SymbolName";
		public const string ValueTransparentString = "Value.Transparent";
		public const string ValueLockAspectRatioString = "Value.LockAspectRatio";

		#endregion


		#region PropertyDescriptor Overrides

		public override bool CanResetValue(object component)
		{
			return false;
		}

		public override Type ComponentType
		{
			get
			{
				return typeof(SymbolInterval);
			}
		}

		public override object GetValue(object component)
		{
			var symInt = component as SymbolInterval;
			// A component that is not a SymbolInterval reads as null rather than throwing.
			if (symInt == null) return null;

			switch (Name)
			{
				case StartString:
					return symInt.Start;
				case EndString:
					return symInt.End;
				case ValueSymbolNameString:
					return symInt.Value == null ? null : symInt.Value.SymbolName;
				case ValueTransparentString:
					// Transparent is boxed explicitly so both branches of the conditional have
					// type object. A missing Value yields null.
					return symInt.Value == null ? null : (object)symInt.Value.Transparent;
			}

			return null;
		}

		public override bool IsReadOnly
		{
			get { return false; }
		}

		public override Type PropertyType
		{
			get
			{
				switch (Name)
				{
					case StartString:
					case EndString:
						return typeof(double);
					case ValueSymbolNameString:
						return typeof(string);
					case ValueTransparentString:
						return typeof(bool);
					case ValueLockAspectRatioString:
						return typeof(bool);
				}

				return null;
			}
		}

		public override void ResetValue(object component)
		{

		}

		public override void SetValue(object component, object value)
		{
			var symInt = component as SymbolInterval;
			// IsReadOnly is false in this class, so here the guard only stops components that are
			// not a SymbolInterval.
			if (IsReadOnly || symInt == null) return;

			switch (Name)
			{
				case StartString:
					// Unboxing needs the exact type: Start and End need a boxed double, so a boxed
					// int throws InvalidCastException.
					symInt.Start = (double)value;
					break;
				case EndString:
					symInt.End = (double)value;
					break;
				case ValueSymbolNameString:
					// These two cases write into the existing Value object, so they need a
					// non-null Value.
					symInt.Value.SymbolName = (string)value;
					break;
				case ValueTransparentString:
					symInt.Value.Transparent = (bool)value;
					break;
			}
		}

		public override bool ShouldSerializeValue(object component)
		{
			return false;
		}
		#endregion
	}
}
