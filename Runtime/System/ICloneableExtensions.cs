/*
 * Replaces in place each non-public instance field whose declared type is ICloneable with that
 * field value's own Clone result. It walks the object's runtime type and then each base type in
 * turn. Applied to a shallow copy, this stops the copy sharing those members with its source. How
 * deep the copy actually goes depends on each member's own Clone implementation.
 */
using System;
using System.Reflection;

namespace System
{
    public static class ICloneableExtensions
    {
        /// <summary>
        /// Performs a deep clone on the given object, this means that it will clone every internal object
        /// that support the <see cref="ICloneable"/> interface.
        /// </summary>
        /// <param name="shallowClone">The object to clone</param>
        public static void DeepClone(this ICloneable shallowClone)
        {
            Core.Utilities.Assertion.Assert.IsNotNull(shallowClone);
            Type type = shallowClone.GetType();

            CloneObject(shallowClone, type);
        }

        private static void CloneObject(ICloneable target, Type originalClonableType)
        {
            if (originalClonableType == null)
            {
                return;
            }

            // Only non-public fields are requested, so public instance fields are never cloned.
            var fields = originalClonableType.GetFields(BindingFlags.NonPublic | BindingFlags.Instance);

            for (int index = 0; index < fields.Length; index++)
            {
                var field = fields[index];
                // Value-type fields and fields marked [NonSerialized] are left as they are.
                if (field.FieldType.IsValueType || field.IsNotSerialized)
                {
                    continue;
                }

                // The test uses the field's declared type, so a field declared as object that
                // holds an ICloneable value is skipped.
                if (!typeof(ICloneable).IsAssignableFrom(field.FieldType))
                {
                    continue;
                }

                var originalValue = field.GetValue(target);
                if (originalValue == null)
                {
                    continue;
                }

                var clonedValue = ((ICloneable)originalValue).Clone();
                field.SetValue(target, clonedValue);
            }

            // Recursion ends when BaseType returns null, after System.Object.
            CloneObject(target, originalClonableType.BaseType);
        }
    }
}
