using System.Xml.Linq;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Generation converter is a <see cref="ConverterBase"/> which is versioned by class of a "generation", meaning a project upgrade
    /// to a new major version.
    /// </summary>
    public abstract class GenerationConverter : ConverterBase, IGenerationConverter
    {
        /// <summary>
        /// Explicit implementation routes the interface call into the protected virtual, so
        /// subclasses override Upgrade without exposing it publicly.
        /// </summary>
        bool IGenerationConverter.Upgrade(string projectFilePath, XDocument document)
        {
            return Upgrade(projectFilePath, document);
        }

        /// <summary>
        /// Performs an modification on project.
        /// </summary>
        /// <param name="projectFilePath"></param>
        /// <param name="document">Contains the xml data of the document, only valid if the project file is xml based.</param>
        /// <returns>Returns true, if the project file was converted succesfully by this converter.</returns>
        protected virtual bool Upgrade(string projectFilePath, XDocument document = null)
        {
            return false;
        }
    }
}
