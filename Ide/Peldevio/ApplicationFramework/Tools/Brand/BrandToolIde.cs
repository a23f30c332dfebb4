/*
 * Provides the branding data of the IDE and a small helper that turns a panel brand id into
 * feature flags. BrandToolHelper keeps a lazily created shared instance, whose default constructor
 * reads PanelBrandID from whichever IBrandServiceIde the service container holds, such as the one
 * BrandToolIde registers. BrandToolProvider is exported as an IRuntimeToolProvider for BrandTool.
 * BrandToolIde registers itself as IBrandServiceIde and answers each interface member through an
 * explicit implementation. Most of these forward to protected virtual properties that a subclass
 * can override, and the rest read BrandVariables or brand constants directly.
 */
namespace Peldevio.ApplicationFramework.Tools.Brand
{
    using System;
    using System.ComponentModel.Composition;
    using System.Drawing;
    using System.Drawing.Imaging;
    using System.Reflection;
    using Peldevio.ApplicationFramework.Common.Brand;
    using Peldevio.ApplicationFramework.Common.Extensions;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.RuntimeControl;
    using Core.Api.DI;
    using Core.Api.RuntimeControl;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Constants;
    using Core.Api.Service;

    /// <summary>
    /// Holds one panel brand id and derives its flags from it; the id never changes after
    /// construction.
    /// </summary>
    public sealed class BrandToolHelper
    {
        /// <summary>
        /// These four ids are the only ones that UseNewHelpfiles accepts, and id 8 is the only one
        /// that SupportsSoftwareUpdate accepts.
        /// </summary>
        public const int PanelBrandId4 = 4;

        public const int PanelBrandId5 = 5;

        public const int PanelBrandId8 = 8;

        public const int PanelBrandId9 = 9;

        private static BrandToolHelper instance;

        private readonly int panelBrandId;

        /// <summary>
        /// Chains to the int constructor with the id resolved from the service container, so this
        /// constructor works only once an IBrandServiceIde can be obtained.
        /// </summary>
        public BrandToolHelper() : this(ServiceContainerCF.GetService<IBrandServiceIde>().PanelBrandID)
        {
        }

        /// <summary>
        /// Takes the id directly, without using the service container.
        /// </summary>
        public BrandToolHelper(int panelBrandId)
        {
            this.panelBrandId = panelBrandId;
        }

        /// <summary>
        /// Created on the first read and then reused; the setter swaps in another helper, and
        /// setting null makes the next read build a fresh one from the service.
        /// </summary>
        public static BrandToolHelper Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BrandToolHelper();
                }

                return instance;
            }

            set
            {
                instance = value;
            }
        }

        public bool UseNewHelpfiles
        {
            get
            {
                // A plain integer comparison against the four ids: for example, id 5 gives true
                // here but false for SupportsSoftwareUpdate, and id 8 gives true for both.
                return this.panelBrandId.Equals(PanelBrandId4) || this.panelBrandId.Equals(PanelBrandId5) ||
                       this.panelBrandId.Equals(PanelBrandId8) || this.panelBrandId.Equals(PanelBrandId9);
            }
        }

        /// <summary>
        /// Gets a value indicating whether the software product support the software update
        /// </summary>
        public bool SupportsSoftwareUpdate
        {
            get { return this.panelBrandId.Equals(PanelBrandId8); }
        }
    }

    /// <summary>
    /// The tool provider for the brand tool.
    /// </summary>
    [Export(typeof(IRuntimeToolProvider))]
    internal sealed class BrandToolProvider : RuntimeToolBase<BrandTool>
    {
    }

    /// <summary>
    /// This class represents the ToolsIde variant of the Brand Tool
    /// </summary>
    [PeldevioTool]
    public class BrandToolIde : BrandTool, IBrandServiceIde
    {
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // Runs after the base registrations and exposes this tool as IBrandServiceIde, which
            // BrandToolHelper and other callers resolve.
            this.RegisterService<IBrandServiceIde>();
        }

        protected override void Init()
        {
            base.Init();
            // Assigned after base.Init, so this name replaces any name the base sets there.
            this.Name = BrandToolIdeResource.ToolsIdeBrandToolName;
        }

        protected virtual int ProductFeatureId
        {
            get
            {
                // Converted on every read; no value is cached.
                return Convert.ToInt32(PeldevioStudioBrandConstants.ProductFeatureId);
            }
        }

        protected virtual string DefaultProjectFolderName
        {
            // Inserts the studio's default folder name into the resource's format string.
            get { return string.Format(BrandToolResource.DefaultProjectFolderName, PeldevioStudioBrandConstants.DefaultProjectFolderName); }
        }

        protected virtual string DetailedProductName
        {
            get { return PeldevioStudioBrandConstants.DetailedProductName; }
        }

        protected virtual string ExtendedDetailedProductName
        {
            get { return PeldevioStudioBrandConstants.ExtendedDetailedProductName; }
        }

        protected virtual string StartupVersionInfoSummary
        {
            get { return BrandVariables.StartupVersionInfoSummary; }
        }

        protected virtual string StartupVersionInfoSummary1
        {
            get { return BrandVariables.StartupVersionInfoSummary1; }
        }

        protected virtual string StartupVersionInfoSummary2
        {
            get { return BrandVariables.StartupVersionInfoSummary2; }
        }

        protected virtual string StartupVersionInfoText
        {
            get { return BrandVariables.StartupVersionInfoText; }
        }

        protected virtual string StartupVersionInfoTitle
        {
            get { return BrandVariables.StartupVersionInfoTitle; }
        }

        protected virtual string ProductFolderName
        {
            get { return PeldevioStudioBrandConstants.ProductFolderName; }
        }

        private string ProductFamilyRegistryPath
        {
            get
            {
                // Fills the resource's registry path format with CompanyName and
                // ProductFamilyName, which come from the base tool, in current-culture formatting.
                return BrandToolResource.RegistryPathFormatWithRuntimeSuffix.CurrentCultureFormat(this.CompanyName, this.ProductFamilyName);
            }
        }

        private bool ShowTransitionGuideLink
        {
            // Each Show* flag is true only when its brand variable equals AlwaysShow; any other
            // value, including empty, gives false.
            get { return BrandVariables.ShowTransitionGuideLink.Equals(BrandConstants.AlwaysShow); }
        }

        private bool ShowUsersGuideLink
        {
            get { return BrandVariables.ShowReferenceManualLink.Equals(BrandConstants.AlwaysShow); }
        }

        private bool ShowThirdPartyLicensesText
        {
            get { return BrandVariables.ShowThirdPartyLicense.Equals(BrandConstants.AlwaysShow); }
        }

        private bool ShowImportModuleLicensesText
        {
            get { return BrandVariables.ShowImportModuleLicense.Equals(BrandConstants.AlwaysShow); }
        }

        private bool ShowEulaDocumentation
        {
            get { return BrandVariables.ShowEulaDocumentation.Equals(BrandConstants.AlwaysShow); }
        }

        private bool AllowTrialMode
        {
            // A null or empty TrialDays yields false; checking it first keeps Equals from being
            // called on null, and any non-empty value other than Hide also gives false.
            get { return string.IsNullOrEmpty(BrandVariables.TrialDays) == false && BrandVariables.TrialDays.Equals(BrandConstants.Hide); }
        }

        protected override Icon Icon
        {
            get
            {
                // Reads the icon resource from the entry assembly on every access, so each read
                // builds a new Icon.
                using (var stream = Assembly.GetEntryAssembly().GetManifestResourceStream(BrandResource.IconFile))
                {
                    return new Icon(stream);
                }
            }
        }

        protected virtual Image StartButtonImage
        {
            get
            {
                // A GDI+ Bitmap built from a stream needs that stream for its whole life, so the
                // image is copied into an independent Bitmap before the stream and source are
                // disposed; each read returns a new image that the caller owns.
                using (var stream = Assembly.GetEntryAssembly().GetManifestResourceStream(BrandResource.StartButtonImageFile))
                using (var source = new Bitmap(stream))
                {
                    return new Bitmap(source);
                }
            }
        }

        /// <summary>
        /// The default seed; a subclass overrides this and the interface member below follows it.
        /// </summary>
        protected virtual string RegistrationCodeSeed { get { return BrandConstants.RegistrationCodeSeedDefaultValue; } }

        /// <summary>
        /// Each explicit member forwards to its protected counterpart, so a subclass overrides that
        /// counterpart instead of re-implementing the interface.
        /// </summary>
        string IBrandServiceIde.RegistrationCodeSeed 
        { 
            get
            {
                return this.RegistrationCodeSeed;
            } 
        }

        string IBrandServiceIde.DefaultProjectFolderName
        {
            get { return this.DefaultProjectFolderName; }
        }

        Image IBrandServiceIde.StartButtonImage
        {
            get { return this.StartButtonImage; }
        }

        int IBrandServiceIde.ProductFeatureId
        {
            get { return this.ProductFeatureId; }
        }

        string IBrandServiceIde.DetailedProductName
        {
            get { return this.DetailedProductName; }
        }

        string IBrandServiceIde.ProductFolderName
        {
            get { return this.ProductFolderName; }
        }

        /// <summary>
        /// Exposes the private registry path, which a subclass cannot override.
        /// </summary>
        string IBrandServiceIde.ProductFamilyRegistryPath
        {
            get { return this.ProductFamilyRegistryPath; }
        }

        bool IBrandServiceIde.ShowTransitionGuideLink
        {
            get { return this.ShowTransitionGuideLink; }
        }

        bool IBrandServiceIde.ShowUsersGuideLink
        {
            get { return this.ShowUsersGuideLink; }
        }

        bool IBrandServiceIde.ShowThirdPartyLicensesText
        {
            get { return this.ShowThirdPartyLicensesText; }
        }

        bool IBrandServiceIde.ShowImportModuleLicensesText
        {
            get { return this.ShowImportModuleLicensesText; }
        }

        bool IBrandServiceIde.ShowEulaDocumentation
        {
            get { return this.ShowEulaDocumentation; }
        }

        bool IBrandServiceIde.AllowTrialMode
        {
            get { return this.AllowTrialMode; }
        }

        string IBrandServiceIde.ExtendedDetailedProductName
        {
            get { return this.ExtendedDetailedProductName; }
        }

        string IBrandServiceIde.StartupVersionInfoSummary
        {
            get { return this.StartupVersionInfoSummary; }
        }

        string IBrandServiceIde.StartupVersionInfoSummary1
        {
            get { return this.StartupVersionInfoSummary1; }
        }

        string IBrandServiceIde.StartupVersionInfoSummary2
        {
            get { return this.StartupVersionInfoSummary2; }
        }

        string IBrandServiceIde.StartupVersionInfoText
        {
            get { return this.StartupVersionInfoText; }
        }

        string IBrandServiceIde.StartupVersionInfoTitle
        {
            get { return this.StartupVersionInfoTitle; }
        }

        bool IBrandServiceIde.ShowVersionInfoBox
        {
            // Fixed at true; unlike most members, there is no virtual counterpart to change it.
            get { return true; }
        }

        /// <summary>
        /// The help and document version members read BrandVariables directly and cannot be
        /// overridden.
        /// </summary>
        string IBrandServiceIde.HelpBaseUrl => BrandVariables.HelpBaseUrl;

        string IBrandServiceIde.ReferenceManualVersion => BrandVariables.ReferenceManualVersion;

        string IBrandServiceIde.TransitionGuideVersion => BrandVariables.TransitionGuideVersion;

        string IBrandServiceIde.UserGuideVersion => BrandVariables.UserGuideVersion;

        /// <summary>
        /// The brand's id in the software store; no brand variable holds one, so it stands as its own name.
        /// </summary>
        string IBrandServiceIde.BrandId => "BrandId";
    }
}
