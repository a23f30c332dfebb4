namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    using System;
    using IO;

    /// <summary>
    /// The interface of the project file helper
    /// </summary>
    public interface IProjectFileModifier
    {
        /// <summary>
        /// Returns the guid and the date ticks read from the project file at the path.
        /// </summary>
        Tuple<Guid, long> GetProjectInformation(string projectFile);

        /// <summary>
        /// Updates the Guid of the project file.
        /// </summary>
        /// <param name="projectXml">
        /// The xml file that should be updated.
        /// </param>
        /// <param name="newGuid">
        /// The Guid that should be written to the project file.
        /// </param>
        /// <returns>
        /// true if the updating was succesfull, returns false otherwise
        /// </returns>
        bool UpdateTemplateGuid(XmlFileInfo projectXml, Guid newGuid);

        /// <summary>
        /// Updates the project's own guid, unlike UpdateTemplateGuid, and returns whether it was
        /// written.
        /// </summary>
        bool UpdateGuid(XmlFileInfo projectXml, Guid newGuid);

        /// <summary>
        /// Copies the filename attribute of the project to copy from to the project to copy to.
        /// </summary>
        /// <param name="projectToCopyFrom">
        /// The project file from which the filename attribute should be copied.
        /// </param>
        /// <param name="projectToCopyTo">
        /// The project file to which the attribute should be copied.
        /// </param>
        /// <remarks>
        /// This method will be used if an extension project is merged with a template to create a new extension,
        /// in which case the value of the filename attribute should be the name of the newExtension.
        /// </remarks>
        /// <returns>
        /// True if the value was copied, false otherwise.
        /// </returns>
        bool CopyFilenameAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        /// <summary>
        /// Copies the name attribute of the project to copy from to the project to copy to.
        /// </summary>
        /// <param name="projectToCopyFrom">
        /// The project file from which the name attribute should be copied.
        /// </param>
        /// <param name="projectToCopyTo">
        /// The project file to which the attribute should be copied.
        /// </param>
        /// <remarks>
        /// This method will be used if an extension project is merged with a template in order to create a new extension,
        /// in which case the value of the name attribute should be the updated project's name (project folder name).
        /// </remarks>
        /// <returns>
        /// True if the value was copied, false otherwise.
        /// </returns>
        bool CopyNameAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        /// <summary>
        /// Copies the main screen title, returning false when nothing was copied.
        /// </summary>
        bool CopyMainScreenTitleAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        bool CopyStartupScreenAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        bool CopyNamedAttributeValue(string name, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        bool CopyNamedElementValue(string name, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        /// <summary>
        /// The ref filename lets the call return the designer file name it used.
        /// </summary>
        bool CopyDesigner<T>(ref string designerFilename, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        /// <summary>
        /// The ref filename lets the call return the device item file name it used.
        /// </summary>
        bool CopyDeviceManagerProjectItem(ref string deviceItemFilename, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo);

        /// <summary>
        /// Stores the tick count as the template project file date.
        /// </summary>
        void UpdateTemplateProjectFileTicks(XmlFileInfo projectXml, long ticks);
    }
}
