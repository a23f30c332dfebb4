/*
 * Turns a tree of WhereExpression nodes into a parameterized where string, then supplies the
 * values for its placeholders. ToParameterizedWhereString and SetParameters walk the tree in the
 * same left-then-right order. Both start the ordinal at 1 and add one per leaf, so each
 * placeholder in the string matches the name of the parameter added later. Inner nodes join two
 * subexpressions with AND or OR. Leaves hold a property name on the left and the value to bind on
 * the right.
 */
using System;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Peldevio.ApplicationFramework.Storage.Query;
using Core.Utilities.Assertion;

namespace Storage.Providers.CommonDatabase.Query {
    /// <summary>
    ///     Class is responsible for serializing where expression to string.
    /// </summary>
    public static partial class WhereExpressionSerializer {
        /// <summary>
        ///     Converts provided expression to string.
        /// </summary>
        public static string ToParameterizedWhereString(WhereExpression expression) {
            // A null expression yields an empty string, not the where keyword alone.
            if (expression == null) {
                return string.Empty;
            }
            var whereStatement = new StringBuilder(WhereKeyword);
            // Leaf ordinals start at 1, and SetParameters must start from the same value for the
            // names to line up.
            SerializeExpression(expression, whereStatement, 1);
            return whereStatement.ToString();
        }

        /// <summary>
        ///     Method sets values for parameters on serialized <paramref name="expression"/> .
        ///     Use <paramref name="addWithValue"/> to add parameters to real DbCommand.
        /// </summary>
        public static void SetParameters(WhereExpression expression, Func<string, object, DbParameter> addWithValue) {
            // Starts at ordinal 1, matching ToParameterizedWhereString, so it must be given the
            // same expression tree that was serialized.
            SetParametersOnExpression(expression, addWithValue, 1);
        }

        #region Private Methods

        /// <summary>
        /// Returns the next unused ordinal so that the walk of the right hand continues numbering
        /// where the left hand stopped. Example: for (A = x) AND (B &gt; y), the left leaf gets
        /// ordinal 1, the right leaf gets 2, and 3 is returned.
        /// </summary>
        private static int SerializeExpression(WhereExpression expression, StringBuilder data, int currentOrdinal) {
            if (expression.IsParenthesized) {
                data.Append(OpenParenthesis);
            }

            // An inner node: the right hand is cast to WhereExpression as well, so both sides of
            // an AND/OR node must be expressions.
            if (expression.LeftHand is WhereExpression) {
                currentOrdinal = SerializeExpression(((WhereExpression) expression.LeftHand), data,
                                                     currentOrdinal);
                data.Append((expression.ConditionalOperation == ConditionalOperation.AND ? OperationAnd : OperationOr));
                currentOrdinal = SerializeExpression((WhereExpression) expression.RightHand, data, currentOrdinal);
            }
            else {
                // A leaf: the left hand must be a non-empty string.
                var propertyName = (string) expression.LeftHand;
                if (string.IsNullOrEmpty(propertyName)) {
                    throw new ArgumentException(PropertyNameEmptyMessage, PropertyNameParameter);
                }
                // Star wraps the property name in the output and is stripped again when
                // placeholder names are built, so it may not occur inside the name.
                if (propertyName.Contains(Star)) {
                    throw new ArgumentException(StarOrdinalFormatMessage, PropertyNameParameter);
                }

                data.Append(Star).Append(propertyName).Append(Star);


                // A comparison operation that has no case here appends no operator.
                switch (expression.ComparisonOperation) {
                    case ComparisonOperation.EqualTo: {
                        data.Append(OperationEqual);

                        break;
                    }
                    case ComparisonOperation.Greater: {
                        data.Append(OperationGreater);

                        break;
                    }
                    case ComparisonOperation.GreaterOrEqual: {
                        data.Append(OperationGreaterOrEqual);

                        break;
                    }
                    case ComparisonOperation.Less: {
                        data.Append(OperationLess);

                        break;
                    }
                    case ComparisonOperation.LessOrEqual: {
                        data.Append(OperationLessOrEqual);

                        break;
                    }
                    case ComparisonOperation.NotEqual: {
                        data.Append(OperationNotEqual);

                        break;
                    }
                    case ComparisonOperation.TypeIs: {
                        data.Append(OperationTypeIs);

                        break;
                    }
                    case ComparisonOperation.TypeNot: {
                        data.Append(OperationTypeNot);

                        break;
                    }
                }

                // The placeholder carries the property name plus the current ordinal, so two
                // leaves on the same property still get distinct names.
                data.Append(GetParameterPlaceholderName(propertyName, currentOrdinal));

                ++currentOrdinal;
            }

            if (expression.IsParenthesized) {
                data.Append(CloseParenthesis);
            }

            return currentOrdinal;
        }

        private static int SetParametersOnExpression(WhereExpression expression,
                                                     Func<string, object, DbParameter> addWithValue,
                                                     int currentOrdinal) {
            // The loop runs at most once, because each path ends in a break. A null expression or
            // a null callback returns the ordinal unchanged.
            while (expression != null) {
                if (addWithValue == null) {
                    break;
                }

                if (expression.LeftHand is WhereExpression) {
                    currentOrdinal = SetParametersOnExpression(((WhereExpression) expression.LeftHand), addWithValue,
                                                               currentOrdinal);
                    currentOrdinal = SetParametersOnExpression((WhereExpression) expression.RightHand, addWithValue,
                                                               currentOrdinal);
                }
                else {
                    // The right hand of a leaf is passed as the parameter value, under the same
                    // name the serializer placed in the string for this ordinal.
                    addWithValue(GetParameterPlaceholderName((string) expression.LeftHand, currentOrdinal),
                                 expression.RightHand);
                    currentOrdinal++;
                }

                break;
            }
            return currentOrdinal;
        }

        private static string GetParameterPlaceholderName(string propertyName, int currentOrdinal) {
            // Builds the name as ParameterFormat, then the property name with Star removed, then
            // the ordinal in invariant culture, then ParameterFormat again, so the text does not
            // depend on the current culture.
            return ParameterFormat + propertyName.Replace(Star, string.Empty) +
                   currentOrdinal.ToString(CultureInfo.InvariantCulture) + ParameterFormat;
        }

        #endregion
    }
}
