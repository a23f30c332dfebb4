/*
 * Reads the member name from a lambda whose body is a member access, such as () => Count giving
 * "Count"; any other body yields an empty string.
 */
using System.Linq.Expressions;

namespace System.Linq.Expressions
{
  public static class ExpressionExtensions
  {
    private static bool IsPropertyExpression<T>(Expression<Func<T>> expression)
    {
      return expression.Body.NodeType == ExpressionType.MemberAccess;
    }

    public static string GetPropertyName<T>(this Expression<Func<T>> expression)
    {
      if (!IsPropertyExpression(expression))
        return String.Empty;

      return ((MemberExpression)expression.Body).Member.Name;
    }
   
  }
}
