/*
 * Two interfaces that list cross reference items by kind with the same getters. The provider adds
 * GetScreens and InitializeCrossReferenceManager, and the service adds ShowReferences.
 */
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// This provider belongs to the Peldevio namespace and is a different type from
    /// Core.Api.CrossReference.ICrossReferenceProvider. A file importing both namespaces must
    /// qualify the name.
    /// </summary>
    public interface ICrossReferenceProvider
    {
        List<ISymbolCrossReferenceItem> GetSymbols();
        List<ICrossReferenceItem> GetExpressions();
        List<ICrossReferenceItem> GetFonts();
        List<ICrossReferenceItem> GetDataItems();
        List<ICrossReferenceItem> GetTrends();
        List<ICrossReferenceItem> GetScreens();
        /// <summary>
        /// The kind comes from a CrossReferenceTypes value; T must be a class implementing
        /// ICrossReferenceItem.
        /// </summary>
        List<T> GetReferences<T>(CrossReferenceTypes referenceType)
            where T : class, ICrossReferenceItem;
        List<IObjectCrossReferenceItem> GetObjects();

        void InitializeCrossReferenceManager();

        List<IAlarmViewerCrossReferenceItem> GetAlarmViewers();
    }

    public interface ICrossReferenceService
    {
        List<ISymbolCrossReferenceItem> GetSymbols();
        List<ICrossReferenceItem> GetExpressions();
        List<ICrossReferenceItem> GetFonts();
        List<ICrossReferenceItem> GetDataItems();
        List<ICrossReferenceItem> GetTrends();

        List<T> GetReferences<T>(CrossReferenceTypes referenceType)
            where T : class, ICrossReferenceItem;
        List<IObjectCrossReferenceItem> GetObjects();

        /// <summary>
        /// Shows all the references to the referenced object in a new window
        /// </summary>
        /// <param name="referencedObject"></param>
        void ShowReferences(object referencedObject);

        List<IAlarmViewerCrossReferenceItem> GetAlarmViewers();
    }
}
