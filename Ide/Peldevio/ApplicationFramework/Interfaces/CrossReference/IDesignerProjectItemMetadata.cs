using System.Collections.Generic;
using Core.Api.CrossReference;

namespace Peldevio.ApplicationFramework.Interfaces.CrossReference
{
    /// <summary>
    /// What a designer project item holds, stored with its cross references.
    /// </summary>
    public interface IDesignerProjectItemMetadata : ICrossReferenceItem
    {
        string ItemName { get; }

        string ScreenName { get; }

        ICollection<IDesignerProjectItemMetadataDetail> Details { get; set; }
    }
}
