/*
 * Lets the catalog be built from a params array by passing it on as a sequence.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

internal partial class TypeArrayCatalog : TypeCatalog
{
    public TypeArrayCatalog(params Type[] types)
        : this(types.AsEnumerable())
    {
    }
}
