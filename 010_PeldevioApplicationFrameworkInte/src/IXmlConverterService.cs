using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A service for converting older product versions of project files.
    /// </summary>
    public interface IXmlConverterService
    {
        /// <summary>
        /// Looks for projects that need conversion. Assumes .pj file as the input. Attemts to find the document
        /// version and the product version in a simple way. Might not work 100%. Meant to present a warning to
        /// user, hence failure are desired more than success except for product release notes.
        /// </summary>
        /// <param name="projectFilePath">Absolute path of the project file</param>
        /// <returns>True if the project needs conversion, false otherwise.</returns>
        bool IsConversionNeeded(string projectFilePath);

        /// <summary>
        /// Takes an absolute file path, internally parses the file and returns the version.
        /// </summary>
        /// <param name="filePath">File to parse</param>
        /// <returns>Version of the file format.</returns>
        Version GetDocumentVersion(string filePath);

        /// <summary>
        /// Converts a product specific file to its most recent version. Saves the results to the same location as the input file.
        /// </summary>
        /// <param name="projectFilePath">Absolute file path</param>
        /// <returns>True if succesful, false otherwise.</returns>
        bool Convert(string projectFilePath);

        /// <summary>
        /// Converts a .scn file to its most recent version        
        /// </summary>
        /// <param name="designerFilePath">Absolute path of the designer file</param>
        /// <returns>True if succesful, false otherwise.</returns>
        bool ConvertDesigner(string designerFilePath);
        
        /// <summary>
        /// Converts a .Xaml file to its most recent version        
        /// </summary>
        /// <param name="xaml">The file content</param>
        /// <returns>True if succesful, false otherwise.</returns>
        bool ConvertXaml(ref string xaml);

        /// <summary>
        /// Use this method to add your own xml file converters from components/products.
        /// </summary>
        /// <param name="xmlConverter"></param>
        void RegisterConverter(IXmlConverter xmlConverter);

        /// <summary>
        /// The version of the last converter, written into the files' processing instruction.
        /// </summary>
        Version LastConverterVersion { get; }
    }
}
