using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Linq;
using System.Windows;

namespace Peldevio.ApplicationFramework.Tools
{
    /// <summary>
    /// Reads the properties of designed objects the way the designer sees them (through the type
    /// descriptor, so designer filtering applies).
    /// </summary>
    public class PropertyFacade
    {
        /// <summary>
        /// The properties of the object.
        /// </summary>
        public static PropertyDescriptorCollection GetPropertyDescriptors(object component)
        {
            return TypeDescriptor.GetProperties(component);
        }

        /// <summary>
        /// The named property of the object, or null when it has none.
        /// </summary>
        public static PropertyDescriptor GetPropertyDescriptor(object component, string propertyName)
        {
            return component == null ? null : GetPropertyDescriptors(component).Find(propertyName, false);
        }

        /// <summary>
        /// The dependency property behind a property descriptor, or null when it is a plain property.
        /// </summary>
        public static DependencyProperty GetDependencyProperty(PropertyDescriptor propertyDescriptor)
        {
            return propertyDescriptor == null ? null : DependencyPropertyDescriptor.FromProperty(propertyDescriptor)?.DependencyProperty;
        }

        /// <summary>
        /// Sets the named property on each target that has it, as one undo step named
        /// undoDescription (a designer transaction of the first target's designer host).
        /// </summary>
        public void SetProperty(IEnumerable<object> targetObjects, string propertyName, object value, string undoDescription)
        {
            SetPropertyWithUndoDependencies(targetObjects, propertyName, value, undoDescription, null);
        }

        /// <summary>
        /// Sets the named property on one target, as one undo step.
        /// </summary>
        public void SetProperty(object targetObject, string propertyName, object value, string undoDescription)
        {
            SetPropertyWithUndoDependencies(new[] { targetObject }, propertyName, value, undoDescription, null);
        }

        /// <summary>
        /// Sets the named property on each target that has it, as one undo step; the dependent
        /// properties (which the set changes as well) are announced as changing with it, so the
        /// undo step restores them too.
        /// </summary>
        public void SetPropertyWithUndoDependencies<T>(IEnumerable<T> targetObjects, string propertyName, object value, string undoDescription, IList<string> dependentProperties)
        {
            List<object> targets = targetObjects.Cast<object>().Where(target => GetPropertyDescriptor(target, propertyName) != null).ToList();
            if (targets.Count == 0)
            {
                return;
            }

            IDesignerHost designerHost = GetService<IDesignerHost>(targets[0]);
            IComponentChangeService changeService = GetService<IComponentChangeService>(targets[0]);
            DesignerTransaction transaction = designerHost == null ? null : designerHost.CreateTransaction(undoDescription ?? propertyName);
            try
            {
                foreach (object target in targets)
                {
                    List<PropertyDescriptor> dependents = (dependentProperties ?? new List<string>())
                        .Select(name => GetPropertyDescriptor(target, name)).Where(descriptor => descriptor != null).ToList();
                    if (changeService != null)
                    {
                        dependents.ForEach(descriptor => changeService.OnComponentChanging(target, descriptor));
                    }

                    PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(target, propertyName);
                    propertyDescriptor.SetValue(target, value);

                    if (changeService != null)
                    {
                        dependents.ForEach(descriptor => changeService.OnComponentChanged(target, descriptor, null, descriptor.GetValue(target)));
                    }
                }

                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
            finally
            {
                if (transaction != null && !transaction.Committed)
                {
                    transaction.Cancel();
                }
            }
        }

        /// <summary>
        /// The value of the named property, or defaultValue when the object has no such property.
        /// </summary>
        public object GetProperty(object propertyObject, string propertyName, object defaultValue)
        {
            PropertyDescriptor propertyDescriptor = GetPropertyDescriptor(propertyObject, propertyName);
            return propertyDescriptor == null ? defaultValue : propertyDescriptor.GetValue(propertyObject);
        }

        /// <summary>
        /// Whether the object has the named property.
        /// </summary>
        public bool HasProperty(object propertyObject, string propertyName)
        {
            return GetPropertyDescriptor(propertyObject, propertyName) != null;
        }

        private static TService GetService<TService>(object component) where TService : class
        {
            IComponent sitedComponent = component as IComponent;
            return sitedComponent == null || sitedComponent.Site == null ? null : sitedComponent.Site.GetService(typeof(TService)) as TService;
        }
    }
}
