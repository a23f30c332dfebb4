/*
 * Evaluates unary and binary operators on VariantValue operands by finding the runtime type of
 * each boxed Value and applying the matching C# operator to the unboxed values. The two public
 * entry points test the first operand against eleven types in a fixed order and pass the typed
 * value and its quality to a private overload. Each binary overload then tests the second operand
 * the same way and switches on the operation. Binary results go through ApplyQuality, which merges
 * the two operand qualities, while unary results copy the operand's quality. Every unsupported
 * type, type pair or operation ends in a new VariantValue built from integer 0.
 */
using System;
using Core.Api.DataSource;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The class has no fields and every member is static, so each call works only on its arguments
    /// and on the VariantValue that the conversion of its result produces.
    /// </summary>
    public class VariantValueOperations
    {
        /// <summary>
        /// Dispatches a unary operator on the runtime type of first.Value. A boxed value type
        /// matches only its exact type, so a boxed short never reaches the int overload; the order
        /// of checks only decides how many tests run before the match. Types outside the eleven
        /// tested here, such as byte or decimal, fall through to the final zero result.
        /// </summary>
        public static VariantValue ApplyUnaryOperation(VariantValue first, UnaryOperations unaryOperation)
        {
            // The null check has to come before the type tests, because TryGetTypedValue reads
            // first.Value without checking first itself. A missing operand or an empty Value gives
            // a fresh zero result rather than an exception, and that result's quality is not
            // copied from first.
            if (first == null || first.Value == null)
                return new VariantValue(0);

            // short is tested first. The matching overload receives an unboxed copy, so increments
            // made there never change the Value stored in first.
            short i16First;
            if (TryGetTypedValue(first, out i16First))
                return ApplyUnaryOperation(i16First, first.Quality, unaryOperation);

            int i32First;
            if (TryGetTypedValue(first, out i32First))
                return ApplyUnaryOperation(i32First, first.Quality, unaryOperation);

            // A boxed long reaches this check only when the value is exactly a long. A short or
            // int value has already been handled above, and a long is never narrowed to fit an
            // earlier overload.
            long i64First;
            if (TryGetTypedValue(first, out i64First))
                return ApplyUnaryOperation(i64First, first.Quality, unaryOperation);

            // Floating types come after the signed integers. A float value is never widened to
            // double here; it keeps its own overload and float precision.
            float fltFirst;
            if (TryGetTypedValue(first, out fltFirst))
                return ApplyUnaryOperation(fltFirst, first.Quality, unaryOperation);

            double dblFirst;
            if (TryGetTypedValue(first, out dblFirst))
                return ApplyUnaryOperation(dblFirst, first.Quality, unaryOperation);

            // The unsigned types are tested after the floating ones. A ushort or uint goes to its
            // own overload, which decides its own promotion rules for negation.
            ushort u16First;
            if (TryGetTypedValue(first, out u16First))
                return ApplyUnaryOperation(u16First, first.Quality, unaryOperation);

            uint u32First;
            if (TryGetTypedValue(first, out u32First))
                return ApplyUnaryOperation(u32First, first.Quality, unaryOperation);

            ulong u64First;
            if (TryGetTypedValue(first, out u64First))
                return ApplyUnaryOperation(u64First, first.Quality, unaryOperation);

            // The string, bool and DateTime overloads ignore the operator and return zero, so
            // matching one of them gives the same result as no match at all.
            string strFirst;
            if (TryGetTypedValue(first, out strFirst))
                return ApplyUnaryOperation(strFirst, first.Quality, unaryOperation);

            bool boolFirst;
            if (TryGetTypedValue(first, out boolFirst))
                return ApplyUnaryOperation(boolFirst, first.Quality, unaryOperation);

            DateTime dateFirst;
            if (TryGetTypedValue(first, out dateFirst))
                return ApplyUnaryOperation(dateFirst, first.Quality, unaryOperation);

            // Reached when Value holds a type that none of the eleven checks accept.
            return new VariantValue(0);
        }

        /// <summary>
        /// Dispatches a binary operator on the runtime type of first; the chosen overload then
        /// inspects second. Only first's quality is passed as a separate argument, while second is
        /// passed whole so that its overload can read both its value and its Quality after matching
        /// its type.
        /// </summary>
        public static VariantValue ApplyBinaryOperation(VariantValue first, VariantValue second, BinaryOperations binaryOperation)
        {
            // Both operands and both Values are checked here, so the typed overloads can read
            // second.Value and second.Quality without null guards of their own. A null on either
            // side gives zero, not a result of Bad quality.
            if (first == null || first.Value == null || second == null || second.Value == null)
                return new VariantValue(0);

            // As in the unary path, each boxed type matches exactly one check. A pair such as
            // (short, int) therefore reaches the short overload and depends on C# numeric
            // promotion there, not on any conversion done in this method.
            short i16First;
            if (TryGetTypedValue(first, out i16First))
                return ApplyBinaryOperation(i16First, first.Quality, second, binaryOperation);

            int i32First;
            if (TryGetTypedValue(first, out i32First))
                return ApplyBinaryOperation(i32First, first.Quality, second, binaryOperation);

            long i64First;
            if (TryGetTypedValue(first, out i64First))
                return ApplyBinaryOperation(i64First, first.Quality, second, binaryOperation);

            // A float first operand goes to an overload that has no bitwise or shift cases,
            // because C# defines neither for floating types.
            float fltFirst;
            if (TryGetTypedValue(first, out fltFirst))
                return ApplyBinaryOperation(fltFirst, first.Quality, second, binaryOperation);

            double dblFirst;
            if (TryGetTypedValue(first, out dblFirst))
                return ApplyBinaryOperation(dblFirst, first.Quality, second, binaryOperation);

            ushort u16First;
            if (TryGetTypedValue(first, out u16First))
                return ApplyBinaryOperation(u16First, first.Quality, second, binaryOperation);

            uint u32First;
            if (TryGetTypedValue(first, out u32First))
                return ApplyBinaryOperation(u32First, first.Quality, second, binaryOperation);

            ulong u64First;
            if (TryGetTypedValue(first, out u64First))
                return ApplyBinaryOperation(u64First, first.Quality, second, binaryOperation);

            // A string first operand goes to an overload where Addition, meaning concatenation, is
            // the only supported operation, whatever the type of second.
            string strFirst;
            if (TryGetTypedValue(first, out strFirst))
                return ApplyBinaryOperation(strFirst, first.Quality, second, binaryOperation);

            // A bool first operand goes to the only overload that converts numeric seconds to bool
            // instead of converting first.
            bool boolFirst;
            if (TryGetTypedValue(first, out boolFirst))
                return ApplyBinaryOperation(boolFirst, first.Quality, second, binaryOperation);

            DateTime dateFirst;
            if (TryGetTypedValue(first, out dateFirst))
                return ApplyBinaryOperation(dateFirst, first.Quality, second, binaryOperation);

            // Reached when first.Value is of a type outside the eleven tested; second is not
            // examined in that case.
            return new VariantValue(0);
        }

        /// <summary>
        /// Works on a short passed by value. ++ and -- keep the short type, so in the default
        /// unchecked context 32767 incremented becomes -32768. Unary minus promotes to int, so
        /// negating -32768 gives int 32768 instead of overflowing. The result keeps the operand's
        /// quality unchanged.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(Int16 value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    // The prefix form matters: it increments the parameter copy and passes the new
                    // value. A postfix ++ would pass the original value and drop the change.
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    // Decrementing (short)-32768 gives 32767 in the default unchecked context, and
                    // the result type is still short.
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    // The value passed on is an int, because C# has no unary minus that returns
                    // short; for example, -(short)5 is int -5.
                    return new VariantValue(-value) { Quality = quality };
            }
            
            // Any other UnaryOperations value gives a zero result here, and no quality is copied
            // from the input.
            return new VariantValue(0);
        }

        /// <summary>
        /// ++ and -- on int stay int, so int.MaxValue + 1 wraps to int.MinValue in the default
        /// unchecked context. Negating int.MinValue also gives int.MinValue there, because
        /// +2147483648 does not fit in int.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(Int32 value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    return new VariantValue(-value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// The same three operators on long, and every result stays long: decrementing 0 gives -1,
        /// and negating 5 gives -5. long.MaxValue incremented wraps to long.MinValue when
        /// unchecked.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(Int64 value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    return new VariantValue(-value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// Float arithmetic here never throws. ++ adds 1.0f and rounds, so 16777216f incremented
        /// stays 16777216f, because 16777217 has no exact float form. Negation only flips the sign,
        /// so NaN stays NaN and 0 becomes -0.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(float value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    return new VariantValue(-value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// Double follows the same rules as float, at double precision: adding one to
        /// 9007199254740992 (2^53) leaves it unchanged, and negating positive infinity gives
        /// negative infinity.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(double value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    return new VariantValue(-value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// ++ and -- keep ushort, so in the default unchecked context 65535 incremented becomes 0
        /// and 0 decremented becomes 65535.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(UInt16 value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    // Unary minus promotes ushort to int, so negating 5 gives int -5, and negating
                    // 65535 gives int -65535 rather than a wrapped ushort.
                    return new VariantValue(-value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// ++ and -- keep uint and wrap at the ends of its range; for example, 0 decremented is
        /// 4294967295 when unchecked.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(UInt32 value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
                case UnaryOperations.Negation:
                    // C# defines unary minus on uint by converting to long first, so negating
                    // 4000000000 gives long -4000000000, a different type from the incremented and
                    // decremented results.
                    return new VariantValue(-value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// Only increment and decrement are handled. C# has no unary minus for ulong, so Negation
        /// falls through to the zero result. Wrapping matches the other unsigned overloads:
        /// ulong.MaxValue incremented becomes 0 when unchecked.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(UInt64 value, DataQuality quality, UnaryOperations unaryOperation)
        {
            switch (unaryOperation)
            {
                case UnaryOperations.Incrementation:
                    return new VariantValue(++value) { Quality = quality };
                case UnaryOperations.Decrementation:
                    return new VariantValue(--value) { Quality = quality };
            }

            return new VariantValue(0);
        }

        /// <summary>
        /// No unary operator is defined for text. The value, quality and operation are never read,
        /// and the result is zero.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(string value, DataQuality quality, UnaryOperations unaryOperation)
        {
            return new VariantValue(0);
        }

        /// <summary>
        /// The operators handled elsewhere are numeric (++, -- and unary minus), and none is
        /// applied to a bool. Every request, Negation included, therefore returns zero and the bool
        /// is not inverted.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(bool value, DataQuality quality, UnaryOperations unaryOperation)
        {
            return new VariantValue(0);
        }

        /// <summary>
        /// DateTime gets no unary operator. Every request returns zero, and no ticks are added or
        /// removed for Incrementation or Decrementation.
        /// </summary>
        private static VariantValue ApplyUnaryOperation(DateTime value, DataQuality quality, UnaryOperations unaryOperation)
        {
            return new VariantValue(0);
        }

        /// <summary>
        /// Handles a short first operand against each supported second type. Each block tests one
        /// type for second. If the operation is not in that block's switch, control passes the
        /// remaining tests, which cannot match because the value has a single runtime type, and
        /// reaches the zero at the end. C# promotes short to int before any arithmetic, so no value
        /// computed here is a short.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(Int16 first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // short with short: both operands promote to int, so 30000 + 30000 gives int 60000
            // instead of wrapping.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // The int sum is converted to VariantValue and then given the merged
                        // quality; for example, a Bad second makes the sum Bad however valid the
                        // numbers are.
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        // Multiplication is also done in int, so 300 * 300 gives 90000, which
                        // could not be stored in a short.
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        // Integer division truncates toward zero, so -7 / 2 gives -3. A zero
                        // divisor throws DivideByZeroException, which is not caught here and
                        // reaches the caller.
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        // Comparisons produce a bool, which is converted to VariantValue like the
                        // arithmetic results, so a comparison returns a different value type from
                        // an arithmetic operation.
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        // Bitwise operators also work on the int-promoted values: (short)-1 |
                        // (short)0 gives int -1, because sign extension fills all 32 bits.
                        return ApplyQuality((VariantValue)(first | i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        // Shifts run on int, and C# masks the count to its low five bits, so 1 <<
                        // 33 gives 2 and a count of -1 acts as 31.
                        return ApplyQuality((VariantValue)(first << i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        // >> on int is arithmetic, so -8 >> 1 gives -4 because the sign bit is
                        // copied in from the left.
                        return ApplyQuality((VariantValue)(first >> i16Second), firstQuality, second.Quality);
                }
            }

            // short with int: the short widens to int, and every result is int or bool. The
            // division, bitwise and masked-shift rules of the block above apply unchanged.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // int.MaxValue plus a short of 1 wraps to int.MinValue in the default
                        // unchecked context, because the sum is computed in int, not long.
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i32Second), firstQuality, second.Quality);
                }
            }

            // short with long: the short widens to long, and every result is long or bool. A shift
            // count must convert implicitly to int, and long does not, so this block has no shift
            // cases and ShiftLeft and ShiftRight fall through to zero.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        // Division on longs truncates the same way: (short)7 / -2L gives -3, and a
                        // zero divisor throws.
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i64Second), firstQuality, second.Quality);
                }
            }

            // short with float: the short converts to float exactly, so (short)3 / 2f gives 1.5f.
            // Only arithmetic and comparison are available, and bitwise or shift requests fall
            // through to zero.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        // Float division never throws: dividing by 0f gives positive or negative
                        // infinity, or NaN when first is 0.
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        // Every comparison with NaN is false, so a NaN second makes both
                        // LesserThan and GreaterThan return false.
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // short with double: the result is double, so (short)1 / 4.0 gives 0.25, and dividing
            // by 0.0 gives infinity or NaN without throwing.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // short with ushort: both promote to int, so (short)-1 + (ushort)65535 gives int
            // 65534. Bitwise operators are handled but shifts are not, so shift requests reach
            // zero.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u16Second), firstQuality, second.Quality);
                }
            }

            // short with uint: C# promotes both sides to long when a uint meets a signed integer,
            // so (short)-1 + 1u gives long 0 and (short)-1 | 0u gives long -1. A uint count does
            // not convert implicitly to int, so there are no shift cases.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        // Comparison is done on longs, so (short)-1 < 1u is true, not the result
                        // an unsigned comparison would give.
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u32Second), firstQuality, second.Quality);
                }
            }
            
            // short with ulong: C# has no built-in arithmetic between a signed integer and ulong,
            // so every operation for this pair returns zero without reading the operator or
            // merging qualities.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
                return new VariantValue(0);


            // short with string: only Addition is defined. It concatenates the short's text with
            // the string, so (short)5 + "a" gives "5a"; every other operation falls through to
            // zero.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // short with bool: the short is first converted to a bool through VariantValue's
            // conversions and then combined with the bool operators |, & and ^. Which short values
            // count as true is decided by that conversion, not here.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        // On bools, | & and ^ are logical OR, AND and XOR, so true ^ true gives
                        // false.
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            // Reached by unsupported operations on matched types and by second types outside the
            // list, such as byte or decimal. A DateTime second also ends here for every operation.
            return new VariantValue(0);
        }


        /// <summary>
        /// Int first operand, with the same block layout as the short overload. Because int is
        /// already the promoted type, arithmetic with short, int or ushort stays int, with long it
        /// widens to long, and with uint both sides widen to long.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(Int32 first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // int with short: the short widens to int, so int.MaxValue + (short)1 wraps to
            // int.MinValue in the default unchecked context.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        // A zero short divisor still throws DivideByZeroException, because the
                        // division is done in int.
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        // The short count converts to int and is masked to five bits, so 1 <<
                        // (short)32 gives 1.
                        return ApplyQuality((VariantValue)(first << i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i16Second), firstQuality, second.Quality);
                }
            }

            // int with int: all arithmetic stays int, so 7 / -2 gives -3 and 7 / 0 throws
            // DivideByZeroException.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        // Products can exceed int: 65536 * 65536 gives 0 when unchecked, because
                        // the true product needs 33 bits and only the low 32 are kept.
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        // A negative int shifted right stays negative: -1 >> 31 gives -1, since
                        // the sign bit is copied in.
                        return ApplyQuality((VariantValue)(first >> i32Second), firstQuality, second.Quality);
                }
            }

            // int with long: the int widens to long, so int.MaxValue + 1L gives 2147483648 without
            // wrapping. A long count is not accepted by the shift operators, so there are no shift
            // cases.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i64Second), firstQuality, second.Quality);
                }
            }

            // int with float: the int converts to float, which can round large values; 16777217
            // becomes 16777216f before the addition.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // int with double: every int converts to double exactly, so the only rounding is in
            // the operation itself.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // int with ushort: the ushort widens to int. Bitwise operators are handled, shifts are
            // not.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u16Second), firstQuality, second.Quality);
                }
            }

            // int with uint: both sides widen to long, so -1 < 1u is computed on longs and gives
            // true, and -1 ^ 0u gives long -1.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u32Second), firstQuality, second.Quality);
                }
            }

            // int with ulong: no built-in operator exists for this pair, so zero is returned for
            // every operation.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
                return new VariantValue(0);


            // int with string: Addition concatenates, so 12 + "px" gives "12px".
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // int with bool: the int goes through VariantValue's bool conversion before |, & or ^.
            // How an int maps to a bool belongs to that conversion.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// Long first operand: every integer pairing except ulong gives long, pairings with float
        /// and double give float and double, and shifts appear only for short and int counts.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(Int64 first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        // long shifts mask the count to its low six bits, so 1L << 65 gives 2 and
                        // 1L << 63 gives long.MinValue.
                        return ApplyQuality((VariantValue)(first << i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i16Second), firstQuality, second.Quality);
                }
            }

            // long with int: the result is long, so long.MaxValue + 1 wraps to long.MinValue in
            // the default unchecked context.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        // A zero int divisor throws DivideByZeroException, because the division is
                        // integral.
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i32Second), firstQuality, second.Quality);
                }
            }

            // long with long: all arithmetic is 64-bit, and there are no shift cases because C#
            // shift operators do not accept a long count.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i64Second), firstQuality, second.Quality);
                }
            }

            // long with float: the long converts to float, which keeps 24 bits of precision, so
            // 123456789L + 0f gives 123456792f.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // long with double: conversion to double keeps 53 bits, so values beyond 2^53 may
            // round before the operation.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // long with ushort: the result is long; bitwise operators are handled, shifts are not.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u16Second), firstQuality, second.Quality);
                }
            }

            // long with uint: the uint widens to long exactly, so -1L + 4294967295u gives
            // 4294967294.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u32Second), firstQuality, second.Quality);
                }
            }

            // long with ulong: no built-in operator mixes them, so zero is returned for every
            // operation.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
                return new VariantValue(0);


            // long with string: Addition appends the string to the long's text.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // long with bool: the long goes through the same VariantValue bool conversion as the
            // other integer overloads.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// Float first operand. No bitwise or shift operators exist for float, so each numeric
        /// block handles only the four arithmetic operators and the two comparisons. Integer
        /// seconds convert to float, a double second lifts the result to double, and ulong is
        /// accepted here because C# converts ulong to float implicitly.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(float first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // float with short: the result is float, so 1.5f * (short)2 gives 3f.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    // Dividing by a zero short gives infinity or NaN rather than throwing, because
                    // the division is done in float.
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                }
            }

            // float with int: large ints round to the nearest float before the operation.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                }
            }

            // float with long: the long converts to float implicitly, so the result is float, not
            // long.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                }
            }

            // float with float: the result stays in float precision, and LesserThan and
            // GreaterThan both return false if either side is NaN.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // float with double: the float widens to double first, so 0.1f + 0.0 gives
            // 0.10000000149011612, the exact value the float held.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // float with ushort: the result is float, and there are no bitwise cases.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                }
            }

            // float with uint: the result is float, and 4294967295u converts to 4294967296f before
            // the operation.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                }
            }

            // float with ulong: the ulong converts to float, so ulong.MaxValue becomes about
            // 1.8446744E+19f. Unlike the integer overloads, this overload supports the pair.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u64Second), firstQuality, second.Quality);
                }
            }

            // float with string: Addition appends the string to the float's text. That text comes
            // from float formatting, which follows the current culture, so 1.5f + "x" can give
            // "1,5x" on some machines.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // float with bool: the float passes through VariantValue's bool conversion before the
            // logical operator.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// Double first operand. Every numeric second type converts to double, ulong included, so
        /// each numeric pairing gives a double or, for comparisons, a bool. Bitwise and shift
        /// requests fall through to zero.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(double first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // double with short: 2.5 * (short)-2 gives -5.0.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    // Division by zero gives infinity or NaN instead of throwing: 1.0 / (short)0
                    // is positive infinity, and 0.0 / (short)0 is NaN.
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                }
            }

            // double with int: every int converts to double exactly.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                }
            }

            // double with long: long values beyond 2^53 may round during conversion to double.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                }
            }

            // double with float: the float widens exactly to double before the operation.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // double with double: plain IEEE double arithmetic; comparisons involving NaN are
            // false.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // double with ushort: the ushort converts exactly, and the result is double.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                }
            }

            // double with uint: the uint converts exactly, since every uint fits in 53 bits.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                }
            }

            // double with ulong: the ulong converts to double, so ulong.MaxValue becomes
            // 18446744073709551616.0 (2^64).
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u64Second), firstQuality, second.Quality);
                }
            }

            // double with string: Addition appends the string to the double's culture-formatted
            // text.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // double with bool: the double is converted to bool through VariantValue before |, &
            // or ^.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// Ushort first operand. C# promotes ushort to int, so against short, int and ushort the
        /// results are int and shifts mask the count to five bits. Against uint and ulong the
        /// ushort widens to that unsigned type, and the results stay unsigned.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(UInt16 first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // ushort with short: both promote to int, so (ushort)65535 + (short)-1 gives int 65534
            // and (ushort)1 - (short)2 gives int -1, not a wrapped ushort.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i16Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i16Second), firstQuality, second.Quality);
                    // The promoted int is never negative, so >> shifts in zeros: 65535 >> 4 gives
                    // 4095.
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i16Second), firstQuality, second.Quality);
                }
            }

            // ushort with int: the results are int, with the same shift masking.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i32Second), firstQuality, second.Quality);
                }
            }

            // ushort with long: the results are long, and there are no shift cases for a long
            // count.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i64Second), firstQuality, second.Quality);
                }
            }

            // ushort with float: the results are float, and there are no bitwise cases.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // ushort with double: the results are double, so dividing by 0.0 does not throw.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // ushort with ushort: both promote to int, so 65535 + 1 gives int 65536 and 0 - 1
            // gives int -1. There are no shift cases here, so shift requests fall through to zero.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u16Second), firstQuality, second.Quality);
                }
            }

            // ushort with uint: the ushort widens to uint and the results stay uint, so (ushort)0
            // - 1u wraps to 4294967295 in the default unchecked context.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u32Second), firstQuality, second.Quality);
                }
            }

            // ushort with ulong: the results are ulong, so (ushort)0 - 1ul wraps to
            // 18446744073709551615 when unchecked, and a zero divisor throws
            // DivideByZeroException.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u64Second), firstQuality, second.Quality);
                }
            }

            // ushort with string: Addition appends the string to the ushort's decimal text.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // ushort with bool: the ushort goes through VariantValue's bool conversion first.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// Uint first operand. A signed short, int or long second lifts both sides to long, so
        /// those results are long and can be negative. ushort, uint and ulong seconds keep the
        /// arithmetic unsigned.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(UInt32 first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // uint with short: both sides widen to long, so 1u - (short)2 gives long -1 and
            // 4000000000u + (short)1 gives long 4000000001.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i16Second), firstQuality, second.Quality);
                    // Shifts differ: the result keeps the uint type of first and only the count is
                    // converted, so 1u << (short)31 gives uint 2147483648, not a long.
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i16Second), firstQuality, second.Quality);
                    // >> on uint is logical, so 4294967295u >> 28 gives 15.
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i16Second), firstQuality, second.Quality);
                }
            }

            // uint with int: arithmetic and bitwise operators give long results, so 0u | -1 gives
            // long -1, while shifts stay uint with the count masked to five bits.
            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftLeft:
                        return ApplyQuality((VariantValue)(first << i32Second), firstQuality, second.Quality);
                    case BinaryOperations.ShiftRight:
                        return ApplyQuality((VariantValue)(first >> i32Second), firstQuality, second.Quality);
                }
            }

            // uint with long: the results are long, and there are no shift cases.
            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * i64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / i64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < i64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & i64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ i64Second), firstQuality, second.Quality);
                }
            }

            // uint with float: the uint converts to float, and values above 2^24 may round.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // uint with double: the uint converts exactly, and the result is double.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // uint with ushort: the ushort widens to uint, so 0u - (ushort)1 wraps to 4294967295
            // when unchecked. There are no shift cases.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u16Second), firstQuality, second.Quality);
                }
            }

            // uint with uint: arithmetic stays uint, so 3000000000u + 3000000000u wraps to
            // 1705032704 when unchecked.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u32Second), firstQuality, second.Quality);
                }
            }

            // uint with ulong: the uint widens to ulong, and the results stay ulong.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u64Second), firstQuality, second.Quality);
                }
            }

            // uint with string: Addition appends the string to the uint's text.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // uint with bool: the uint goes through VariantValue's bool conversion first.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// Ulong first operand. Signed integer seconds have no built-in operator with ulong and
        /// return zero at once. float and double seconds give float or double results, and unsigned
        /// seconds widen to ulong.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(UInt64 first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // ulong with short, int or long: no operator exists for the pair, so zero is returned
            // without reading the operation or merging qualities.
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                return new VariantValue(0);
            }

            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                return new VariantValue(0);
            }

            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                return new VariantValue(0);
            }

            // ulong with float: the ulong converts to float, so 18446744073709551615ul < 1f is
            // false.
            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < fltSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > fltSecond), firstQuality, second.Quality);
                }
            }

            // ulong with double: the ulong converts to double, which can round values above 2^53.
            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < dblSecond), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > dblSecond), firstQuality, second.Quality);
                }
            }

            // ulong with ushort: the results are ulong; bitwise operators are handled, shifts are
            // not.
            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u16Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u16Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u16Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u16Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u16Second), firstQuality, second.Quality);
                }
            }

            // ulong with uint: the results are ulong, so 0ul - 1u wraps to 18446744073709551615
            // when unchecked.
            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u32Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u32Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u32Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u32Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u32Second), firstQuality, second.Quality);
                }
            }

            // ulong with ulong: 64-bit unsigned arithmetic with the same wrapping and zero-divisor
            // rules. There are no shift cases.
            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Subtraction:
                        return ApplyQuality((VariantValue)(first - u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Multiplication:
                        return ApplyQuality((VariantValue)(first * u64Second), firstQuality, second.Quality);
                    case BinaryOperations.Division:
                        return ApplyQuality((VariantValue)(first / u64Second), firstQuality, second.Quality);
                    case BinaryOperations.LesserThan:
                        return ApplyQuality((VariantValue)(first < u64Second), firstQuality, second.Quality);
                    case BinaryOperations.GreaterThan:
                        return ApplyQuality((VariantValue)(first > u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(first | u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(first & u64Second), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(first ^ u64Second), firstQuality, second.Quality);
                }
            }


            // ulong with string: Addition appends the string to the ulong's text.
            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            // ulong with bool: the ulong goes through VariantValue's bool conversion first.
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);


            return new VariantValue(0);
        }

        /// <summary>
        /// String first operand. Addition is the only operator; for every second type it appends
        /// second's text to first. Any other operation, with any second type, reaches the zero at
        /// the end.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(string first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // A numeric second appends its default text, so "n=" + (short)-3 gives
                        // "n=-3".
                        return ApplyQuality((VariantValue)(first + i16Second), firstQuality, second.Quality);
                }
            }

            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i32Second), firstQuality, second.Quality);
                }
            }

            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + i64Second), firstQuality, second.Quality);
                }
            }

            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // float and double text uses the current culture's formatting, so the same
                        // number can append different text on different machines.
                        return ApplyQuality((VariantValue)(first + fltSecond), firstQuality, second.Quality);
                }
            }

            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + dblSecond), firstQuality, second.Quality);
                }
            }

            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u16Second), firstQuality, second.Quality);
                }
            }

            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u32Second), firstQuality, second.Quality);
                }
            }

            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        return ApplyQuality((VariantValue)(first + u64Second), firstQuality, second.Quality);
                }
            }

            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // string with string: plain concatenation, so "ab" + "cd" gives "abcd",
                        // and an empty string on either side leaves the other unchanged.
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            bool boolSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // A bool appends as "True" or "False", so "x" + true gives "xTrue".
                        return ApplyQuality((VariantValue)(first + boolSecond), firstQuality, second.Quality);
                }
            }

            DateTime dateSecond;
            if (TryGetTypedValue(second, out dateSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // A DateTime appends its default ToString text, which follows the current
                        // culture.
                        return ApplyQuality((VariantValue)(first + dateSecond), firstQuality, second.Quality);
                }
            }


            // Reached by every operation other than Addition, and by second types outside the
            // list.
            return new VariantValue(0);
        }

        /// <summary>
        /// Bool first operand. Numeric and DateTime seconds are converted to bool through
        /// VariantValue and combined with |, &amp; and ^, while a string second supports only
        /// Addition, which appends the string to the bool's text. Unlike the other binary
        /// overloads, the tests form a single else-if chain, so at most one block runs; because a
        /// boxed value matches only one type, the result is the same as with separate tests.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(bool first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            // All out targets are declared together so that each else-if condition can write its
            // own.
            Int16 i16Second;
            Int32 i32Second;
            Int64 i64Second;
            float fltSecond;
            double dblSecond;
            UInt16 u16Second;
            UInt32 u32Second;
            UInt64 u64Second;
            string strSecond;
            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out i16Second))
            {
                bool bFirst = first;
                // The short is boxed into a VariantValue and converted to bool by that type's
                // conversions; the rule for which numbers count as true lives there.
                bool bSecond = (bool)(VariantValue)i16Second;
                switch (binaryOperation)
                {
                    // On bools, | & and ^ are logical OR, AND and XOR, so false | true gives true
                    // and true & false gives false.
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out i32Second))
            {
                bool bFirst = first;
                bool bSecond = (bool)(VariantValue)i32Second;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out i64Second))
            {
                bool bFirst = first;
                bool bSecond = (bool)(VariantValue)i64Second;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out fltSecond))
            {
                bool bFirst = first;
                // A float second goes through the same conversion, so how NaN or 0 maps to a bool
                // is decided by VariantValue.
                bool bSecond = (bool)(VariantValue)fltSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out dblSecond))
            {
                bool bFirst = first;
                bool bSecond = (bool)(VariantValue)dblSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out u16Second))
            {
                bool bFirst = first;
                bool bSecond = (bool)(VariantValue)u16Second;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out u32Second))
            {
                bool bFirst = first;
                bool bSecond = (bool)(VariantValue)u32Second;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out u64Second))
            {
                bool bFirst = first;
                bool bSecond = (bool)(VariantValue)u64Second;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // bool with string: "True" or "False" comes first, so true + "!" gives
                        // "True!".
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out boolSecond))
            {
                bool bFirst = first;
                // bool with bool: the two values are combined directly, with no conversion.
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else if (TryGetTypedValue(second, out dateSecond))
            {
                bool bFirst = first;
                // A DateTime second is converted to bool through VariantValue before the logical
                // operator.
                bool bSecond = (bool)(VariantValue)dateSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }


            // Reached by arithmetic and comparison requests, which bools do not support, and by
            // types outside the chain.
            return new VariantValue(0);
        }

        /// <summary>
        /// DateTime first operand. Every numeric second returns zero at once, a string second
        /// supports only Addition as concatenation, and a bool second converts the DateTime to bool
        /// for |, &amp; and ^. A DateTime second reaches the zero at the end.
        /// </summary>
        private static VariantValue ApplyBinaryOperation(DateTime first, DataQuality firstQuality, VariantValue second, BinaryOperations binaryOperation)
        {
            Int16 i16Second;
            if (TryGetTypedValue(second, out i16Second))
            {
                // No numeric offset is applied to a DateTime, so every operation with a numeric
                // second returns zero without merging qualities.
                return new VariantValue(0);
            }

            Int32 i32Second;
            if (TryGetTypedValue(second, out i32Second))
            {
                return new VariantValue(0);
            }

            Int64 i64Second;
            if (TryGetTypedValue(second, out i64Second))
            {
                return new VariantValue(0);
            }

            float fltSecond;
            if (TryGetTypedValue(second, out fltSecond))
            {
                return new VariantValue(0);
            }

            double dblSecond;
            if (TryGetTypedValue(second, out dblSecond))
            {
                return new VariantValue(0);
            }

            UInt16 u16Second;
            if (TryGetTypedValue(second, out u16Second))
            {
                return new VariantValue(0);
            }

            UInt32 u32Second;
            if (TryGetTypedValue(second, out u32Second))
            {
                return new VariantValue(0);
            }

            UInt64 u64Second;
            if (TryGetTypedValue(second, out u64Second))
            {
                return new VariantValue(0);
            }

            string strSecond;
            if (TryGetTypedValue(second, out strSecond))
            {
                switch (binaryOperation)
                {
                    case BinaryOperations.Addition:
                        // DateTime with string: the date's default text, formatted with the
                        // current culture, is joined with the string.
                        return ApplyQuality((VariantValue)(first + strSecond), firstQuality, second.Quality);
                }
            }

            bool boolSecond;
            DateTime dateSecond;
            if (TryGetTypedValue(second, out boolSecond))
            {
                // The DateTime goes through VariantValue's bool conversion, as the numeric first
                // operands do.
                bool bFirst = (bool)(VariantValue)first;
                bool bSecond = boolSecond;
                switch (binaryOperation)
                {
                    case BinaryOperations.BitwiseOr:
                        return ApplyQuality((VariantValue)(bFirst | bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseAnd:
                        return ApplyQuality((VariantValue)(bFirst & bSecond), firstQuality, second.Quality);
                    case BinaryOperations.BitwiseXOr:
                        return ApplyQuality((VariantValue)(bFirst ^ bSecond), firstQuality, second.Quality);
                }
            }
            else TryGetTypedValue(second, out dateSecond);
            
            
            // Reached by unsupported operations with a string or bool second, and by every
            // operation with a DateTime second.
            return new VariantValue(0);
        }

        /// <summary>
        /// Unboxes variantValue.Value when it is a T. For value types the test is exact, so a boxed
        /// int does not match T = long or T = short; this is what lets each dispatcher try types
        /// one after another without widening. A null Value never matches. variantValue itself must
        /// be non-null, because Value is read without a check.
        /// </summary>
        public static bool TryGetTypedValue<T>(VariantValue variantValue, out T typedValue)
        {
            if (variantValue.Value is T)
            {
                // This cast cannot fail, because the is test just before it succeeded.
                typedValue = (T)variantValue.Value;
                return true;
            }
            // On a miss the out value is default(T): 0 for numbers, false for bool,
            // DateTime.MinValue for DateTime and null for string. Callers must therefore use the
            // return value, not the out value, to know whether the type matched.
            typedValue = default(T);
            return false;
        }

        /// <summary>
        /// Merges two operand qualities onto a computed result, with Bad taking precedence over
        /// Uncertain: (Uncertain, Bad) gives Bad, and an Uncertain paired with any quality other
        /// than Bad gives Uncertain. When neither side is Bad or Uncertain, Quality is left as the
        /// VariantValue conversion set it. The result is changed in place and returned.
        /// </summary>
        private static VariantValue ApplyQuality(VariantValue variantValue, DataQuality firstQuality, DataQuality secondQuality)
        {
            // A null result is passed straight back, so Quality is never set on a null reference
            // here.
            if (variantValue == null)
                return variantValue;
             
             
            // Bad is tested before Uncertain, so a pair holding both ends up Bad.
            if (firstQuality == DataQuality.Bad || secondQuality == DataQuality.Bad)
                variantValue.Quality = DataQuality.Bad;
            else if (firstQuality == DataQuality.Uncertain || secondQuality == DataQuality.Uncertain)
                variantValue.Quality = DataQuality.Uncertain;

            return variantValue;
        }
    }
}
