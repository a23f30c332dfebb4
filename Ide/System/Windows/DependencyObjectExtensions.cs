using System.Collections.Generic;
using System.Linq;
using System.Windows.Data;
using System.Windows.Markup;
using System.Windows.Media;

namespace System.Windows
{
    using System.ComponentModel;

    /// <summary>
    ///     Contains extension methods for <see cref="DependencyObject" />.
    /// </summary>
    public static partial class DependencyObjectExtensions
    {
        /// <summary>
        /// Passing both set and unset filters makes the descriptor lookup include every dependency
        /// property, not only ones with a local value.
        /// </summary>
        private static readonly Attribute[] Attributes = new Attribute[]
        {
            new PropertyFilterAttribute(PropertyFilterOptions.SetValues | PropertyFilterOptions.UnsetValues)
        };

        /// <param name="freezableObject"> </param>
        public static void FreezeFreezable(this Freezable freezableObject)
        {
            // Freeze throws if the object cannot be frozen, so the check keeps this a no-op for
            // such objects.
            if (freezableObject.CanFreeze)
            {
                freezableObject.Freeze();
            }
        }

        /// <param name="dependencyObject">  The dependency object. </param>
        /// <param name="propertyName">  Name of the property. </param>
        /// <returns>  A DependencyProperty. </returns>
        public static DependencyProperty GetDependencyProperty(
            this DependencyObject dependencyObject,
            string propertyName)
        {
            var descriptors = TypeDescriptor.GetProperties(dependencyObject, Attributes);
            // Returns null when the name is unknown or names a plain CLR property rather than a
            // dependency property.
            return dependencyObject.FindDependencyProperty(descriptors, propertyName);
        }

        /// <param name="dependencyObject">  The dependency object. </param>
        /// <param name="propertyName">  Name of the property. </param>
        /// <returns>  The binding. </returns>
        public static Binding GetBinding(this DependencyObject dependencyObject, string propertyName)
        {
            DependencyProperty property = dependencyObject.GetDependencyProperty(propertyName);
            // A missing property yields null instead of passing null to BindingOperations.
            return property != null ? BindingOperations.GetBinding(dependencyObject, property) : null;
        }

        /// <summary>
        ///     Returns an enumerable collection of <see cref="DependencyProperty" /> for
        ///     the specified <paramref name="dependencyObject" />.
        /// </summary>
        /// <param name="dependencyObject">  The dependency object. </param>
        public static IEnumerable<DependencyProperty> GetDependencyProperties(this DependencyObject dependencyObject)
        {
            var descriptors = TypeDescriptor.GetProperties(dependencyObject, Attributes);
            foreach (PropertyDescriptor descriptor in descriptors)
            {
                // FromProperty returns null for descriptors that do not wrap a dependency
                // property; those are skipped.
                DependencyPropertyDescriptor dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(descriptor);
                if (dependencyDescriptor == null) continue;
                yield return dependencyDescriptor.DependencyProperty;
            }
        }

        /// <param name="dependencyObject">  The DependencyObject to act on</param>
        /// <param name="descriptors">  The property descriptors to search</param>
        /// <param name="propertyName">  The name of the property</param>
        private static DependencyProperty FindDependencyProperty(
            this DependencyObject dependencyObject,
            PropertyDescriptorCollection descriptors,
            string propertyName)
        {
            var descriptor = descriptors[propertyName];
            if (descriptor == null)
            {
                return null;
            }

            var dependencyDescriptor = DependencyPropertyDescriptor.FromProperty(descriptor);
            if (dependencyDescriptor == null)
            {
                return null;
            }

            return dependencyDescriptor.DependencyProperty;
        }

        /// <summary>
        ///     Returns the default dependency property for object that extend
        ///     from <see cref="DependencyObject" />.
        /// </summary>
        /// <param name="dependencyObject">  The dependency object. </param>
        /// <returns>
        ///     If a default dependency property is found then it is returned otherwise null.
        /// </returns>
        public static DependencyProperty GetDefaultDependencyProperty(this DependencyObject dependencyObject)
        {
            // The default property wins; the content property is used only when no default
            // property name is found.
            var propertyName = dependencyObject.GetDefaultProperty();
            if (string.IsNullOrEmpty(propertyName))
            {
                propertyName = dependencyObject.GetContentProperty();
                if (string.IsNullOrEmpty(propertyName))
                {
                    return null;
                }
            }

            return dependencyObject.GetDependencyProperty(propertyName);
        }

        /// <summary>
        ///     Returns the name of the content property that is marked with the
        ///     <see cref="ContentPropertyAttribute" />.
        /// </summary>
        /// <param name="dependencyObject"> The dependencyObject that is to be tested. </param>
        /// <returns>
        ///     If found then return the name of the property otherwise <see cref="String.Empty" />.
        /// </returns>
        public static string GetContentProperty(this DependencyObject dependencyObject)
        {
            // Inherited attributes are included, so a derived control without its own attribute
            // reports its base class's content property.
            var attributes = dependencyObject.GetType().GetCustomAttributes(typeof(ContentPropertyAttribute), true);
            if (attributes.Length == 0)
            {
                return string.Empty;
            }

            // When several attributes are returned, only the first is used.
            return ((ContentPropertyAttribute)attributes[0]).Name;
        }

        /// <typeparam name="T">  The type to gain a reference to the service associated. </typeparam>
        /// <param name="dependencyObject"> The dependency object. </param>
        /// <returns>  The service safe. </returns>
        public static T GetServiceSafe<T>(this DependencyObject dependencyObject) where T : class
        {
            var serviceProvider = dependencyObject.GetServiceProvider();
            if (serviceProvider == null)
            {
                return null;
            }

            T service;
            try
            {
                // Any failure, including a cast to T that throws, is turned into null so callers
                // get one "not found" result.
                service = (T)serviceProvider.GetService(typeof(T));
            }
            catch
            {
                service = null;
            }

            return service;
        }

        /// <typeparam name="T">  Type of service to get. </typeparam>
        /// <param name="dependencyObject"> The DependencyObject to act on. </param>
        /// <returns>  The service. </returns>
        public static T GetService<T>(this DependencyObject dependencyObject)
            where T : class
        {
            // Unlike GetServiceSafe, a missing provider or service is treated as an error here.
            var t = dependencyObject.GetServiceSafe<T>();
            if (t == null)
            {
                throw new ApplicationException(
                    string.Format(Peldevio.ApplicationFramework.Resources.Texts.Texts.UnableToGetService, typeof(T).ToString()));
            }

            return t;
        }

        /// <param name="dependencyObject">  The dependency object. </param>
        public static IServiceProvider GetServiceProvider(this DependencyObject dependencyObject)
        {
            DependencyObject target = dependencyObject;

            if (target == null)
            {
                return null;
            }

            // Search order: the object itself, then visual ancestors, then other ancestors, and
            // last the container's parent.
            var sp = dependencyObject as IServiceProvider;
            if (sp != null)
            {
                return sp;
            }

            sp = FindVisualAncestor<IServiceProvider>(target);
            if (sp != null)
            {
                return sp;
            }

            sp = FindAncestor<IServiceProvider>(target);
            if (sp != null)
            {
                return sp;
            }

            var parentContainer = dependencyObject as Peldevio.ApplicationFramework.Interfaces.IParentContainer;
            if (parentContainer != null)
            {
                // Recurses on the container's parent; if that parent is not a DependencyObject,
                // the cast gives null and the recursive call returns null.
                return (parentContainer.Parent as DependencyObject).GetServiceProvider();
            }

            return null;
        }

        /// <param name="dependencyObject">  The Dependency Object </param>
        /// <param name="property">  The property. </param>
        /// <returns>  true if unset. </returns>
        public static bool IsUnset(this DependencyObject dependencyObject, DependencyProperty property)
        {
            return dependencyObject.ReadLocalValue(property) == DependencyProperty.UnsetValue;
        }

        /// <param name="obj">  The dependency object. </param>
        /// <returns>  True if valid else false. </returns>
        public static bool IsValid(this DependencyObject obj)
        {
            // Recursive over the logical tree: the element and every DependencyObject descendant
            // must have no validation error. Non-DependencyObject children such as strings are
            // ignored.
            return !Controls.Validation.GetHasError(obj) &&
                   LogicalTreeHelper.GetChildren(obj).OfType<DependencyObject>().All(IsValid);
        }

        /// <summary>The nearest visual parent, grandparent, ... of the object that is a T; null if none.</summary>
        public static T FindVisualAncestor<T>(this DependencyObject dependencyObject) where T : class
        {
            var current = dependencyObject;
            while (current is Visual || current is System.Windows.Media.Media3D.Visual3D)
            {
                current = VisualTreeHelper.GetParent(current);
                var found = current as T;
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }

        /// <summary>
        /// The nearest ancestor of the object that is a T, going up the logical tree and, where an
        /// element has no logical parent, its visual parent; null if none.
        /// </summary>
        public static T FindAncestor<T>(this DependencyObject dependencyObject) where T : class
        {
            var current = dependencyObject;
            while (current != null)
            {
                current = LogicalTreeHelper.GetParent(current) ??
                    (current is Visual || current is System.Windows.Media.Media3D.Visual3D ? VisualTreeHelper.GetParent(current) : null);
                var found = current as T;
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
