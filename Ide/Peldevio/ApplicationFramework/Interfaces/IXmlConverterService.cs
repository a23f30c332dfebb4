using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A service for converting older product versions of project files.
    /// </summary>
    public interface IXmlConverterService
    {
        /// <summary>
        /// The key of the newest converter.
        /// </summary>
        int LastConverterKey { get; }

        /// <summary>
        /// Converts the project document with the converters it still needs.
        /// </summary>
        /// <returns>False if the user declined the conversion, true otherwise.</returns>
        bool ConvertProjectIfNeeded(IProjectDocument projectDoc, ref bool isWkDouglasUpdateApplied, bool showUAInfo);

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
        /// Takes an absolute file path, internally parses the file and returns the product version.
        /// </summary>
        Version GetDocumentProductVersion(string filePath);

        /// <summary>
        /// Takes an absolute file path, internally parses the file and returns its converter key.
        /// </summary>
        int? GetDocumentLastConverterKey(string filePath);

        bool UpgradeAssistantVersionIfNeeded(IProjectDocument projectDoc, int newUpgradeAssistantVersion);

        bool DetermineUpgradeAssistantVisibility(IProjectDocument doc);

        /// <summary>
        /// The version of the last converter, written into the files' processing instruction.
        /// </summary>
        Version LastConverterVersion { get; }
    }
}
