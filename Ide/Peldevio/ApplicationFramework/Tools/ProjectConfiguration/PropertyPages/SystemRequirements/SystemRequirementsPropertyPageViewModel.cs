/*
 * Backs the system requirements property page. A single ObservableCollection of SystemRequirement
 * objects is handed to every child view model, the settings appender and the old-settings
 * importer, so each of them reads and edits the same items. The project's stored requirements are
 * loaded into that collection at construction. OnSave turns the collection back into the project's
 * requirements object. Validation gathers messages from the errors dictionary and from the child
 * view models, and power-saving changes are pushed to every child and then to the power-saving
 * view model.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.SystemRequirements;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.SystemRequirements
{
    internal sealed class SystemRequirementsPropertyPageViewModel : NotifyPropertyChanged
    {
        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<IMessageBoxServiceIde> messageBox;
        private readonly SettingsViewModelAppender settingsAppender;
        private readonly OldSystemSettingsImporter importer;
        private readonly NetworkControlViewModel lanA;
        private readonly NetworkControlViewModel lanB;
        private readonly SntpControlViewModel sntp;
        private readonly SerialPortsControlViewModel serialPorts;
        private readonly PowerSavingViewModel powerSaving;
        private readonly ServerPortControlViewModel<TcpServerPortSystemRequirement> tcpServerPorts;
        private readonly ServerPortControlViewModel<UdpServerPortSystemRequirement> udpServerPorts;
        private readonly ICommand importCommand;
        /// <summary>
        /// Maps a key to its list of messages. A key counts as invalid only while its list is
        /// non-empty, and RunChecks shows just the first message of each such list.
        /// </summary>
        private readonly Dictionary<string, List<string>> errors = new Dictionary<string, List<string>>();

        public SystemRequirementsPropertyPageViewModel() : this(
            ServiceContainerCF.GetServiceLazy<IProjectManager>(),
            ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(),
            ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
            ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
            ServiceContainerCF.GetServiceLazy<ISerialPortReservationService>(),
            ServiceContainerCF.GetServiceLazy<ITargetService>())
        {
        }

        /// <summary>
        /// Field initializers run before any constructor body, so this collection exists before the
        /// constructor passes it to the children, even though it is declared below the
        /// parameterless constructor.
        /// </summary>
        private readonly ObservableCollection<SystemRequirement> systemRequirements
            = new ObservableCollection<SystemRequirement>();

        public SystemRequirementsPropertyPageViewModel(
            ILazy<IProjectManager> projectManager,
            ILazy<IFeatureSecurityServiceIde> featureSecurityLazy,
            ILazy<IProjectItemFinder> projectItemFinderLazy,
            ILazy<IMessageBoxServiceIde> messageBoxLazy,
            ILazy<ISerialPortReservationService> serialPortReservationServiceLazy,
            ILazy<ITargetService> targetServiceLazy)
        {
            Assert.IsNotNull(projectManager, "");
            Assert.IsNotNull(projectItemFinderLazy, "");
            Assert.IsNotNull(serialPortReservationServiceLazy, "");
            Assert.IsNotNull(featureSecurityLazy, "");
            Assert.IsNotNull(targetServiceLazy, "");
            Assert.IsNotNull(messageBoxLazy, "");

            this.projectManager = projectManager;
            messageBox = messageBoxLazy;
            // The appender and the importer receive the same collection as the children, so
            // anything they add is visible to every child view model.
            settingsAppender = new SettingsViewModelAppender(featureSecurityLazy, systemRequirements);
            importer = new OldSystemSettingsImporter(projectManager, projectItemFinderLazy, serialPortReservationServiceLazy, targetServiceLazy, systemRequirements, settingsAppender);

            // The first argument, 0 here and 1 for LanB, is what separates the two otherwise
            // identical network view models.
            lanA = new NetworkControlViewModel(0, systemRequirements, TextsIde.SystemRequirementsPage_LanA);

            lanB = new NetworkControlViewModel(1, systemRequirements, TextsIde.SystemRequirementsPage_LanB);

            sntp = new SntpControlViewModel(systemRequirements);

            serialPorts = new SerialPortsControlViewModel(systemRequirements);

            powerSaving = new PowerSavingViewModel(systemRequirements);

            tcpServerPorts = new ServerPortControlViewModel<TcpServerPortSystemRequirement>(
                systemRequirements,
                TextsIde.SystemRequirementsPage_TcpServerPort,
                TextsIde.SystemRequirementsPage_NoTcpPortConfigured);

            udpServerPorts = new ServerPortControlViewModel<UdpServerPortSystemRequirement>(
                systemRequirements,
                TextsIde.SystemRequirementsPage_UdpServerPort,
                TextsIde.SystemRequirementsPage_NoUdpPortConfigured);

            importCommand = new DelegateCommand(ImportOldSystemSettings, null);

            // Loads the project's requirements only after every child exists, so all children
            // observe the filled collection. The initial power-saving notification then runs
            // against that data.
            settingsAppender.AppendSystemRequrements(projectManager.Value.Project.SystemRequirements);
            NotifyPowerSavingChange();
        }

        public NetworkControlViewModel LanA => lanA;

        public NetworkControlViewModel LanB => lanB;

        public SntpControlViewModel Sntp => sntp;

        public SerialPortsControlViewModel SerialPorts => serialPorts;

        public PowerSavingViewModel PowerSaving => powerSaving;

        public ServerPortControlViewModel<TcpServerPortSystemRequirement> TcpPorts => tcpServerPorts;

        public ServerPortControlViewModel<UdpServerPortSystemRequirement> UdpPorts => udpServerPorts;

        public ObservableCollection<SystemRequirement> SystemRequirements => systemRequirements;

        public Visibility ShowControlsForConvertedProjects =>
            projectManager.Value.Project.IsConvertedFrom2x ? Visibility.Visible : Visibility.Collapsed;

        public ICommand ImportOldSystemSettingsCommand => importCommand;

        /// <summary>
        /// Also true when any child reports errors. PowerSaving is not part of that check.
        /// </summary>
        public bool HasErrors => errors.Any(pair => pair.Value.Count > 0) ||
                                        AllSettingsViewsModels.Any(m => m.HasErrors);

        /// <summary>
        /// Builds a new list on every access. PowerSaving is not in it and is refreshed separately
        /// in NotifyPowerSavingChange.
        /// </summary>
        private List<ISystemRequirementsViewModel> AllSettingsViewsModels => new List<ISystemRequirementsViewModel>
        {
            LanA, LanB, Sntp, SerialPorts, TcpPorts, UdpPorts
        };

        internal void OnSave()
        {
            // Runs RemovePorts on both port view models before the collection is converted, so the
            // generator sees the collection after those calls.
            TcpPorts.RemovePorts();
            UdpPorts.RemovePorts();
            projectManager.Value.Project.SystemRequirements = (ISystemRequirements) ProjectSystemRequirementsGenerator.Create(SystemRequirements);
        }

        internal void NotifySaveCompleted()
        {
            foreach (var systemRequirementsViewModel in AllSettingsViewsModels)
            {
                systemRequirementsViewModel.NotifySaveCompleted();
            }
            
        }

        internal void RunChecks()
        {
            // Keeps only the first message of each non-empty list in the errors dictionary.
            var invalidValues = errors.Where(pair => pair.Value.Count > 0).Select(pair => pair.Value[0]);
            var viewModelErrors = AllSettingsViewsModels.SelectMany(m => m.GetErrors()).ToList();
            // Drops null and empty strings from child errors only, then removes duplicates. For
            // example, if LanA and LanB both report "X", the dialog lists "X" once.
            var allErrors = string.Join(Environment.NewLine, Enumerable.Distinct(Enumerable.Concat(invalidValues, viewModelErrors .Where(s => !string.IsNullOrEmpty(s))))); 
            // With no collected messages the dialog shows only the generic header. Otherwise the
            // header, a blank line and the joined messages follow.
            var error = string.IsNullOrEmpty(allErrors) ? TextsIde.SystemRequirementsPage_ValidationErrorMessage 
                : TextsIde.SystemRequirementsPage_ValidationErrorMessage + Environment.NewLine + Environment.NewLine + allErrors;
            messageBox.Value.Show(error, TextsIde.SystemRequirementsPage_ValidationErrorTitle,
                PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK, true);
        }

        private void ImportOldSystemSettings()
        {
            // No is the default button, so only an explicit Yes lets the import overwrite the
            // current settings.
            if (messageBox.Value.Show(TextsIde.SystemRequirements_ImportOldSystemSettingsOverwrite,
                    TextsIde.SystemRequirements_ImportOldSystemSettings, PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question, PeldevioDialogResult.No) != PeldevioDialogResult.Yes)
            {
                return;
            }
            
            // Keep this sequence: Import, then ImportAdditionalSettings, then FinishImport.
            // Afterwards the children are notified so they reflect the imported power-saving
            // state.
            importer.Import();
            importer.ImportAdditionalSettings();
            importer.FinishImport();
            NotifyPowerSavingChange();
        }

        private void NotifyPowerSavingChange()
        {
            foreach (var systemRequirementsViewModel in AllSettingsViewsModels)
            {
                systemRequirementsViewModel.NotifyPowerSavingChange();
            }
            
            // Called after the children so the power-saving view model refreshes once they have
            // handled the change.
            PowerSaving.RefreshProperties();
        }
    }
}
