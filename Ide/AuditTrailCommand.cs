using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System.Xml.Linq;

/// <summary>
/// Command, which merges the audit trail XmlFileInfos of template and extension into a MergeResult
/// </summary>
[ExportMergeCommand(typeof(IMergeCommand), typeof(AuditTrailCommand), typeof(IAuditTrailCommand))]
class AuditTrailCommand : IAuditTrailCommand
{
    #region Member

    /// <summary>
    /// Extractor for listed audit Trails of the extension and the template
    /// </summary>
    private readonly IXmlBasicExtractor m_extractor;

    /// <summary>
    /// Object which carries the TemplateXml and ExtensionXml
    /// </summary>
    private readonly IAuditTrailSettings m_settings;

    /// <summary>
    /// Result after merge is done
    /// </summary>
    private readonly MergeResult m_mergeResult;

    #endregion


    #region Constructors

    /// <summary>
    /// Default ctor which gets instantiated via mef
    /// </summary>
    /// <param name="extractor">AuditTrail Configuration inside the Project to merge</param>
    /// <param name="settings">Object which carries the TemplateXml and ExtensionXml</param>
    [ImportingConstructor]
    public AuditTrailCommand(IXmlBasicExtractor extractor, IAuditTrailSettings settings)
    {
        m_extractor = extractor;

        // The collection property name has to be set before any GetAllCollectionItems call,
        // because the extractor uses it to find the collection element.
        m_extractor.SetCollectionPropertyName(ExtractorConstants.FirstElementName);

        m_mergeResult = new MergeResult();
        m_settings = settings;
    }
    #endregion

    #region public Methods

    /// <summary>
    /// Merges the template and extension files when both exist, otherwise the existing one
    /// is added to the MergeResult. Without any file an empty MergeResult is returned.
    /// </summary>
    /// <returns></returns>
    public MergeResult Execute()
    {
        // When neither file exists nothing is added and an empty MergeResult is returned.
        if (m_settings.ExtensionXml != null && m_settings.TemplateXml != null)
            DoMerge();
        else if (m_settings.ExtensionXml != null)
            ExportAdjustedXmlFile(m_settings.ExtensionXml);
        else if (m_settings.TemplateXml != null)
            ExportAdjustedXmlFile(m_settings.TemplateXml);

        return m_mergeResult;
    }

    #endregion

    #region private Methods

    /// <summary>
    /// Add the XMLFileInfo into the MergeResult
    /// </summary>
    private void ExportAdjustedXmlFile(XmlFileInfo fileInfo)
    {
        m_mergeResult.AddFileToMerge(fileInfo);
    }

    /// <summary>
    /// merges the template and extinsion audit trail xml file into one single file. 
    /// Audit trails of the template whose name does not occur in the extension are removed. 
    /// </summary>
    private void DoMerge()
    {
        // Single throws unless each file holds exactly one collection element, so a missing or
        // duplicated collection stops the merge.
        XElement templateElement = m_extractor.GetAllCollectionItems(m_settings.TemplateXml.XmlFile).Single();
        XElement extensionElement = m_extractor.GetAllCollectionItems(m_settings.ExtensionXml.XmlFile).Single();

        var templateAuditTrails = templateElement.Descendants(ExtractorConstants.ElementName);
        var extensionAuditsTrails = extensionElement.Descendants(ExtractorConstants.ElementName);
        // Template entries with no name-matching entry in the extension are removed. HasSameName
        // never matches a missing name attribute, so unnamed template entries are always removed.
        // The sequence is copied to an array first so that removing nodes does not change the
        // query being enumerated.
        templateAuditTrails.Except(extensionAuditsTrails, HasSameName, item => 0).ToArray().Remove();

        // Only the template file is added; the extension's entries take part only as the filter
        // above.
        m_mergeResult.AddFileToMerge(m_settings.TemplateXml);
    }

    /// <summary>
    /// true when both elements carry a name attribute with the same value
    /// </summary>
    private static bool HasSameName(XElement first, XElement second)
    {
        XAttribute firstName = first.Attribute(ExtractorConstants.ElementNameAttribute);
        XAttribute secondName = second.Attribute(ExtractorConstants.ElementNameAttribute);
        // Two entries that both lack the name attribute count as different, not as equal.
        if (firstName == null || secondName == null)
            return false;

        return firstName.Value == secondName.Value;
    }
    #endregion
}
