/*
 * Merge command for the reports XML file, which the reports merger picks up through the
 * IReportsCommand family. It fills in the reports-specific parts of XmlBasicCommand: the
 * collection property holding the report entries, the element name taken from the resource texts,
 * and the attributes listed as non-conflicting.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Reports;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using System;

[ExportMergeCommand(typeof (IMergeCommand), typeof (ReportsMergeCommand), typeof (IReportsCommand))]
internal class ReportsMergeCommand : XmlBasicCommand, IReportsCommand
{
    private static readonly string _collectionPropertyName = "ReportInfo";

    [ImportingConstructor]
    public ReportsMergeCommand(IXmlBasicExtractor extractor, IReportSettings settings) :
        base(extractor, settings)
    {
    }

    /// <summary>
    /// ID and name are listed as non-conflicting. A fresh list is built on each read, so a caller
    /// that changes the returned list does not affect later reads.
    /// </summary>
    protected override IList<Lazy<XName>> NonConflictingAttributes
    {
        get
        {
            return new List<Lazy<XName>>(new[]
            {
                new Lazy<XName>(() => "ID"),
                new Lazy<XName>(() => "name")
            });
        }

    }
    protected override string CollectionPropertyName
    {
        get { return _collectionPropertyName; }
    }
    protected override string IXElementName
    {
        get { return ProjectMergeTextsIde.Reports; }
    }
}
