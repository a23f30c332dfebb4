using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Dynamics;

namespace Peldevio.ApplicationFramework.Common.Utilities
{
    /// <summary>
    /// Provides helper functions for the StringInterval Framework extension.
    /// </summary>
    public static class StringIntervalHelper
    {
        /// <summary>
        /// Replaceable so another way of finding the mapper can be supplied;
        /// ResetStringIntervalFactory restores the default.
        /// </summary>
        public interface IStringIntervalFactory
        {
            StringIntervalMapper GetStringIntervalMapper(DependencyObject owner);
        }

        #region DefaultFactory
        private sealed class StringIntervalDefaultFactory : IStringIntervalFactory
        {
            StringIntervalMapper IStringIntervalFactory.GetStringIntervalMapper(DependencyObject c)
            {
                // Throws rather than returning null when the owner type has no property, or more
                // than one, carrying MultiTextPropertyAttribute.
                var proerptyInfo = StringIntervalHelper.GetMultiTextPropertyMappedStringIntervalMapperPropertyInfo(c);
                if (proerptyInfo == null)
                {
                    return null;
                }

                // The mapper is read from the dependency property named like the CLR property the
                // attribute points to.
                return (StringIntervalMapper)c.GetValue(c.GetDependencyProperty(proerptyInfo.Name));
            }
        }
        #endregion

        private static IStringIntervalFactory stringIntervalFactory;

        /// <summary>
        /// The current Factory which is used to create StringIntervalMappers.
        /// </summary>
        public static IStringIntervalFactory StringIntervalFactory
        {
            get
            {
                return stringIntervalFactory;
            }

            set
            {
                stringIntervalFactory = value;
            }
        }

        /// <summary>
        /// Guarantees a factory is set before first use, so GetStringIntervalMapper does not meet a
        /// null factory unless one is assigned.
        /// </summary>
        static StringIntervalHelper()
        {
            ResetStringIntervalFactory();
        }

        /// <summary>
        /// Resets the StringIntervalFactory to its default.
        /// </summary>
        public static void ResetStringIntervalFactory()
        {
            StringIntervalFactory = new StringIntervalDefaultFactory();
        }

        /// <summary>
        /// Gets the PropertyInfo of the property decorated with <see cref="MultiTextPropertyAttribute"/>.
        /// </summary>
        /// <param name="owner">The target object (must be DependencyObject)</param>
        /// <returns>The PropertyInfo of the decorated property</returns>
        public static System.Reflection.PropertyInfo GetMultiTextDecoratedProperty(DependencyObject owner)
        {
            // Single throws when zero or several public properties carry the attribute, so exactly
            // one must be decorated.
            return owner.GetType().GetProperties().Single(c => c.GetCustomAttributes(typeof(MultiTextPropertyAttribute), true).Length > 0);
        }

        /// <summary>
        /// Gets the PropertyInfo of the StringIntervalMapper property.
        /// </summary>
        /// <param name="owner">The target object (must be <see cref="DependencyObject"/>)</param>
        /// <returns>The PropertyInfo of the StringIntervalMapper</returns>
        public static System.Reflection.PropertyInfo GetMultiTextPropertyMappedStringIntervalMapperPropertyInfo(DependencyObject owner)
        {
            var textProperty = GetMultiTextDecoratedProperty(owner);
            // Single never returns null, so this branch is not reached on a failed lookup; that
            // case throws instead.
            if (textProperty == null)
            {
                return null;
            }

            var multiTextAttribute =
                textProperty.GetCustomAttributes(typeof(MultiTextPropertyAttribute), false).Single() as
                MultiTextPropertyAttribute;

            // Throws when the name given in the attribute does not match exactly one public
            // property.
            return
                owner.GetType().GetProperties().Single(c => c.Name == multiTextAttribute.StringIntervalMapperName);
        }

        /// <summary>
        /// Gets the StringIntervalMapper of a given target object.
        /// </summary>
        /// <param name="owner">The target object (must be <see cref ="DependencyObject"/>)</param>
        /// <returns>The StringIntervalMapper</returns>
        public static StringIntervalMapper GetStringIntervalMapper(this DependencyObject owner)
        {
            return StringIntervalFactory.GetStringIntervalMapper(owner);
        }

        /// <summary>
        /// Gets the index of the current DependencyObject within the IList of DependencyObject.
        /// </summary>
        /// <param name="bindingTarget">The DependencyObject for which the index should be searched for</param>
        /// <param name="parentObject">The parent DependencyObject containing a StringIntervalMapper-DependencyProperty</param>
        /// <returns>The index within the StringIntervalMapper</returns>
        public static int GetIndexOfCurrentStringInterval(this DependencyObject bindingTarget, DependencyObject parentObject)
        {
            // find the correct property (is a StringIntervalMapper-Property)
            var stringIntervalDependencyProperty =
                parentObject.GetDependencyProperties().FirstOrDefault(
                    c => c.PropertyType == typeof(StringIntervalMapper));
            // The first dependency property of type StringIntervalMapper on the parent is used if
            // there are several.
            var objectValue = (StringIntervalMapper)parentObject.GetValue(stringIntervalDependencyProperty);

            // Find item with same index in parentObjects and bindingTargets
            var index = 0;
            // If the target is not found, the result equals the interval count, for example 4 for
            // four intervals.
            foreach(var interval in objectValue.Intervals)
            {
                // Compared by reference, so an equal but different object does not count as a
                // match.
                if((object)interval == bindingTarget)
                {
                    break;
                }

                index++;
            }

            return index;
        }
    }
}
