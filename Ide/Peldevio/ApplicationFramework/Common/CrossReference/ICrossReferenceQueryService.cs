using System.Collections.Generic;
using Core.Api.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Common.CrossReference
{
    /// <summary>
    /// The stored cross references of the project, by kind.
    /// </summary>
    public interface ICrossReferenceQueryService
    {
        IEnumerable<ISymbolCrossReferenceItem> GetSymbols();

        IEnumerable<ICrossReferenceItem> GetExpressions();

        IEnumerable<ICrossReferenceItem> GetFonts();

        /// <summary>
        /// The data item references; evenWithoutRuntimeSettings also counts references that need no runtime settings.
        /// </summary>
        IEnumerable<ICrossReferenceItem> GetDataItems(bool evenWithoutRuntimeSettings);

        IEnumerable<IObjectCrossReferenceItem> GetObjects();

        IEnumerable<IAlarmViewerCrossReferenceItem> GetAlarmViewers();

        IEnumerable<IActionCrossReferenceItem> GetScreenAliasInstanceReferences();

        IEnumerable<ITextLibraryCrossReferenceItem> GetTextLibraries();

        IEnumerable<T> GetReferences<T>(params string[] crossReferenceTypes) where T : class, ICrossReferenceItem;
    }
}
