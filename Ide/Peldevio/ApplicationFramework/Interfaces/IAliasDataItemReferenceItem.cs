using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>A screen alias's reference to a data item (stored as "AliasReference"); the alias rebinder renames it.</summary>
    public interface IAliasDataItemReferenceItem : ICrossReferenceItem
    {
    }
}
