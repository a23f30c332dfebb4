/*
 * Reads the DefaultValueAttribute on the member picked by a lambda such as x => x.Name and returns
 * its value, or default(TResult) when the member has none.
 */
using System;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Common.Extensions.Generics
{
    ///<summary> Extensions class. </summary>
    public static class GetDefaultValueExtensions
    {
        ///<summary> Searches for the specified DefaultValue attribute. </summary>
        public static TResult GetDefaultValue<TIn, TResult>(this TIn extendedObject, Expression<Func<TIn, TResult>> propertyExpression)
        {
            // A body wrapped in a conversion, such as x => (object)x.Count, is not a
            // MemberExpression and throws.
            var memberExpression = propertyExpression.Body as MemberExpression;
            if (memberExpression == null)
            {
                throw new ArgumentException("propertyExpression.Body needs to be a MemberExpression");
            }
            var attribute = memberExpression.Member.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault() as DefaultValueAttribute;
            if (attribute == null)
            {
                return default(TResult);
            }
            // The cast throws if the stored value is not a TResult.
            return (TResult)attribute.Value;
        }
    }
}
