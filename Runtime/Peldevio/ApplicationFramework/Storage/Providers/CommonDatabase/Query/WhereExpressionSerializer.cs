using System;
using System.Data.Common;
using System.Globalization;
using System.Text;

namespace Peldevio.ApplicationFramework.Storage.Providers.CommonDatabase.Query
{
    /// <summary>
    /// Serializes <see cref="Peldevio.ApplicationFramework.Storage.Query.WhereExpression"/> to database specific syntax.
    /// </summary>
    public static class WhereExpressionSerializer
    {
        /// <summary>
        /// Serializes the specified expression into a valid WHERE clause syntax for a database, using parametrized values in the string.
        /// </summary>
        /// <param name="expression">The expression to serialize</param>
        /// <returns>WHERE clause syntax, with numbered parameters for the values (i.e. WHERE [Table.Name] &lt; @TableName1).<br/>
        ///          Empty string if the expression was null.
        /// </returns>
        public static string ToParameterizedWhereString(Storage.Query.WhereExpression expression)
        {
            if (expression == null)
                return string.Empty;

            var expressionString = new StringBuilder("WHERE");
            ToParameterizedWhereString(expression, expressionString, 1);

            return expressionString.ToString();
        }

        private static int ToParameterizedWhereString(Storage.Query.WhereExpression expression, StringBuilder sb, int parameterIndex)
        {
            if (expression.IsParenthesized)
                sb.Append("(");

            var left = expression.LeftHand as Storage.Query.WhereExpression;
            if (left != null)
            {
                parameterIndex = ToParameterizedWhereString(left, sb, parameterIndex);
                sb.Append(expression.ConditionalOperation == Storage.Query.ConditionalOperation.And ? " AND " : " OR ");
                parameterIndex = ToParameterizedWhereString((Storage.Query.WhereExpression)expression.RightHand, sb, parameterIndex);
            }
            else
            {
                const string closingBracket = "]";

                var columnNameWithTableName = (string)expression.LeftHand;
                if (columnNameWithTableName == null || string.IsNullOrEmpty(columnNameWithTableName))
                    throw new ArgumentException("The where clause must have a valid column name.", "expression");

                if (columnNameWithTableName.Contains(closingBracket))
                    throw new ArgumentException("The column name of the where clause must not contain ']'.", "expression");

                sb.Append("[").Append(columnNameWithTableName).Append(closingBracket);

                switch (expression.ComparisonOperation)
                {
                    case Storage.Query.ComparisonOperation.EqualTo:
                        sb.Append("=");
                        break;
                    case Storage.Query.ComparisonOperation.NotEqualTo:
                        sb.Append("<>");
                        break;
                    case Storage.Query.ComparisonOperation.GreaterThan:
                        sb.Append(">");
                        break;
                    case Storage.Query.ComparisonOperation.GreaterThanOrEqualTo:
                        sb.Append(">=");
                        break;
                    case Storage.Query.ComparisonOperation.LessThan:
                        sb.Append("<");
                        break;
                    case Storage.Query.ComparisonOperation.LessThanOrEqualTo:
                        sb.Append("<=");
                        break;
                    case Storage.Query.ComparisonOperation.Like:
                        sb.Append("LIKE");
                        break;
                    case Storage.Query.ComparisonOperation.NotLike:
                        sb.Append("NOT LIKE");
                        break;
                }

                sb.Append(ToParameterName(columnNameWithTableName, parameterIndex));
                parameterIndex++;
            }

            if (expression.IsParenthesized)
                sb.Append(")");

            return parameterIndex;
        }

        /// <summary>
        /// Sets the parameters that are needed by parameters in the WHERE clause. The parameter names match the ones written by ToParameterizedWhereString.
        /// </summary>
        /// <param name="expression">The expression to walk through and execute callback for each parameter.</param>
        /// <param name="addWithValue">The callback to use when a parameter is specified in the WHERE clause.</param>
        public static void SetParameters(Storage.Query.WhereExpression expression, Func<string, object, DbParameter> addWithValue)
        {
            SetParameters(expression, addWithValue, 1);
        }

        private static int SetParameters(Storage.Query.WhereExpression expression, Func<string, object, DbParameter> addWithValue, int parameterIndex)
        {
            if (expression == null || addWithValue == null)
                return parameterIndex;

            var left = expression.LeftHand as Storage.Query.WhereExpression;
            if (left != null)
            {
                parameterIndex = SetParameters(left, addWithValue, parameterIndex);
                parameterIndex = SetParameters((Storage.Query.WhereExpression)expression.RightHand, addWithValue, parameterIndex);
            }
            else
            {
                addWithValue(ToParameterName((string)expression.LeftHand, parameterIndex), expression.RightHand);
                parameterIndex++;
            }

            return parameterIndex;
        }

        private static string ToParameterName(string columnNameWithTableName, int parameterIndex)
        {
            return "@" + columnNameWithTableName.Replace(".", string.Empty) + parameterIndex.ToString(CultureInfo.InvariantCulture);
        }
    }
}
