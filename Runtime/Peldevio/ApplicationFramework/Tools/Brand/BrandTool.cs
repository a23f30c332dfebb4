using System;
using System.Drawing;
using System.Reflection;
using Peldevio.ApplicationFramework.Common.Brand;
using Peldevio.ApplicationFramework.Common.Tools;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Brand
{
    /// <summary>
    /// Tool exposing the brand service.
    /// </summary>
    public class BrandTool : ToolBase, IBrandService
    {
        #region Private Fields

        private readonly System.Version brandVersion;
        private readonly AssemblyCopyrightAttribute copyrightAttribute;
        #endregion

        #region Constructor
        /// <summary>
        /// Creates an instance of this tool.
        /// </summary>

        public BrandTool()
        {
            brandVersion = System.Reflection.Assembly.GetExecutingAssembly().GetName().Version;
            // Construction requires this assembly to carry an AssemblyCopyrightAttribute; with
            // none, the returned array is empty and indexing [0] throws.
            copyrightAttribute = (AssemblyCopyrightAttribute)System.Reflection.Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false)[0];
        }
        #endregion

        #region Init / Free
        protected override void RegisterServices()
        {
            base.RegisterServices();
            // The interface is implemented explicitly, so consumers reach these values only
            // through the registered IBrandService and not through BrandTool's own members.
            RegisterService<IBrandService>(this);
        }

        protected override void Init()
        {
            base.Init();
            // Assigned after base.Init has run, so the tool name is the brand name key once
            // initialisation ends.
            Name = BrandConstants.BrandNameKey;
        }
        #endregion

        #region Protected Properties

        /// <summary>
        /// Gets brand constant BrandName.
        /// </summary>
        protected virtual string BrandName
        {
            get
            {
                return BrandConstants.BrandName;
            }
        }


        /// <summary>
        /// Gets brand constant Version.
        /// </summary>
        protected virtual string Version
        {
            get
            {
                return BrandConstants.Version;
            }
        }

        /// <summary>
        /// Gets entire version string
        /// </summary>
        protected virtual string Build
        {
            get
            {
                // Comes from the assembly, unlike Version, which comes from a brand constant, so
                // the two strings can differ.
                return brandVersion.ToString();
            }
        }

        /// <summary>
        /// Gets only the product name of the product
        /// </summary>
        protected virtual string ProductName
        {
            get
            {
                return BrandConstants.ProductName;
            }
        }

        /// <summary>
        /// Gets only the product name of the product but not the version number
        /// </summary>
        protected virtual string ProductNameWithoutVersionNumber
        {
            get
            {
                return BrandConstants.ProductNameWithoutVersionNumber;
            }
        }

        /// <summary>
        /// Gets the product family name of the product
        /// </summary>
        protected virtual string ProductFamilyName
        {
            get
            {
                return BrandConstants.ProductFamilyName;
            }
        }

        protected virtual string[] PreviousProductFamilyNames
        {
            get
            {
                // Returned exactly as BrandConstants exposes it.
                return BrandConstants.PreviousProductFamilyNames;
            }
        }

        protected virtual bool AutoImportPreviousSettings
        {
            get
            {
                // Read from BrandConstants on each access, like most properties here.
                return BrandConstants.AutoImportPreviousSettings;
            }
        }

        /// <summary>
        /// Gets brand constant CompanyName.
        /// </summary>
        protected virtual string CompanyName
        {
            get
            {
                return BrandConstants.CompanyName;
            }
        }

        /// <summary>
        /// Gets the brand's "by company" text.
        /// </summary>
        protected virtual string ByCompany
        {
            get
            {
                // Taken from BrandToolResource rather than BrandConstants, as is
                // InformationDesignerFileFilter.
                return BrandToolResource.ByCompany;
            }
        }

        /// <summary>
        /// Gets the copyright of the executing assembly.
        /// </summary>
        protected virtual string Copyright
        {
            get
            {
                // Read from the attribute cached in the constructor.
                return copyrightAttribute.Copyright;
            }
        }

        /// <summary>
        /// Gets brand constant HomePage.
        /// </summary>
        protected virtual string HomePage
        {
            get
            {
                return BrandConstants.HomePage;
            }
        }

        /// <summary>
        /// Gets brand constant HomePageDescription.
        /// </summary>
        protected virtual string HomePageDescription
        {
            get
            {
                return BrandConstants.HomePageDescription;
            }
        }

        /// <summary>
        /// Gets brand constant FileExtension.
        /// </summary>
        protected virtual string FileExtension
        {
            get
            {
                return BrandConstants.FileExtension;
            }
        }

        /// <summary>
        /// Gets brand constant ScreenFileExtension.
        /// </summary>
        protected virtual string ScreenFileExtension
        {
            get
            {
                return BrandConstants.ScreenFileExtension;
            }
        }

        /// <summary>
        /// Gets brand constant ProjectFileExtension.
        /// </summary>
        protected virtual string ProjectFileExtension
        {
            get
            {
                return BrandConstants.ProjectFileExtension;
            }
        }

        /// <summary>
        /// Gets the panel brand ID.
        /// </summary>
        protected virtual int PanelBrandID
        {
            get
            {
                // A fixed number rather than a brand constant; a derived brand supplies its own by
                // overriding this property.
                return 8;
            }
        }

        /// <summary>
        /// Gets the supported drivers.
        /// </summary>
        protected virtual int SupportedDrivers
        {
            get
            {
                // A fixed number like PanelBrandID, and also replaceable only by an override.
                return 130;
            }
        }

        /// <summary>
        /// Gets brand constant UpdateDriverWWWAddress.
        /// </summary>
        protected virtual string UpdateDriverWWWAddress
        {
            get
            {
                return BrandConstants.UpdateDriverWWWAddress;
            }
        }

        /// <summary>
        /// Gets brand constant UpdateGEN2DriverWWWAddress.
        /// </summary>
        protected virtual string UpdateGEN2DriverWWWAddress
        {
            get
            {
                return BrandConstants.UpdateGEN2DriverWWWAddress;
            }
        }

        /// <summary>
        /// Gets brand constant DriverTargetInfoProgram.
        /// </summary>
        protected virtual string DriverTargetInfoProgram
        {
            get
            {
                return BrandConstants.DriverTargetInfoProgram;
            }
        }

        /// <summary>
        /// Gets brand constant DriverTargetInfoBrand.
        /// </summary>
        protected virtual string DriverTargetInfoBrand
        {
            get
            {
                return BrandConstants.DriverTargetInfoBrand;
            }
        }

        /// <summary>
        /// Gets brand constant DriverTargetInfoHMIseries.
        /// </summary>
        protected virtual string DriverTargetInfoHMIseries
        {
            get
            {
                return BrandConstants.DriverTargetInfoHMIseries;
            }
        }

        /// <summary>
        /// Gets the Information Designer file filter.
        /// </summary>
        protected virtual string InformationDesignerFileFilter
        {
            get
            {
                return BrandToolResource.InformationDesignerFileFilter;
            }
        }

        /// <summary>
        /// Gets brand constant InformationDesignerProductName.
        /// </summary>
        protected virtual string InformationDesignerProductName
        {
            get
            {
                return BrandConstants.InformationDesignerProductName;
            }
        }

        /// <summary>
        /// Gets brand Icon.
        /// </summary>
        protected virtual Icon Icon
        {
            get
            {
                // With no override, IBrandService.Icon returns null, so callers must allow for a
                // missing icon.
                return null;
            }
        }

        /// <summary>
        /// Gets brand constant RuntimeProductFeatureId.
        /// </summary>
        protected virtual int RuntimeProductFeatureId
        {
            get
            {
                // Converted on every read. Convert.ToInt32 gives 0 for null, and when the constant
                // is text that is not a whole number it throws FormatException at this point
                // rather than at construction.
                return Convert.ToInt32(BrandConstants.RuntimeProductFeatureId);
            }
        }

        /// <summary>
        /// Gets brand constant DetailedRuntimeProductName.
        /// </summary>
        protected virtual string DetailedRuntimeProductName
        {
            get
            {
                return BrandConstants.DetailedRuntimeProductName;
            }
        }

        /// <summary>
        /// Gets brand constant StructuredTagsIsSupported.
        /// </summary>
        protected virtual bool StructuredTagsIsSupported
        {
            get
            {
                return BrandConstants.StructuredTagsIsSupported;
            }
        }

        /// <summary>
        /// Gets brand constant DriverCategory.
        /// </summary>
        protected virtual string DriverCategory
        {
            // Same pattern as the properties above, written as a single-line getter.
            get { return BrandConstants.DriverCategory; }
        }

        #endregion

        #region IBrandService Members

        /// <summary>
        /// Each explicit member below reads through its protected virtual counterpart, so
        /// overriding the protected property changes what the service returns.
        /// </summary>
        string IBrandService.BrandName
        {
            get
            {
                return BrandName;
            }
        }

        string IBrandService.Version
        {
            get
            {
                return Version;
            }
        }

        /// <summary>
        /// Resolves to the assembly version string, not to a brand constant.
        /// </summary>
        string IBrandService.Build
        {
            get
            {
                return Build;
            }
        }
        string IBrandService.ProductName
        {
            get
            {
                return ProductName;
            }
        }

        string IBrandService.ProductNameWithoutVersionNumber
        {
            get
            {
                return ProductNameWithoutVersionNumber;
            }
        }

        string IBrandService.ProductFamilyName
        {
            get
            {
                return ProductFamilyName;
            }
        }

        string[] IBrandService.PreviousProductFamilyNames
        {
            get
            {
                return PreviousProductFamilyNames;
            }
        }

        bool IBrandService.AutoImportPreviousSettings
        {
            get
            {
                return AutoImportPreviousSettings;
            }
        }

        string IBrandService.CompanyName
        {
            get
            {
                return CompanyName;
            }
        }

        string IBrandService.Copyright
        {
            get
            {
                return Copyright;
            }
        }

        string IBrandService.HomePage
        {
            get
            {
                return HomePage;
            }
        }

        string IBrandService.HomePageDescription
        {
            get
            {
                return HomePageDescription;
            }
        }

        string IBrandService.FileExtension
        {
            get
            {
                return FileExtension;
            }
        }

        string IBrandService.ScreenFileExtension
        {
            get
            {
                return ScreenFileExtension;
            }
        }

        string IBrandService.ProjectFileExtension
        {
            get
            {
                return ProjectFileExtension;
            }
        }

        /// <summary>
        /// Returns the fixed value unless a derived class overrides SupportedDrivers.
        /// </summary>
        int IBrandService.SupportedDrivers
        {
            get
            {
                return SupportedDrivers;
            }
        }

        int IBrandService.PanelBrandID
        {
            get
            {
                return PanelBrandID;
            }
        }

        string IBrandService.UpdateDriverWWWAddress
        {
            get
            {
                return UpdateDriverWWWAddress;
            }
        }

        string IBrandService.UpdateGEN2DriverWWWAddress
        {
            get
            {
                return UpdateGEN2DriverWWWAddress;
            }
        }

        /// <summary>
        /// Resolves to the resource-based text rather than a brand constant.
        /// </summary>
        string IBrandService.ByCompany
        {
            get
            {
                return ByCompany;
            }
        }

        string IBrandService.DriverTargetInfoProgram
        {
            get
            {
                return DriverTargetInfoProgram;
            }
        }

        string IBrandService.DriverTargetInfoBrand
        {
            get
            {
                return DriverTargetInfoBrand;
            }
        }

        string IBrandService.DriverTargetInfoHMIseries
        {
            get
            {
                return DriverTargetInfoHMIseries;
            }
        }

        string IBrandService.InformationDesignerFileFilter
        {
            get
            {
                return InformationDesignerFileFilter;
            }
        }

        string IBrandService.InformationDesignerProductName
        {
            get
            {
                return InformationDesignerProductName;
            }
        }

        /// <summary>
        /// Null unless a derived class overrides Icon.
        /// </summary>
        System.Drawing.Icon IBrandService.Icon
        {
            get
            {
                return Icon;
            }
        }

        /// <summary>
        /// Any conversion failure in RuntimeProductFeatureId surfaces here, to the caller of the
        /// service.
        /// </summary>
        int IBrandService.RuntimeProductFeatureId
        {
            get
            {
                return RuntimeProductFeatureId;
            }
        }

        string IBrandService.DetailedRuntimeProductName
        {
            get
            {
                return DetailedRuntimeProductName;
            }
        }

        bool IBrandService.StructuredTagsIsSupported
        {
            get
            {
                return StructuredTagsIsSupported;
            }
        }

        string IBrandService.DriverCategory
        {
            get
            {
                return DriverCategory;
            }
        }

        /// <summary>
        /// The only member that reads BrandConstants directly with no protected virtual property,
        /// so a derived brand cannot change this value through an override.
        /// </summary>
        System.Version IBrandService.MinimumVersionRequiredToUpgradeToNextMajorVersion
        {
            get
            {
                return BrandConstants.MinimumVersionRequiredToUpgradeToNextMajorVersion;
            }
        }
        #endregion
    }
}
