/*
 * Merges the AlarmServers collection of an alarm server XML file through the basic XML command.
 * The base is given the collection element name, an element name from the resource texts, and
 * "Name" as its non-conflicting attribute. When a file is added to the merge result, the files
 * beside it that carry each associated extension from the settings are added first, but only those
 * that exist on disk.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.XmlMergeBasic;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Resources;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmServer
{
    [ExportMergeCommand(typeof(IMergeCommand), typeof(AlarmServerCommand), typeof(IAlarmServerCommand))]
    internal class AlarmServerCommand : XmlBasicCommand, IAlarmServerCommand
    {
        private const string CollectionElementName = "AlarmServers";

        private readonly IDirectoryService directoryService;
        private readonly IFileInfoFactory fileInfoFactory;
        private readonly IAlarmServerSettings alarmServerSettings;

        /// <summary>
        /// Exposes the collection element name without needing an instance.
        /// </summary>
        public static string CollectionElement => CollectionElementName;

        [ImportingConstructor]
        public AlarmServerCommand(IXmlBasicExtractor extractor,
                                  IAlarmServerSettings alarmServerSettings,
                                  IDirectoryService directoryService,
                                  IFileInfoFactory fileInfoFactory)
            : base(extractor, alarmServerSettings)
        {
            this.directoryService = directoryService;
            this.fileInfoFactory = fileInfoFactory;
            this.alarmServerSettings = alarmServerSettings;
        }

        protected override void AddFileToMerge(XmlFileInfo fileToMerge, MergeResult result)
        {
            // Builds one file info per associated extension from the merged file and keeps only
            // paths that exist. The query is deferred, so the existence checks run when AddRange
            // enumerates it. If there are no extensions, nothing is added.
            var associatedFileNames = alarmServerSettings.AssociatedFileExtensions.Select(x => fileInfoFactory.CreateFileInfo((FileInfo)fileToMerge, x)).Where(x => directoryService.FileExists(x.Path));
            result.MergedFiles.AddRange(associatedFileNames);
            // The associated files go into MergedFiles before the base handles the main file.
            base.AddFileToMerge(fileToMerge, result);
        }

        protected override string IXElementName => ProjectMergeTextsIde.MergeXml_AlarmServerIXElement;

        protected override string CollectionPropertyName => CollectionElement;

        /// <summary>
        /// Returns a new list on every access, and the Lazy converts "Name" to an XName only when
        /// it is read.
        /// </summary>
        protected override IList<Lazy<XName>> NonConflictingAttributes => new List<Lazy<XName>> { new Lazy<XName>(() => "Name") };
    }
}
