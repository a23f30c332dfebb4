using System;
using System.Linq.Expressions;
using Core.Utilities.Reflection;

namespace Peldevio.ApplicationFramework.Tools.PropertySheet
{
    /// <summary>
    /// Names of properties read from lambda expressions, for the property sheet's type converters.
    /// </summary>
    public static class PropertyHelper
    {
        /// <summary>
        /// Name of the property the expression reads, e.g. item => item.TypeName gives "TypeName".
        /// </summary>
        public static string GetName<T>(Expression<Func<T, object>> propertyExpression)
        {
            return MemberInfoSupport.ExtractPropertyName(propertyExpression);
        }
    }
}
