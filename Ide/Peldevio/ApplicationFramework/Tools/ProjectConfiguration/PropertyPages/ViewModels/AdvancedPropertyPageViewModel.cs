using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;

namespace Peldevio.ApplicationFramework.Tools.ProjectConfiguration.PropertyPages.ViewModels
{
    /// <summary>
    /// The constructor the parameterless one hands its services to: the page starts from the open
    /// project's values, which ApplyChanges writes back.
    /// </summary>
    public partial class AdvancedPropertyPageViewModel
    {
        public AdvancedPropertyPageViewModel(
            IProjectManager projectManager,
            ILazy<IScreenCacheSetupService> screenCacheSetupService,
            ILazy<IMessageBoxServiceIde> messageBoxService,
            ILazy<IInformationProgressService> informationProgressService,
            ILazy<IStructuredTagService> structuredTagService,
            IFileLaunchService fileLaunchService,
            ILazy<ISystemGenerationService> systemGenerationService,
            IHelpSystemService helpSystemService)
        {
            m_ProjectManager = projectManager;
            m_ScreenCacheSetupService = screenCacheSetupService;
            m_MessageBoxService = messageBoxService;
            m_InformationProgressService = informationProgressService;
            m_StructuredTagService = structuredTagService;
            m_SystemGenerationService = systemGenerationService;
            m_HelpSystemService = helpSystemService;

            m_WarningsBehaviorOptionTexts = WarningsBehaviors.Select(ToText).ToList();
            m_StructuredTagLimitationsFile = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ApplicationConstantsCF.StructuredTagLimitationsFileName);
            m_OpenStructuredTagLimitationsFileCommand = new DelegateCommand(() => Process.Start(m_StructuredTagLimitationsFile));
            // No code names the help topic; the command's own name stands for it.
            m_OpenReadMoreAboutStructuredTagsVisualizationCommand = new DelegateCommand(() => m_HelpSystemService.ShowHelp("ReadMoreAboutStructuredTagsVisualization"));

            var project = m_ProjectManager.Project;
            Terminal = project.Terminal;
            m_IsHeadless = project.IsHeadless;
            m_IsGcServerMode = project.IsGcServerMode;
            m_EnableWatchDogSettings = project.EnableWatchDogSettings;
            WatchDogTimeOut = project.WatchDogTimeOut;
            m_ShowWatchDog = IsWatchDogSettingsSupported;
            m_WarningsBehaviorSelectedIndex = Math.Max(0, WarningsBehaviors.IndexOf(project.ScriptWarningsBehavior));
            m_FtpServerFriendlyNamesEnabled = project.FtpServerFriendlyNamesEnabled;
            // The field, not the setter: loading asks no confirmation.
            m_StructuredTagsEnabled = project.StructuredTagsEnabled;
            m_StructuredTagsVisualizationEnabled = project.StructuredTagsVisualizationEnabled;

            // Structured tags switched elsewhere show here too, until the page is disposed.
            EventHandler<StructuredTagsEnabledEventArgs> onEnabledChanged = (sender, e) =>
            {
                m_StructuredTagsEnabled = e.StructuredTagsEnabled;
                FirePropertyChanged("StructuredTagsEnabled");
            };
            m_StructuredTagService.Value.StructuredTagsEnabledChanged += onEnabledChanged;
            m_Subscription = new Unsubscriber(() => m_StructuredTagService.Value.StructuredTagsEnabledChanged -= onEnabledChanged);
        }

        private sealed class Unsubscriber : IDisposable
        {
            private System.Action m_Unsubscribe;

            public Unsubscriber(System.Action unsubscribe)
            {
                m_Unsubscribe = unsubscribe;
            }

            public void Dispose()
            {
                m_Unsubscribe?.Invoke();
                m_Unsubscribe = null;
            }
        }
    }
}
