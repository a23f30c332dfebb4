using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    /// <summary>
    /// Converts a project document, a file or an XDocument.
    /// </summary>
    internal interface IConversionPipeline
    {
        /// <summary>
        /// Each overload returns whether the conversion succeeded.
        /// </summary>
        bool Convert(IProjectDocument document);
        bool Convert(string fileName);
        bool Convert(XDocument document);
    }
}
