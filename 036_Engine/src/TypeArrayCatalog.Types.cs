using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;

internal partial class TypeArrayCatalog : TypeCatalog
{
    /// <summary>
    /// A catalog of the parts among <paramref name="types"/>.
    /// </summary>
    public TypeArrayCatalog(IEnumerable<Type> types)
        : base(types)
    {
    }
}
