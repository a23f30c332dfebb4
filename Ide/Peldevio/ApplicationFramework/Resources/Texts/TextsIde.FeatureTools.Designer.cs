namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the IDE's feature tools name that the other TextsIde files do not hold; looked up like theirs.
    /// </summary>
    public partial class TextsIde {
        
        public static string ConnectToOPCServerOnComputerFailedMessage {
            get {
                return ResourceManager.GetString("ConnectToOPCServerOnComputerFailedMessage", resourceCulture);
            }
        }
        
        public static string LeafNodeIsNotPrimitive {
            get {
                return ResourceManager.GetString("LeafNodeIsNotPrimitive", resourceCulture);
            }
        }
        
        public static string PrimitiveNodeWithPropertiesRemoved {
            get {
                return ResourceManager.GetString("PrimitiveNodeWithPropertiesRemoved", resourceCulture);
            }
        }
        
        public static string DoesNotImplementBaseType {
            get {
                return ResourceManager.GetString("DoesNotImplementBaseType", resourceCulture);
            }
        }
        
        public static string NodeIdBaseTypeListing {
            get {
                return ResourceManager.GetString("NodeIdBaseTypeListing", resourceCulture);
            }
        }
        
        public static string OnlySupportsValidationOf {
            get {
                return ResourceManager.GetString("OnlySupportsValidationOf", resourceCulture);
            }
        }
        
        public static string IsOfUnsupportedType {
            get {
                return ResourceManager.GetString("IsOfUnsupportedType", resourceCulture);
            }
        }
        
        public static string NamesNotUniqueFormat {
            get {
                return ResourceManager.GetString("NamesNotUniqueFormat", resourceCulture);
            }
        }
        
        public static string NodeIdentifierTypeUnsupported {
            get {
                return ResourceManager.GetString("NodeIdentifierTypeUnsupported", resourceCulture);
            }
        }
        
        public static string OpcuaClient {
            get {
                return ResourceManager.GetString("OpcuaClient", resourceCulture);
            }
        }
        
        public static string OpcUaServerSettingsPropertyPageTitle {
            get {
                return ResourceManager.GetString("OpcUaServerSettingsPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string WarningsDisplayed {
            get {
                return ResourceManager.GetString("WarningsDisplayed", resourceCulture);
            }
        }
        
        public static string ImportResultWarningNotification {
            get {
                return ResourceManager.GetString("ImportResultWarningNotification", resourceCulture);
            }
        }
        
        public static string TagAlreadyExistsInformation {
            get {
                return ResourceManager.GetString("TagAlreadyExistsInformation", resourceCulture);
            }
        }
        
        public static string ConflictResolveNotification {
            get {
                return ResourceManager.GetString("ConflictResolveNotification", resourceCulture);
            }
        }
        
        public static string ConflictsFound {
            get {
                return ResourceManager.GetString("ConflictsFound", resourceCulture);
            }
        }
        
        public static string ListType {
            get {
                return ResourceManager.GetString("ListType", resourceCulture);
            }
        }
        
        public static string ListTagMember {
            get {
                return ResourceManager.GetString("ListTagMember", resourceCulture);
            }
        }
        
        public static string DataLogger_ReservedNameMessage {
            get {
                return ResourceManager.GetString("DataLogger_ReservedNameMessage", resourceCulture);
            }
        }
        
        public static string InvalidLanguage {
            get {
                return ResourceManager.GetString("InvalidLanguage", resourceCulture);
            }
        }
        
        public static string KeyboardLayoutNotSupported {
            get {
                return ResourceManager.GetString("KeyboardLayoutNotSupported", resourceCulture);
            }
        }
        
        public static string AccessDeniedByServer {
            get {
                return ResourceManager.GetString("AccessDeniedByServer", resourceCulture);
            }
        }
        
        public static string AlarmServerFolderName {
            get {
                return ResourceManager.GetString("AlarmServerFolderName", resourceCulture);
            }
        }
        
        public static string AlarmViewerDefaultName {
            get {
                return ResourceManager.GetString("AlarmViewerDefaultName", resourceCulture);
            }
        }
        
        public static string AuditTrailFolderName {
            get {
                return ResourceManager.GetString("AuditTrailFolderName", resourceCulture);
            }
        }
        
        public static string ClickLogForMoreDetails {
            get {
                return ResourceManager.GetString("ClickLogForMoreDetails", resourceCulture);
            }
        }
        
        public static string ComPortItemHeader {
            get {
                return ResourceManager.GetString("ComPortItemHeader", resourceCulture);
            }
        }
        
        public static string ConverterUnableToCreateInstance {
            get {
                return ResourceManager.GetString("ConverterUnableToCreateInstance", resourceCulture);
            }
        }
        
        public static string CopyingTagConfiguration {
            get {
                return ResourceManager.GetString("CopyingTagConfiguration", resourceCulture);
            }
        }
        
        public static string CouldNotFindAMatchingConstructorOnClassOrDerivate {
            get {
                return ResourceManager.GetString("CouldNotFindAMatchingConstructorOnClassOrDerivate", resourceCulture);
            }
        }
        
        public static string DataExchangeOnValueChangeWarning {
            get {
                return ResourceManager.GetString("DataExchangeOnValueChangeWarning", resourceCulture);
            }
        }
        
        public static string DataItemUsageCounterTagsUsed {
            get {
                return ResourceManager.GetString("DataItemUsageCounterTagsUsed", resourceCulture);
            }
        }
        
        public static string DataLoggerDatabaseExportDescription {
            get {
                return ResourceManager.GetString("DataLoggerDatabaseExportDescription", resourceCulture);
            }
        }
        
        public static string DataLoggerFolderName {
            get {
                return ResourceManager.GetString("DataLoggerFolderName", resourceCulture);
            }
        }
        
        public static string DataLoggerGroupName {
            get {
                return ResourceManager.GetString("DataLoggerGroupName", resourceCulture);
            }
        }
        
        public static string DeprecatedTargetRecommendation {
            get {
                return ResourceManager.GetString("DeprecatedTargetRecommendation", resourceCulture);
            }
        }
        
        public static string DeprecatedTargetValidationError {
            get {
                return ResourceManager.GetString("DeprecatedTargetValidationError", resourceCulture);
            }
        }
        
        public static string DoesNotBelongToAGlobalDataitemOrIndexRegister {
            get {
                return ResourceManager.GetString("DoesNotBelongToAGlobalDataitemOrIndexRegister", resourceCulture);
            }
        }
        
        public static string EmailPropertyPage_PasswordDoNotMatch {
            get {
                return ResourceManager.GetString("EmailPropertyPage_PasswordDoNotMatch", resourceCulture);
            }
        }
        
        public static string EnableNotQualityAssuredGen2DriversFeature_Description {
            get {
                return ResourceManager.GetString("EnableNotQualityAssuredGen2DriversFeature_Description", resourceCulture);
            }
        }
        
        public static string EnableNotQualityAssuredGen2DriversFeature_FriendlyName {
            get {
                return ResourceManager.GetString("EnableNotQualityAssuredGen2DriversFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string EnableStorageProviderSelectionFeature_Description {
            get {
                return ResourceManager.GetString("EnableStorageProviderSelectionFeature_Description", resourceCulture);
            }
        }
        
        public static string EnableStorageProviderSelectionFeature_FriendlyName {
            get {
                return ResourceManager.GetString("EnableStorageProviderSelectionFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string ExportRecipeDescription {
            get {
                return ResourceManager.GetString("ExportRecipeDescription", resourceCulture);
            }
        }
        
        public static string ExtensionIsNotValid {
            get {
                return ResourceManager.GetString("ExtensionIsNotValid", resourceCulture);
            }
        }
        
        public static string GettingDataLoggersFromProject {
            get {
                return ResourceManager.GetString("GettingDataLoggersFromProject", resourceCulture);
            }
        }
        
        public static string ImportResultSuccessText {
            get {
                return ResourceManager.GetString("ImportResultSuccessText", resourceCulture);
            }
        }
        
        public static string ImportWasCompleted {
            get {
                return ResourceManager.GetString("ImportWasCompleted", resourceCulture);
            }
        }
        
        public static string ImportWasCompletedWithErrorsAndWarnings {
            get {
                return ResourceManager.GetString("ImportWasCompletedWithErrorsAndWarnings", resourceCulture);
            }
        }
        
        public static string InvalidPasswordMessage {
            get {
                return ResourceManager.GetString("InvalidPasswordMessage", resourceCulture);
            }
        }
        
        public static string InvalidRecipeArrayItemFormat {
            get {
                return ResourceManager.GetString("InvalidRecipeArrayItemFormat", resourceCulture);
            }
        }
        
        public static string InvalidRecipeArraySize {
            get {
                return ResourceManager.GetString("InvalidRecipeArraySize", resourceCulture);
            }
        }
        
        public static string InvalidUserInput_MessageBoxTitleFormat {
            get {
                return ResourceManager.GetString("InvalidUserInput_MessageBoxTitleFormat", resourceCulture);
            }
        }
        
        public static string Issuer {
            get {
                return ResourceManager.GetString("Issuer", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningActiveControllers {
            get {
                return ResourceManager.GetString("LimitValidationWarningActiveControllers", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningAlarmDbMaxRows {
            get {
                return ResourceManager.GetString("LimitValidationWarningAlarmDbMaxRows", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningAlarmItems {
            get {
                return ResourceManager.GetString("LimitValidationWarningAlarmItems", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningAlarmViewerRows {
            get {
                return ResourceManager.GetString("LimitValidationWarningAlarmViewerRows", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningDataLoggers {
            get {
                return ResourceManager.GetString("LimitValidationWarningDataLoggers", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningDbLogItems {
            get {
                return ResourceManager.GetString("LimitValidationWarningDbLogItems", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningDbMaxRows {
            get {
                return ResourceManager.GetString("LimitValidationWarningDbMaxRows", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningPollGroupInterval {
            get {
                return ResourceManager.GetString("LimitValidationWarningPollGroupInterval", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningScreenObjects {
            get {
                return ResourceManager.GetString("LimitValidationWarningScreenObjects", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningScreens {
            get {
                return ResourceManager.GetString("LimitValidationWarningScreens", resourceCulture);
            }
        }
        
        public static string LimitValidationWarningTags {
            get {
                return ResourceManager.GetString("LimitValidationWarningTags", resourceCulture);
            }
        }
        
        public static string MessageInfoOptions {
            get {
                return ResourceManager.GetString("MessageInfoOptions", resourceCulture);
            }
        }
        
        public static string NetworkInterfaceText {
            get {
                return ResourceManager.GetString("NetworkInterfaceText", resourceCulture);
            }
        }
        
        public static string NewContact {
            get {
                return ResourceManager.GetString("NewContact", resourceCulture);
            }
        }
        
        public static string NoMatchingEndpointOnOPCUAServer {
            get {
                return ResourceManager.GetString("NoMatchingEndpointOnOPCUAServer", resourceCulture);
            }
        }
        
        public static string NoRequirementInput {
            get {
                return ResourceManager.GetString("NoRequirementInput", resourceCulture);
            }
        }
        
        public static string NodeWasIgnoredBecauseBrowseName {
            get {
                return ResourceManager.GetString("NodeWasIgnoredBecauseBrowseName", resourceCulture);
            }
        }
        
        public static string NodesIgnoredReason {
            get {
                return ResourceManager.GetString("NodesIgnoredReason", resourceCulture);
            }
        }
        
        public static string NonSecureConnectionsAllowed {
            get {
                return ResourceManager.GetString("NonSecureConnectionsAllowed", resourceCulture);
            }
        }
        
        public static string NotSupported {
            get {
                return ResourceManager.GetString("NotSupported", resourceCulture);
            }
        }
        
        public static string OpcUaClientCommunicationSettingsPropertyPage_MaxItemsPerSubscription_ValidationError {
            get {
                return ResourceManager.GetString("OpcUaClientCommunicationSettingsPropertyPage_MaxItemsPerSubscription_ValidationError", resourceCulture);
            }
        }
        
        public static string OpcUaClientCommunicationSettingsPropertyPage_MaxSubscriptions_ValidationError {
            get {
                return ResourceManager.GetString("OpcUaClientCommunicationSettingsPropertyPage_MaxSubscriptions_ValidationError", resourceCulture);
            }
        }
        
        public static string OpcUaIdentifiersResetMessage {
            get {
                return ResourceManager.GetString("OpcUaIdentifiersResetMessage", resourceCulture);
            }
        }
        
        public static string OpcUaIdentifiersResetQuestion {
            get {
                return ResourceManager.GetString("OpcUaIdentifiersResetQuestion", resourceCulture);
            }
        }
        
        public static string OpcUaServerCertificateNotTrusted {
            get {
                return ResourceManager.GetString("OpcUaServerCertificateNotTrusted", resourceCulture);
            }
        }
        
        public static string OpcUaServerSettingsPropertyPage_Password {
            get {
                return ResourceManager.GetString("OpcUaServerSettingsPropertyPage_Password", resourceCulture);
            }
        }
        
        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        public static string OutputCyclicDependencies_Tag_0_Expression_1 {
            get {
                return ResourceManager.GetString("OutputCyclicDependencies_Tag_0_Expression_1", resourceCulture);
            }
        }
        
        public static string PasswordInsecureAccept {
            get {
                return ResourceManager.GetString("PasswordInsecureAccept", resourceCulture);
            }
        }
        
        public static string PasswordMaxStrengthToolTip {
            get {
                return ResourceManager.GetString("PasswordMaxStrengthToolTip", resourceCulture);
            }
        }
        
        public static string PasswordNoneAccept {
            get {
                return ResourceManager.GetString("PasswordNoneAccept", resourceCulture);
            }
        }
        
        public static string PasswordStrength {
            get {
                return ResourceManager.GetString("PasswordStrength", resourceCulture);
            }
        }
        
        public static string PasswordToolTip {
            get {
                return ResourceManager.GetString("PasswordToolTip", resourceCulture);
            }
        }
        
        public static string Password_InsecurePassword {
            get {
                return ResourceManager.GetString("Password_InsecurePassword", resourceCulture);
            }
        }
        
        public static string Password_NoPassword {
            get {
                return ResourceManager.GetString("Password_NoPassword", resourceCulture);
            }
        }
        
        public static string PleaseVerifyTheApplicationIsTrustedByTheServer {
            get {
                return ResourceManager.GetString("PleaseVerifyTheApplicationIsTrustedByTheServer", resourceCulture);
            }
        }
        
        public static string PleaseVerifyUsernameAndPassword {
            get {
                return ResourceManager.GetString("PleaseVerifyUsernameAndPassword", resourceCulture);
            }
        }
        
        public static string PreventDuplicateEventsFeature_Description {
            get {
                return ResourceManager.GetString("PreventDuplicateEventsFeature_Description", resourceCulture);
            }
        }
        
        public static string PreventDuplicateEventsFeature_FriendlyName {
            get {
                return ResourceManager.GetString("PreventDuplicateEventsFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string PrinterPropertyPage_PageWidth {
            get {
                return ResourceManager.GetString("PrinterPropertyPage_PageWidth", resourceCulture);
            }
        }
        
        public static string PublicKey {
            get {
                return ResourceManager.GetString("PublicKey", resourceCulture);
            }
        }
        
        public static string PublishTagNameAsNodeIdReminder {
            get {
                return ResourceManager.GetString("PublishTagNameAsNodeIdReminder", resourceCulture);
            }
        }
        
        public static string RecipeFolderName {
            get {
                return ResourceManager.GetString("RecipeFolderName", resourceCulture);
            }
        }
        
        public static string RecipeItemsNotConnectedToTag {
            get {
                return ResourceManager.GetString("RecipeItemsNotConnectedToTag", resourceCulture);
            }
        }
        
        public static string RecipeItemsNotMatching {
            get {
                return ResourceManager.GetString("RecipeItemsNotMatching", resourceCulture);
            }
        }
        
        public static string RecommendedToUseSntpTimeSynchForCloud {
            get {
                return ResourceManager.GetString("RecommendedToUseSntpTimeSynchForCloud", resourceCulture);
            }
        }
        
        public static string SMSPropertyPage_CodePage {
            get {
                return ResourceManager.GetString("SMSPropertyPage_CodePage", resourceCulture);
            }
        }
        
        public static string ServerIsConnectedAndRunning {
            get {
                return ResourceManager.GetString("ServerIsConnectedAndRunning", resourceCulture);
            }
        }
        
        public static string SignatureAlgorithm {
            get {
                return ResourceManager.GetString("SignatureAlgorithm", resourceCulture);
            }
        }
        
        public static string StorageProviderNotSupported {
            get {
                return ResourceManager.GetString("StorageProviderNotSupported", resourceCulture);
            }
        }
        
        public static string SystemRequirement_IPAddress_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_IPAddress_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirement_NetworkInterfaceText {
            get {
                return ResourceManager.GetString("SystemRequirement_NetworkInterfaceText", resourceCulture);
            }
        }
        
        public static string SystemRequirement_PrimaryDnsServer_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_PrimaryDnsServer_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirement_SecondaryDnsServer_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_SecondaryDnsServer_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirement_SubnetMask_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_SubnetMask_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirementsInformationIconText {
            get {
                return ResourceManager.GetString("SystemRequirementsInformationIconText", resourceCulture);
            }
        }
        
        public static string SystemRequirements_ApplicationCriteriaText_Part1 {
            get {
                return ResourceManager.GetString("SystemRequirements_ApplicationCriteriaText_Part1", resourceCulture);
            }
        }
        
        public static string SystemRequirements_ApplicationCriteriaText_Part2 {
            get {
                return ResourceManager.GetString("SystemRequirements_ApplicationCriteriaText_Part2", resourceCulture);
            }
        }
        
        public static string SystemRequirements_ApplicationCriteriaText_Part3 {
            get {
                return ResourceManager.GetString("SystemRequirements_ApplicationCriteriaText_Part3", resourceCulture);
            }
        }
        
        public static string SystemRequirements_EndOfRangeMustBeGreaterThanBeginning {
            get {
                return ResourceManager.GetString("SystemRequirements_EndOfRangeMustBeGreaterThanBeginning", resourceCulture);
            }
        }
        
        public static string SystemRequirements_InputTextNotValidPortNumber {
            get {
                return ResourceManager.GetString("SystemRequirements_InputTextNotValidPortNumber", resourceCulture);
            }
        }
        
        public static string TCPServerPortIntervalRequirementText {
            get {
                return ResourceManager.GetString("TCPServerPortIntervalRequirementText", resourceCulture);
            }
        }
        
        public static string TCPServerPortRequirementText {
            get {
                return ResourceManager.GetString("TCPServerPortRequirementText", resourceCulture);
            }
        }
        
        public static string Thumbprint {
            get {
                return ResourceManager.GetString("Thumbprint", resourceCulture);
            }
        }
        
        public static string TimeSynchronizationOption {
            get {
                return ResourceManager.GetString("TimeSynchronizationOption", resourceCulture);
            }
        }
        
        public static string ToAlarmItemDescription {
            get {
                return ResourceManager.GetString("ToAlarmItemDescription", resourceCulture);
            }
        }
        
        public static string TrendViewerValidationMessage {
            get {
                return ResourceManager.GetString("TrendViewerValidationMessage", resourceCulture);
            }
        }
        
        public static string TrustOPCUAservercertificate {
            get {
                return ResourceManager.GetString("TrustOPCUAservercertificate", resourceCulture);
            }
        }
        
        public static string UnableToConnectTo {
            get {
                return ResourceManager.GetString("UnableToConnectTo", resourceCulture);
            }
        }
        
        public static string UndoCreateAlarm {
            get {
                return ResourceManager.GetString("UndoCreateAlarm", resourceCulture);
            }
        }
        
        public static string UndoCreateAlarmBanner {
            get {
                return ResourceManager.GetString("UndoCreateAlarmBanner", resourceCulture);
            }
        }
        
        public static string UntrustedOPCUAServer {
            get {
                return ResourceManager.GetString("UntrustedOPCUAServer", resourceCulture);
            }
        }
        
        public static string UpdateSoftwareOptions {
            get {
                return ResourceManager.GetString("UpdateSoftwareOptions", resourceCulture);
            }
        }
        
        public static string UrlIsValid {
            get {
                return ResourceManager.GetString("UrlIsValid", resourceCulture);
            }
        }
        
        public static string UserNameMustNotBeEmpty {
            get {
                return ResourceManager.GetString("UserNameMustNotBeEmpty", resourceCulture);
            }
        }
        
        public static string UsingMethodIsOboslete {
            get {
                return ResourceManager.GetString("UsingMethodIsOboslete", resourceCulture);
            }
        }
        
        public static string ValidFrom {
            get {
                return ResourceManager.GetString("ValidFrom", resourceCulture);
            }
        }
        
        public static string ValidTo {
            get {
                return ResourceManager.GetString("ValidTo", resourceCulture);
            }
        }
        
        public static string ValidateMembersOutOfSynchErrorMessage {
            get {
                return ResourceManager.GetString("ValidateMembersOutOfSynchErrorMessage", resourceCulture);
            }
        }
        
        public static string ValidateTypeDoesNotExistErrorMessage {
            get {
                return ResourceManager.GetString("ValidateTypeDoesNotExistErrorMessage", resourceCulture);
            }
        }
        
        public static string ValidationErrorNumberOfAlarmItems {
            get {
                return ResourceManager.GetString("ValidationErrorNumberOfAlarmItems", resourceCulture);
            }
        }
        
        public static string ValidationErrorNumberOfControllers {
            get {
                return ResourceManager.GetString("ValidationErrorNumberOfControllers", resourceCulture);
            }
        }
        
        public static string ValidationErrorNumberOfScreens {
            get {
                return ResourceManager.GetString("ValidationErrorNumberOfScreens", resourceCulture);
            }
        }
        
        public static string ValidationErrorNumberOfTags {
            get {
                return ResourceManager.GetString("ValidationErrorNumberOfTags", resourceCulture);
            }
        }
        
        public static string VerifyThat {
            get {
                return ResourceManager.GetString("VerifyThat", resourceCulture);
            }
        }
        
        public static string WarningNonVolatileSystemTagsFound {
            get {
                return ResourceManager.GetString("WarningNonVolatileSystemTagsFound", resourceCulture);
            }
        }
        
        public static string WebServerSettingsPropertyPage_PasswordLabel {
            get {
                return ResourceManager.GetString("WebServerSettingsPropertyPage_PasswordLabel", resourceCulture);
            }
        }
        
        public static string WordWrapAdjustFeature_Description {
            get {
                return ResourceManager.GetString("WordWrapAdjustFeature_Description", resourceCulture);
            }
        }
        
        public static string WordWrapAdjustFeature_FriendlyName {
            get {
                return ResourceManager.GetString("WordWrapAdjustFeature_FriendlyName", resourceCulture);
            }
        }
        
        public static string SystemRequirements_AvailableSerialPortsWillBeReserved {
            get {
                return ResourceManager.GetString("SystemRequirements_AvailableSerialPortsWillBeReserved", resourceCulture);
            }
        }
        
        public static string Error_InfoMustBeTypeOfSystemTagInfo {
            get {
                return ResourceManager.GetString("Error_InfoMustBeTypeOfSystemTagInfo", resourceCulture);
            }
        }
        
        public static string Error_SystemTag_SystemTagAlreadyRegistered {
            get {
                return ResourceManager.GetString("Error_SystemTag_SystemTagAlreadyRegistered", resourceCulture);
            }
        }
        
        public static string Error_SystemTag_CannotCreateNotRegitsteredSystemTag {
            get {
                return ResourceManager.GetString("Error_SystemTag_CannotCreateNotRegitsteredSystemTag", resourceCulture);
            }
        }
        
        public static string Attribute {
            get {
                return ResourceManager.GetString("Attribute", resourceCulture);
            }
        }
        
        public static string ChangeCacheAllScreensConfirmationMessage {
            get {
                return ResourceManager.GetString("ChangeCacheAllScreensConfirmationMessage", resourceCulture);
            }
        }
        
        public static string DisableStructuredTags {
            get {
                return ResourceManager.GetString("DisableStructuredTags", resourceCulture);
            }
        }
        
        public static string DisablingCacheOnAllScreens {
            get {
                return ResourceManager.GetString("DisablingCacheOnAllScreens", resourceCulture);
            }
        }
        
        public static string EnableStructuredTags {
            get {
                return ResourceManager.GetString("EnableStructuredTags", resourceCulture);
            }
        }
        
        public static string EnablingCacheOnAllScreens {
            get {
                return ResourceManager.GetString("EnablingCacheOnAllScreens", resourceCulture);
            }
        }
        
        public static string LanguageChangeNeedsReferenceUpdate {
            get {
                return ResourceManager.GetString("LanguageChangeNeedsReferenceUpdate", resourceCulture);
            }
        }
        
        public static string LimitedFunctionalityConfirmation {
            get {
                return ResourceManager.GetString("LimitedFunctionalityConfirmation", resourceCulture);
            }
        }
        
        public static string RegistrationFailedCaption {
            get {
                return ResourceManager.GetString("RegistrationFailedCaption", resourceCulture);
            }
        }
        
        public static string RegistrationJumpLink {
            get {
                return ResourceManager.GetString("RegistrationJumpLink", resourceCulture);
            }
        }
        
        public static string Registration_ActivatingProduct {
            get {
                return ResourceManager.GetString("Registration_ActivatingProduct", resourceCulture);
            }
        }
        
        public static string Registration_ErrorDueToHardwareMismatch {
            get {
                return ResourceManager.GetString("Registration_ErrorDueToHardwareMismatch", resourceCulture);
            }
        }
        
        public static string Registration_ErrorDueToInvalidKey {
            get {
                return ResourceManager.GetString("Registration_ErrorDueToInvalidKey", resourceCulture);
            }
        }
        
        public static string Registration_ErrorDueToRemoteConnection {
            get {
                return ResourceManager.GetString("Registration_ErrorDueToRemoteConnection", resourceCulture);
            }
        }
        
        public static string Registration_ErrorDueToTamperedSystemTime {
            get {
                return ResourceManager.GetString("Registration_ErrorDueToTamperedSystemTime", resourceCulture);
            }
        }
        
        public static string Registration_ErrorDueToValidKeyForUnknownProduct {
            get {
                return ResourceManager.GetString("Registration_ErrorDueToValidKeyForUnknownProduct", resourceCulture);
            }
        }
        
        public static string Registration_FingerprintFailed {
            get {
                return ResourceManager.GetString("Registration_FingerprintFailed", resourceCulture);
            }
        }
        
        public static string Registration_InvalidLicenseCaption {
            get {
                return ResourceManager.GetString("Registration_InvalidLicenseCaption", resourceCulture);
            }
        }
        
        public static string Registration_LicenseServerError {
            get {
                return ResourceManager.GetString("Registration_LicenseServerError", resourceCulture);
            }
        }
        
        public static string Registration_LicenseValidationError {
            get {
                return ResourceManager.GetString("Registration_LicenseValidationError", resourceCulture);
            }
        }
        
        public static string Registration_ProductKeyActivationError {
            get {
                return ResourceManager.GetString("Registration_ProductKeyActivationError", resourceCulture);
            }
        }
        
        public static string Registration_TrialText {
            get {
                return ResourceManager.GetString("Registration_TrialText", resourceCulture);
            }
        }
        
        public static string RemoveTextIdBindingQuestion {
            get {
                return ResourceManager.GetString("RemoveTextIdBindingQuestion", resourceCulture);
            }
        }
        
        public static string RemovingTextIds {
            get {
                return ResourceManager.GetString("RemovingTextIds", resourceCulture);
            }
        }
        
        public static string ScriptWarningsBehavior_Error {
            get {
                return ResourceManager.GetString("ScriptWarningsBehavior_Error", resourceCulture);
            }
        }
        
        public static string ScriptWarningsBehavior_Ignore {
            get {
                return ResourceManager.GetString("ScriptWarningsBehavior_Ignore", resourceCulture);
            }
        }
        
        public static string ScriptWarningsBehavior_Show {
            get {
                return ResourceManager.GetString("ScriptWarningsBehavior_Show", resourceCulture);
            }
        }
        
        public static string SecurityGroupRemovalInfo {
            get {
                return ResourceManager.GetString("SecurityGroupRemovalInfo", resourceCulture);
            }
        }
        
        public static string SecurityGroupRemovalInfoTitle {
            get {
                return ResourceManager.GetString("SecurityGroupRemovalInfoTitle", resourceCulture);
            }
        }
        
        public static string StructuredTagsRemoval {
            get {
                return ResourceManager.GetString("StructuredTagsRemoval", resourceCulture);
            }
        }
        
        public static string SystemRequirement_PowerSavingDisplayTimeout_Text {
            get {
                return ResourceManager.GetString("SystemRequirement_PowerSavingDisplayTimeout_Text", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_FieldRequired {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_FieldRequired", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_InvalidServerAddress {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_InvalidServerAddress", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_InvalidUpdateInterval {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_InvalidUpdateInterval", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_LanA {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_LanA", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_LanB {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_LanB", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_NoTcpPortConfigured {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_NoTcpPortConfigured", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_NoUdpPortConfigured {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_NoUdpPortConfigured", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_TcpServerPort {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_TcpServerPort", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_UdpServerPort {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_UdpServerPort", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_ValidationErrorMessage {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_ValidationErrorMessage", resourceCulture);
            }
        }
        
        public static string SystemRequirementsPage_ValidationErrorTitle {
            get {
                return ResourceManager.GetString("SystemRequirementsPage_ValidationErrorTitle", resourceCulture);
            }
        }
        
        public static string SystemRequirements_ImportOldSystemSettings {
            get {
                return ResourceManager.GetString("SystemRequirements_ImportOldSystemSettings", resourceCulture);
            }
        }
        
        public static string SystemRequirements_ImportOldSystemSettingsOverwrite {
            get {
                return ResourceManager.GetString("SystemRequirements_ImportOldSystemSettingsOverwrite", resourceCulture);
            }
        }
        
        public static string Tags {
            get {
                return ResourceManager.GetString("Tags", resourceCulture);
            }
        }
        
        public static string UnableConnectController {
            get {
                return ResourceManager.GetString("UnableConnectController", resourceCulture);
            }
        }
        
        public static string UnableToRead {
            get {
                return ResourceManager.GetString("UnableToRead", resourceCulture);
            }
        }
        
        public static string ZeroOrNonNegativeNumber {
            get {
                return ResourceManager.GetString("ZeroOrNonNegativeNumber", resourceCulture);
            }
        }
            public static string RemovedUnusedTagsConfirmationText {
            get {
                return ResourceManager.GetString("RemovedUnusedTagsConfirmationText", resourceCulture);
            }
        }
        
        public static string UnusedTagsDialog_Title {
            get {
                return ResourceManager.GetString("UnusedTagsDialog_Title", resourceCulture);
            }
        }
        
        public static string CheckingProject {
            get {
                return ResourceManager.GetString("CheckingProject", resourceCulture);
            }
        }
        
        public static string ErrorMessageOnImportOfTagsWithUnsupportedDataTypes {
            get {
                return ResourceManager.GetString("ErrorMessageOnImportOfTagsWithUnsupportedDataTypes", resourceCulture);
            }
        }
        
        public static string InvalidTagImportItemIgnored {
            get {
                return ResourceManager.GetString("InvalidTagImportItemIgnored", resourceCulture);
            }
        }
        
        public static string OpcClassicExportControllerNotSupported {
            get {
                return ResourceManager.GetString("OpcClassicExportControllerNotSupported", resourceCulture);
            }
        }
        
        public static string TerminalChangeOpcClassicExportTags {
            get {
                return ResourceManager.GetString("TerminalChangeOpcClassicExportTags", resourceCulture);
            }
        }
        
        public static string PollGroups {
            get {
                return ResourceManager.GetString("PollGroups", resourceCulture);
            }
        }
        
        public static string PollGroups_Group1Interval {
            get {
                return ResourceManager.GetString("PollGroups_Group1Interval", resourceCulture);
            }
        }
        
        public static string PollGroups_Group2Interval {
            get {
                return ResourceManager.GetString("PollGroups_Group2Interval", resourceCulture);
            }
        }
        
        public static string PollGroups_Group8Interval {
            get {
                return ResourceManager.GetString("PollGroups_Group8Interval", resourceCulture);
            }
        }
        
        public static string PollGroups_Group64Interval {
            get {
                return ResourceManager.GetString("PollGroups_Group64Interval", resourceCulture);
            }
        }
        
        public static string PollGroups_Group65Interval {
            get {
                return ResourceManager.GetString("PollGroups_Group65Interval", resourceCulture);
            }
        }
        
        public static string AssetBrowser {
            get {
                return ResourceManager.GetString("AssetBrowser", resourceCulture);
            }
        }
        
        public static string AssetBrowserCachedReads {
            get {
                return ResourceManager.GetString("AssetBrowserCachedReads", resourceCulture);
            }
        }
        
        public static string Title_DataOptimization {
            get {
                return ResourceManager.GetString("Title_DataOptimization", resourceCulture);
            }
        }
    }
}
