using System;
using System.Collections.Generic;

namespace Core.Controls.Api.AsmMeta
{
    /// <summary>
    /// Supplies design-time attributes for a type that the type itself does not declare.
    /// </summary>
    public interface IAttributeProvider
    {
        /// <summary>
        /// Returns the attributes this provider adds to <paramref name="type"/>; empty when it has none for it.
        /// </summary>
        IEnumerable<Attribute> GetAttributes(Type type);
    }
}
