/*
 * Backs an About dialog by exposing branding, version, license and update text as bindable
 * properties, plus commands to open store pages, toggle the feature configuration panel and close.
 * The constructor reads the update service's latest-version info once and builds the commands. It
 * then starts a thread-pool lookup of the installed version's store entry, which ends by writing
 * through the InstalledVersionHasStoreLink setter. Closing after a feature configuration change
 * shows a restart notice before IsClosed is set. The tool class at the end registers an About
 * service and one extra feature access after its base registrations.
 */
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Common.Commands;
using Peldevio.ApplicationFramework.Common.Data;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Security.Feature;
using System;
using System.Diagnostics;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Input;
using Core.Api.DI;
using StoreSoftwareManagerLibrary;

namespace Peldevio.ApplicationFramework.Tools.About
{
    public class AboutViewModel: NotifyPropertyChanged
    {
        private readonly IBrandServiceIde brandServiceIde;
        private readonly AutoDelegateCommand openLinkToCurrentVersion;
        private readonly AutoDelegateCommand openLinkToLatestVersion;
        private readonly IStoreSoftwareManager storeSoftwareManager;
        private readonly IUpdateService updateService;
        /// <summary>
        /// Copied once in the constructor, so the latest-version link command keeps that copy even
        /// if the update service's info changes later; LatestVersion, by contrast, reads the
        /// service on every get.
        /// </summary>
        private readonly StoreSoftwareInfo latestVersionInfo;
        private readonly AutoDelegateCommand setupFeaturesCommand;
        private readonly AutoDelegateCommand closeCommand;
        private readonly IRegistrationService registrationService;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        private readonly ILazy<IProjectManager> projectManager;
        private bool showFeatureConfiguration;
        private bool isClosed;
        /// <summary>
        /// Written only by the InstalledVersionHasStoreLink setter; that property's getter ignores
        /// it and recomputes from installedVersionInfo.
        /// </summary>
        private bool installedVersionHasStoreLink;
        /// <summary>
        /// Stays null until the background lookup finds an entry for the brand; every reader goes
        /// through IsValidLink, which treats null as having no link.
        /// </summary>
        private StoreSoftwareInfo installedVersionInfo;
        private const bool IGNORE_MAIN_SITE_CERT_CERTIFICATES_ERRORS = false;
        private const string StoreProductId = "25738";
        private readonly FeatureConfigurationViewModel featureConfigurationViewModel;

        /// <summary>
        /// Resolves every dependency from the service container; the message box and project
        /// manager come in lazy wrappers, so they are only resolved when Close or the toggle
        /// command's can-execute check first uses them.
        /// </summary>
        public AboutViewModel()
            : this(new StoreSoftwareManager(CreateClientInfo(), IGNORE_MAIN_SITE_CERT_CERTIFICATES_ERRORS),
                ServiceContainerCF.GetService<IUpdateService>(),
                ServiceContainerCF.GetService<IBrandServiceIde>(),
                ServiceContainerCF.GetService<IRegistrationService>(),
                ServiceContainerCF.GetService<IFeatureSecurityServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IProjectManager>())
        {
        }

        public AboutViewModel(IStoreSoftwareManager storeSoftwareManager,
            IUpdateService updateService,
            IBrandServiceIde brandServiceIde,
            IRegistrationService registrationService,
            IFeatureSecurityServiceIde featureSecurityServiceIde,
            ILazy<IMessageBoxServiceIde> messageBoxService,
            ILazy<IProjectManager> projectManager)
        {
            Assert.IsNotNull(brandServiceIde, "Argument may not be null");

            this.brandServiceIde = brandServiceIde;
            this.updateService = updateService;
            this.featureConfigurationViewModel = new FeatureConfigurationViewModel(featureSecurityServiceIde);

            // A null update service throws here, because it is dereferenced without an assertion.
            this.latestVersionInfo = this.updateService.LatestVersionInformation;

            // The toggle is only enabled while a project is loaded and not dirty (see
            // CanToggleFeatureConfiguration).
            this.setupFeaturesCommand = new AutoDelegateCommand(this.ToggleFeatureConfiguration, this.CanToggleFeatureConfiguration);

            Assert.IsNotNull(messageBoxService, "Argument may not be null");
            this.storeSoftwareManager = storeSoftwareManager;
            this.registrationService = registrationService;
            Assert.IsNotNull(featureSecurityServiceIde, "Argument may not be null");
            Assert.IsNotNull(registrationService, "Argument may not be null");
            Assert.IsNotNull(projectManager, "Argument may not be null");
            this.projectManager = projectManager;
            this.messageBoxService = messageBoxService;

            // The lambda reads installedVersionInfo when it runs, not when it is built, so it sees
            // the result of the background lookup; can-execute is always true, and OpenLink does
            // nothing for an invalid link.
            this.openLinkToCurrentVersion = new AutoDelegateCommand(() => OpenLink(this.installedVersionInfo), () => true);
            this.openLinkToLatestVersion = new AutoDelegateCommand(() => OpenLink(this.latestVersionInfo), () => true);
            this.closeCommand = new AutoDelegateCommand(this.Close, () => true);

            // fire and forget
            Task.Run(this.GetInstalledVersionInfoAsync);
        }

        public ICommand OpenLinkToCurrentVersionCommand => this.openLinkToCurrentVersion;

        public ICommand OpenLinkToLatestVersionCommand => this.openLinkToLatestVersion;

        public ICommand FeatureConfigurationCommand => this.setupFeaturesCommand;

        public ICommand CloseCommand => this.closeCommand;


        /// <summary>
        /// Pairs a fixed product id string with this assembly's version, for the store manager
        /// built by the parameterless constructor.
        /// </summary>
        internal static ClientInfo CreateClientInfo()
        {
            return new ClientInfo("25738", GetExecutingAssemblyVersion());
        }

        /// <summary>
        /// Returns the version of the assembly that contains this class.
        /// </summary>
        internal static Version GetExecutingAssemblyVersion()
        {
            return Assembly.GetExecutingAssembly().GetName().Version;
        }

        /// <summary>
        /// Runs on a thread-pool thread. When BrandId is null or empty no lookup happens and
        /// installedVersionInfo stays null. A non-null result is copied field by field into a new
        /// StoreSoftwareInfo.
        /// </summary>
        private async Task GetInstalledVersionInfoAsync()
        {
            if (!string.IsNullOrEmpty(this.brandServiceIde.BrandId))
            {
                var brandInfo = await this.storeSoftwareManager.GetSoftwareInformationAsync(this.brandServiceIde.BrandId, GetExecutingAssemblyVersion());

                if (brandInfo != null)
                {
                    this.installedVersionInfo = new StoreSoftwareInfo(brandInfo.Name, brandInfo.Version, brandInfo.ItemUrl, brandInfo.ContentDownloadUri);
                }
            }

            this.InstalledVersionHasStoreLink = !string.IsNullOrEmpty(this.installedVersionInfo?.ItemUrl);
        }

        public string InstalledBuild =>
            string.Format(TextsIde.AboutBox_Build, brandServiceIde.Build);

        /// <summary>
        /// Hands the URL string to Process.Start only after IsValidLink accepts it.
        /// </summary>
        private static void OpenLink(StoreSoftwareInfo info)
        {
            if (!IsValidLink(info))
            {
                return;
            }

            Process.Start(info.ItemUrl);
        }

        private static bool IsValidLink(StoreSoftwareInfo info)
        {
            if (string.IsNullOrEmpty(info?.ItemUrl))
            {
                return false;
            }

            return (Uri.TryCreate(info.ItemUrl, UriKind.Absolute, out var result)) && (result.Scheme == Uri.UriSchemeHttps);
        }

        /// <summary>
        /// A binding always gets the https validity of the current installedVersionInfo, whatever
        /// value was last set.
        /// </summary>
        public bool InstalledVersionHasStoreLink
        {
            get
            {
                return IsValidLink(this.installedVersionInfo);
            }
            set
            {
                this.SetAndFirePropertyChanged(() => this.InstalledVersionHasStoreLink, ref this.installedVersionHasStoreLink, value);
            }
        }

        /// <summary>
        /// Exact, case-sensitive comparison of the brand name against a fixed string.
        /// </summary>
        public bool IsIxBrand =>
            this.brandServiceIde.BrandName == "IXrt";

        public string ByCompany =>
            this.brandServiceIde.ByCompany;

        public string InstalledVersion =>
            string.Format(TextsIde.AboutBox_Version, brandServiceIde.Version);

        public bool IsNewVersionAvailable =>
            this.updateService.NewerVersionExists;

        /// <summary>
        /// Empty string when the update service has no latest-version info; otherwise its Name is
        /// formatted into the resource text.
        /// </summary>
        public string LatestVersion
        {
            get
            {
                if (this.updateService.LatestVersionInformation == null)
                {
                    return string.Empty;
                }

                return string.Format(TextsIde.AboutBox_LatestVersion, this.updateService.LatestVersionInformation.Name);
            }
        }

        /// <summary>
        /// Looked up in the container on each access.
        /// </summary>
        private IStringResourceService QString => ServiceContainerCF.GetService<IStringResourceService>();

        public FeatureConfigurationViewModel FeatureConfigurationViewModel => this.featureConfigurationViewModel;

        public string Product => this.brandServiceIde.ExtendedDetailedProductName;

        public string WindowTitle =>
            string.Format(TextsIde.About, this.Product);

        public string Copyright =>
            this.brandServiceIde.Copyright;

        public string HomePage =>
            this.brandServiceIde.HomePage;

        public string HomePageDescription =>
            this.brandServiceIde.HomePageDescription;

        /// <summary>
        /// Computed from ShowFeatureConfiguration, so the ShowFeatureConfiguration setter raises
        /// the change for this property as well.
        /// </summary>
        public string FeatureConfigurationShow => this.ShowFeatureConfiguration ?
            TextsIde.FeatureConfigurationHide : TextsIde.FeatureConfigurationExpand;

        /// <summary>
        /// Resolved from the container on each access with GetServiceSafe, separately from the lazy
        /// projectManager field that the toggle check uses.
        /// </summary>
        private IProjectManager ProjectManager => ServiceContainerCF.GetServiceSafe<IProjectManager>();

        public string LicenseInformation => this.registrationService.LicenseInformation;

        public string LatestGenericEngineVersion
        {
            get
            {
                string LatestGenericEngineVersion = this.ProjectManager.GenericDriverEngineVersion;

                // The format string is fetched through the string resource service by expression,
                // not read straight from TextsIde.
                return string.Format(QString.GetResourceString(() => TextsIde.GenericDriverEngineVersion),
                    LatestGenericEngineVersion);
            }
        }

        public bool IsClosed
        {
            get
            {
                return this.isClosed;
            }
            set
            {
                SetAndFirePropertyChanged(() => IsClosed, ref this.isClosed, value);
            }
        }

        /// <summary>
        /// Returns false when no project is loaded. Otherwise the project is cast to IProjectItem,
        /// so a project that does not implement it throws here, and a dirty project disables the
        /// toggle.
        /// </summary>
        private bool CanToggleFeatureConfiguration()
        {
            if (this.projectManager.Value.Project == null)
            {
                return false;
            }

            return !((IProjectItem)this.projectManager.Value.Project).IsDirty;
        }

        /// <summary>
        /// The restart notice is shown first and only with an OK button, its result is not used,
        /// and then IsClosed is set.
        /// </summary>
        private void Close()
        {
            if (this.FeatureConfigurationViewModel.IsFeatureConfigurationChanged)
            {
                string brandName = this.brandServiceIde.ProductName;
                this.messageBoxService.Value.Show(
                    string.Format(TextsIde.ApplicationMustBeRestartedToFunction, brandName),
                    string.Format(TextsIde.ApplicationMustBeRestartedToFunctionTitle, brandName),
                    PeldevioMessageBoxButtons.OK,
                    PeldevioMessageBoxIcon.Information,
                    PeldevioDialogResult.OK);
            }

            this.IsClosed = true;
        }

        public bool ShowFeatureConfiguration
        {
            get
            {
                return this.showFeatureConfiguration;
            }
            set
            {
                SetAndFirePropertyChanged(() => ShowFeatureConfiguration, ref this.showFeatureConfiguration, value);
                // FeatureConfigurationShow has no setter of its own, so its change has to be
                // raised here for the button text to update.
                FirePropertyChanged(() => FeatureConfigurationShow);
            }
        }

        private void ToggleFeatureConfiguration()
        {
            // Goes through the property setter so both change notifications are raised.
            ShowFeatureConfiguration = !ShowFeatureConfiguration;
        }
    }

    /// <summary>
    /// Registers the branded-features access next to the base tool's features, and the About box's service.
    /// </summary>
    [PeldevioTool]
    internal class FeatureConfigurationToolIde : Peldevio.ApplicationFramework.Common.Tools.ToolBaseIde
    {
        protected override void RegisterServices()
        {
            // Base services are registered first, then the About service.
            base.RegisterServices();
            RegisterService<IAboutService>(new AboutService());
        }

        protected override void RegisterFeatureAccess()
        {
            // Base feature access is registered first, then the branded-features feature.
            base.RegisterFeatureAccess();
            RegisterFeatureAccess(new ShowBrandedFeaturesFeature());
        }
    }
}
