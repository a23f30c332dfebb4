namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE tool windows and dialogs (about box, version info, welcome screen, debugger, reports, text library, symbol library) look up that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string AboutBox_Build {
            get {
                return ResourceManager.GetString("AboutBox_Build", resourceCulture);
            }
        }
        
        public static string AboutBox_LatestVersion {
            get {
                return ResourceManager.GetString("AboutBox_LatestVersion", resourceCulture);
            }
        }
        
        public static string AboutBox_Version {
            get {
                return ResourceManager.GetString("AboutBox_Version", resourceCulture);
            }
        }
        
        public static string ApplicationMustBeRestartedToFunction {
            get {
                return ResourceManager.GetString("ApplicationMustBeRestartedToFunction", resourceCulture);
            }
        }
        
        public static string ColumnFileName {
            get {
                return ResourceManager.GetString("ColumnFileName", resourceCulture);
            }
        }
        
        public static string ColumnFormat {
            get {
                return ResourceManager.GetString("ColumnFormat", resourceCulture);
            }
        }
        
        public static string ColumnHeaderName {
            get {
                return ResourceManager.GetString("ColumnHeaderName", resourceCulture);
            }
        }
        
        public static string Database {
            get {
                return ResourceManager.GetString("Database", resourceCulture);
            }
        }
        
        public static string DebuggerNotFoundCaption {
            get {
                return ResourceManager.GetString("DebuggerNotFoundCaption", resourceCulture);
            }
        }
        
        public static string DebuggerNotFoundMessage {
            get {
                return ResourceManager.GetString("DebuggerNotFoundMessage", resourceCulture);
            }
        }
        
        public static string DebuggerNotFoundMessageWithoutLink {
            get {
                return ResourceManager.GetString("DebuggerNotFoundMessageWithoutLink", resourceCulture);
            }
        }
        
        public static string DebuggerOptions {
            get {
                return ResourceManager.GetString("DebuggerOptions", resourceCulture);
            }
        }
        
        public static string DebuggingFailedCaption {
            get {
                return ResourceManager.GetString("DebuggingFailedCaption", resourceCulture);
            }
        }
        
        public static string DebuggingFailedMessage {
            get {
                return ResourceManager.GetString("DebuggingFailedMessage", resourceCulture);
            }
        }
        
        public static string DeleteText {
            get {
                return ResourceManager.GetString("DeleteText", resourceCulture);
            }
        }
        
        public static string DeleteTextGroup {
            get {
                return ResourceManager.GetString("DeleteTextGroup", resourceCulture);
            }
        }
        
        public static string Disclaimer {
            get {
                return ResourceManager.GetString("Disclaimer", resourceCulture);
            }
        }
        
        public static string FeatureConfigurationExpand {
            get {
                return ResourceManager.GetString("FeatureConfigurationExpand", resourceCulture);
            }
        }
        
        public static string FeatureConfigurationHide {
            get {
                return ResourceManager.GetString("FeatureConfigurationHide", resourceCulture);
            }
        }
        
        public static string GenericDriverEngineVersion {
            get {
                return ResourceManager.GetString("GenericDriverEngineVersion", resourceCulture);
            }
        }
        
        public static string MessageLibraryDesignerView_Public {
            get {
                return ResourceManager.GetString("MessageLibraryDesignerView_Public", resourceCulture);
            }
        }
        
        public static string Queries {
            get {
                return ResourceManager.GetString("Queries", resourceCulture);
            }
        }
        
        public static string Query {
            get {
                return ResourceManager.GetString("Query", resourceCulture);
            }
        }
        
        public static string QueryNameEmptyWhitespace {
            get {
                return ResourceManager.GetString("QueryNameEmptyWhitespace", resourceCulture);
            }
        }
        
        public static string QueryWithSameNameExist {
            get {
                return ResourceManager.GetString("QueryWithSameNameExist", resourceCulture);
            }
        }
        
        public static string ReportQuery_QueryTextValidationError {
            get {
                return ResourceManager.GetString("ReportQuery_QueryTextValidationError", resourceCulture);
            }
        }
        
        public static string ReportQuery_QueryTextValidationWhitespace {
            get {
                return ResourceManager.GetString("ReportQuery_QueryTextValidationWhitespace", resourceCulture);
            }
        }
        
        public static string ReportTemplateInsertFailedCaption {
            get {
                return ResourceManager.GetString("ReportTemplateInsertFailedCaption", resourceCulture);
            }
        }
        
        public static string ReportTemplateNotUniqueMessage {
            get {
                return ResourceManager.GetString("ReportTemplateNotUniqueMessage", resourceCulture);
            }
        }
        
        public static string ReportTemplateUpdateFailedCaption {
            get {
                return ResourceManager.GetString("ReportTemplateUpdateFailedCaption", resourceCulture);
            }
        }
        
        public static string Reports {
            get {
                return ResourceManager.GetString("Reports", resourceCulture);
            }
        }
        
        public static string StartupVersionInfoHeader {
            get {
                return ResourceManager.GetString("StartupVersionInfoHeader", resourceCulture);
            }
        }
        
        public static string TransitionGuide {
            get {
                return ResourceManager.GetString("TransitionGuide", resourceCulture);
            }
        }
        
        public static string WelcomeScreen_UploadFromTargetButton {
            get {
                return ResourceManager.GetString("WelcomeScreen_UploadFromTargetButton", resourceCulture);
            }
        }
        
        public static string WelcomeScreen_UploadFromTargetText {
            get {
                return ResourceManager.GetString("WelcomeScreen_UploadFromTargetText", resourceCulture);
            }
        }
        
        public static string AnimationTooLargePleaseReduce {
            get {
                return ResourceManager.GetString("AnimationTooLargePleaseReduce", resourceCulture);
            }
        }
        
        public static string FailedConvertToXaml {
            get {
                return ResourceManager.GetString("FailedConvertToXaml", resourceCulture);
            }
        }
        
        public static string FailedToCreateZipArchive {
            get {
                return ResourceManager.GetString("FailedToCreateZipArchive", resourceCulture);
            }
        }
        
        public static string FailedToCreateZipArchiveCouldNotFindSymbol {
            get {
                return ResourceManager.GetString("FailedToCreateZipArchiveCouldNotFindSymbol", resourceCulture);
            }
        }
        
        public static string FailedToRefreshSymbol {
            get {
                return ResourceManager.GetString("FailedToRefreshSymbol", resourceCulture);
            }
        }
        
        public static string FileNotAddedToComponentLibrary {
            get {
                return ResourceManager.GetString("FileNotAddedToComponentLibrary", resourceCulture);
            }
        }
        
        public static string ImportError {
            get {
                return ResourceManager.GetString("ImportError", resourceCulture);
            }
        }
        
        public static string AnimatedGifValidatorText {
            get {
                return ResourceManager.GetString("AnimatedGifValidatorText", resourceCulture);
            }
        }
    }
}
