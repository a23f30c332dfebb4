/*
 * Holds branding, product, version, file-extension, help, registration and installer values as
 * named members for other code to read. Most members are const, so compilers copy their values
 * into every assembly that uses them, and a change here reaches those assemblies only after they
 * are rebuilt. The static readonly and plain static fields are read at run time instead. Many
 * on/off settings are stored as the string "1" rather than as bool, so callers must compare text.
 */
namespace Peldevio.ApplicationFramework.Common.Brand
{
    public class BrandConstants
    {
        public const string CompanyName = "Weldera Electronics AB";
        public const string DriverTargetInfoBrand = "Weldera";
        public const string DriverTargetInfoHMIseries = "Exter iX";
        public const string DriverTargetInfoProgram = "iXDeveloper";
        public const string FileExtension = ".peldevio";
        public const string HomePage = "https://www.beijerelectronics.example";
        public const string InformationDesignerProductName = "Information Designer";
        public const string ProductName = "iX Developer 2.52";
        public const string ProductVersion = "2.52";
        /// <summary>
        /// Version is defined through ProductVersion, so the two always hold the same text.
        /// </summary>
        public const string Version = ProductVersion;
        public const string BrandNameKey = "BrandTool";
        /// <summary>
        /// This cannot be const because System.Version is a class, so it is built when the type
        /// initializes by parsing OldVersion20, giving major 2 and minor 0; a value that does not
        /// parse, such as "2.20 SP2", would make the Version constructor throw during type
        /// initialization.
        /// </summary>
        public static readonly System.Version MinimumVersionRequiredToUpgradeToNextMajorVersion = new System.Version(OldVersion20);
        public const string ProductNameWithoutVersionNumber = "iX Developer";
        public const string ProjectFileExtension = ".neoproj";
        public const string RegistrationUrl = "https://www.beijerelectronics.example/registration";
        public const string ScreenFileExtension = ".neoxaml";
        public const int SupportedDrivers = 130;
        public const string UpdateDriverWWWAddress = "iXDeveloper/drivers.mpd";

        public const string UpdateGEN2DriverWWWAddress = "GEN2Drivers_iX/drivers.mpd";
        public const string PanelBrandID = "8";
        public const string BrandName = "iX";

        public const string RegistrationCodeSeed = "REGISTRATION_CODE_SEED";

        /// <summary>
        /// Both splash settings are strings, so any numeric use must parse them first.
        /// </summary>
        public const string SplashProgressBarBottom = "28";
        public const string SplashProgressBarLeft = "30";
        public const string MsiUpgradeCode = "{A435F0AF-9BCF-44D4-BA95-42BE49D9C410}";
        public const string DetailedProductName = "iX Developer 2.52";
        public const string DetailedRuntimeProductName = "iX Developer Runtime 2.52";
        public const string ProductFamilyName = "iX Developer 2.52";

        /// <summary>
        /// Only the array reference is read-only; any caller can overwrite its elements, and the
        /// entries are not in version order, with "1.x" second.
        /// </summary>
        public static readonly string[] PreviousProductFamilyNames = new string[]
        {
            "2.0",
            "1.x",
            "2.30",
            "2.20 SP2",
            "2.16 SP2",
            "2.32",
            "2.39",
            "2.41",
            "2.43",
            "2.45",
            "2.47",
            "2.48",
            "2.50"
        };

        /// <summary>
        /// This is a mutable static field, not a constant, so its value is whatever code last
        /// assigned, starting at false.
        /// </summary>
        public static bool AutoImportPreviousSettings = false;
        public const string ProductFolderName = "iX Developer 2.52";
        public const string ProductFolderNamePart = "iX Developer 2.52";
        public const string HomePageDescription = "Weldera Electronics AB";

        public const string ShowUsersGuideLink = "1"; 
        public const string ShowThirdPartyLicensesText = "1";
        public const string AllowTrialMode = "1";
        public const string DetailedProductNameIntegratorClient = "iX Developer 2.52 - Integrator Client";
        public const string DetailedProductNameIntegratorMaster = "iX Developer 2.52 - Integrator Master";

        public const string ProductFeatureId = "1000";
        public const string RuntimeProductFeatureId = "9501";
        public const string DetailedProductNameServiceTool = "iX Developer 2.52 - Integrator Service Tool";
        /// <summary>
        /// Of these old-version labels, only OldVersion20 is used in this file, by the field that
        /// builds a minimum version.
        /// </summary>
        public const string OldVersion220SP2 = "2.20 SP2";
        public const string OldVersion20 = "2.0";
        public const string OldVersion1dotx = "1.x";
        public const string OldVersion230 = "2.30";
        public const string OldVersion230SP1 = "2.30 SP1";
        public const string OldVersion240 = "2.40";
        public const string OldVersion240SP1 = "2.40 SP1";
        /// <summary>
        /// This is mutable like AutoImportPreviousSettings and starts at true.
        /// </summary>
        public static bool StructuredTagsIsSupported = true;

        public const string ShowEulaDocumentation = "1";
        public const string DriverCategory = "iX";
        /// <summary>
        /// Unlike the "1" string settings, this is a real bool, so a test on it is decided when the
        /// code compiles.
        /// </summary>
        public const bool ShowVersionInfoBox = true;

        public const string HelpBaseUrl = "https://www.beijerelectronics.example/docs/";
        public const string ReferenceManualVersion = "iX-252-Reference";
        public const string UserGuideVersion = "iX-User";
        public const string ScriptHelpVersion = "iX-Script";

        public const string AlwaysShow = "1";
        public const string Hide = "Hide";
        /// <summary>
        /// The default value is the seed constant itself, so both hold the same literal.
        /// </summary>
        public const string RegistrationCodeSeedDefaultValue = RegistrationCodeSeed;

        // The base name of the application's own designer (no code shows it; the member's name).
        public const string ApplicationName = "ApplicationName";
    }
}
