using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using Core.Component.Api.ComponentModel;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

/// <summary>
/// base class for all xml merger, containing mefed properties
/// </summary>
/// <typeparam name="T"></typeparam>
internal abstract class XmlMergerBase<T> : MergerBase
{
    #region fields

    private string m_xmlFileName;

    #endregion

    #region kind of copy of the XmlBasicMerger

    /// <summary>
    /// Returns the xml element identifier.
    /// </summary>
    private IXmlExtensionIdentifier IxmlExtensionIdentifier { get; }

    #endregion

    #region Ctor

    /// <summary>
    /// Default Ctor for MefedXMlMergers
    /// </summary>
    /// <param name="iDirectoryService"></param>
    /// <param name="iFileInfoFactory"></param>
    /// <param name="extensionIdentifierProvider"></param>
    protected XmlMergerBase(IDirectoryService iDirectoryService, IFileInfoFactory iFileInfoFactory, IXmlExtensionIdentifierProvider extensionIdentifierProvider)
        : base(iDirectoryService, iFileInfoFactory)
    {
        // These checks run once per merger instance against the attributes of T, so a wrongly
        // attributed T is caught when MEF constructs the merger.
        Assert.IsTrue(HasNoRenamableAttribute(), "Only Classes with the Attribute [NotRenamableAttribute] are supported.");
        Assert.IsTrue(IsMultipleAllowed(), "Only multiple allowed classes can be used with this base class");

        IxmlExtensionIdentifier = extensionIdentifierProvider.GetExtensionIdentifier();
    }
    /// <summary>
    /// Merger is only working correct with multiple classes
    /// </summary>
    /// <returns></returns>
    private bool IsMultipleAllowed()
    {
        // Only attributes declared directly on T are read because inherit is false, so attributes
        // on a base class do not count.
        var attribs = typeof(T).GetCustomAttributes(false).OfType<DesignerMetadataAttribute>();

        return attribs.Any(attrib => attrib.AllowMultiple == false);
    }

    /// <summary>
    /// merger is only working with the attribute NotRenameable
    /// </summary>
    /// <returns></returns>
    private bool HasNoRenamableAttribute()
    {
        return typeof(T).GetCustomAttributes(false).OfType<NotRenamableAttribute>().Any();

    }

    /// <summary>
    /// returns the name of the xml-File to search for. This is composed of the base name of the type and the peldevio file extension.
    /// </summary>
    private string XmlFileName
    {
        get
        {
            // The name is built on first use and cached per instance. Unlike AuditTrailMerger, the
            // extension is appended to the base name and does not replace part of it.
            if (string.IsNullOrEmpty(m_xmlFileName))
                m_xmlFileName = DesignerProjectItem.GetBaseNameFromType(typeof(T)) + FileInfo.PeldevioFileExtension;

            return m_xmlFileName;
        }
    }
    #endregion

    #region protected Methods

    /// <summary>
    /// performs a merge. The xml-file of the template is taken when it holds a template element,
    /// otherwise the xml-file of the extension is taken when it holds an extension element.
    /// </summary>
    /// <param name="mergeProjectsInfo"></param>
    /// <returns></returns>
    protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo mergeProjectsInfo)
    {
        MergeResult mergeResult = new MergeResult();

        string templatePath = Path.Combine(mergeProjectsInfo.TemplateInfo.ProjectFolderPath, XmlFileName);

        // The template is tried first. Once its file qualifies, the extension file is never
        // opened, so the template copy takes precedence.
        if (ExportAdjustedXmlFile(templatePath, mergeResult, true))
            return mergeResult;

        string extensionPath = Path.Combine(mergeProjectsInfo.ExtensionInfo.ProjectFolderPath, XmlFileName);

        // The result is ignored: when the extension file does not qualify either, the merge result
        // stays empty.
        ExportAdjustedXmlFile(extensionPath, mergeResult, false);

        return mergeResult;
    }

    /// <summary>
    /// Adds the file to the merge result when it exists and belongs to the template or the extension.
    /// </summary>
    /// <param name="filePath">Absoulte filepath</param>
    private bool ExportAdjustedXmlFile(string filePath, MergeResult mergeResult, bool inTemplate)
    {
        // A missing file is not an error. It just means this project gives no copy.
        if (DirectoryService.FileExists(filePath) == false)
            return false;

        // A file the factory does not return as an XmlFileInfo, or one with no root element, is
        // treated as not qualifying.
        XmlFileInfo file = FileInfoFactory.CreateFileInfo(filePath) as XmlFileInfo;

        if (file != null && file.XmlFile.Root != null)
        {
            //check template extension and decide if the worker should continue
            XElement ele = file.XmlFile.Root.Elements("ProjectItem").First();
            // The template copy must carry the template marking, and the extension copy must carry
            // the extension marking. A file in the wrong project is skipped.
            if ((inTemplate ? IxmlExtensionIdentifier.IsTemplateElement(ele) : IxmlExtensionIdentifier.IsExtensionElement(ele)) == false)
                return false;

            // A separate file info is created, and this is the instance that gets flagged as
            // merged and added to the result.
            FileInfo file1 = FileInfoFactory.CreateFileInfo(filePath);
            file1.HasBeenMerged = true;

            mergeResult.AddFileToMerge(file1);

            return true;
        }

        return false;
    }
    #endregion
}
