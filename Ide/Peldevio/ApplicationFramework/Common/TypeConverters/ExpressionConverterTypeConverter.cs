/*
 * Turns an ExpressionConverter into an InstanceDescriptor. There is no static-field shortcut here:
 * every instance is described as a call to its one-string constructor, whose argument is read from
 * the instance's ExpressionName through the base class's expression-tree inspection.
 */
using System;
using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Common.Dynamics;
using System.Linq.Expressions;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class ExpressionConverterTypeConverter : InstanceDescriptorTypeConverter<ExpressionConverter>
    {
        protected override InstanceDescriptor CreateInstanceDescriptor(ExpressionConverter currentInstance)
        {
            var currentValue = currentInstance;
            var param = Expression.Parameter(typeof(ExpressionConverter), nameof(currentValue));
            // Non-public constructors count as well, so the (string) constructor may have any
            // visibility.
            var constructor = typeof(ExpressionConverter).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new[]{typeof(string)}, null);
            var arguments = new Expression[]
            {
                Expression.Property(param, typeof(ConverterBaseCF), nameof(ExpressionConverter.ExpressionName)),
            };
            var ctorExpression = Expression.New(constructor, arguments);
            // This lambda only describes the constructor call.
            // GetInstanceDescriptorFromConstructor reads the real argument value from
            // currentValue.
            var lambda = Expression.Lambda<Func<ExpressionConverter,ExpressionConverter>>(ctorExpression, param);
            return GetInstanceDescriptorFromConstructor(currentValue, lambda, true);
        }
    }
}
