using System;
using System.ComponentModel;

namespace Core.Controls.Api.AsmMeta
{
    /// <summary>
    /// Replaces or completes the property descriptors of a type.
    /// </summary>
    public interface IPropertyDescriptorProvider
    {
        /// <summary>
        /// Returns the property descriptors of <paramref name="type"/>, built from <paramref name="properties"/>.
        /// </summary>
        PropertyDescriptorCollection GetProperties(Type type, PropertyDescriptorCollection properties);
    }
}
