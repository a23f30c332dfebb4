/*
 * Declares lookups that read a project's XML document and return the designer, screen, output
 * device, cross reference and type reference files a conversion must visit.
 */
using System.Collections.Generic;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces
{
    /// <summary>
    /// Reads from project XML documents the files a conversion has to visit.
    /// </summary>
    internal interface IProjectConversionReferenceHelper
    {
        IEnumerable<string> GetDesignerReferences(XDocument project);
        /// <summary>
        /// Overload of the lookup above that also takes a path string along with the project
        /// document.
        /// </summary>
        IEnumerable<string> GetDesignerReferences(string path, XDocument project);
        IEnumerable<string> GetScreenReferences(string path, XDocument project);
        IEnumerable<string> GetOutputDeviceReferences(XDocument project);
        IEnumerable<string> GetCrossReferenceFiles(string path, XDocument project);
        IEnumerable<string> GetTypeReferenceFiles(string path, XDocument project);
    }
}
