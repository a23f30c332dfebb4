/*
 * Turns a BoolDynamicsConverterCF into an InstanceDescriptor, so that designer serialization can
 * write code that rebuilds the same converter. If ExpressionName is null or empty and TrueValue is
 * 0 or 1, the descriptor points at the matching public field TrueValueZero or TrueValueOne. Any
 * other case builds an expression tree that calls the (string, int) constructor. The base class
 * GetInstanceDescriptorFromConstructor then reads each argument's property from the instance to
 * get the constructor values.
 */
using System;
using System.ComponentModel.Design.Serialization;
using Peldevio.ApplicationFramework.Common.Dynamics;
using System.Linq.Expressions;
using System.Reflection;

namespace Peldevio.ApplicationFramework.Common.TypeConverters
{
    public class BoolDynamicsConverterCFTypeConverter : InstanceDescriptorTypeConverter<BoolDynamicsConverterCF>
    {
        protected override InstanceDescriptor CreateInstanceDescriptor(BoolDynamicsConverterCF currentInstance)
        {
            // The shared fields are used only when there is no expression name, so a named
            // converter whose TrueValue is 0 still goes through the constructor path below.
            if (string.IsNullOrEmpty(currentInstance.ExpressionName))
            {
                if (currentInstance.TrueValue == 0)
                {
                    // GetField with only a name finds public fields only, so renaming
                    // TrueValueZero or making it non-public ends in the MissingFieldException
                    // below.
                    FieldInfo emptyConstructor = typeof(BoolDynamicsConverterCF).GetField(nameof(BoolDynamicsConverterCF.TrueValueZero));
                    if (emptyConstructor == null)
                    {
                        throw new MissingFieldException(typeof(BoolDynamicsConverterCF).FullName, nameof(BoolDynamicsConverterCF.TrueValueZero));
                    }
                    // A FieldInfo with no arguments makes the descriptor read that field instead
                    // of calling a constructor, and true marks the descriptor as complete.
                    return new InstanceDescriptor(emptyConstructor, null, true);
                }

                if (currentInstance.TrueValue == 1)
                {
                    FieldInfo emptyConstructor = typeof(BoolDynamicsConverterCF).GetField(nameof(BoolDynamicsConverterCF.TrueValueOne));
                    if (emptyConstructor == null)
                    {
                        throw new MissingFieldException(typeof(BoolDynamicsConverterCF).FullName, nameof(BoolDynamicsConverterCF.TrueValueOne));
                    }
                    return new InstanceDescriptor(emptyConstructor, null, true);
                }
            }

            var currentValue = currentInstance;
            var param = Expression.Parameter(typeof(BoolDynamicsConverterCF), nameof(currentValue));
            // The lookup includes non-public constructors, so a (string, int) constructor of any
            // visibility is accepted.
            var constructor = typeof(BoolDynamicsConverterCF).GetConstructor(BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Public, null, new[]{typeof(string), typeof(int)}, null);
            // The order must match the constructor's (string, int) parameters, because the base
            // class copies the property values in exactly this order. ExpressionName is looked up
            // on ConverterBaseCF.
            var arguments = new Expression[]
            {
                Expression.Property(param, typeof(ConverterBaseCF), nameof(BoolDynamicsConverterCF.ExpressionName)),
                Expression.Property(param, typeof(BoolDynamicsConverterCF), nameof(BoolDynamicsConverterCF.TrueValue)),
            };
            var ctorExpression = Expression.New(constructor, arguments);
            // The lambda is never compiled. It is only inspected to find the constructor and the
            // properties that supply its arguments.
            var lambda = Expression.Lambda<Func<BoolDynamicsConverterCF,BoolDynamicsConverterCF>>(ctorExpression, param);

            return GetInstanceDescriptorFromConstructor(currentValue, lambda, true);
        }
    }
}
