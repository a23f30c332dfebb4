/*
 * Strips the DependentUpon attribute from every Object element nested under a ProjectItems element
 * in the project document. It reports a change if the base conversion changed something or if at
 * least one attribute was removed here.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using global::System.Linq;
    using global::System.Xml.Linq;

    /// <summary>
    /// Removes DependentUpon element from csproj file.
    /// </summary>
    [XmlConverterVersion("2.20.446")]
    public sealed class DependentUponEliminationXmlConverter : XmlConverter
    {
        #region Private Fields

        private const string DependentUpon = "DependentUpon";
        private const string ProjectItems = "ProjectItems";
        private const string ObjectElement = "Object";
        #endregion // Private Fields

        #region Protected methods 

        /// <inheritdoc cref="Converter.ConvertProject(string, XDocument)" />
        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            // The base result is kept so that a change made by the base conversion still counts
            // when this pass removes nothing.
            var isConverted = base.ConvertProject(folderPath, document);

            // Object elements at any depth below any ProjectItems element are collected into an
            // array before the loop starts.
            XElement[] collection = document.Descendants(ProjectItems).Descendants(ObjectElement).ToArray();
            for (int length = 0; length < collection.Length; length++)
            {
                var dependentUponAttribute = collection[length].Attribute(DependentUpon);
                // Objects without the attribute are left as they are and do not mark the document
                // as converted.
                if (dependentUponAttribute == null)
                    continue;
                dependentUponAttribute.Remove();
                isConverted = true;
            }

            return isConverted;
        }

        #endregion // Protected methods
    }
}
