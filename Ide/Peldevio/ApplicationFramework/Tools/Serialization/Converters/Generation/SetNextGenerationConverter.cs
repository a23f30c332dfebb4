/*
 * Sets the NextMajorVersionGeneration attribute on the first element whose local name is Project,
 * and leaves the document unchanged when there is none.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters.Generation
{
    using System.Linq;
    using Conversion.Pipeline.Contexts;
    using Conversion.Pipeline.Interfaces;

    internal class SetNextGenerationConverter : IProjectConverter, IConverter<ProjectConversionContext>
    {
        public void Convert(ProjectConversionContext context)
        {
            // Matches on local name only, so the Project element is found whatever XML namespace
            // it has.
            var projectElement = context.XmlDocument.Descendants().FirstOrDefault(e => e.Name.LocalName == "Project");

            if (projectElement != null)
            {
                projectElement.SetAttributeValue("NextMajorVersionGeneration", "12.1.0");
            }
        }
    }
}
