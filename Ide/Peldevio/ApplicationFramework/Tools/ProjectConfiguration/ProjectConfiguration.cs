/*
 * Holds the state of the advanced project settings page and pushes it to the current project
 * through the project manager. The bound properties buffer the user's edits, and ApplyChanges
 * later copies them onto the project; the GC mode is written separately by SetGcCollectionMode.
 * Screen cache changes bypass that buffer and go straight to the lazily resolved screen cache
 * service, and the all-screens variant ends by saving the project. Toggling structured tags first
 * needs a confirmed dialog, and a dirty project must save; applying a disable deletes every
 * structured tag instance before the project flag is cleared. A static constructor fixes the
 * watchdog range and the ordered list of warning behaviors that the selected index points into.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration
{
    /// <summary>
    /// Adds nothing to ExpandableObjectConverter, so a property using it is shown in a property
    /// grid as an expandable node with its own sub-properties.
    /// </summary>
    public class UISettingsTypeConverter : ExpandableObjectConverter
    {
    }
}

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels
{
    public partial class AdvancedPropertyPageViewModel : NotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Upper clamp for WatchDogTimeOut, set to 100000 in the static constructor.
        /// </summary>
        private static readonly int MaxWatchDogTimeOut;
        /// <summary>
        /// Lower clamp for WatchDogTimeOut, set to 1 in the static constructor.
        /// </summary>
        private static readonly int MinWatchDogTimeOut;
        /// <summary>
        /// Every WarningsBehavior value in the order Enum.GetValues returns them, which is sorted
        /// by underlying value; WarningsBehaviorSelectedIndex is a position in this list.
        /// </summary>
        private static readonly System.Collections.ObjectModel.ReadOnlyCollection<WarningsBehavior> WarningsBehaviors;
        private readonly IProjectManager m_ProjectManager;
        /// <summary>
        /// The lazy services are resolved only on first access to Value, so building the page does
        /// not require them yet.
        /// </summary>
        private readonly ILazy<IScreenCacheSetupService> m_ScreenCacheSetupService;
        private readonly ILazy<IMessageBoxServiceIde> m_MessageBoxService;
        private readonly ILazy<IInformationProgressService> m_InformationProgressService;
        private readonly ILazy<IStructuredTagService> m_StructuredTagService;
        private readonly ILazy<ISystemGenerationService> m_SystemGenerationService;
        private readonly IHelpSystemService m_HelpSystemService;
        private bool m_ShowMemoryManagement;
        private bool m_IsGcServerMode;
        private bool m_IsHeadless;
        private bool m_EnableWatchDogSettings;
        private int m_WatchDogTimeOut;
        private bool m_ShowWatchDog;
        private bool m_StructuredTagsEnabled;
        private bool m_StructuredTagsVisualizationEnabled;
        private bool m_FtpServerFriendlyNamesEnabled;
        /// <summary>
        /// ApplyChanges uses this directly as an index into WarningsBehaviors, so it must lie
        /// between 0 and the number of enum values minus one.
        /// </summary>
        private int m_WarningsBehaviorSelectedIndex;
        private IDisposable m_Subscription;
        private readonly ICollection<string> m_WarningsBehaviorOptionTexts;
        private readonly string m_StructuredTagLimitationsFile;
        private readonly System.Windows.Input.ICommand m_OpenStructuredTagLimitationsFileCommand;
        private readonly System.Windows.Input.ICommand m_OpenReadMoreAboutStructuredTagsVisualizationCommand;
        private ITerminal m_Terminal;
        public bool ShowMemoryManagement
        {
            get
            {
                return m_ShowMemoryManagement;
            }
            set
            {
                SetAndFirePropertyChanged(() => ShowMemoryManagement, ref m_ShowMemoryManagement, value);
            }
        }

        public bool IsGcServerMode
        {
            get
            {
                return m_IsGcServerMode;
            }
            set
            {
                SetAndFirePropertyChanged(() => IsGcServerMode, ref m_IsGcServerMode, value);
            }
        }

        public System.Windows.Visibility WarningsBehaviorVisibility
        {
            get
            {
                // Always Visible; there is no case that hides the warnings behavior choice.
                return System.Windows.Visibility.Visible;
            }
        }

        public System.Collections.Generic.ICollection<string> WarningsBehaviorOptionTexts
        {
            get
            {
                return m_WarningsBehaviorOptionTexts;
            }
        }

        public int WarningsBehaviorSelectedIndex
        {
            get
            {
                return m_WarningsBehaviorSelectedIndex;
            }
            set
            {
                SetAndFirePropertyChanged(() => WarningsBehaviorSelectedIndex, ref m_WarningsBehaviorSelectedIndex, value);
            }
        }

        public bool FtpServerFriendlyNamesEnabled
        {
            get
            {
                return m_FtpServerFriendlyNamesEnabled;
            }
            set
            {
                SetAndFirePropertyChanged(() => FtpServerFriendlyNamesEnabled, ref m_FtpServerFriendlyNamesEnabled, value);
            }
        }

        public bool ShowWatchDog
        {
            get
            {
                return m_ShowWatchDog;
            }
            set
            {
                SetAndFirePropertyChanged(() => ShowWatchDog, ref m_ShowWatchDog, value);
            }
        }

        public bool StructuredTagsEnabled
        {
            get
            {
                return m_StructuredTagsEnabled;
            }
            set
            {
                // An unchanged value returns without showing the dialog; a declined dialog or a
                // failed save of a dirty project leaves the field as it was. The project itself is
                // only updated later in ApplyStructuredTagsEnabled.
                if (m_StructuredTagsEnabled == value || !ConfirmStructuredTagsChange(value))
                {
                    return;
                }
                m_StructuredTagsEnabled = value;
            }
        }

        public bool StructuredTagsVisualizationEnabled
        {
            get
            {
                return m_StructuredTagsVisualizationEnabled;
            }
            set
            {
                SetAndFirePropertyChanged(() => StructuredTagsVisualizationEnabled, ref m_StructuredTagsVisualizationEnabled, value);
            }
        }

        public string StructuredTagLimitationsFile
        {
            get
            {
                return m_StructuredTagLimitationsFile;
            }
        }

        public System.Windows.Input.ICommand OpenStructuredTagLimitationsFile
        {
            get
            {
                return m_OpenStructuredTagLimitationsFileCommand;
            }
        }

        public System.Windows.Input.ICommand OpenReadMoreAboutStructuredTagsVisualization
        {
            get
            {
                return m_OpenReadMoreAboutStructuredTagsVisualizationCommand;
            }
        }

        public bool EnableWatchDogSettings
        {
            get
            {
                return m_EnableWatchDogSettings;
            }
            set
            {
                SetAndFirePropertyChanged(() => EnableWatchDogSettings, ref m_EnableWatchDogSettings, value);
            }
        }

        public int WatchDogTimeOut
        {
            get
            {
                return m_WatchDogTimeOut;
            }
            set
            {
                // The value is clamped, not rejected: 0 becomes 1, 250000 becomes 100000, and 500
                // is kept as given.
                if (value > MaxWatchDogTimeOut)
                {
                    value = MaxWatchDogTimeOut;
                }
                if (value < MinWatchDogTimeOut)
                {
                    value = MinWatchDogTimeOut;
                }
                m_WatchDogTimeOut = value;
            }
        }

        public bool IsHeadless
        {
            get
            {
                return m_IsHeadless;
            }
            set
            {
                SetAndFirePropertyChanged(() => IsHeadless, ref m_IsHeadless, value);
            }
        }

        private ITerminal Terminal
        {
            get
            {
                return m_Terminal;
            }
            set
            {
                m_Terminal = value;
            }
        }

        /// <summary>
        /// Resolves each dependency from the service container. The project manager and help
        /// service are fetched now, while the others are wrapped to resolve on first use.
        /// </summary>
        public AdvancedPropertyPageViewModel() : this(Core.Api.Service.ServiceContainerCF.GetService<IProjectManager>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IScreenCacheSetupService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IInformationProgressService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<IStructuredTagService>(), Core.Api.Service.ServiceContainerCF.GetService<IFileLaunchService>(), Core.Api.Service.ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(), Core.Api.Service.ServiceContainerCF.GetService<IHelpSystemService>())
        {
        }

        public void ChangeScreenCacheDefault(bool enable)
        {
            // Writes the default only when it differs from the current one, so an unchanged choice
            // causes no assignment on the service.
            if (m_ScreenCacheSetupService.Value.IsScreenCacheEnabledByDefault != enable)
            {
                m_ScreenCacheSetupService.Value.IsScreenCacheEnabledByDefault = enable;
            }
        }

        public void ChangeCacheOnAllScreens(bool enableAll, System.Windows.FrameworkElement uiOwner)
        {
            // Only an OK result continues; Cancel returns with no cache change and no save.
            if (m_MessageBoxService.Value.Show(TextsIde.ChangeCacheAllScreensConfirmationMessage, TextsIde.Warning, PeldevioMessageBoxButtons.OKCancel, PeldevioMessageBoxIcon.Warning, PeldevioDialogResult.OK) != PeldevioDialogResult.OK)
            {
                return;
            }
            string text = enableAll ? TextsIde.EnablingCacheOnAllScreens : TextsIde.DisablingCacheOnAllScreens;
            // The using block ends the progress task when the cache change finishes, even if it
            // throws, and the project is saved only after that.
            using (m_InformationProgressService.Value.BeginTask(text, false, null, false))
            {
                SetCacheOnAllScreens(enableAll);
            }
            m_ProjectManager.SaveProject(uiOwner);
        }

        public void SetGcCollectionMode()
        {
            // Kept out of ApplyChanges, so the GC mode reaches the project only when this is
            // called.
            m_ProjectManager.Project.IsGcServerMode = IsGcServerMode;
        }

        /// <summary>
        /// Copies the buffered page values onto the project. Structured tags are applied before the
        /// visualization flag, so instance deletion on disable happens first.
        /// </summary>
        public void ApplyChanges()
        {
            m_ProjectManager.Project.EnableWatchDogSettings = EnableWatchDogSettings;
            m_ProjectManager.Project.WatchDogTimeOut = WatchDogTimeOut;
            // Maps the selected position to an enum value, e.g. index 0 gives the lowest-valued
            // WarningsBehavior.
            m_ProjectManager.Project.ScriptWarningsBehavior = WarningsBehaviors[m_WarningsBehaviorSelectedIndex];
            m_ProjectManager.Project.FtpServerFriendlyNamesEnabled = FtpServerFriendlyNamesEnabled;
            ApplyStructuredTagsEnabled();
            m_ProjectManager.Project.StructuredTagsVisualizationEnabled = StructuredTagsVisualizationEnabled;
        }

        private void ApplyStructuredTagsEnabled()
        {
            // Returns early when the project already matches, so instances are never deleted when
            // nothing changed.
            if (StructuredTagsEnabled == m_ProjectManager.Project.StructuredTagsEnabled)
            {
                return;
            }
            if (!StructuredTagsEnabled)
            {
                // Disabling removes every structured tag instance before the project flag is
                // cleared; enabling only sets the flag.
                m_StructuredTagService.Value.DeleteAllStructuredTagInstances();
            }
            m_ProjectManager.Project.StructuredTagsEnabled = StructuredTagsEnabled;
        }

        internal bool IsScreenCacheEnabledByDefault()
        {
            return m_ScreenCacheSetupService.Value.IsScreenCacheEnabledByDefault;
        }

        [VNextGapAttribute(true, true)]
        public bool IsWatchDogSettingsSupported
        {
            get
            {
                // Supported unless the system generation service reports this property as a gap;
                // the property is found by its name through reflection.
                return !IsPropertyConsideredGap("IsWatchDogSettingsSupported");
            }
        }

        private bool IsPropertyConsideredGap(string propertyName)
        {
            // base.GetType() still gives the runtime type, so the property is looked up by name on
            // the actual class; GetProperty returns null for a name it does not find.
            return m_SystemGenerationService.Value.IsSubjectConsideredGap(base.GetType().GetProperty(propertyName));
        }

        private void SetCacheOnAllScreens(bool enable)
        {
            m_ScreenCacheSetupService.Value.ChangeCacheOnAllScreens(enable);
        }

        private bool ConfirmStructuredTagsChange(bool enable)
        {
            // Enabling shows the limitations link and the limited-functionality text, disabling
            // shows the removal text, and the save notice appears only when the project has
            // unsaved changes.
            StructuredTagConfirmationDialogViewModel dialogViewModel = new StructuredTagConfirmationDialogViewModel
            {
                ShowProjectSaveMessage = m_ProjectManager.IsProjectDirty,
                ShowStructuredTagLimitationsLink = enable,
                Title = enable ? TextsIde.EnableStructuredTags : TextsIde.DisableStructuredTags,
                ConfirmationText = enable ? TextsIde.LimitedFunctionalityConfirmation : TextsIde.StructuredTagsRemoval
            };
            if (!m_MessageBoxService.Value.ShowWpfDialog(new StructuredTagConfirmationDialog(dialogViewModel)))
            {
                return false;
            }
            // A dirty project is saved after confirmation, and the save result becomes the answer,
            // so a failed save cancels the structured tags change.
            if (m_ProjectManager.IsProjectDirty)
            {
                return m_ProjectManager.SaveProject(null);
            }
            return true;
        }

        /// <summary>
        /// Gives the display text for a behavior; a value outside the three handled cases yields
        /// null.
        /// </summary>
        private static string ToText(WarningsBehavior warningsBehavior)
        {
            switch (warningsBehavior)
            {
                case WarningsBehavior.Ignore:
                    return TextsIde.ScriptWarningsBehavior_Ignore;
                case WarningsBehavior.ShowAsWarning:
                    return TextsIde.ScriptWarningsBehavior_Show;
                case WarningsBehavior.ShowAsError:
                    return TextsIde.ScriptWarningsBehavior_Error;
                default:
                    return null;
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Follows the standard dispose pattern; suppressing finalization prevents a later
            // finalizer call on this object.
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Releases the subscription when disposing explicitly; the false path disposes
                // nothing.
                m_Subscription.Dispose();
            }
        }

        static AdvancedPropertyPageViewModel()
        {
            MaxWatchDogTimeOut = 100000;
            MinWatchDogTimeOut = 1;
            // Enum.GetValues is cast to WarningsBehavior and copied into an array, and the
            // read-only wrapper keeps the list from being modified.
            WarningsBehaviors = new System.Collections.ObjectModel.ReadOnlyCollection<WarningsBehavior>((from WarningsBehavior item in Enum.GetValues(typeof(WarningsBehavior))
                                                                                           select item).ToArray());
        }

        private void ShowVirtualKeyboardHelp()
        {
            // Opens the help topic at the virtual keyboard anchor of the project details page.
            m_HelpSystemService.ShowHelp("ProjectDetails.htm#ASPProjectSystemSettingsVirtualKeyboard");
        }
    }
}
