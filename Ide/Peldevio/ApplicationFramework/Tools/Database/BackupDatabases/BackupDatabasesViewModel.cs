/*
 * Holds the state of the Backup Databases dialog: which of three databases to back up and which
 * single backup target to use. Six boolean properties expose the target to radio buttons. Each
 * reads true only for the current target, and each passes its selection to the private SetTarget.
 * A string form of SetTarget serves callers that store the target by name. The confirm command is
 * enabled only while at least one database is checked, so every database setter asks the base
 * dialog to re-query it.
 */
using static Peldevio.ApplicationFramework.Tools.Database.DatabaseBackupService;
using Peldevio.ApplicationFramework.Common.HarrisStyleDialog;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.Database.BackupDatabases
{
    /// <summary>
    /// <para>The viewmodel structure for the Backup Databases dialog.</para>
    /// </summary>
    public class BackupDatabasesViewModel : HarrisDialogViewModel
    {
        DatabaseBackupService.Targets myTarget;

        bool mainDatabase;
        bool auditTrail;
        bool nonVolatileDatabase;

        string memoryCardRadioButtonContent;
        string memoryCardProjectRestoreRadioButtonContent;

        /// <summary>
        /// Names of the path properties whose value depends on the chosen target. Internal and
        /// AppData map to null, so switching to or from them raises no path change.
        /// </summary>
        static readonly System.Collections.Generic.IReadOnlyDictionary<Targets, string> TargetToBrowseFilterProperty =
            new System.Collections.Generic.Dictionary<Targets, string>()
        {
            { Targets.Internal, null },
            { Targets.UsbOrBrowse, "USBDevicePath" },
            { Targets.SdCard, "SdCardPath" },
            { Targets.SdCardRecovery, "SdCardRecoveryPath" },
            { Targets.AppData, null },
            { Targets.SelectAtRuntime, "SelectAtRuntimePath" }
        };

        private readonly bool isCE;
        /// <summary>
        /// The CE flag is fixed for the lifetime of the instance. IsCE and IsPC are derived from it
        /// and never raise change notifications.
        /// </summary>
        public BackupDatabasesViewModel(bool isCE)
        {
            this.isCE = isCE;

            MainTitle = BackupDatabasesResources.DialogTitle;
            SubTitle = BackupDatabasesResources.DialogSubTitle;
        }

        /// <summary>
        /// Indicates whether or not this is a CE device.
        /// </summary>
        public bool IsCE => isCE;

        /// <summary>
        /// Indicates whether or not this is a PC/Server device.
        /// </summary>
        public bool IsPC => isCE == false;

        /// <summary>
        /// True if the main database should be backed up
        /// </summary>
        public bool MainDatabase
        {
            get { return mainDatabase; }
            // The setter stores the value without comparing it first. Every assignment therefore
            // re-queries the confirm command and re-notifies NonVolatileDatabase for bindings that
            // depend on both.
            set
            {
                mainDatabase = value;
                RaiseCanExecuteConfirmCommandChanged();
                FirePropertyChanged(nameof(NonVolatileDatabase));
            }
        }

        /// <summary>
        /// True if the audittrail database should be backed up
        /// </summary>
        public bool AuditTrail
        {
            get { return auditTrail; }
            set
            {
                auditTrail = value;
                RaiseCanExecuteConfirmCommandChanged();
                FirePropertyChanged(nameof(NonVolatileDatabase));
            }
        }

        public bool NonVolatileDatabase
        {
            get { return nonVolatileDatabase; }
            // Mirrors the other database setters but re-notifies MainDatabase instead, and raises
            // it before the confirm command is re-queried.
            set
            {
                nonVolatileDatabase = value;
                FirePropertyChanged(nameof(MainDatabase));
                RaiseCanExecuteConfirmCommandChanged();
            }
        }

        /// <summary>
        /// Enum names for use with the string overload of SetTarget. DefaultTarget yields
        /// "Internal" and DefaultTargetforvNext yields "AppData".
        /// </summary>
        public static string DefaultTarget { get; } = Targets.Internal.ToString();
        public static string DefaultTargetforvNext { get; } = Targets.AppData.ToString();

        public bool TargetsInternal {
            get { return myTarget == Targets.Internal; }
            set
            {
                // A radio group also writes false to the button being unchecked. Ignoring false
                // leaves the change to the true written to the newly checked button, so the target
                // is set once per switch.
                if (!value) { return; }
                SetTarget(Targets.Internal);
            }
        }
        public bool TargetsAppData
        {
            get { return myTarget == Targets.AppData; }
            set
            {
                if (!value) { return; }
                SetTarget(Targets.AppData);
            }
        }
        public bool TargetsUsbOrBrowse {
            get { return myTarget == Targets.UsbOrBrowse; }
            set
            {
                if (!value) { return; }
                SetTarget(Targets.UsbOrBrowse);

            }
        }
        public bool TargetsSdCard
        {
            get { return myTarget == Targets.SdCard; }
            set
            {
                if (!value) { return; }
                SetTarget(Targets.SdCard);
            }
        }
        public bool TargetsSdCardRecovery
        {
            get { return myTarget == Targets.SdCardRecovery; }
            set
            {
                if (!value) { return; }
                SetTarget(Targets.SdCardRecovery);

            }
        }
        public bool TargetsSelectAtRuntime
        {
            get { return myTarget == Targets.SelectAtRuntime; }
            set
            {
                if (!value) { return; }
                SetTarget(Targets.SelectAtRuntime);

            }
        }

        public string MemoryCardRadioButtonContent
        {
            // Each read reloads the field from the resources, so a value written through the
            // setter is only returned until the next get.
            get
            {
                memoryCardRadioButtonContent = BackupDatabasesResources.SDCard;
                return memoryCardRadioButtonContent;
            }
            set
            {
                if (memoryCardRadioButtonContent != value)
                {
                    memoryCardRadioButtonContent = value;
                    FirePropertyChanged<string>(() => MemoryCardRadioButtonContent);
                }
            }
        }

        public string MemoryCardProjectRestoreRadioButtonContent
        {
            get
            {
                memoryCardProjectRestoreRadioButtonContent = BackupDatabasesResources.SDCardRestore;
                return memoryCardProjectRestoreRadioButtonContent;
            }
            set
            {
                if (memoryCardProjectRestoreRadioButtonContent != value)
                {
                    memoryCardProjectRestoreRadioButtonContent = value;
                    FirePropertyChanged<string>(() => MemoryCardProjectRestoreRadioButtonContent);
                }
            }
        }

        #region Methods

        /// <summary>
        /// Returns the enum name, for example "SdCard", which SetTarget(string) parses back to the
        /// same target.
        /// </summary>
        public string GetTarget()
        {
            return myTarget.ToString();
        }

        /// <summary>
        /// A string that is not a Targets name makes TryParse fail, and the current target is left
        /// unchanged with no notification.
        /// </summary>
        public void SetTarget(string newTargetString)
        {
            if (System.Enum.TryParse(newTargetString, out Targets newTarget))
            {
                SetTarget(newTarget);
            }
        }

        private void SetTarget(Targets newTarget)
        {
            // Re-selecting the current target returns before any notification is raised.
            if (myTarget == newTarget)
            {
                return;
            }

            var oldTarget = myTarget;
            myTarget = newTarget; // set this before firing property changed so UI is bound to the correct value

            string propertyName;
            // The path properties of both the old and the new target are re-raised, followed by
            // the radio button properties.
            if (TargetToBrowseFilterProperty.TryGetValue(oldTarget, out propertyName) && propertyName != null)
            {
                // Example: going from UsbOrBrowse to SdCard raises USBDevicePath, then SdCardPath,
                // then the six radio properties. Going from Internal to AppData raises only the
                // six.
                FirePropertyChanged(propertyName);
            }
            if (TargetToBrowseFilterProperty.TryGetValue(newTarget, out propertyName) && propertyName != null)
            {
                FirePropertyChanged(propertyName);
            }
            // All six are raised because both the button that became false and the one that became
            // true have changed.
            FirePropertyChanged(nameof(TargetsInternal));
            FirePropertyChanged(nameof(TargetsAppData));
            FirePropertyChanged(nameof(TargetsUsbOrBrowse));
            FirePropertyChanged(nameof(TargetsSdCard));
            FirePropertyChanged(nameof(TargetsSdCardRecovery));
            FirePropertyChanged(nameof(TargetsSelectAtRuntime));
        }
        #endregion

        #region Command Overrides

        /// <summary>
        /// Confirm is allowed once at least one of the three databases is selected. With all three
        /// false, it is disabled.
        /// </summary>
        protected override bool CanConfirmCommand()
        {
            return MainDatabase || AuditTrail || NonVolatileDatabase;
        }
        #endregion
    }
}
