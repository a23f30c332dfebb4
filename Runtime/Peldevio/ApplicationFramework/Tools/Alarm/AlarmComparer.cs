/*
 * Decides whether a new variant value should raise an alarm, using a comparer chosen from the
 * runtime type of the trigger value passed to the constructor. Int, double and decimal values get
 * a typed comparer holding that value, and a bool gets a BoolComparer. TrigAlarm dispatches on
 * Type to the matching comparer, except in rate-of-change modes, which compare the new and old
 * Double values directly. BestFit turns text into the most specific of bool, int, decimal or
 * double.
 */
using System;
using System.Globalization;
using Peldevio.ApplicationFramework.Common.Boundary;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Alarm
{
	public class AlarmComparer
	{
		public enum DataType
		{
			Bool,
			Int,
			Double,
			Decimal
		}

		private readonly IntComparer _IntComparer;

		private readonly DoubleComparer _DoubleComparer;

		private readonly DecimalComparer _DecimalComparer;

		private readonly BoolComparer _BoolComparer;

		private ComparerTypes _ComparerType;

		private DataType _DataType;

		public object TriggerValue
		{
			get
			{
				// CheckComparers is true when any typed comparer was created; when none exists,
				// null is returned.
				if (!CheckComparers())
				{
					return null;
				}
				switch (_DataType)
				{
					case DataType.Int:
						return ((ComparerBase<int>)_IntComparer).Value;
					case DataType.Double:
						return ((ComparerBase<double>)_DoubleComparer).Value;
					case DataType.Decimal:
						return ((ComparerBase<decimal>)_DecimalComparer).Value;
					case DataType.Bool:
						return _BoolComparer.Value;
					default:
						return null;
				}
			}
		}

		public ComparerTypes ComparerType
		{
			get
			{
				return _ComparerType;
			}
			set
			{
				if (_ComparerType == value)
				{
					return;
				}
				_ComparerType = value;
			}
		}

		public DataType Type
		{
			get
			{
				return _DataType;
			}
			set
			{
				if (_DataType == value)
				{
					return;
				}
				_DataType = value;
			}
		}

		public AlarmComparer(object value, ComparerTypes comparerType)
		{
			_ComparerType = comparerType;
			// Only int, double, decimal and bool are recognised; any other object, including null,
			// creates no comparer and leaves _DataType at its default, Bool.
			if (value is int intValue)
			{
				_IntComparer = new IntComparer(intValue, 0);
				_DataType = DataType.Int;
			}
			else if (value is double doubleValue)
			{
				_DoubleComparer = new DoubleComparer(doubleValue, 0.0);
				_DataType = DataType.Double;
			}
			else if (value is decimal decimalValue)
			{
				_DecimalComparer = new DecimalComparer(decimalValue, decimal.Zero);
				_DataType = DataType.Decimal;
			}
			else if (value is bool)
			{
				_BoolComparer = new BoolComparer();
				_DataType = DataType.Bool;
			}
		}

		private bool CheckComparers()
		{
			if (_BoolComparer == null && _DoubleComparer == null && _DecimalComparer == null)
			{
				return _IntComparer != null;
			}
			return true;
		}

		public bool TrigAlarm(VariantValue value, VariantValue oldValue)
		{
			// Rate-of-change modes ignore the trigger value and Type: with value 5 and oldValue 3,
			// RoC_Increase returns true and RoC_Decrease false.
			if (ComparerType == ComparerTypes.RoC_Increase)
			{
				return value.Double > oldValue.Double;
			}
			if (ComparerType == ComparerTypes.RoC_Decrease)
			{
				return value.Double < oldValue.Double;
			}
			return Type switch
			{
				DataType.Int => _IntComparer.Compare(value.Int, ComparerType), 
				DataType.Double => _DoubleComparer.Compare(value.Double, ComparerType), 
				DataType.Decimal => _DecimalComparer.Compare(value.Decimal, ComparerType), 
				DataType.Bool => _BoolComparer.Compare(value.Bool, ComparerType), 
				_ => false, 
			};
		}

		public static object BestFit(string value)
		{
			// Null and empty text are returned unchanged.
			if (string.IsNullOrEmpty(value))
			{
				return value;
			}
			try
			{
				return bool.Parse(value);
			}
			catch
			{
			}
			// Int is tried before decimal, so "42" gives an int, while "3000000000" overflows int
			// and falls through to decimal.
			try
			{
				return int.Parse(value);
			}
			catch
			{
			}
			// Each number type is tried first in the current culture, then with invariant
			// formatting.
			try
			{
				return decimal.Parse(value);
			}
			catch
			{
			}
			try
			{
				return decimal.Parse(value, (IFormatProvider)CultureInfo.InvariantCulture.NumberFormat);
			}
			catch
			{
			}
			// Decimal comes before double, so plain fractions return as decimal; double is reached
			// for text like "1e5", whose exponent the default decimal style rejects, giving
			// 100000.
			try
			{
				return double.Parse(value);
			}
			catch
			{
			}
			try
			{
				return double.Parse(value, (IFormatProvider)CultureInfo.InvariantCulture.NumberFormat);
			}
			catch
			{
			}
			// Text that no parser accepts is returned as the original string.
			return value;
		}
	}
}
