using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Cross reference from an object to a text library group.
    /// </summary>
    public interface ITextLibraryCrossReferenceItem : ICrossReferenceItem
    {
    }
}
