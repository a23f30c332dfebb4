using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>A reference of a decorated object (stored as "DecoratedItem"); its own rebinder renames it.</summary>
    public interface IDecoratedCrossReferenceItem : ICrossReferenceItem
    {
    }
}
