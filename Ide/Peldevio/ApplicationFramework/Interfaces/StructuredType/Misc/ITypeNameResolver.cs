using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc
{
    /// <summary>
    /// Gives the code type name of a tag field, for the generated code of structured tags.
    /// </summary>
    public interface ITypeNameResolver
    {
        string GetFieldCodeTypeName(IEnumerable<ITag> tags, string fieldName);
    }
}
