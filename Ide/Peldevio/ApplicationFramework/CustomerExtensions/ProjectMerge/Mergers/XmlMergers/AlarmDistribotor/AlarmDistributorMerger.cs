/*
 * Builds the paths of the alarm distributor, address book and printer distributor files in both
 * the template and the extension project folders, and then runs the merge commands. The paths are
 * kept on the injected settings object, and the constructor hands only the alarm distributor
 * command family to the base merger. That settings object is the state this class shares, and all
 * ten of its file entries are written before the base merge starts. Anything that reads them
 * during the base run therefore sees this project pair.
 */
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Attributes;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Commands;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO;
using Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Result;
using System.ComponentModel.Composition;
using System.IO;
using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
using Peldevio.ApplicationFramework.Tools.AddressBook;
using FileInfo = Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.IO.FileInfo;

namespace Peldevio.ApplicationFramework.CustomerExtensions.ProjectMerge.Mergers.XmlMergers.AlarmDistribotor
{
    [TypeSet(new[] { typeof(AlarmDistributorServer), typeof(AddressBook) })]
    [ExportMerger(typeof(IMerger), typeof(AlarmDistributorMerger), MergeStrategy.Xml, MergeExecution.Parallell)]
    internal class AlarmDistributorMerger : MergerBase
    {
        // Holds no state of its own between runs: each call to ExecuteMergeCommands overwrites
        // every property, so values from an earlier project pair never remain.
        private readonly IAlarmDistributorSettings alarmDistributorSettings;

        // The components' files carry the names the components register under ("AlarmDistributor",
        // "AddressBook"); the printer distributor file is the one DistributorFactory writes.
        private const string AlarmDistributorFileName = "AlarmDistributor";
        private const string AddressBookFileName = "AddressBook";
        // Used as it stands with Path.Combine and never passed to ChangeExtension, unlike the two
        // names above, so whatever extension this constant carries is kept.
        private const string PrinterDistributorFileName = Peldevio.ApplicationFramework.Common.AlarmDistributorServer.DistributorFactory.PrinterDistributorFileName;

        [ImportingConstructor]
        public AlarmDistributorMerger(IDirectoryService directoryService,
                                      IFileInfoFactory fileInfoFactory,
                                      IMergeCommandsProvider commandsProvider,
                                      IAlarmDistributorSettings alarmDistributorSettings)
            : base(directoryService, fileInfoFactory, commandsProvider.GetFamilyCommands<IAlarmDistributorCommand>())
        {
            this.alarmDistributorSettings = alarmDistributorSettings;
        }

        // Fills every settings entry first and returns the base result unchanged; this class adds
        // nothing to the result.
        protected override MergeResult ExecuteMergeCommands(MergeProjectsInfo projectsInfo)
        {
            // The distributor and address book paths are built once per project folder and then
            // given different extensions below, so the config and peldevio files of each pair always
            // share a base name.
            var extensionAlarmDistributorXml = Path.Combine(projectsInfo.ExtensionInfo.ProjectFolderPath, AlarmDistributorFileName);

            var templateAlarmDistributorXml = Path.Combine(projectsInfo.TemplateInfo.ProjectFolderPath, AlarmDistributorFileName);

            var extensionAddressBookAlarmDistributorXml = Path.Combine(projectsInfo.ExtensionInfo.ProjectFolderPath, AddressBookFileName);
            var templateAddressBookAlarmDistributorXml = Path.Combine(projectsInfo.TemplateInfo.ProjectFolderPath, AddressBookFileName);

            // For a template folder T this gives T\AlarmDistributor with the config extension.
            // ChangeExtension appends the extension because the combined path has none, and it
            // would replace one if the file name constant ever gained one.
            alarmDistributorSettings.TemplateAlarmDistributorXml = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(templateAlarmDistributorXml, FileInfo.ConfigFileExtension));
            alarmDistributorSettings.ExtensionAlarmDistributorXml = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(extensionAlarmDistributorXml, FileInfo.ConfigFileExtension));
            alarmDistributorSettings.TemplatePrinterDistributorXml = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.Combine(projectsInfo.TemplateInfo.ProjectFolderPath, PrinterDistributorFileName));
            alarmDistributorSettings.ExtensionPrinterDistributorXml = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.Combine(projectsInfo.ExtensionInfo.ProjectFolderPath, PrinterDistributorFileName));
            alarmDistributorSettings.TemplateAddressBookXml = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(templateAddressBookAlarmDistributorXml, FileInfo.ConfigFileExtension));
            alarmDistributorSettings.ExtensionAddressBookXml = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(extensionAddressBookAlarmDistributorXml, FileInfo.ConfigFileExtension));
            // Same base path as the config entries, with the peldevio extension.
            alarmDistributorSettings.TemplateAddressBookPeldevio = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(templateAddressBookAlarmDistributorXml, FileInfo.PeldevioFileExtension));
            alarmDistributorSettings.ExtensionAddressBookPeldevio = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(extensionAddressBookAlarmDistributorXml, FileInfo.PeldevioFileExtension));
            alarmDistributorSettings.TemplateAlarmDistributorPeldevio = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(templateAlarmDistributorXml, FileInfo.PeldevioFileExtension));
            alarmDistributorSettings.ExtensionAlarmDistributorPeldevio = FileInfoFactory.CreateFileInfo<XmlFileInfo>(Path.ChangeExtension(extensionAlarmDistributorXml, FileInfo.PeldevioFileExtension));
            // Must stay after the assignments above, or the commands run by the base could see
            // paths left over from a previous merge, or none at all.
            return base.ExecuteMergeCommands(projectsInfo);
        }
    }
}
