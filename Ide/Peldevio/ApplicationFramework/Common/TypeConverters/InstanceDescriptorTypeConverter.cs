/*
 * A generic base class for converters that describe a reference type T as an InstanceDescriptor,
 * for designer serialization. ConvertTo sends T values requested as InstanceDescriptor to the
 * abstract CreateInstanceDescriptor. Subclasses can use either of two helpers. The first takes a
 * lambda of the form x => new T(x.A, x.B), takes its constructor, and reads A and B from the
 * existing instance. The second points the descriptor at T's public static Default field.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Linq.Expressions;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public abstract class InstanceDescriptorTypeConverter<T> : TypeConverter
        where T : class
    {
        /// <summary>
        /// Called only with a non-null value, because the pattern match in ConvertTo rejects null.
        /// </summary>
        protected abstract InstanceDescriptor CreateInstanceDescriptor(T currentInstance);

        public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
        {
            if (destinationType == typeof(InstanceDescriptor))
            {
                return true;
            }

            return base.CanConvertTo(context, destinationType);
        }

        public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == null)
            {
                throw new ArgumentNullException(nameof(destinationType));
            }

            // A null value, or a value that is not T, skips this branch and is handled by the base
            // TypeConverter.
            if (destinationType == typeof(InstanceDescriptor) && value is T instanceValue)
            {
                return this.CreateInstanceDescriptor(instanceValue);
            }

            return base.ConvertTo(context, culture, value, destinationType);
        }

        /// <summary>
        /// The lambda body must be a NewExpression, and each of its arguments must be a plain
        /// property access; anything else fails the casts below. For example, x =&gt; new
        /// ExpressionConverter(x.ExpressionName) with ExpressionName "Temp" gives that constructor
        /// with the argument list ["Temp"].
        /// </summary>
        protected InstanceDescriptor GetInstanceDescriptorFromConstructor(T existingInstance, Expression<Func<T, T>> constructorExpression, bool isComplete)
        {
            var newExpression = (NewExpression)constructorExpression.Body;
            var arguments = new List<object>(newExpression.Arguments.Count);
            foreach (var argument in newExpression.Arguments)
            {
                var memberExpression = (MemberExpression)argument;
                var property = (PropertyInfo)memberExpression.Member;
                // Values come from existingInstance, not from running the lambda, so the property
                // getters run once each, in argument order.
                object value = property.GetValue(existingInstance, null);
                arguments.Add(value);
            }

            return new InstanceDescriptor(newExpression.Constructor, arguments, isComplete);
        }

        /// <summary>
        /// A descriptor that makes the serializer refer to T's shared instance, its public static
        /// Default field, instead of creating a new one.
        /// </summary>
        protected InstanceDescriptor CreateStaticInstanceDesciptor()
        {
            // Only a public static field named exactly Default qualifies. If there is none, a
            // MissingFieldException is thrown instead of returning a descriptor.
            FieldInfo defaultField = typeof(T).GetField("Default", BindingFlags.Public | BindingFlags.Static);
            if (defaultField == null)
            {
                throw new MissingFieldException(typeof(T).FullName, "Default");
            }

            return new InstanceDescriptor(defaultField, null, true);
        }
    }
}
