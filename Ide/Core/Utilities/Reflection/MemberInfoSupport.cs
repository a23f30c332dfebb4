using System;
using System.Linq.Expressions;

namespace Core.Utilities.Reflection
{
    /// <summary>
    /// Reads member names from lambda expressions, so that names used in code stay checked by the
    /// compiler.
    /// </summary>
    public static class MemberInfoSupport
    {
        /// <summary>
        /// Name of the property the expression reads from its parameter, e.g. x => x.Name gives "Name".
        /// </summary>
        public static string ExtractPropertyName<T, TProperty>(Expression<Func<T, TProperty>> propertyExpression)
        {
            return GetMemberName(propertyExpression.Body);
        }

        /// <summary>
        /// Name of the property the expression reads, e.g. () => item.Name gives "Name".
        /// </summary>
        public static string ExtractPropertyName<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            return GetMemberName(propertyExpression.Body);
        }

        private static string GetMemberName(Expression body)
        {
            // A value-type property read as object comes wrapped in a conversion.
            var unary = body as UnaryExpression;
            if (unary != null && unary.NodeType == ExpressionType.Convert)
            {
                body = unary.Operand;
            }

            var member = body as MemberExpression;
            if (member == null)
            {
                throw new ArgumentException("The expression does not read a member.", nameof(body));
            }

            return member.Member.Name;
        }
    }
}
