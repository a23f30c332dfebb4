using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>A reference kept by a tool in its own form (e.g. a database viewer's table); alias renames look these up by source name.</summary>
    public interface ICustomCrossReferenceItem : ICrossReferenceItem
    {
    }
}
