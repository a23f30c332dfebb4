namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    using System;
    using System.Collections.Generic;
    using System.Xml.Linq;
    using IO;
    using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Screen;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Interface for the project file extractor.
    /// </summary>
    public interface IProjectFileExtractor
    {
        /// <summary>
        /// Gets all the Script modules from the xml file.
        /// </summary>
        /// <param name="projectFileXml">
        /// The xml file.
        /// </param>
        /// <returns>
        /// All the Script modules on the xml file.
        /// </returns>
        IEnumerable<string> ExtractScriptModules(XmlFileInfo projectFileXml);

        /// <summary>
        /// Gets all the Screens from the xml file
        /// </summary>
        /// <param name="projectfileXml">
        /// The xml file.
        /// </param>
        /// <returns>
        /// all the screens of the xml file.
        /// </returns>
        IEnumerable<ScreenCoreInfo> ExtractScreens(XmlFileInfo projectfileXml);

        /// <summary>
        /// Gets all the Datalogger files of the file.
        /// </summary>
        /// <param name="projectfileXml">
        /// The xml file
        /// </param>
        /// <returns>
        /// The datalogger files of the xml file.
        /// </returns>
        IEnumerable<string> ExtractDataLoggerFiles(XmlFileInfo projectfileXml);

        /// <summary>
        /// Extracts all the Recipe files of <paramref name="projectFileXml"/>
        /// </summary>
        /// <param name="projectFileXml">
        /// The project file.
        /// </param>
        /// <returns>
        /// All the Recipe files of the file.
        /// </returns>
        IEnumerable<string> ExtractRecipeFiles(XmlFileInfo projectFileXml);

        /// <summary>
        /// Reads the template project's guid as stored in the project file.
        /// </summary>
        Guid GetTemplateProjectGuid(XmlFileInfo projectFileXml);

        /// <summary>
        /// Reads the project's own guid, which differs from the template guid.
        /// </summary>
        Guid GetProjectGuid(XmlFileInfo projectFileXml);

        /// <summary>
        /// Returns null when the project file has no guid attribute.
        /// </summary>
        XAttribute GetProjectGuidAttributeOrDefault(XmlFileInfo projectFileXml);

        /// <summary>
        /// Reads the stored date of the template project file as a tick count.
        /// </summary>
        long GetTemplateProjectFileDateTicks(XmlFileInfo projectFileXml);

        /// <summary>
        /// With addIfMissing true, a missing attribute is added instead of null being returned.
        /// </summary>
        XAttribute GetTemplateProjectGuidAttribute(XmlFileInfo projectFileXml, bool addIfMissing);

        XAttribute GetTemplateProjectFileDateTicksAttribute(XmlFileInfo projectFileXml, bool addIfMissing);

        string GetFileNameOrDefault(XElement element);

        XElement GetRootObjectElement(XmlFileInfo projectFileXml);

        string ExtractProjectVersion(XmlFileInfo projectFileXml);
        XAttribute GetMainScreenTitleOrDefault(XmlFileInfo projectFileXml);

        XAttribute GetFileNameAttributeOrDefault(XmlFileInfo projectFileXml);

        XAttribute GetNameAttribueOrDefault(XmlFileInfo projectFileXml);

        XAttribute GetStartupScreenOrDefault(XmlFileInfo projectFileXml);

        /// <summary>
        /// Returns null when no attribute with that name exists.
        /// </summary>
        XAttribute GetProjectAttributeByNameOrDefault(string name, XmlFileInfo projectFileXml);

        XElement GetProjectElementByNameOrDefault(string name, XmlFileInfo projectFileXml);

        /// <summary>
        /// Returns null when the project file names no forced parent screen.
        /// </summary>
        ITemplateScreen ExtractForcedParentScreenOrDefault(XmlFileInfo projectFileXml);

        ITemplateProjectSettings ExtractTemplateProjectSettings(XmlFileInfo projectFileXml);

        IEnumerable<XElement> ExtractAllDesigners(XmlFileInfo projectFileXml);

        string GetTerminalResolution(XDocument xmlFile);

        string GetTerminalRotation(XDocument xmlFile);

        IEnumerable<string> ExtractDeviceFilenames(XmlFileInfo projectFileXml);

        IEnumerable<XElement> GetFeatureDependencies(XmlFileInfo projectFileXml);

        /// <summary>
        /// Returns the feature dependency element, adding it first when it is missing.
        /// </summary>
        XElement GetOrCreateFeatureDependencyElement(XmlFileInfo projectFileXml);

        /// <summary>
        /// Finds the designer element for the given item type and designer type.
        /// </summary>
        XElement ExtractDesignerElementOfType<TItemType, TDesignerItemType>(XmlFileInfo projectFileXml);

        XElement ExtractGroupItemOfName(XmlFileInfo projectFileXml, string name);

        XElement ExtractObjectElementOfType<T>(XmlFileInfo projectFileXml);
    }
}
