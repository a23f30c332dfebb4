using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

internal partial class TypeArrayCatalog : TypeCatalog
{
    /// <summary>
    /// A catalog of the parts among <paramref name="types"/>; each type is handed to MEF as an
    /// <see cref="ExportFilteredType"/>, so a [PeldevioTool] (PeldevioExport) marker counts as an export.
    /// </summary>
    public TypeArrayCatalog(IEnumerable<Type> types)
        : base(types.Select(type => new ExportFilteredType(type)))
    {
    }
}
