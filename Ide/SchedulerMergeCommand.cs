/*
 * Merge command for the scheduler XML file, which the scheduler merger picks up through the
 * ISchedulerCommand family. It supplies XmlBasicCommand with the SchedulerInfo collection
 * property, an element name taken from the resource texts and the attributes listed as
 * non-conflicting.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.Scheduler;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using System;

[ExportMergeCommand(typeof (IMergeCommand), typeof (SchedulerMergeCommand), typeof (ISchedulerCommand))]
internal class SchedulerMergeCommand : XmlBasicCommand, ISchedulerCommand
{
    private static readonly string _collectionPropertyName = "SchedulerInfo";

    [ImportingConstructor]
    public SchedulerMergeCommand(IXmlBasicExtractor extractor, ISchedulerSettings settings) :
        base(extractor, settings)
    {
    }

    /// <summary>
    /// Only ID is listed, unlike the reports command, which also lists name. A new list is built on
    /// each read.
    /// </summary>
    protected override IList<Lazy<XName>> NonConflictingAttributes
    {
        get
        {
            return new List<Lazy<XName>>(new[]
            {
                new Lazy<XName>(() => "ID")
            });
        }

    }
    protected override string CollectionPropertyName
    {
        get { return _collectionPropertyName; }
    }
    protected override string IXElementName
    {
        get { return ProjectMergeTextsIde.MergeSchedulerCommand_IXElementName; }
    }
}
