/*
 * Turns a RawConverterCF into an InstanceDescriptor. A converter with no expression name is
 * described as the shared public Default field. Any other converter is described as a call to its
 * one-string constructor, with the argument read from ExpressionName through the base class's
 * expression-tree inspection.
 */
using System;
using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Common.Dynamics;
using System.Linq.Expressions;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class RawConverterCFTypeConverter : InstanceDescriptorTypeConverter<RawConverterCF>
    {
        protected override InstanceDescriptor CreateInstanceDescriptor(RawConverterCF currentInstance)
        {
            // Null and empty names are treated alike, so both serialize as the same shared Default
            // instance.
            if (string.IsNullOrEmpty(currentInstance.ExpressionName))
            {
                // This is the same lookup as the base class's CreateStaticInstanceDesciptor,
                // except that GetField with only a name finds any public field, static or
                // instance.
                FieldInfo emptyConstructor = typeof(RawConverterCF).GetField(nameof(RawConverterCF.Default));
                if (emptyConstructor == null)
                {
                    throw new MissingFieldException(typeof(RawConverterCF).FullName, nameof(RawConverterCF.Default));
                }
                return new InstanceDescriptor(emptyConstructor, null, true);
            }

            var currentValue = currentInstance;
            var param = Expression.Parameter(typeof(RawConverterCF), nameof(currentValue));
            // Non-public constructors count as well, so the (string) constructor may have any
            // visibility.
            var constructor = typeof(RawConverterCF).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new[] { typeof(string) }, null);
            var arguments = new Expression[]
            {
                Expression.Property(param, typeof(ConverterBaseCF), nameof(RawConverterCF.ExpressionName)),
            };
            var ctorExpression = Expression.New(constructor, arguments);
            var lambda = Expression.Lambda<Func<RawConverterCF, RawConverterCF>>(ctorExpression, param);

            return GetInstanceDescriptorFromConstructor(currentValue, lambda, true);
        }
    }
}
