using Core.Component.Api.ComponentModel;
using log4net;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.DeviceManager;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project
{
    /// <summary>
    /// Class to export the project file
    /// </summary>
    /// <seealso cref="Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Project.IProjectFileModifier" />
    [Export(typeof(IProjectFileModifier))]
    public class ProjectFileModifier : IProjectFileModifier
    {
        /// <summary>
        /// The file information factory
        /// </summary>
        private readonly IFileInfoFactory fileInfoFactory;

        /// <summary>
        /// The project file extractor
        /// </summary>
        private readonly IProjectFileExtractor projectFileExtractor;

        /// <summary>
        /// Initializes a new instance of the <see cref="ProjectFileModifier"/> class.
        /// </summary>
        /// <param name="fileInfoFactory">The file information factory.</param>
        /// <param name="projectFileExtractor">The project file extractor.</param>
        [ImportingConstructor]
        public ProjectFileModifier(IFileInfoFactory fileInfoFactory, IProjectFileExtractor projectFileExtractor)
        {
            this.fileInfoFactory = fileInfoFactory;
            this.projectFileExtractor = projectFileExtractor;
        }

        /// <summary>
        /// Mirrors the source attribute into the destination, so afterwards the destination holds
        /// the same value or has no such attribute. It returns true on every path; a missing root
        /// element shows up as a NullReferenceException, not as false.
        /// </summary>
        private bool EnsureAttributeExistsOrSet(Func<XmlFileInfo, XAttribute> getAttribute, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo, XElement parentOfNewAttribute = null)
        {
            var sourceAttribute = getAttribute(projectToCopyFrom);
            var destAttribute = getAttribute(projectToCopyTo);
            // An attribute absent from the source is removed from the destination, so the
            // extension project can clear a setting the main project had.
            if (sourceAttribute == null)
            {
                if (destAttribute != null)
                {
                    destAttribute.Remove();
                }

                return true;
            }

            if (destAttribute == null)
            {
                if (parentOfNewAttribute == null)
                {
                    // A new attribute goes on the destination's root object element unless the
                    // caller names another parent.
                    parentOfNewAttribute = projectFileExtractor.GetRootObjectElement(projectToCopyTo);
                }

                // The copy constructor detaches the attribute from the source document. Adding the
                // source attribute itself would fail, because it already has a parent.
                parentOfNewAttribute.Add(new XAttribute(sourceAttribute));

                return true;
            }

            // Changing the value in place keeps the attribute's position and does not duplicate
            // it.
            destAttribute.Value = sourceAttribute.Value;

            return true;
        }

        /// <summary>
        /// Gets the project information.
        /// </summary>
        /// <param name="projectFile">The project file location.</param>
        /// <returns>The project information.</returns>
        /// <exception cref="System.FormatException">
        /// </exception>
        /// <exception cref="System.Xml.XmlException"></exception>
        public Tuple<Guid, long> GetProjectInformation(string projectFile)
        {
            IProjectFileExtractor extractor = null;
            XAttribute templateProjectGuidAttribute = null;
            System.Tuple<System.Guid, long> projectInformation = null;
            var guid = Guid.Empty;
            var timeTicks = 0L;

            try
            {
                var projectXml = this.fileInfoFactory.CreateFileInfo<XmlFileInfo>(projectFile);

                // extractor was set to null just above, so this always builds a fresh
                // ProjectFileExtractor rather than using the injected one.
                if (extractor == null)
                {
                    extractor = new ProjectFileExtractor();
                }

                templateProjectGuidAttribute = extractor.GetTemplateProjectGuidAttribute(projectXml, false);

                // A file with no template GUID, or an empty one, yields (Guid.Empty, 0) instead of
                // failing in the parse below.
                if (templateProjectGuidAttribute == null || string.IsNullOrEmpty(templateProjectGuidAttribute.Value))
                {
                    return new Tuple<Guid, long>(guid, timeTicks);
                }

                guid = extractor.GetTemplateProjectGuid(projectXml);
                timeTicks = extractor.GetTemplateProjectFileDateTicks(projectXml);
                projectInformation = new Tuple<Guid, long>(guid, timeTicks);
            }
            catch (System.FormatException)
            {
                throw;
            }
            catch (System.Xml.XmlException)
            {
                throw;
            }

            return projectInformation;
        }

        public bool UpdateTemplateGuid(XmlFileInfo projectXml, Guid newGuid)
        {
            // The true argument asks the extractor to create the attribute if needed. A null
            // result still means the update could not be made, and the method returns false.
            var templateProjectGuidAttribute = projectFileExtractor.GetTemplateProjectGuidAttribute(projectXml, true);

            if (templateProjectGuidAttribute == null)
            {
                return false;
            }

            templateProjectGuidAttribute.Value = newGuid.ToString();
            return true;
        }

        public bool UpdateGuid(XmlFileInfo projectXml, Guid newGuid)
        {
            var projectGuidAttribute = projectFileExtractor.GetProjectGuidAttributeOrDefault(projectXml);

            if (projectGuidAttribute == null)
            {
                return false;
            }

            projectGuidAttribute.Value = newGuid.ToString();
            return true;
        }

        /// <summary>
        /// Copies the filename attribute value.
        /// </summary>
        /// <param name="projectToCopyFrom">The project to copy from.</param>
        /// <param name="projectToCopyTo">The project to copy to.</param>
        /// <returns>The copy result as a bool.</returns>
        public bool CopyFilenameAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            return this.EnsureAttributeExistsOrSet(
                s => this.projectFileExtractor.GetFileNameAttributeOrDefault(s),
                projectToCopyFrom,
                projectToCopyTo);
        }

        /// <summary>
        /// Copies the name attribute value.
        /// </summary>
        /// <param name="projectToCopyFrom">The project to copy from.</param>
        /// <param name="projectToCopyTo">The project to copy to.</param>
        /// <returns>The copy result as a bool.</returns>
        public bool CopyNameAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            return this.EnsureAttributeExistsOrSet(
                s => this.projectFileExtractor.GetNameAttribueOrDefault(s),
                projectToCopyFrom,
                projectToCopyTo);
        }

        /// <summary>
        /// Copies the main screen title attribute value.
        /// </summary>
        /// <param name="projectToCopyFrom">The project to copy from.</param>
        /// <param name="projectToCopyTo">The project to copy to.</param>
        /// <returns>The copy result as a bool.</returns>
        public bool CopyMainScreenTitleAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            return this.EnsureAttributeExistsOrSet(
                s => this.projectFileExtractor.GetMainScreenTitleOrDefault(s),
                projectToCopyFrom,
                projectToCopyTo);
        }

        /// <summary>
        /// Copies the startup screen attribute value.
        /// </summary>
        /// <param name="projectToCopyFrom">The project to copy from.</param>
        /// <param name="projectToCopyTo">The project to copy to.</param>
        /// <returns>The copy result as a bool.</returns>
        public bool CopyStartupScreenAttributeValue(XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            return this.EnsureAttributeExistsOrSet(
                s => this.projectFileExtractor.GetStartupScreenOrDefault(s),
                projectToCopyFrom,
                projectToCopyTo);
        }

        /// <summary>
        /// Copies specific values based on attribute name.
        /// </summary>
        /// <param name="name">The name of the attribute you want to copy.</param>
        /// <param name="projectToCopyFrom">The source project file to copy from.</param>
        /// <param name="projectToCopyTo">The destination project file to copy into.</param>
        /// <returns>True if copied successfully.</returns>
        public bool CopyNamedAttributeValue(string name, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            return this.EnsureAttributeExistsOrSet(
                s => this.projectFileExtractor.GetProjectAttributeByNameOrDefault(name, s),
                projectToCopyFrom,
                projectToCopyTo);
        }

        /// <summary>
        /// Copies named element by name.
        /// </summary>
        /// <param name="name">The name of the element to copy.</param>
        /// <param name="projectToCopyFrom">The source project to copy from.</param>
        /// <param name="projectToCopyTo">The destination project to copy into.</param>
        /// <returns>True if successful.</returns>
        public bool CopyNamedElementValue(string name, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            // The same lookup is run against both documents so that source and destination are
            // matched by the same name.
            var getElement = new Func<XmlFileInfo, XElement>(s =>
            {
                return this.projectFileExtractor.GetProjectElementByNameOrDefault(name, s);
            });

            var elementInSource = getElement(projectToCopyFrom);
            var elementInDestination = getElement(projectToCopyTo);

            if (elementInSource == null)
            {
                if (elementInDestination != null)
                {
                    elementInDestination.Remove();
                }

                return true;
            }

            // The copy is detached from the source. Adding it beside the old element before
            // removing that one keeps it under the same parent; Parent is read while the old
            // element is still attached.
            var replacementElement = new XElement(elementInSource);

            if (elementInDestination == null)
            {
                var element = this.projectFileExtractor.GetRootObjectElement(projectToCopyTo);
                element.Add(replacementElement);
                return true;
            }

            elementInDestination.Parent.Add(replacementElement);
            elementInDestination.Remove();

            return true;
        }

        /// <summary>
        /// Copies the designer project item and sets the filename.
        /// </summary>
        /// <typeparam name="T">The type of Screen or Data Logger item.</typeparam>
        /// <param name="designerFilename">The designer filename.</param>
        /// <param name="projectToCopyFrom">The project to copy from.</param>
        /// <param name="projectToCopyTo">The project to copy to.</param>
        /// <returns>True if successful.</returns>
        public bool CopyDesigner<T>(ref string designerFilename, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            // Screen and data logger items follow the same rule: the destination ends with the
            // source's item or none at all.
            var sourceElement = projectFileExtractor.ExtractDesignerElementOfType<T, DesignerProjectItem>(projectToCopyFrom);
            var destinationElement = projectFileExtractor.ExtractDesignerElementOfType<T, DesignerProjectItem>(projectToCopyTo);

            if (sourceElement == null)
            {
                if (destinationElement != null)
                {
                    destinationElement.Remove();
                }

                return true;
            }

            // Any existing destination item is removed before the parent group is looked up. If
            // that lookup then fails, the destination has lost its item and the method returns
            // false.
            if (destinationElement != null)
            {
                destinationElement.Remove();
            }

            // T must carry DesignerPresentationAttribute; if it does not, attribute is null and
            // the next line throws.
            var attribute = (DesignerPresentationAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(DesignerPresentationAttribute));
            var parentGroupElement = projectFileExtractor.ExtractGroupItemOfName(projectToCopyTo, attribute.GroupDisplayName);

            if (parentGroupElement == null)
            {
                return false;
            }

            // Removing sourceElement moves it out of the source document instead of copying it, so
            // projectToCopyFrom is changed by this call.
            sourceElement.Remove();
            parentGroupElement.Element(ProjectItem.ProjectItemsElementName).Add(sourceElement);
            // The designer file path is resolved against the source project's directory, because
            // the item's filename attribute is relative to that project.
            designerFilename = System.IO.Path.Combine(projectToCopyFrom.Directory, sourceElement.Attribute(ProjectItem.DesignerFileElementName).Value);

            return true;
        }

        /// <summary>
        /// Copies the device manager project item.
        /// </summary>
        /// <param name="deviceItemFilename">The device item filename.</param>
        /// <param name="projectToCopyFrom">The project to copy from.</param>
        /// <param name="projectToCopyTo">The project to copy to.</param>
        /// <returns>True if successful.</returns>
        public bool CopyDeviceManagerProjectItem(ref string deviceItemFilename, XmlFileInfo projectToCopyFrom, XmlFileInfo projectToCopyTo)
        {
            var sourceElement = projectFileExtractor.ExtractObjectElementOfType<DeviceManagerProjectItem>(projectToCopyFrom);
            var destinationElement = projectFileExtractor.ExtractObjectElementOfType<DeviceManagerProjectItem>(projectToCopyTo);

            // Unlike designers, a missing device manager item in the source leaves the
            // destination's item in place.
            if (sourceElement == null)
            {
                return true;
            }

            if (destinationElement != null)
            {
                destinationElement.Remove();
            }

            var destRootElement = projectFileExtractor.GetRootObjectElement(projectToCopyTo);

            if (destRootElement == null)
            {
                return false;
            }

            var destinationList = destRootElement.Element(DeviceManagerProjectList.ElementName);

            // If the destination has no device manager list, the old item has already been removed
            // and the source item is not added. The method still reports true and sets the
            // filename.
            if (destinationList != null)
            {
                destinationList.Add(sourceElement);
            }

            // Without a Remove, Add clones an element that already has a parent, so the source
            // document keeps its item.
            deviceItemFilename = System.IO.Path.Combine(projectToCopyFrom.Directory, sourceElement.Attribute(DeviceManagerProjectItem.DeviceXmlFileElementName).Value);
            return true;
        }

        /// <summary>
        /// Updates the template project file ticks.
        /// </summary>
        /// <param name="projectXml">The project XML.</param>
        /// <param name="ticks">The ticks.</param>
        public void UpdateTemplateProjectFileTicks(XmlFileInfo projectXml, long ticks)
        {
            var templateProjectFileDateTicks = this.projectFileExtractor.GetTemplateProjectFileDateTicksAttribute(projectXml, true);
            // The attribute was requested with create set to true, so a null here is treated as an
            // assertion failure, not a false return.
            Core.Utilities.Assertion.Assert.IsNotNull(templateProjectFileDateTicks, Common.ExtractTemplateProjectGuidMissingError);
            templateProjectFileDateTicks.SetValue(ticks);
        }
    }
}
