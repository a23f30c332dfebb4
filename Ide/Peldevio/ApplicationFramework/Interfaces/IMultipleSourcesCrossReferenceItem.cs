using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A cross reference that refers to several data sources.
    /// </summary>
    public interface IMultipleSourcesCrossReferenceItem : Core.Api.CrossReference.ICrossReferenceItem
    {
        IList<string> DataSourceNames { get; }
    }
}
