/*
 * Backs the version information window with brand-driven texts and visibility flags, commands that
 * open the user's guide, third-party licenses, EULA and disclaimer, and a show-on-startup
 * checkbox. The checkbox starts from the MessageInfoOptions object returned by the options service
 * and is written back only when CloseCommand runs, after which IsClosed becomes true and raises a
 * property change. Brand, file-launch and help services are lazy, so each is resolved on the first
 * property read or command that needs it.
 */
using System.IO;
using System.Windows.Input;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using WFA = System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.MessageInfo
{
    internal sealed class VersionInfoViewModel : NotifyPropertyChanged
    {
        private readonly ILazy<IBrandServiceIde> brandService;
        private readonly ILazy<IFileLaunchService> fileLauncher;
        private readonly ILazy<IHelpSystemService> helpSystem;
        private readonly MessageInfoOptions options;
        private readonly ICommand closeCommand;
        private readonly ICommand showUsersGuideCommand;
        private readonly ICommand showThirdPartyLicensesCommand;
        private readonly ICommand showEulaDocumentationCommand;
        private readonly ICommand showDisclaimerCommand;
        private readonly ICommand showLinkInBrowserCommand;
        /// <summary>
        /// Set only by OnClose; nothing in this class resets it to false.
        /// </summary>
        private bool isClosed;
        /// <summary>
        /// Working value bound to the checkbox; it reaches MessageInfoOptions only in OnClose.
        /// </summary>
        private bool isShowingOnStartup;

        public VersionInfoViewModel()
            : this(
                ServiceContainerCF.GetService<IIDEOptionsService>(),
                ServiceContainerCF.GetServiceLazy<IBrandServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IFileLaunchService>(),
                ServiceContainerCF.GetServiceLazy<IHelpSystemService>())
        {
        }
        public VersionInfoViewModel(IIDEOptionsService ideOptionsService, ILazy<IBrandServiceIde> brandService, ILazy<IFileLaunchService> fileLauncher, ILazy<IHelpSystemService> helpSystem)
        {
            this.brandService = brandService;
            this.fileLauncher = fileLauncher;
            this.helpSystem = helpSystem;

            // Every can-execute delegate returns true, so none of these commands ever reports
            // itself as disabled.
            closeCommand = new AutoDelegateCommand(OnClose, () => true);
            showUsersGuideCommand = new AutoDelegateCommand(OnShowUsersGuide, () => true);
            showThirdPartyLicensesCommand = new AutoDelegateCommand(OnShowThirdPartyLicenses, () => true);
            showEulaDocumentationCommand = new AutoDelegateCommand(OnShowEulaDocumentation, () => true);
            showDisclaimerCommand = new AutoDelegateCommand(OnShowDisclaimer, () => true);
            // The options service is used only here, to seed the checkbox from the current option
            // value, which is why it is taken directly rather than lazily.
            options = ideOptionsService.GetOption<MessageInfoOptions>();
            IsShowingOnStartup = options.ShowVersionInfoOnStartup;
        }

        private void OnShowUsersGuide()
        {
            helpSystem.Value.ShowUserGuide();
        }

        private void OnShowThirdPartyLicenses()
        {
            fileLauncher.Value.ShowThirdPartyLicenses();
        }

        private void OnShowEulaDocumentation()
        {
            fileLauncher.Value.ShowEulaDocumentation();
        }

        private void OnShowDisclaimer()
        {
            fileLauncher.Value.ShowDisclaimer();
        }

        /// <summary>
        /// Closing is the only point where the checkbox is saved; for example, unticking it and
        /// closing sets ShowVersionInfoOnStartup to false, and closing with it unchanged leaves the
        /// option as it was.
        /// </summary>
        private void OnClose()
        {
            options.ShowVersionInfoOnStartup = IsShowingOnStartup;
            // Set after the option is updated, so anything reacting to IsClosed sees the new
            // setting.
            IsClosed = true;
        }
        public ICommand CloseCommand => closeCommand;
        public ICommand ShowUsersGuideCommand => showUsersGuideCommand;
        public ICommand ShowThirdPartyLicensesCommand => showThirdPartyLicensesCommand;
        public ICommand ShowEulaDocumentationCommand => showEulaDocumentationCommand;
        public ICommand ShowDisclaimerCommand => showDisclaimerCommand;
        public ICommand ShowLinkInBrowserCommand => showLinkInBrowserCommand;

        public bool IsClosed
        {
            get => isClosed;

            set => SetAndFirePropertyChanged(() => IsClosed, ref isClosed, value);
        }

        /// <summary>
        /// Formats the StartupVersionInfoHeader resource with the brand's extended product name,
        /// recomputed on each read.
        /// </summary>
        public string HeaderText => string.Format(TextsIde.StartupVersionInfoHeader, brandService.Value.ExtendedDetailedProductName);

        public bool ShowUsersGuideLink => brandService.Value.ShowUsersGuideLink;

        public string DisclaimerText => TextsIde.Disclaimer;

        /// <summary>
        /// Checks the disk on every read: the disclaimer is offered only when disclaimer.rtf exists
        /// in the application's startup folder.
        /// </summary>
        public bool ShowDisclaimerText => File.Exists(Path.Combine(WFA.Application.StartupPath, "disclaimer.rtf"));

        /// <summary>
        /// Visibility of the license and EULA links follows the brand service flags, read on each
        /// access.
        /// </summary>
        public bool ShowThirdPartyLicensesText => brandService.Value.ShowThirdPartyLicensesText;

        public bool ShowEulaDocumentationText => brandService.Value.ShowEulaDocumentation;

        public bool IsShowingOnStartup
        {
            get => isShowingOnStartup;

            set => SetAndFirePropertyChanged(() => IsShowingOnStartup, ref isShowingOnStartup, value);
        }

        /// <summary>
        /// Title, summary and body text come straight from the brand service each time they are
        /// read.
        /// </summary>
        public string StartupVersionInfoTitle => brandService.Value.StartupVersionInfoTitle;

        public string StartupVersionInfoSummary => brandService.Value.StartupVersionInfoSummary;

        public string StartupVersionInfoText => brandService.Value.StartupVersionInfoText;
    }
}
