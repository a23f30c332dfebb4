namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.RecipeXml
{
    using IO;

    /// <summary>
    /// Interface for the Extractor
    /// </summary>
    public interface IRecipeExtractor
    {
        /// <summary>
        /// check if the xml File of the recipe is defined in the project file and is not in the template project
        /// </summary>
        /// <param name="xmlFileInfo">the project file</param>
        /// <returns>if File exists and is in the Extension</returns>
        bool IsExtensionRecipe(XmlFileInfo xmlFileInfo);

    }
}
