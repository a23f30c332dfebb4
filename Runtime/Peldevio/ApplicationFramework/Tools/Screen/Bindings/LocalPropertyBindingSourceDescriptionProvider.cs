/*
 * Resolves the type of a binding source by looking up a public instance property through
 * reflection, returning false with a null type when no such property exists.
 */
using System;
using Core.Controls.Api.Bindings.DataSources;
using Peldevio.ApplicationFramework.Interfaces;
using System.Reflection;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.Screen.Bindings
{
    public class LocalPropertyBindingSourceDescriptionProvider : IBindingSourceDescriptionProvider
    {
        public bool TryGetTypeOfSource(Binding binding, out Type type)
        {
            type = null;
            // Only bindings whose data source is a screen are handled; the property named by the
            // binding member is read from the screen's runtime type.
            if (binding.DataSource is IScreen)
            {
                Type dataSourceType = binding.DataSource.GetType();
                BindingMemberInfo bindingMemberInfo = binding.BindingMemberInfo;
                PropertyInfo property = dataSourceType.GetProperty(bindingMemberInfo.BindingMember, BindingFlags.Instance | BindingFlags.Public);
                if (property == null)
                    return false;
                type = property.PropertyType;
                return true;
            }
            return false;
        }

        public bool TryGetTypeOfSource(BindingSourceDescription bindingSourceDescription, BindingTargetDescription bindingTargetDescription, out Type type)
        {
            type = null;
            // Here the property is looked up on the binding target's runtime type, using the
            // source description's name.
            PropertyInfo propertyInfo = ((object)bindingTargetDescription.Target).GetType().GetProperty(bindingSourceDescription.Name, BindingFlags.Instance | BindingFlags.Public);
            if (propertyInfo == null)
                return false;
            type = propertyInfo.PropertyType;
            return true;
        }
    }
}
