/*
 * Edits a template project's settings through bindable wrappers and keeps a template screen chosen
 * in a drop-down popup. Each settings property reads and writes straight through to the
 * ITemplateProjectSettings object. Assigning a new settings object raises change notifications for
 * all the wrappers so bindings reread. Opening the drop-down hands the popup a clone of the
 * current screen; when the popup asks to close, the clone is copied back only if changes were
 * committed, and the drop-down closes either way. Terminal changes on the current target refresh
 * IsHeadless from the assigned Project.
 */
using System;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.ScreenBrowseControl;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.OpcClient;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde
{
    internal class TemplateProjectSettingsViewModel : NotifyPropertyChanged
    {     
        /// <summary>
        /// Resolves the target service lazily from the service container, but the chained
        /// constructor reads its Value at once, so the service is resolved during construction.
        /// </summary>
        public TemplateProjectSettingsViewModel() : this( ServiceContainerCF.GetServiceLazy<ITargetService>() )
        {

        }

        public TemplateProjectSettingsViewModel( ILazy<ITargetService> targetService )
        {
            m_TargetService = targetService;

            // The handler reads Project.IsHeadless, so Project must be assigned before the current
            // target's terminal changes.
            m_TargetService.Value.CurrentTargetInfo.TerminalChanged
                += new EventHandler<TerminalEventArgs>( CurrentTargetInfo_TerminalChanged );

            // One popup view model is created per instance and its RequestClose handler is wired
            // once here; replacing PopupViewModel later through its setter does not move this
            // subscription to the new object.
            m_PopupViewModel = new TemplateScreenPopupViewModel();
            m_PopupViewModel.RequestClose += PopupViewModel_RequestClose;            
        }

        #region Properties        

        public IProject Project
        {
            // Only this class reads the project, to take its IsHeadless flag when the terminal
            // changes.
            private get { return m_ReferenceProject; }
            set { m_ReferenceProject = value; }
        }               

        public TemplateScreenPopupViewModel PopupViewModel
        {
            get
            {
                return m_PopupViewModel;
            }
            set
            {
                SetAndFirePropertyChanged( () => PopupViewModel, ref m_PopupViewModel, value );
            }
        }

        public ITemplateScreen TemplateScreen
        {
            get
            {
                return m_TemplateScreen;
            }
            set
            {
                SetAndFirePropertyChanged( () => TemplateScreen, ref m_TemplateScreen, value );
            }
        }

        #region Template project settings

        public ITemplateProjectSettings TemplateProjectSettings
        {
            get
            {
                return m_TemplateProjectSettings;
            }

            set
            {
                SetAndFirePropertyChanged
                (
                    () => TemplateProjectSettings,
                    ref m_TemplateProjectSettings,
                    value
                );

                // Raises every wrapper so its binding rereads from the newly assigned
                // settings object.
                FirePropertyChanged( () => DataloggersPermitted );
                FirePropertyChanged( () => AlarmServerPermitted );
                FirePropertyChanged( () => ExtensionSetsStartupScreen );
                FirePropertyChanged( () => PermitExtensionScripts );
                FirePropertyChanged( () => AlwaysDownloadProjectSources );
                FirePropertyChanged( () => DownloadProjectSourcesPassword );
                FirePropertyChanged( () => ExtensionProjectControlsSystemTab );
                FirePropertyChanged( () => ExtensionPollGroupInterval );
                FirePropertyChanged( () => AlwaysBackupProjectToMemoryCard );
                FirePropertyChanged( () => NumberOfBackupsToKeep );
            }
        }

        /// <summary>
        /// Every wrapper below dereferences TemplateProjectSettings, so the settings object has to
        /// be assigned before any binding reads them.
        /// </summary>
        public bool DataloggersPermitted
        {
            get
            {
                return TemplateProjectSettings.PermitExtensionProjectDataLoggers;
            }
            set
            {
                TemplateProjectSettings.PermitExtensionProjectDataLoggers = value;
                FirePropertyChanged( () => DataloggersPermitted );
            }
        }

        public bool AlarmServerPermitted
        {
            get
            {
                return TemplateProjectSettings.PermitExtensionProjectAlarmServer;
            }
            set
            {
                TemplateProjectSettings.PermitExtensionProjectAlarmServer = value;
                FirePropertyChanged( () => AlarmServerPermitted );
            }
        }

        /// <summary>
        /// This setter, like those of PermitExtensionScripts, AlwaysDownloadProjectSources and
        /// ExtensionProjectControlsSystemTab, raises no notification, so other bindings to it only
        /// reread when TemplateProjectSettings is reassigned.
        /// </summary>
        public bool ExtensionSetsStartupScreen
        {
            get
            {
                return TemplateProjectSettings.ExtensionProjectSetsStartupScreen;
            }
            set
            {
                TemplateProjectSettings.ExtensionProjectSetsStartupScreen = value;
            }
        }

        public bool PermitExtensionScripts
        {
            get
            {
                return TemplateProjectSettings.PermitExtensionProjectScreenScripts;
            }
            set
            {
                TemplateProjectSettings.PermitExtensionProjectScreenScripts = value;
            }
        }

        public bool AlwaysDownloadProjectSources
        {
            get
            {
                return TemplateProjectSettings.AlwaysDownloadProjectSources;
            }
            set
            {
                TemplateProjectSettings.AlwaysDownloadProjectSources = value;
            }
        }

        public string DownloadProjectSourcesPassword
        {
            get
            {
                return TemplateProjectSettings.DownloadProjectSourcesPassword;
            }
            set
            {
                // Skips the write and the notification when the text is unchanged, for example
                // when a binding echoes back the same password.
                if( value == TemplateProjectSettings.DownloadProjectSourcesPassword )
                {
                    return;
                }

                TemplateProjectSettings.DownloadProjectSourcesPassword = value;
                FirePropertyChanged( () => DownloadProjectSourcesPassword );
            }
        }

        public bool ExtensionProjectControlsSystemTab
        {
            get { return TemplateProjectSettings.ExtensionProjectControlsSystemTab; }
            set { TemplateProjectSettings.ExtensionProjectControlsSystemTab = value; }
        }

        public UInt16 ExtensionPollGroupInterval
        {
            get
            {
                return TemplateProjectSettings.ExtensionProjectMinimumPollGroupInterval;
            }
            set
            {
                // A nonzero interval is first assigned to a fresh PollGroup that is then
                // discarded; if that assignment throws, the setting is not written and no
                // notification fires. Zero skips this step and is stored as is.
                if( value != 0 )
                {
                    new PollGroup().Interval = value;
                }

                m_TemplateProjectSettings.ExtensionProjectMinimumPollGroupInterval = value;
                FirePropertyChanged( () => ExtensionPollGroupInterval );
            }
        }

        public bool AlwaysBackupProjectToMemoryCard
        {
            get { return TemplateProjectSettings.AlwaysBackupProjectToMemoryCard; }
            set 
            { 
                TemplateProjectSettings.AlwaysBackupProjectToMemoryCard = value;
                FirePropertyChanged( () => AlwaysBackupProjectToMemoryCard );
            }
        }

        public int NumberOfBackupsToKeep
        {
            get { return TemplateProjectSettings.NumberOfBackupsToKeep; }
            set
            {
                TemplateProjectSettings.NumberOfBackupsToKeep = value;
                FirePropertyChanged( () => NumberOfBackupsToKeep );
            }
        }

        #endregion
        
        #region DropDown state

        public bool IsDropDownOpen
        {
            get
            {
                return m_IsDropDownOpen;
            }
            set
            {
                SetAndFirePropertyChanged( () => IsDropDownOpen, ref m_IsDropDownOpen, value );

                // The stored flag is checked after assignment: opening loads a fresh clone of
                // TemplateScreen into the popup, while closing only stores false.
                if( m_IsDropDownOpen )
                {
                    SetPopupViewModel();
                }
            }
        }

        #endregion

        #region IsHeadless

        public bool IsHeadless
        {
            get
            {
                return m_IsHeadless;
            }
            set
            {
                // Returns early on an unchanged value, so a terminal change that leaves the
                // project's headless state alone raises no notification.
                if( m_IsHeadless == value )
                {
                    return;
                }

                m_IsHeadless = value;
                FirePropertyChanged( "IsHeadless" );
            }
        }

        #endregion

        #endregion

        #region Functions

        private void CurrentTargetInfo_TerminalChanged( object sender, TerminalEventArgs e )
        {
            UpdateCurrentTargetStatus();
        }

        private void UpdateCurrentTargetStatus()
        {
            this.IsHeadless = Project.IsHeadless;
        }

        private void PopupViewModel_RequestClose( object sender, Peldevio.ApplicationFramework.Controls.TextIdBrowser.ChangesCommittedEventArgs e )
        {
            // On commit the popup's edited clone becomes the current screen and TemplateScreen's
            // notification fires; on cancel the clone is dropped and the original stays.
            if( e.IsChangesCommitted )
            {
                TemplateScreen = PopupViewModel.TemplateScreen;
            }

            // Sets IsDropDownOpen to false, which stores the flag and notifies without touching
            // the popup.
            CloseDropDown();
        }

        private void SetPopupViewModel()
        {
            // Cloning lets the popup edit a copy, so cancelling leaves TemplateScreen untouched; a
            // null screen gives the popup null. A non-null TemplateScreen must implement
            // ICloneable or the cast throws.
            PopupViewModel.TemplateScreen = ( ITemplateScreen ) TemplateScreen == null ? null : ( ITemplateScreen ) ( ( ICloneable ) TemplateScreen ).Clone();
        }

        private void CloseDropDown()
        {
            IsDropDownOpen = false;
        }

        #endregion

        #region Fields

        /// <summary>
        /// Held only so the constructor can subscribe to the current target's terminal changes.
        /// </summary>
        private readonly ILazy<ITargetService> m_TargetService;

        private TemplateScreenPopupViewModel m_PopupViewModel;

        private ITemplateScreen m_TemplateScreen;

        private ITemplateProjectSettings m_TemplateProjectSettings;

        private bool m_IsHeadless;

        private bool m_IsDropDownOpen;

        private IProject m_ReferenceProject;

        #endregion
    }
}
