using System.Collections.Generic;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces
{
    /// <summary>
    /// Reads names from project XML documents that a conversion has to keep track of.
    /// </summary>
    internal interface IProjectConversionReferenceHelper
    {
        /// <summary>
        /// Returns the names of the references listed in the project document.
        /// </summary>
        IEnumerable<string> GetProjectReferences(XDocument projectDocument);
        IEnumerable<string> GetEventProtocolDataItems(string dataItemName, XDocument screenCollection);
        IEnumerable<string> GetHistoryDataItems(string dataItemName, XDocument history);
        /// <summary>
        /// Returns the tag names used by tagged actions of the data changed kind.
        /// </summary>
        IEnumerable<string> GetTaggedActionTagNamesForDataChangedAction(XDocument taggedAction);
    }
}
