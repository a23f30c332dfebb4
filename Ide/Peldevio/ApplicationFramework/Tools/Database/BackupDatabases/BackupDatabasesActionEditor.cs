/*
 * Edits the parameters of a database-backup action: three flags choosing which databases to back
 * up and a target string naming a DatabaseBackupService.Targets member. All four values live in
 * the base class's parameter store, read through GetActionParameterInfoValue and written through
 * SetActionParameter. The two location fields are cached enum views of that stored target string.
 * Panel targets use BackupLocation and PC targets use PCBackupLocation, each with its own
 * string-to-enum and enum-to-string mapping. The configure command opens a dialog seeded from the
 * store and writes back only on a true result. Initialization and the dialog then call
 * RefreshSelectedBackupLocaction, so the bound control shows the stored target.
 */
using System;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Action.ActionEditors.ViewModels;
using System.ComponentModel;
using System.Windows.Input;

namespace Peldevio.ApplicationFramework.Tools.Database.BackupDatabases
{
    public class BackupDatabasesActionEditor : ActionEditorViewModelBase
    {
        /// <summary>
        /// Keys under which the four values are kept in the action's parameters; every read and
        /// write in this class goes through them.
        /// </summary>
        private const string MainDatabase = "mainDatabase";
        private const string AuditTrail = "auditTrail";
        private const string NonVolatileDatabase = "nonVolatileDatabase";
        private const string Target = "target";
        /// <summary>
        /// Parsed by the DefaultValue attribute below into the BackupLocation member of the same
        /// name.
        /// </summary>
        private const string DefaultBackupLocation = "AppData";
        private readonly Core.Api.ProjectTarget.ITargetService targetService;
        /// <summary>
        /// Bound back to this editor in the constructor and unbound in Dispose.
        /// </summary>
        private readonly BackupDatabasesBrowseControl BrowseControl = new BackupDatabasesBrowseControl();
        /// <summary>
        /// Caches only; the stored target string is authoritative and is re-read into these fields
        /// by RefreshSelectedBackupLocaction.
        /// </summary>
        BackupLocation _selectedBackupLocaction ;
        PCBackupLocation _selectedPCBackupLocaction;
        private readonly ICommand _configureCommand;

        /// <summary>
        /// Resolves the target service from the service container and delegates to the other
        /// constructor.
        /// </summary>
        public BackupDatabasesActionEditor()
            : this(Core.Api.Service.ServiceContainerCF.GetServiceSafe<Core.Api.ProjectTarget.ITargetService>())
        {
        }

        public BackupDatabasesActionEditor(
            Core.Api.ProjectTarget.ITargetService targetService)
        {
            this.targetService = targetService;
            this.BrowseControl.DataContext = this;
            _configureCommand = new DelegateCommand(ExecuteConfigureCommand, null);
        }

        public ICommand ConfigureCommand
        {
            get
            {
                return _configureCommand;
            }
        }

        /// <summary>
        /// Returns the editor control.
        /// </summary>
        public override object Control => this.BrowseControl;

        private void ExecuteConfigureCommand()
        {
            // The view model's constructor flag is true only when the current target's Id, cast to
            // int, equals 1. The unboxing casts expect bool values to be stored already, as
            // InitActionParameterValues ensures; a null value would throw on unboxing.
            var viewModel = new BackupDatabasesViewModel(((int)this.targetService.CurrentTarget.Id == 1))
            {
                MainDatabase = (bool)GetActionParameterInfoValue(MainDatabase),
                AuditTrail = (bool)GetActionParameterInfoValue(AuditTrail),
                NonVolatileDatabase = (bool)GetActionParameterInfoValue(NonVolatileDatabase),
            };
            viewModel.SetTarget((string)GetActionParameterInfoValue(Target));
            var backupDatabasesDialog = new BackupDatabasesDialog() { DataContext = viewModel };
            // The outcome is read from the view model's DialogResult, not from the return value of
            // ShowDialog.
            backupDatabasesDialog.ShowDialog();
            var result = viewModel.DialogResult;

            // Any result other than true leaves every stored parameter unchanged.
            if (result != true)
            {
                return;
            }

            SetActionParameter(MainDatabase, viewModel.MainDatabase, typeof(bool));
            SetActionParameter(AuditTrail, viewModel.AuditTrail, typeof(bool));
            SetActionParameter(NonVolatileDatabase, viewModel.NonVolatileDatabase, typeof(bool));
            SetActionParameter(Target, viewModel.GetTarget(), typeof(string));
            // The dialog may change the target without going through the location setters, so the
            // cached enum is re-parsed and a change is raised for the bound control.
            RefreshSelectedBackupLocaction();
        }

        /// <summary>
        /// Initializes action parameters with their default values if they are not already initialized.
        /// </summary>
        protected override void InitActionParameterValues()
        {
            // Each default is applied only to a key that has no value yet: main database on, audit
            // trail and non-volatile database off.
            SetDefaultActionParameterIfNotSet(MainDatabase, true, null);
            SetDefaultActionParameterIfNotSet(AuditTrail, false, null);
            SetDefaultActionParameterIfNotSet(NonVolatileDatabase, false, null);
            SetDefaultActionParameterIfNotSet(Target, BackupDatabasesViewModel.DefaultTargetforvNext, null);
            RefreshSelectedBackupLocaction();
        }

        protected override void Dispose(bool disposing)
        {
            // Clearing the DataContext afterwards drops the control's reference to this editor.
            base.Dispose(disposing);
            this.BrowseControl.DataContext = null;
        }

        /// <summary>
        /// Gets or sets the specified <see cref="BackupLocation"/>.
        /// </summary>
        [DefaultValue(typeof(BackupLocation), DefaultBackupLocation)]
        public BackupLocation SelectedBackupLocaction
        {
            get
            {
                // While the field still holds the enum's default value, the stored
                // target string is parsed on first read. Any later value comes from the
                // field.
                if (_selectedBackupLocaction == default)
                {
                    _selectedBackupLocaction = ConvertIntoBackupLocation((string)GetActionParameterInfoValue(Target));
                }
                return _selectedBackupLocaction;
            }
            set
            {
                // The equality guard stops a value echoed back by the binding from causing another
                // write and notification.
                if (_selectedBackupLocaction != value)
                {
                    _selectedBackupLocaction = value;
                    // The stored target is written before the change is raised, so listeners
                    // reading the store see the new choice.
                    SetSelectedBackupLocaction();
                    FirePropertyChanged(() => SelectedBackupLocaction);
                }
            }
        }
        public PCBackupLocation SelectedPCBackupLocaction
        {
            get
            {
                // Unlike SelectedBackupLocaction, a PC target re-parses the stored string on every
                // read. On other targets the field keeps the value last assigned.
                if (IsPC)
                {
                    _selectedPCBackupLocaction = ConvertIntoPCBackupLocation((string)GetActionParameterInfoValue(Target));
                }
                return _selectedPCBackupLocaction;
            }
            set
            {
                if (_selectedPCBackupLocaction != value)
                {
                    _selectedPCBackupLocaction = value;
                    SetSelectedPCBackupLocaction();
                    FirePropertyChanged(() => SelectedPCBackupLocaction);
                }
            }
        }
        public bool IsPC
        {
            get
            {
                // Evaluated on each access, so the answer follows the target that is current at
                // that moment.
                var terminal = this.targetService.CurrentTargetInfo.TerminalDescription.CastTo<ITerminal>();

                return terminal.IsPC;
            }
        }
        /// <summary>
        /// Reuses a text resource from the import dialog.
        /// </summary>
        public string ConfigureButtonText => TextsIde.ImportDialog_ConnectedFileRulesButtonText;


        private void RefreshSelectedBackupLocaction()
        {
            // The same stored target string is shown through a different enum depending
            // on the target. For example, "AppData" appears as AppData on a panel and as PC on a
            // PC target.
            if (!IsPC)
            {
                _selectedBackupLocaction = ConvertIntoBackupLocation((string)GetActionParameterInfoValue(Target));
                FirePropertyChanged(() => SelectedBackupLocaction);
                return;
            }

            _selectedPCBackupLocaction = ConvertIntoPCBackupLocation((string)GetActionParameterInfoValue(Target));
            FirePropertyChanged(() => SelectedPCBackupLocaction);
        }

        private void SetSelectedPCBackupLocaction()
        {
            SetActionParameter(Target, GetSelectedPCBackupLocaction(), typeof(string));
        }

        private void SetSelectedBackupLocaction()
        {
            SetActionParameter(Target, GetSelectedBackupLocaction(), typeof(string));
        }

        private object GetSelectedBackupLocaction()
        {
            string target;
            // Each choice is turned into the name of a Targets member. For example, USB is stored
            // as "UsbOrBrowse" and Network as "NetworkPathInTerminal". Any value not listed here
            // is stored as "PD".
            switch (_selectedBackupLocaction)
            {
                case BackupLocation.AppData:
                    target = DatabaseBackupService.Targets.AppData.ToString();
                    break;
                case BackupLocation.USB:
                    target = DatabaseBackupService.Targets.UsbOrBrowse.ToString();
                    break;
                case BackupLocation.Network:
                    target = DatabaseBackupService.Targets.NetworkPathInTerminal.ToString();
                    break;
                case BackupLocation.PC:
                    target = DatabaseBackupService.Targets.PC.ToString();
                    break;
                case BackupLocation.PerformanceDevice:
                    target = DatabaseBackupService.Targets.PD.ToString();
                    break;
                default:
                    target = DatabaseBackupService.Targets.PD.ToString();
                    break;
            }

            return target;
        }

        private object GetSelectedPCBackupLocaction()
        {
            string target;
            // PCBackupLocation offers no USB choice. Values not listed here are stored as "PD".
            switch (_selectedPCBackupLocaction)
            {
                case PCBackupLocation.Network:
                    target = DatabaseBackupService.Targets.NetworkPathInTerminal.ToString();
                    break;
                case PCBackupLocation.PC:
                    // PCBackupLocation.PC is stored as AppData, which the reverse mapping turns
                    // back into PCBackupLocation.PC. The round trip depends on this pairing.
                    target = DatabaseBackupService.Targets.AppData.ToString();
                    break;
                case PCBackupLocation.PD:
                    target = DatabaseBackupService.Targets.PD.ToString();
                    break;
                default:
                    target = DatabaseBackupService.Targets.PD.ToString();
                    break;
            }

            return target;
        }
        private BackupLocation ConvertIntoBackupLocation(string target)
        {
            // This Enum.TryParse overload is case-sensitive and also accepts numeric strings. For
            // example, "999" parses to an undefined member and falls to the default branch below,
            // giving PerformanceDevice. Null or unrecognised text also gives PerformanceDevice.
            if (Enum.TryParse(target, out DatabaseBackupService.Targets selectedProvider))
            {
                return ConvertIntoBackupLocation(selectedProvider);
            }

            return BackupLocation.PerformanceDevice;
        }

        /// <summary>
        /// Inverse of GetSelectedBackupLocaction. Each of the five targets maps back to the choice
        /// that produced it, so a panel selection survives being stored and read again.
        /// </summary>
        private BackupLocation ConvertIntoBackupLocation(DatabaseBackupService.Targets target)
        {
            switch (target)
            {
                case DatabaseBackupService.Targets.AppData:
                    return BackupLocation.AppData;
                case DatabaseBackupService.Targets.PD:
                    return BackupLocation.PerformanceDevice;
                case DatabaseBackupService.Targets.PC:
                    return BackupLocation.PC;
                case DatabaseBackupService.Targets.UsbOrBrowse:
                    return BackupLocation.USB;
                case DatabaseBackupService.Targets.NetworkPathInTerminal:
                    return BackupLocation.Network;
                default:
                    return BackupLocation.PerformanceDevice;
            }
        }

        private PCBackupLocation ConvertIntoPCBackupLocation(string target)
        {
            // Null or unrecognised text falls back to PD, as in the panel conversion above.
            if (Enum.TryParse(target, out DatabaseBackupService.Targets selectedProvider))
            {
                return ConvertIntoPCBackupLocation(selectedProvider);
            }

            return PCBackupLocation.PD;
        }

        /// <summary>
        /// Only PD, AppData and NetworkPathInTerminal have a PC-side choice. Every other target,
        /// such as UsbOrBrowse, maps to PD.
        /// </summary>
        private PCBackupLocation ConvertIntoPCBackupLocation(DatabaseBackupService.Targets target)
        {
            switch (target)
            {
                case DatabaseBackupService.Targets.PD:
                    return PCBackupLocation.PD;
                case DatabaseBackupService.Targets.AppData:
                    return PCBackupLocation.PC;
                case DatabaseBackupService.Targets.NetworkPathInTerminal:
                    return PCBackupLocation.Network;
                default:
                    return PCBackupLocation.PD;
            }
        }
    }
}
