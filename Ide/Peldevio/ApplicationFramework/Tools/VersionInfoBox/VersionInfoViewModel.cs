/*
 * Backs the startup version info window. It exposes brand-supplied texts and visibility flags,
 * commands that open guides, license files and documents, and the show-on-startup checkbox. The
 * brand, file-launch, help and license services are held as ILazy handles and read through .Value
 * at each property get or command run, not at construction. The checkbox value is loaded from
 * MessageInfoOptions in the constructor. It is written back when CloseCommand runs, which then
 * sets IsClosed and raises that property's change notification.
 */
using System;
using System.IO;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.Windows.Input;
using Core.Api.DI;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Application = System.Windows.Forms.Application;

namespace Peldevio.ApplicationFramework.Tools.VersionInfoBox
{
    internal sealed class VersionInfoViewModel : NotifyPropertyChanged
    {
        /// <summary>
        /// The options service is fetched directly because the constructor reads an option from it
        /// at once. The other four services are passed as ILazy handles and are read through .Value
        /// only when used.
        /// </summary>
        public VersionInfoViewModel()
            : this ( ServiceContainerCF.GetService<IIDEOptionsService>(), ServiceContainerCF.GetServiceLazy<IBrandServiceIde>(),
                     ServiceContainerCF.GetServiceLazy<IFileLaunchService>(), ServiceContainerCF.GetServiceLazy<IHelpSystemService>(), ServiceContainerCF.GetServiceLazy<IDriverLicenseServiceIde> ( ) )
        {
        }

        public VersionInfoViewModel ( IIDEOptionsService ideOptionsService, ILazy<IBrandServiceIde> brandServiceIde, ILazy<IFileLaunchService> fileLaunchService,
                                      ILazy<IHelpSystemService> helpSystemService, ILazy<IDriverLicenseServiceIde> importModuleLicenseService )
        {
            brandService = brandServiceIde;
            fileLaunchService_ = fileLaunchService;
            importModuleLicenseService_ = importModuleLicenseService;
            helpSystemService_ = helpSystemService;

            // Every command's can-execute delegate returns true, so a command never reports itself
            // as unavailable.
            this.closeCommand = new AutoDelegateCommand ( (CloseWindow), ( ) => true );
            this.showDnvSecurityRecommendationsCommand = new AutoDelegateCommand ( ( ) => helpSystemService.Value.ShowDnvSecurityRecommendations ( ), ( ) => true );
            this.showTransitionGuideCommand = new AutoDelegateCommand ( ( ) => this.helpSystemService_.Value.ShowProjectUpgradeGuide ( ), ( ) => true );
            this.showUsersGuideCommand = new AutoDelegateCommand ( ( ) => this.helpSystemService_.Value.ShowUserGuide ( ), ( ) => true );
            this.showThirdPartyLicensesCommand = new AutoDelegateCommand ( ( ) => this.fileLaunchService_.Value.ShowThirdPartyLicenses ( ), ( ) => true );
            // CreateAndDisplayImportModuleLicensesFile is called on the IDriverLicenseServiceIde
            // handle, which is stored under the importModuleLicenseService_ name.
            this.showImportModuleLicensesCommand = new AutoDelegateCommand ( ( ) => this.importModuleLicenseService_.Value.CreateAndDisplayImportModuleLicensesFile ( ), ( ) => true );
            this.showEulaDocumentationCommand = new AutoDelegateCommand ( ( ) => this.fileLaunchService_.Value.ShowEulaDocumentation ( ), ( ) => true );
            this.showDisclaimerCommand = new AutoDelegateCommand ( ( ) => this.fileLaunchService_.Value.ShowDisclaimer ( ), ( ) => true );

            // The option's value is copied into IsShowingOnStartup, so toggling the checkbox
            // leaves the stored option unchanged until CloseCommand runs.
            messageInfoOptions = ideOptionsService.GetOption<MessageInfoOptions>();
            IsShowingOnStartup = messageInfoOptions.ShowVersionInfoOnStartup;
        }

        /// <summary>
        /// The checkbox choice is saved before IsClosed is set, so anything reacting to the
        /// IsClosed notification already sees the updated option. Of the code here, only this
        /// method writes the option, so the window closing by any other path leaves the previous
        /// value in place.
        /// </summary>
        private void CloseWindow()
        {
            messageInfoOptions.ShowVersionInfoOnStartup = IsShowingOnStartup;
            IsClosed = true;
        }

        public ICommand CloseCommand
        {
            get
            {
                return closeCommand;
            }
        }

        public ICommand ShowDnvSecurityRecommendationsCommand
        {
            get
            {
                return showDnvSecurityRecommendationsCommand;
            }
        }

        public ICommand ShowTransitionGuideCommand
        {
            get
            {
                return showTransitionGuideCommand;
            }
        }

        public ICommand ShowUsersGuideCommand
        {
            get
            {
                return showUsersGuideCommand;
            }
        }

        public ICommand ShowThirdPartyLicensesCommand
        {
            get
            {
                return showThirdPartyLicensesCommand;
            }
        }

        public ICommand ShowImportModuleLicensesCommand
        {
            get
            {
                return showImportModuleLicensesCommand;
            }
        }

        public ICommand ShowEulaDocumentationCommand
        {
            get
            {
                return showEulaDocumentationCommand;
            }
        }
        public ICommand ShowDisclaimerCommand
        {
            get
            {
                return showDisclaimerCommand;
            }
        }

        public bool IsClosed
        {
            get
            {
                return isClosed;
            }
            set
            {
                // SetAndFirePropertyChanged stores the value in isClosed and raises
                // PropertyChanged for IsClosed, taking the property name from the lambda
                // expression.
                SetAndFirePropertyChanged(( ) => IsClosed, ref isClosed, value);
            }
        }

        public string HeaderText
        {
            get
            {
                // Built on every read by inserting the brand's ExtendedDetailedProductName into
                // the StartupVersionInfoHeader template. Nothing is cached and no change
                // notification is raised for it.
                return String.Format(TextsIde.StartupVersionInfoHeader, brandService.Value.ExtendedDetailedProductName);
            }
        }

        /// <summary>
        /// Identifies, whether to show a hyperlink to the transition guide.
        /// </summary>
        public bool ShowTransitionGuideLink
        {
            get
            {
                return brandService.Value.ShowTransitionGuideLink;
            }
        }

        public string TransitionGuideText
        {
            get
            {
                // Built on every read by formatting the brand's Version into the TransitionGuide
                // text.
                return String.Format (TextsIde.TransitionGuide, brandService.Value.Version);
            }
        }


        /// <summary>
        /// Identifies, whether to show a hyperlink to the user guide.
        /// </summary>
        public bool ShowUsersGuideLink
        {
            get
            {
                return brandService.Value.ShowUsersGuideLink;
            }
        }

        public string DisclaimerText
        {
            get
            {
                return TextsIde.Disclaimer;
            }
        }

        /// <summary>
        /// Identifies, whether to show a hyperlink to the disclaimer.txt.
        /// </summary>
        public bool ShowDisclaimerText
        {
            get
            {
                // Checks the disk on every read for Rem\Disclaimer.txt beneath the application's
                // startup folder. For example, a startup path of App\Bin leads to
                // App\Bin\Rem\Disclaimer.txt, and a missing file yields false. Unlike the other
                // Show flags, this one depends on the file system rather than the brand service.
                return File.Exists(Path.Combine(Application.StartupPath, "Rem\\Disclaimer.txt"));
            }
        }

        /// <summary>
        /// Identifies, whether to show the Third Party Licenses hyperlink.
        /// </summary>
        public bool ShowThirdPartyLicensesText
        {
            get
            {
                return brandService.Value.ShowThirdPartyLicensesText;
            }
        }

        public bool ShowImportModuleLicensesText
        {
            get
            {
                return brandService.Value.ShowImportModuleLicensesText;
            }
        }

        /// <summary>
        /// Identifies, whether to show a hyperlink to the eula.
        /// </summary>
        public bool ShowEulaDocumentationText
        {
            get
            {
                return brandService.Value.ShowEulaDocumentation;
            }
        }

        /// <summary>
        /// Holds the checkbox state. It starts from MessageInfoOptions.ShowVersionInfoOnStartup and
        /// CloseWindow writes it back there.
        /// </summary>
        public bool IsShowingOnStartup
        {
            get
            {
                return isShowingOnStartup;
            }
            set
            {
                SetAndFirePropertyChanged(( ) => IsShowingOnStartup, ref isShowingOnStartup, value);
            }
        }

        /// <summary>
        /// This property and the summary and text properties below return the brand service's
        /// strings unchanged, reading the handle's .Value each time.
        /// </summary>
        public string StartupVersionInfoTitle
        {
            get
            {
                return brandService.Value.StartupVersionInfoTitle;
            }
        }

        public string StartupVersionInfoSummary
        {
            get
            {
                return brandService.Value.StartupVersionInfoSummary;
            }
        }

        public string StartupVersionInfoSummary1
        {
            get
            {
                return brandService.Value.StartupVersionInfoSummary1;
            }
        }

        public string StartupVersionInfoSummary2
        {
            get
            {
                return brandService.Value.StartupVersionInfoSummary2;
            }
        }

        public string StartupVersionInfoText
        {
            get
            {
                return brandService.Value.StartupVersionInfoText;
            }
        }

        private bool isClosed;
        private bool isShowingOnStartup;
        /// <summary>
        /// The option instance obtained in the constructor; CloseWindow writes the checkbox value
        /// into it.
        /// </summary>
        private readonly MessageInfoOptions messageInfoOptions;
        private readonly ICommand closeCommand;
        private readonly ICommand showDnvSecurityRecommendationsCommand;
        private readonly ICommand showTransitionGuideCommand;
        private readonly ICommand showUsersGuideCommand;
        private readonly ICommand showThirdPartyLicensesCommand;
        private readonly ICommand showImportModuleLicensesCommand;
        private readonly ICommand showEulaDocumentationCommand;
        private readonly ICommand showDisclaimerCommand;
        /// <summary>
        /// These service handles are kept unresolved and read through .Value inside getters and
        /// command delegates each time they are used.
        /// </summary>
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IBrandServiceIde> brandService;
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IFileLaunchService> fileLaunchService_;
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IHelpSystemService> helpSystemService_;
        private readonly Core.Api.Utilities.ILazy<Peldevio.ApplicationFramework.Interfaces.IDriverLicenseServiceIde> importModuleLicenseService_;
    }
}
