using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces
{
    /// <summary>
    /// Converts a project document, a designer file or designer content.
    /// </summary>
    internal interface IConversionPipeline
    {
        /// <summary>
        /// Each returns whether any converter changed something.
        /// </summary>
        bool RunFromProjectDocument(IProjectDocument projectDocument);
        bool RunFromDesignerFile(string designerFilePath);
        bool RunWithXamlContent(XDocument designerDocument);
    }
}
