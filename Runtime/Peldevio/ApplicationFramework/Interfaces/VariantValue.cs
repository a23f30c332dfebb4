using System;
using System.Globalization;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The value of a tag: a boxed value (bool, integer, floating point, decimal, string or DateTime)
    /// together with its quality. Conversions between the kinds follow the rules of a COM VARIANT:
    /// a DateTime counts as its OLE Automation date number, a bool as 1 or 0, and a value that can not
    /// be converted gives the target type's zero. Operators go through VariantValueOperations.
    /// </summary>
    public class VariantValue : IConvertible
    {
        /// <summary>
        /// Creates an empty value (null) of Good quality.
        /// </summary>
        public VariantValue()
            : this(null)
        {
        }

        /// <summary>
        /// Creates a value of Good quality. A VariantValue given as value is copied with its quality.
        /// </summary>
        public VariantValue(object value)
        {
            var variant = value as VariantValue;
            if (variant != null)
            {
                Value = variant.Value;
                Quality = variant.Quality;
            }
            else
            {
                Value = value;
                Quality = DataQuality.Good;
            }
        }

        /// <summary>
        /// Creates a value of the given quality. A VariantValue given as value gives its value only.
        /// </summary>
        public VariantValue(object value, DataQuality quality)
            : this(value)
        {
            Quality = quality;
        }

        /// <summary>
        /// The boxed value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// The quality of the value.
        /// </summary>
        public DataQuality Quality { get; set; }

        /// <summary>
        /// Lowest value over the span the value stands for, where it stands for one (trend curves).
        /// </summary>
        public object MinValue { get; set; }

        /// <summary>
        /// Highest value over the span the value stands for, where it stands for one (trend curves).
        /// </summary>
        public object MaxValue { get; set; }

        /// <summary>
        /// True for integral values and bools.
        /// </summary>
        public bool IsInteger
        {
            get
            {
                return Value is bool || Value is sbyte || Value is byte || Value is short || Value is ushort
                    || Value is int || Value is uint || Value is long || Value is ulong;
            }
        }

        /// <summary>
        /// True for integral, floating point and decimal values and bools.
        /// </summary>
        public bool IsNumeric
        {
            get { return IsInteger || Value is float || Value is double || Value is decimal; }
        }

        public bool Bool
        {
            get
            {
                if (Value is bool)
                {
                    return (bool)Value;
                }

                var text = Value as string;
                bool parsed;
                if (text != null && bool.TryParse(text.Trim(), out parsed))
                {
                    return parsed;
                }

                return Double != 0d;
            }
        }

        public int Int
        {
            get { return Convert(v => System.Convert.ToInt32(v, CultureInfo.CurrentCulture)); }
        }

        public uint UInt
        {
            get { return Convert(v => System.Convert.ToUInt32(v, CultureInfo.CurrentCulture)); }
        }

        public double Double
        {
            get { return Convert(v => System.Convert.ToDouble(v, CultureInfo.CurrentCulture)); }
        }

        public decimal Decimal
        {
            get { return Convert(v => System.Convert.ToDecimal(v, CultureInfo.CurrentCulture)); }
        }

        public string String
        {
            get { return System.Convert.ToString(Value, CultureInfo.CurrentCulture); }
        }

        public DateTime DateTime
        {
            get
            {
                if (Value is DateTime)
                {
                    return (DateTime)Value;
                }

                var text = Value as string;
                DateTime parsed;
                if (text != null && DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.None, out parsed))
                {
                    return parsed;
                }

                try
                {
                    return DateTime.FromOADate(Double);
                }
                catch (ArgumentException)
                {
                    return DateTime.FromOADate(0d);
                }
            }
        }

        /// <summary>
        /// Equal values (see Equals) of the same quality; a plain value counts as of Good quality.
        /// </summary>
        public bool EqualsWithQuality(object other)
        {
            if (other == null)
            {
                return false;
            }

            var variant = other as VariantValue;
            var otherQuality = variant != null ? variant.Quality : DataQuality.Good;
            return Quality == otherQuality && Equals(other);
        }

        /// <summary>
        /// Compares the values, not the qualities. obj may be a VariantValue or a plain value. Numbers
        /// (and bools) are equal when their numeric values are, whatever their types: 0 equals 0.0.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var other = obj as VariantValue;
            object otherValue = other != null ? other.Value : obj;
            if (Value == null || otherValue == null)
            {
                return Value == null && otherValue == null;
            }

            var otherVariant = other ?? new VariantValue(otherValue);
            if (IsNumeric && otherVariant.IsNumeric)
            {
                if (IsInteger && otherVariant.IsInteger)
                {
                    return ToDecimal(Value) == ToDecimal(otherValue);
                }

                return Double.Equals(otherVariant.Double);
            }

            return Value.Equals(otherValue);
        }

        public override int GetHashCode()
        {
            if (Value == null)
            {
                return 0;
            }

            return IsNumeric ? Double.GetHashCode() : Value.GetHashCode();
        }

        public override string ToString()
        {
            return String;
        }

        #region IConvertible

        // The controls take a bound tag's value with Convert.ToDouble and the like: the value converts as its properties above do.
        TypeCode IConvertible.GetTypeCode() { return TypeCode.Object; }
        bool IConvertible.ToBoolean(IFormatProvider provider) { return Bool; }
        char IConvertible.ToChar(IFormatProvider provider) { return System.Convert.ToChar(Int); }
        sbyte IConvertible.ToSByte(IFormatProvider provider) { return System.Convert.ToSByte(Double); }
        byte IConvertible.ToByte(IFormatProvider provider) { return System.Convert.ToByte(Double); }
        short IConvertible.ToInt16(IFormatProvider provider) { return System.Convert.ToInt16(Double); }
        ushort IConvertible.ToUInt16(IFormatProvider provider) { return System.Convert.ToUInt16(Double); }
        int IConvertible.ToInt32(IFormatProvider provider) { return Int; }
        uint IConvertible.ToUInt32(IFormatProvider provider) { return UInt; }
        long IConvertible.ToInt64(IFormatProvider provider) { return System.Convert.ToInt64(Double); }
        ulong IConvertible.ToUInt64(IFormatProvider provider) { return System.Convert.ToUInt64(Double); }
        float IConvertible.ToSingle(IFormatProvider provider) { return (float)Double; }
        double IConvertible.ToDouble(IFormatProvider provider) { return Double; }
        decimal IConvertible.ToDecimal(IFormatProvider provider) { return Decimal; }
        DateTime IConvertible.ToDateTime(IFormatProvider provider) { return DateTime; }
        string IConvertible.ToString(IFormatProvider provider) { return String; }
        object IConvertible.ToType(Type conversionType, IFormatProvider provider) { return System.Convert.ChangeType(Value, conversionType, provider); }

        #endregion

        #region Conversions

        public static implicit operator VariantValue(bool value) { return new VariantValue(value); }
        public static implicit operator VariantValue(sbyte value) { return new VariantValue(value); }
        public static implicit operator VariantValue(byte value) { return new VariantValue(value); }
        public static implicit operator VariantValue(short value) { return new VariantValue(value); }
        public static implicit operator VariantValue(ushort value) { return new VariantValue(value); }
        public static implicit operator VariantValue(int value) { return new VariantValue(value); }
        public static implicit operator VariantValue(uint value) { return new VariantValue(value); }
        public static implicit operator VariantValue(long value) { return new VariantValue(value); }
        public static implicit operator VariantValue(ulong value) { return new VariantValue(value); }
        public static implicit operator VariantValue(float value) { return new VariantValue(value); }
        public static implicit operator VariantValue(double value) { return new VariantValue(value); }
        public static implicit operator VariantValue(decimal value) { return new VariantValue(value); }
        public static implicit operator VariantValue(string value) { return new VariantValue(value); }
        public static implicit operator VariantValue(DateTime value) { return new VariantValue(value); }

        public static explicit operator bool(VariantValue value) { return value.Bool; }
        public static explicit operator int(VariantValue value) { return value.Int; }
        public static explicit operator uint(VariantValue value) { return value.UInt; }
        public static explicit operator double(VariantValue value) { return value.Double; }
        public static explicit operator decimal(VariantValue value) { return value.Decimal; }
        public static explicit operator string(VariantValue value) { return value.String; }
        public static explicit operator DateTime(VariantValue value) { return value.DateTime; }

        #endregion

        #region Operators

        public static VariantValue operator +(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.Addition);
        }

        public static VariantValue operator -(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.Subtraction);
        }

        public static VariantValue operator *(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.Multiplication);
        }

        public static VariantValue operator /(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.Division);
        }

        public static bool operator <(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.LesserThan).Bool;
        }

        public static bool operator >(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.GreaterThan).Bool;
        }

        public static bool operator <=(VariantValue first, VariantValue second)
        {
            return !(first > second);
        }

        public static bool operator >=(VariantValue first, VariantValue second)
        {
            return !(first < second);
        }

        public static VariantValue operator |(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.BitwiseOr);
        }

        public static VariantValue operator &(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.BitwiseAnd);
        }

        public static VariantValue operator ^(VariantValue first, VariantValue second)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, second, BinaryOperations.BitwiseXOr);
        }

        public static VariantValue operator <<(VariantValue first, int count)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, count, BinaryOperations.ShiftLeft);
        }

        public static VariantValue operator >>(VariantValue first, int count)
        {
            return VariantValueOperations.ApplyBinaryOperation(first, count, BinaryOperations.ShiftRight);
        }

        public static VariantValue operator -(VariantValue value)
        {
            return VariantValueOperations.ApplyUnaryOperation(value, UnaryOperations.Negation);
        }

        public static VariantValue operator ++(VariantValue value)
        {
            return VariantValueOperations.ApplyUnaryOperation(value, UnaryOperations.Incrementation);
        }

        public static VariantValue operator --(VariantValue value)
        {
            return VariantValueOperations.ApplyUnaryOperation(value, UnaryOperations.Decrementation);
        }

        #endregion

        private T Convert<T>(Func<object, T> convert)
        {
            object value = Value is DateTime ? ((DateTime)Value).ToOADate() : Value;
            if (value == null)
            {
                return default(T);
            }

            var text = value as string;
            if (text != null)
            {
                double number;
                if (!double.TryParse(text, NumberStyles.Float, CultureInfo.CurrentCulture, out number))
                {
                    return default(T);
                }

                value = number;
            }

            try
            {
                return convert(value);
            }
            catch (FormatException)
            {
            }
            catch (InvalidCastException)
            {
            }
            catch (OverflowException)
            {
            }

            return default(T);
        }

        private static decimal ToDecimal(object value)
        {
            return System.Convert.ToDecimal(value, CultureInfo.InvariantCulture);
        }
    }
}
