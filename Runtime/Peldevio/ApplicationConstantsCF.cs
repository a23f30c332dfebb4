using System;
using System.Collections.Generic;
using System.Drawing;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio
{
    namespace ApplicationFramework.Common.Constants
    {
        public class ApplicationConstantsCF
        {
            public const string FullyQualifiedApplicationTypeName = "System.Windows.Forms.Application, System.Windows.Forms, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            public const string FullyQualifiedWPFApplicationTypeName = "System.Windows.Application, PresentationFramework, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";
            public const string FullyQualifiedWPFWindowTypeName = "System.Windows.Window, PresentationFramework, Version=3.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";
            public const string FullyQualifiedIWin32WindowTypeName = "System.Windows.Forms.IWin32Window, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            public const string FullyQualifiedListViewTypeName = "System.Windows.Forms.ListView, System.Windows.Forms, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089";
            public const string ApplicationFolderRegistryValue = "ApplicationFolder";
            public const string ProjectFileName = "Project.xml";
            public const string ProjectBacklightSettingsFileName = "ProjectBacklightSettings.xml"; //constant needed in isetup component
            public const string StorageTablesFileName = "StorageTables.xml";
            public const string StorageProviderFileName = "StorageProvider.xml";
            public const string DatabaseName = "Database";
            public const Peldevio.ApplicationFramework.Common.Runtime.FileStoragePolicy AppDataPolicy = Peldevio.ApplicationFramework.Common.Runtime.FileStoragePolicy.CopyIfMissing; // files shipped beside the executable keep the copy the runtime changed
            public const string PCMaxDatabaseSize = "3999";//max size of sql 2005 express db
            public const string AuditTrailName = "AuditTrail"; 
            public const string NonVolatileName = "NonVolatileDatabase";
            public const string OriginalStorageProviderName = "SQL CE Database";
            public const string DatabaseIsCreatedWithADifferentProjectFile = "databasecreatedwithdifferentproject";
            public const string AuditTrailTableName = "AuditLog"; //same as the string resource Tables.AuditLog
            public const string NonVolatileTableName = "NonVolatile"; //same as the string resource Tables.NonVolatile
            public const string FlashDriveProjectPath = "\\FlashDrive\\Project\\";           
            public const string FlashDriveProjectPathWithoutTrailingBackslash = "\\FlashDrive\\Project";
            public const string ProjectIniFileName = "project.ini";     
            public const string StorageCardPath = "\\Storage Card\\";
            public const string StorageCardPathUnslashed = "Storage Card";
            public const string CeRuntimeSettingsRegKey = "\\SOFTWARE\\Apps\\Weldera Electronics AB Peldevio Settings";
            public const string HelpFileName = "HelpFile.chm";
            public const string HelpDirectorySubPath = "Resources\\Help";   
            public const string AdditionalControlsCategoryName = "Additional Controls";
            public const string ProjectFolderNameCF = "Project";
            public const string HardDiskPath = "\\Hard Disk";            
            public const string AuditTrailBackupFolder = "AuditTrailBackup";
            public const string DatabaseBackupFolder = "DatabaseBackup";
            public const string NonVolatileBackupFolder = "NonVolatileBackup";
            public const string DatabaseExportFolder = "DatabaseExport";
            public const string ScreenShotFolder = "Screenshots";
            #region Function reference name

            //NOTE: the <xxxxxxxFunctionDisplayName> constants are the keys of the localized function names in the resource files. PC only
           
            public const string DefaultServerName = "Weldera.InprocessPeldevio.2";
            public const string PeldevioApplicationFramework = "Peldevio.ApplicationFramework";
            public const string DefaultFontFamilyName = "Tahoma";
            public const string CourierNewFamilyName = "Courier New";
            public const string DefaultFontFileName = "tahoma.ttf";

            #region Global Controller function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string GlobalControllerReferenceName = "Tags";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string GlobalControllerFunctionDisplayName = "GlobalControllerFunctionDisplayName"; //Do not change! see localization comment above
            #endregion

            #region Alarm Distributor function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string AlarmDistributorReferenceName = "AlarmDistributor";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string AlarmDistributorFunctionDisplayName = "AlarmDistributorFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region Message Library function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string MessageLibraryReferenceName = "TextLibrary";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string MessageLibraryFunctionDisplayName = "MessageLibraryFunctionDisplayName"; //Do not change! see localization comment above

            #endregion
            #region Test Designer function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string TestDesignerReferenceName = "TestDesignerName";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string TestDesignerFunctionDisplayName = "TestDesignerName"; //Do not change! see localization comment above
            #endregion

            #region Address Book function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string AddressBookReferenceName = "AddressBook";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string AddressBookFunctionDisplayName = "AddressBookFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region Alarm Server function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string AlarmServerReferenceName = "AlarmServer";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string AlarmServerFunctionDisplayName = "AlarmServerFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region Audit Trail function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string AuditTrailReferenceName = "AuditTrail";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string AuditTrailFunctionDisplayName = "AuditTrailFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region Database function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string DatabaseReferenceName = "Database";
            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string DatabaseFunctionDisplayName = "DatabaseFunctionDisplayName";
            #endregion
            #region Data Logger function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string DataLoggerReferenceName = "DataLogger";
            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string DataLoggerFunctionDisplayName = "DataLoggerFunctionDisplayName"; //Do not change! see localization comment above

            /// <summary>
            /// The name of the group for functions displayed at design-time
            /// </summary>
            public const string DataLoggerGroupDisplayName = "DataLoggerGroupDisplayName";

            #endregion
            #region Function key manager function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string FunctionKeyManagerReferenceName = "FunctionKeys";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string FunctionKeyManagerFunctionDisplayName = "FunctionKeyManagerFunctionDisplayName"; //Do not change! see localization comment above

            /// <summary>
            /// The name of the group for functions displayed at design-time
            /// </summary>
            public const string FunctionsGroupName = "Functions";
            #endregion
            #region LED manager function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string LedManagerReferenceName = "Leds";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string LedManagerFunctionDisplayName = "LedManagerFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region Multi Language function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string MultiLanguageServerReferenceName = "MultipleLanguages";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string MultiLanguageServerFunctionDisplayName = "MultiLanguageServerFunctionDisplayName"; //Do not change! see localization comment above
            #endregion

            #region DataSourceContainer function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string DataSourceContainerReferenceName = "Controller";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string DataSourceContainerFunctionDisplayName = "DataSourceContainerFunctionDisplayName"; //Do not change! see localization comment above 

            #endregion

            #region Recipe function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string RecipeReferenceName = "Recipe";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string RecipeFunctionDisplayName = "RecipeFunctionDisplayName"; //Do not change! see localization comment above

            /// <summary>
            /// The name of the group for functions displayed at design-time
            /// </summary>
            public const string RecipeGroupDisplayName = "RecipeGroupDisplayName";

            #endregion
            #region Scheduler function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string SchedulerReferenceName = "Scheduler";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string SchedulerFunctionDisplayName = "SchedulerFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region Script Manager function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string ScriptModuleReferenceName = "ScriptModule";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string ScriptModuleFunctionDisplayName = "ScriptModuleFunctionDisplayName"; //Do not change! see localization comment above
            /// <summary>
            /// The name of the group for functions displayed at design-time
            /// </summary>
            public const string ScriptModuleGroupDisplayName = "ScriptModuleGroupDisplayName";
            #endregion
            #region Expression function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string ExpressionsReferenceName = "Expressions";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string ExpressionsFunctionDisplayName = "ExpressionsFunctionDisplayName"; //Do not change! see localization comment above
            #endregion

            #region Security Manager function reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string SecurityManagerReferenceName = "Security";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string SecurityManagerFunctionDisplayName = "SecurityManagerFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region symbol storage item function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string SymbolStorageItemReferenceName = "ProjectImages";
            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string SymbolStorageItemFunctionDisplayName = "SymbolStorageItemFunctionDisplayName"; //Do not change! see localization comment above

            #endregion
            #region screen reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string ScreenReferenceName = "Screen";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string ScreenFunctionDisplayName = "ScreenFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            #region ProjectConfiguration reference name

            /// <summary>
            /// The function reference name
            /// </summary>
            public const string ProjectConfigurationReferenceName = "ProjectConfiguration";

            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string ProjectConfigurationFunctionDisplayName = "ProjectConfigurationFunctionDisplayName"; //Do not change! see localization comment above
            #endregion
            /// <summary>
            /// The folder used to store all of the global layout files
            /// </summary>
            public const string KeyboardLayoutsFolder = "KeyboardLayouts";

            /// <summary>
            /// The name of the default font
            /// </summary>
            public const string DefaultFont = "Tahoma";
            /// <summary>
            /// Always copy to memory card directive
            /// </summary>
            public const string AlwaysCopyToMemoryCardDirective = "AlwaysCopyToMemoryCard";
            /// <summary>
            /// Max number of archived projects directive
            /// </summary>
            public const string MaxNumberOfArchivedProjectsDirective = "MaxNumberOfArchivedProjects";
            /// <summary>
            /// Is logger enabled
            /// </summary>
            public const string IsLoggerEnabled = "IsLoggerEnabled";
            /// <summary>
            /// Log backup path
            /// </summary>
            public const string LogBackupPath = "LogBackupPath";
            #endregion

            #region /C options

            /// <summary>
            /// The command line argument to turn off user interactions.
            /// </summary>
            public const string NonInteractiveSwitch = "/NonInteractive";

            /// <summary>
            /// The command line argument to display a usage dialog.
            /// </summary>
            public const string ShowUsageSwitch1 = "/?";

            /// <summary>
            /// The command line argument to display a usage dialog.
            /// </summary>
            public const string ShowUsageSwitch2 = "-h";

            /// <summary>
            /// The command line argument to launch with a threaded tag debugger attachment
            /// This is presently used to debug a tag connection thread starting on launch.
            /// </summary>
            public const string AttachSwitch = "/Attach";

            /// <summary>
            /// The command line argument to enable console logs.
            /// </summary>
            public const string ConsoleSwitch = "/Console";

            /// <summary>
            /// The command line argument to skip device and PLC communication when simulating.
            /// </summary>
            public const string DataSourceSimulationSwitch = "/DataSourceSimulation";

            /// <summary>
            /// The command line argument to not delete temporary build files generated while running a project.
            /// </summary>
            public const string KeepBuildFilesSwitch = "/KeepBuildFiles";

            /// <summary>
            /// The command line argument for importing tag files via the command line and optionally enable merging.
            /// </summary>
            public const string ImportTagsSwitch = "/ImportTags";
            public const string ImportToControllerSwitch = "/ImportToController";
            public const string ControllerIPSwith = "/ControllerIP";
            /// <summary>
            /// The command line argument for removing all existing tags not present in the imported tag file.
            /// </summary>
            public const string RemoveAllTagsNotInFileSwitch = "/RemoveTagsNotInFile";

            /// <summary>
            /// The command line argument for removing all existing controller tags not present in the imported tag file.
            /// </summary>
            public const string RemoveControllerTagsNotInFileSwitch = "/RemoveControllerTagsNotInFile";

            /// <summary>
            /// The command line argument for merging into the existing tag set when importing tag files via the command line.
            /// </summary>
            public const string MergeImportTagsSwitch = "/MergeImportTags";

            /// <summary>
            /// Allows support for all devices and PLC's when a project is opened if the current runtime platform supports all brands.
            /// </summary>
            public const string SupportAllBrandsOnProjectOpenSwitch = "/SupportAllBrandsOnProjectOpen";

            /// <summary>
            /// Sets the language of the designer application to the one provided by the argument.
            /// </summary>
            public const string LanguageSwitch = "/Language";

            /// <summary>
            /// Ignore project version restrictions on project open.
            /// </summary>
            public const string IgnoreProjectVersionOnProjectOpenSwitch = "/IgnoreProjectVersionOnProjectOpen";

            #region font stuff
            /// <summary>
            /// Font sizes listed here should match what is shown in the ConfigureFontSizeControl 
            /// </summary>
            public const int MinimumFontSize = 6;
            public const int MaximumFontSize = 128;
            public const int DefaultFontSizeInt = 10;
            public const int DefaultSystemFontSizeInt = 14;
            public const int DefaultSystemTitleFontSizeInt = 22;
            public const int DefaultItemHeight = 35;
            public const System.Drawing.FontStyle DefaultFontStyle = FontStyle.Regular;
            #endregion font stuff

            /// <summary>
            /// The extension for bitmap files
            /// </summary>
            public const string BitmapExtension = "bmp";

            /// <summary>
            /// The extension for png files
            /// </summary>
            public const string PngExtension = "png";

            /// <summary>
            /// The extension for CSV files
            /// </summary>
            public const string CSVExtension = "csv";

            /// <summary>
            /// The constant needed to find the Vnc Server Ce window classname
            /// </summary>
            public const string VncServerCeClassName = "VSC";
            /// <summary>
            /// The constant needed to find the Vnc Server Ce window name
            /// </summary>
            public const string VncServerCeWindowName = "VSC";

            /// <summary>
            /// The constant needed to find the Vnc Server Ce executable name
            /// </summary>
            public const string VncServerCeExecutableName = "VSC.exe";

            /// <summary>
            /// The Vnc Server max password length
            /// </summary>
            public const int VncServerMaxPasswordLength = 8;

            #endregion

            #region Property Page names
            /// <summary>
            /// The name of the default property
            /// </summary>
            public const string IndicatorColorPropertyPageDefaultProperty = "IndicatorColor";

             #region PageTitles
            public const string ActionsPropertyPageTitleResourceKey = "ActionsPropertyPageTitle";
            public const string ButtonImagePropertyPageTitleResourceKey = "ButtonImagePropertyPageTitle";
            public const string ButtonTextPropertyPageTitleResourceKey = "ButtonTextPropertyPageTitle";
            public const string IndicatorColorPropertyPageTitleResourceKey = "IndicatorColorPropertyPageTitle";
            public const string TextColorPropertyPageTitleResourceKey = "TextColorPropertyPageTitle";
            public const string BevelPropertyPageTitleResourceKey = "BevelPropertyPageTitle";

            public const string AlarmServerGeneralPropertyPageTitleResourceKey = "AlarmServerGeneralPropertyPageTitle";
            public const string AlarmServerDistributionPropertyPageTitleResourceKey = "AlarmServerDistributionPropertyPageTitle";
            public const string AlarmServerModePropertyPageTitleResourceKey = "AlarmServerModePropertyPageTitle";

            public const string EmailPropertyPageTitleResourceKey = "EmailPropertyPageTitle";
            public const string SMSPropertyPageTitleResourceKey = "SMSPropertyPageTitle"; 

            public const string PrinterPropertyPageTitleResourceKey = "PrinterPropertyPageTitle";
            public const string PrintSettingsPropertyPageTitleResourceKey = "PrintSettingsPropertyPageTitle";

            public const string TCPServerPropertyPageTitleResourceKey = "TCPServerPropertyPageTitle";

            public const string DataLoggerGeneralPropertyPageTitleResourceKey = "DataLoggerGeneralPropertyPageTitle";

            public const string MultiLanguageGeneralPropertyPageTitleResourceKey = "MultiLanguageGeneralPropertyPageTitle";

            public const string SecurityManagerGeneralPropertyPageTitleResourceKey = "SecurityManagerGeneralPropertyPageTitle";
            public const string SecurityManagerPasswordRulesPropertyPageTitleResourceKey = "SecurityManagerPasswordRulesPropertyPageTitle";

            public const string FtpServerPropertyPageTitleResourceKey = "FtpServerPropertyPageTitle";

            public const string OpcUaServerSettingsPropertyPageTitleResourceKey = "OpcUaServerSettingsPropertyPageTitle";
            public const string OpcUaClientSettingsPropertyPageTitleResourceKey = "OpcUaClientSettingsPropertyPageTitle";
            public const string OpcUaClientCommunicationSettingsPropertyPageTitleResourceKey = "OpcUaClientCommunicationSettingsPropertyPageTitle";

            //General Project
            public const string VirtualKeyboardPropertyPageTitleResourceKey = "VirtualKeyboardPropertyPageTitle";
            public const string AlarmButtonPropertyPageTitleResourceKey = "AlarmButtonPropertyPageTitle";
            public const string InputDelayPropertyPageTitleResourceKey = "InputDelayPropertyPageTitle";
            public const string DisplayPanelPropertyPageTitleResourceKey = "DisplayPanelPropertyPageTitle";
            public const string ProjectTransferPropertyPageTitleResourceKey = "ProjectTransferPropertyPageTitle";
            public const string VncServerPropertyPageTitleResourceKey = "VncServerPropertyPageTitle";
            public const string ShadowPropertyPageTitleResourceKey = "ShadowPropertyPageTitle";
            public const string GradientPropertyPageTitleResourceKey = "GradientPropertyPageTitle";
            public const string StrokePropertyPageTitleResourceKey = "StrokePropertyPageTitle";
            public const string TrendDynamicsPropertyPageTitleResourceKey = "TrendDynamicsPropertyPageTitle";
            public const string AuditTrailDescriptionPropertyPageTitleResourceKey = "AuditTrailDescriptionPropertyPageTitle";
            public const string WebServerSettingsPropertyPageTitleResourceKey = "WebServerSettingsPropertyPageTitle";
            public const string SystemUserInterfacePropertyPageTitleResourceKey = "SystemUserInterfacePropertyPageTitle";
            public const string StorageProviderPropertyPageTitleResourceKey = "StorageProviderPropertyPageTitle";
            public const string ScreenCachePropertyPageTitleResourceKey = "ScreenCachePropertyPageTitle";
            public const string MemoryManagementPropertyPageTitleResourceKey = "MemoryManagementPropertyPageTitle";
            public const string AdvancedPropertyPageTitleResourceKey = "Advanced";

            #endregion
            #endregion

            public const string DisclaimerFileName = "Disclaimer.pdf";
            public const string StructuredTagLimitationsFileName = "StructuredTagLimitations.pdf";

            public const string SystemSettingDefault = "system";

            /// <summary>
            /// Ixpanel device tpye id number
            /// </summary>
            public const int IXPanelID = 8;

            public const int ExterPanelID = 1;

            /// <summary>
            /// The separator used when the hardware runtime id string is serialized
            /// </summary>
            public const string HardwareIdSeparator = ";";
            #region Keyboard layout strings

            /// <summary>
            /// The layout name for the Chinese layout
            /// </summary>
            public const string ChineseMicrosoftKeyboardLayoutName = "ChineseInputPanel";
            #endregion
            public const string DebugLogFilename = "log.log";
            public const string Log4NetConfigFilename = "log4net.config";

            #region Archive stuff
            public const string FlashDrivePath = "\\FlashDrive\\";
            
            //This is the file we write to when we have problems with the database
            public const string DatabaseLocationFile = "\\FlashDrive\\Project\\DatabaseLocation.txt";
            #endregion

            public const string CrossReferenceFileExtension  =    ".cri";
            public const string TypeReferenceFileExtension = ".ref";
            public const string CompressedFileExtension = ".zip";
            public const string CompressedProjectFileName = "project.zip";

            //trend history modes
            public const string TrendHistoryModeOn     = "On";
            public const string TrendHistoryModeOff    = "Off";
            public const string TrendHistoryModeToggle = "Toggle";
            public const string TrendHistoryModeShowDialog = "Show Dialog";

            public const int TrendViewerTimeScaleMajorTickCount = 100;

            //Default project settings
            public const int DefaultBlinkInterval = 1200;
            public const int DefaultWatchDogTimeOut = 120;

            public const string TrendViewersDataConfigFile = "TrendDataConfig.xml";

            public const string AlarmSettingsConfigFileName = "AlarmSettings.xml";

            public const string PortModeRs232 = "RS-232";
            public const string PortModeRs422 = "RS-422";
            public const string PortModeRs485 = "RS-485";
            public const string PortModeCan = "CAN"; 
            public const int ImageAndEmptyProjectRAMinMegabytes = 40;
            public const int SymbolMaxRAM = 26214400;
            public const string MeterDefaultStyle = "Black";
            #region Meter settings
            public const int MeterMaxMajorTickCount = 80;
            public const int MeterMinMajorTickCount = 2;
            public const int MeterMaxMinorTickCount = 50;
            public const int MeterMinMinorTickCount = 0;
            #endregion
            #region AlarmViewer
            public const string AlarmViewerDefaultStyle = "Standard";
            #endregion
            public const int MaxNumberOfPreloadScreens = 10;
            public const string XamlFileExtension = ".xaml";
            public const string CompressedTemplateProjectExtension = ".ctp";

            #region Script code file extensions
            public const string CodeFileExtension = ".cs";
            public const string XamlCodeFileExtension = ".xaml.cs";
            public const string ScriptFileExtension = ".Script.cs";
            public const string ScriptFileSearchPattern = "*" + ScriptFileExtension;
            public const string EncryptedScriptFileExtension = ".enc";
            #endregion

            #region Function reference name
            /// <summary>
            /// The function reference name
            /// </summary>
            public const string ReportsReferenceName = "Reports";
            /// <summary>
            /// The folder name for Reports
            /// </summary>
            public const string ReportsFolderName = "Reports";
            /// <summary>
            /// The function display name when specified in current language.
            /// </summary>
            public const string ReportFunctionDisplayName = "ReportFunctionDisplayName";
            #endregion

            public const string OpcUaServerPrefix = "opc.tcp://";
            public const int OpcUaDefaultPortNumber = 4840;
            public const int OpcUaMaxSubscriptionsMinValue = 1;
            public const int OpcUaMaxSubscriptionsMaxValue = 100;
            public const int OpcUaMaxSubscriptionsDefaultValue = 5;
            public const int OpcUaMaxSubscriptionItemsMinValue = 1;
            public const int OpcUaMaxSubscriptionItemsMaxValue = 10000;
            public const int OpcUaMaxSubscriptionItemsDefaultValue = 500;
            public const int MaxHeightSystemDialogsWithLists = 650;
            public const string DefaultButtonStyleNamePC = "Default";
            public const string DefaultButtonStyleNameCF = "DefaultCF";
            public const string DefaultLanguageName = "Default";
            public const string OnScreenKeyboardDriverFolder = @"\Windows"; // where the on-screen keyboard's modified keys file is delivered
            public const string ModifiedKeysFileName = "ModifiedKeys.txt";
            public const string ReferenceHeaderText = "ReferenceText";
            public const string DefaultTextName = "Default Text";
            public const string ProjectRegistrySettingsFileName = "ProjectRegistrySettings.ini";
            public const string CommaDelimiter = ",";
            public const string SemicolonDelimiter = ";";

            public const int Megabyte = 1048576;
            public const int MaxNumberOfRecipeItems = 998;

            public const int TimeZoneIdNotDefined = -1;
            public const int TimeZoneDisplayNameNotFound = -2;

            /// <summary>
            /// Command line argument to wait for app shutdown
            /// </summary>
            public const string ArgWaitForAppShutdown = "/WaitForAppShutdown";

            //RedirectingArchitecture
            public const string InvalidActionCategoryName = "InvalidAction";
            public const string LegacyActionCategoryName = "LegacyAction";
            public const string TargetControlServiceName = "TargetControlService";
            public const string LegacyItemsName = "LegacyItems";

            /// <summary>
            /// As CE project
            /// </summary>
            public const int MaxFilesInCeFolder = 900;

            public const string DefaultSntpServer = "time.windows.com";
            public const string ImportOriginalName = "ORIGINAL_IMPORTNAME";
            
            #region Security

            public const string SecurityFileName = "Security.xml";
            public const string SecurityBackupFileName = "SecurityBackup.xml";
            public const string CertificateVerificationTool = "CertificateVerificationTool.exe";
            public const string Certificate = "application.crt";

            #endregion

            public const string TempFolderForGEN2Drivers = "{73390938-7519-441f-A202-B1B926666C4B}";

            /// <summary>
            /// This number is the number of priority 2 writes (using StorageProvider) that can be sent to StorageProvider before starting to write the highest priority
            /// </summary>
            public const int MaxNumberOfLowPriorityWritesPerWriteLoop = 5;

            /// <summary>
            /// Native runtime folder path
            /// </summary>
            public const string NativeRuntimeFolder = "$(IxRuntime)\\Runtime\\Native\\$(RuntimeFolder)\\Release";

            /// <summary>
            /// Native files tag name
            /// </summary>
            public const string NativeFilesTag = "NativeFiles";

            /// <summary>
            /// Application settings key for current culture
            /// </summary>
            public const string CurrentCultureAppSettingsKey = "currentCulture";

            /// <summary>
            /// The name of the transfer client. 
            /// Also used to name the project file in the transfer.
            /// </summary>
            public const string TransferClientFolderName = "TransferClient";
            public const string TransferProjectFolderName = "TransferProject";

            public const string ExcelToPdfApplication = "ExcelToPdf.exe";
            public const string DefaultPathToWebView2Runtime = "c:\\Program Files\\OS3\\Webview2Runtime";

            public const int Rfc1361TimestampLength = 15;
            public const string Rfc1361TimestampSyntax = "yyyyMMddHHmmssZ";
            public const string WinTrustActionGenericVerifyV2 = "{00AAC56B-CD44-11d0-8CC2-00C04FC295EE}";

            /// <summary>
            /// Event action cross reference category name in Cross reference file
            /// </summary>
            public const string EventActionCrossReferenceCategory = "Events";

            #region Web Security
            public const string WebBrowserSecurityReferenceCategory = "WebBrowserSecurity";
            #endregion

        }
    }
    namespace ApplicationFramework.Common.Constants
    {
        public static class DirectoryConstants
        {
            #region Directory and file names

            /// <summary>
            /// Generated folder name
            /// </summary>
            public const string GeneratedFolderName = "Generated";
    
            /// <summary>
            /// The folder used to store all of the images.
            /// </summary>
            public const string GraphicsFolderName = "Graphics";

            /// <summary>
            /// Temp folder name
            /// </summary>
            public const string TempFolderName = "Temp";

            /// <summary>
            /// Output folder name
            /// </summary>
            public const string OutputFolderName = "Output";

            // The folder used to store all of the symbol files (images and animations)
            public const string SymbolsFolderName = "Symbols";

            // The folder used for the build files
            public const string BuildFilesFolderName = "BuildFiles";

            // The folder used for the Simulation folder
            public const string SimulationFolderName = "Simulation";

            // The folder where the project was loaded from
            public const string ProjectFilesFolderName = "Project Files";

            // The folder used to store generated reports
            public const string ReportsFolderName = "Reports";

            // The folder used to store generated reports
            public const string ReportFilesFolderPath = "Project Files\\Reports";

            // The folder used to store report templates
            public const string ReportTemplatesFolderPath = "Project Files\\Reports\\Templates";

            // The folder used to store invalid tag list files
            public const string InvalidTagsFilesFolderPath = "Project Files\\InvalidTags";

            // The folder used to store DLLs added via a NuGet package
            public const string ReferencedAssemblyFolderName = "ReferencedAssembly";

            // The folder used to store NuGet source files
            public const string NuGetSourceFolderName = "NuGetSource";

            // The folder used for driver information
            public const string DriverVariables = "DriverVariables";

            // The folder used for uploaded files
            public const string UploadedFilesFolderName = "UploadedFiles";

            /// <summary>
            /// The folder used to store all screen templates
            /// </summary>
            public const string ProjectScreenTemplatesFolderPath = "Screen Templates";

            /// <summary>
            /// Artwork folders
            /// </summary>
            public const string TerminalFolderName = "Terminals";
            public const string TerminalThumbnailImagesFolderPath = "Resources\\Terminals\\Thumbnails";

            /// <summary>
            /// Default Style root path
            /// </summary>
            public const string DefaultStyleRootPath = "DefaultStyles";

            /// <summary>
            /// Default Variation root path
            /// </summary>
            public const string DefaultVariationsRootPath = "ObjectVariations";

            /// <summary>
            /// Favorite properties root path
            /// </summary>
            public const string FavoritePropertiesRootPath = "FavoriteProperties";

            /// <summary>
            /// Action Templates root path
            /// </summary>
            public const string ActionTemplatesRootPath = "ActionTemplates";

            /// <summary>
            /// Sample Projects root path
            /// </summary>
            public const string SampleProjectsRootPath = "Sample Projects";

            /// <summary>
            /// Component library root path
            /// </summary>
            public const string ComponentLibraryRootPath = "ComponentLibrary";

            /// <summary>
            /// Component library default category path
            /// </summary>
            public const string ComponentLibraryDefaultCategoryPath = "ComponentLibrary\\Default";
            /// <summary>
            /// Screen Template root path
            /// </summary>
            public const string ScreenTemplatePath = "Screen Templates";

            /// <summary>
            /// Screen Template default path
            /// </summary>
            public const string ScreenTemplateDefaultPath = "Screen Templates\\Default";

            /// <summary>
            /// Project Third Party Folder Name
            /// </summary>
            public const string ThirdPartyFolderName = "Thirdparty";

            /// <summary>
            /// Project Extensions Folder Name
            /// </summary>
            public const string ExtensionsFolderName = "Extensions";

            /// <summary>
            /// assembly design component folder name
            /// </summary>
            public const string AssemblyDesignFolderName = "Design";

            #region Additional Utility Functions
            /// <summary>
            /// returns project directories
            /// </summary>
            /// <returns></returns>
            public static List<string> ProjectDirectories()
            {
                return new List<string>
                {
                    GraphicsFolderName,
                    OutputFolderName, 
                    GeneratedFolderName,
                    TempFolderName,
                    SymbolsFolderName,
                    BuildFilesFolderName,
                    SimulationFolderName,
                    ProjectFilesFolderName,
                    ReportsFolderName,
                    ReferencedAssemblyFolderName
                };
            }

            #endregion

            public static string WebSiteFolderName = "WEBSITE_FOLDER_NAME_PLACEHOLDER";
        
            #endregion
        }
        public static class EncodingConstants
        {
            /// <summary>
            /// File Name for storing the Character encoding(code page) list.
            /// </summary>
            public const string EncodingsListFileName = "Encodings.xml";

            /// <summary>
            /// Default Encoding  Code Page value.
            /// </summary>
            public static readonly int DefaultEncodingCodePage = System.Text.Encoding.UTF8.CodePage;
        }
    }
    namespace ApplicationFramework.Common.Constants
    {
        [Serializable]
        public static class EncryptionIvConstants
        {
            private static byte[] m_UserName =
            {
                0x67,
                0xcd,
                0x45,
                0x89,
                0x89,
                0xab,
                0xcd,
                0xef,
                0x01,
                0x23,
                0x45,
                0x67,
                0x01,
                0xab,
                0x23,
                0xef
            };

            public static byte[] UserName
            {
                get { return (byte[])m_UserName.Clone(); }
            }

            private static byte[] m_Password =
            {
                0xad,
                0xad,
                0xbe,
                0xef,
                0xed,
                0xfa,
                0x0d,
                0xfe,
                0xba,
                0xba,
                0xce,
                0xf0,
                0xde,
                0xca,
                0xfe,
                0xbe
            };

            public static byte[] Password
            {
                get { return (byte[])m_Password.Clone(); }
            }

            private static byte[] m_DomainLoginProviderSetting =
            {
                0x3c,
                0x51,
                0x9e,
                0x07,
                0xd4,
                0x62,
                0xb8,
                0x1f,
                0xa5,
                0x2e,
                0x93,
                0x48,
                0xc7,
                0x0b,
                0x76,
                0xe9
            };

            /// <summary>
            /// The IV under which the domain login settings (authority, client id, domain, ...) are obfuscated in the security file.
            /// </summary>
            public static byte[] DomainLoginProviderSetting
            {
                get { return (byte[])m_DomainLoginProviderSetting.Clone(); }
            }

            private static byte[] m_PasswordStrength =
            {
                0x5a, 0x17, 0xc3, 0x8e, 0x21, 0xf4, 0x6b, 0x90,
                0x0d, 0xb2, 0x7f, 0x36, 0xe8, 0x4c, 0x95, 0x1a
            };

            /// <summary>
            /// The IV under which the OPC UA server's password is obfuscated in the project.
            /// </summary>
            public static byte[] PasswordStrength
            {
                get { return (byte[])m_PasswordStrength.Clone(); }
            }
        }
    }
}
