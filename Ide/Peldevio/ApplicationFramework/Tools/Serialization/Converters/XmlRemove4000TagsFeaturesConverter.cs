namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System.Linq;
    using System.Xml.Linq;

    /// <summary>
    /// Xml converter class to remove tags from tags library.
    /// </summary>
    [XmlConverterVersion("2.20.2342")]
    public class XmlRemove4000TagsFeaturesConverter : XmlConverter
    {
        #region Members

        /// <summary>
        /// Name of feature element in xml.
        /// </summary>
        private const string FeatureXmlElementName = "FeatureDependencies";

        #endregion

        #region Methods

        /// <summary>
        /// Loads the project file and checks if converter needs to be applied.
        /// </summary>
        /// <param name="folderPath">Path to the folder where the .Designer file is located</param>
        /// <param name="document">The document instance representing the file that needs conversion.</param>
        /// <returns>Indication whether the project needs conversion or not</returns>
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return this.RemoveFeatures(document);
        }

        /// <summary>
        /// Removes the 4000 tags feature from the document.
        /// </summary>
        /// <param name="Document">Document instance representing the Project.Designer.xml</param>
        /// <returns>Indication whether the document needs conversion or not</returns>
        private bool RemoveFeatures(XDocument Document)
        {
            // Each missing level of the Project.Designer structure ends the step with no change
            // reported.
            var project = Document.Element(Constants.PeldevioProject);

            if (project == null)
            {
                return false;
            }

            var projectProperties = project.Element(Constants.ProjectProperties);

            if (projectProperties == null)
            {
                return false;
            }

            var features = projectProperties.Element(FeatureXmlElementName);

            if (features == null)
            {
                return false;
            }

            // Copying the children into a list lets feature.Remove() run inside the loop without
            // changing the sequence being walked.
            var removeFeatures = features.Elements(FeatureXmlElementName).ToList();

            if (!removeFeatures.Any())
            {
                return false;
            }

            foreach (var feature in removeFeatures)
            {
                var featureMetaData = feature.Attribute("MetaData");

                if (featureMetaData != null)
                {
                    // Only the Recipe and ProductionHistory system tag features are removed; every
                    // other feature dependency is kept.
                    if (featureMetaData.Value.Equals("systemTag:Recipe") || featureMetaData.Value.Equals("systemTag:ProductionHistory"))
                    {
                        feature.Remove();
                    }
                }
            }

            // True is returned whenever feature entries exist, even when none of them matched and
            // nothing was removed.
            return true;
        }
        #endregion
    }
}
