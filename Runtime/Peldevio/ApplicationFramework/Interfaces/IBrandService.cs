using System.Drawing;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Read-only branding values used for names, file extensions and driver information.
    /// </summary>
    public interface IBrandService
    {
        /// <summary>
        /// Gets the brand name.
        /// </summary>
        string BrandName { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        string Version { get; }

        /// <summary>
        /// Gets the build.
        /// </summary>
        string Build { get; }

        /// <summary>
        /// Gets the product name.
        /// </summary>
        string ProductName { get; }

        /// <summary>
        /// Gets the product name without version number.
        /// </summary>
        string ProductNameWithoutVersionNumber { get; }

        /// <summary>
        /// Gets the Product Family Name
        /// </summary>
        string ProductFamilyName { get; }

        /// <summary>
        /// Gets the Previous Product Family Names
        /// </summary>
        string[] PreviousProductFamilyNames { get; }

        /// <summary>
        /// Gets the the flag that indicates whether to import the settings from the installation of the Previous Product Family Name that has the highest version
        /// </summary>
        bool AutoImportPreviousSettings { get; }

        /// <summary>
        /// Gets the company name.
        /// </summary>
        string CompanyName { get; }

        /// <summary>
        /// Gets the by company.
        /// </summary>
        string ByCompany { get; }

        /// <summary>
        /// Gets the copyright.
        /// </summary>
        string Copyright { get; }
        /// <summary>
        /// HomePage and HomePageDescription are separate strings.
        /// </summary>
        string HomePage { get; }

        /// <summary>
        /// Gets the home page description.
        /// </summary>
        string HomePageDescription { get; }

        /// <summary>
        /// Gets the file extension for XML files.
        /// </summary>
        string FileExtension { get; }

        /// <summary>
        /// Gets the file extension for screen files.
        /// </summary>
        string ScreenFileExtension { get; }

        /// <summary>
        /// Gets the file extension for project files.
        /// </summary>
        string ProjectFileExtension { get; }

        /// <summary>
        /// Gets the number of supported drivers.
        /// </summary>
        /// <value>The supported drivers.</value>
        int SupportedDrivers { get; }

        /// <summary>
        /// Should have same value as the build setting
        /// </summary>
        int PanelBrandID { get; }

        /// <summary>
        /// Should have same value as the build setting
        /// </summary>
        string UpdateDriverWWWAddress { get; }

        string DriverTargetInfoProgram { get; }
        string DriverTargetInfoBrand { get; }
        string DriverTargetInfoHMIseries { get; }

        /// <summary>
        /// Gets the InformationDesigner Filefilter
        /// </summary>
        string InformationDesignerFileFilter { get; }

        /// <summary>
        /// Gets the InformationDesigner ProductName
        /// </summary>
        string InformationDesignerProductName { get; }

        /// <summary>
        /// Gets the icon.
        /// </summary>
        Icon Icon { get; }

        /// <summary>
        /// Runtime feature id and detailed name.
        /// </summary>
        int RuntimeProductFeatureId { get; }
        string DetailedRuntimeProductName { get; }

        string UpdateGEN2DriverWWWAddress { get; }

        bool StructuredTagsIsSupported { get; }

        string DriverCategory { get; }

        System.Version MinimumVersionRequiredToUpgradeToNextMajorVersion { get; }
    }
}
