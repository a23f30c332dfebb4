/*
 * Provides read-only static string properties, each returning the text stored under one fixed key,
 * looked up through the class's ResourceManager with the resourceCulture field. The only state the
 * properties share is those two members, which they read and never change. No property depends on
 * another, so they can be read in any order and any number of times. The members run in
 * alphabetical order of name, ignoring case, and each property name is spelled the same as its key
 * literal.
 */
namespace Peldevio.ApplicationFramework.Resources.Texts {
    public partial class TextsIde {
        
        /// <summary>
        /// Every getter here has this same shape: one call to ResourceManager.GetString with a
        /// fixed key and resourceCulture, returning whatever that call yields. Nothing is cached in
        /// a field, so two reads can return different text if resourceCulture or the loaded
        /// resources change between them.
        /// </summary>
        public static string HotSpotAdorner_ChangingText {
            get {
                // Only this literal decides which entry is fetched. The property name plays no
                // part in the lookup, so renaming the property keeps the text, while editing the
                // literal points the getter at another entry or at none.
                return ResourceManager.GetString("HotSpotAdorner_ChangingText", resourceCulture);
            }
        }
        
        /// <summary>
        /// With the standard .NET ResourceManager, a key that has no entry in the requested culture
        /// or any of its parent cultures yields null instead of throwing. A caller that
        /// concatenates, formats or measures this text should therefore be ready for null.
        /// </summary>
        public static string IInformationDesignerImportServiceCouldNotBeFound {
            get {
                return ResourceManager.GetString("IInformationDesignerImportServiceCouldNotBeFound", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property is static and get-only, so it needs no instance and text cannot be replaced
        /// through it. Different wording means editing the resource entry, not this code.
        /// </summary>
        public static string ImageGridValidationErrorMessage {
            get {
                return ResourceManager.GetString("ImageGridValidationErrorMessage", resourceCulture);
            }
        }
        
        /// <summary>
        /// When resourceCulture is null, the standard ResourceManager resolves the entry for the
        /// calling thread's current UI culture. The same getter can then return different languages
        /// on threads with different UI cultures.
        /// </summary>
        public static string Import {
            get {
                return ResourceManager.GetString("Import", resourceCulture);
            }
        }
        
        /// <summary>
        /// Under default ResourceManager settings, keys are matched exactly as written, including
        /// letter case, so an entry named with different capitalisation is not found by this
        /// literal.
        /// </summary>
        public static string ImportAddressBook {
            get {
                return ResourceManager.GetString("ImportAddressBook", resourceCulture);
            }
        }
        
        /// <summary>
        /// ImportButtonCaption and ImportDialog_ImportButtonText are separate keys looked up
        /// independently. They can hold different wording, and changing one entry leaves the other
        /// untouched.
        /// </summary>
        public static string ImportButtonCaption {
            get {
                return ResourceManager.GetString("ImportButtonCaption", resourceCulture);
            }
        }
        
        public static string ImportCanceled {
            get {
                return ResourceManager.GetString("ImportCanceled", resourceCulture);
            }
        }
        
        public static string ImportCompleted {
            get {
                return ResourceManager.GetString("ImportCompleted", resourceCulture);
            }
        }
        
        /// <summary>
        /// This shows the alphabetical ordering at work: ImportCompleted comes before
        /// ImportControls because the names first differ at p versus t. Placing new entries by the
        /// same rule keeps related keys next to each other.
        /// </summary>
        public static string ImportControls {
            get {
                return ResourceManager.GetString("ImportControls", resourceCulture);
            }
        }
        
        public static string ImportDesignerTagsVerification {
            get {
                return ResourceManager.GetString("ImportDesignerTagsVerification", resourceCulture);
            }
        }
        
        public static string ImportDesignerTagsVerificationHeader {
            get {
                return ResourceManager.GetString("ImportDesignerTagsVerificationHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// The ImportDialog_ prefix is just part of each key string, not a namespace or nested
        /// type. The run from here down to ImportDialog_WindowTitleTexts is grouped only because
        /// the members are sorted by name.
        /// </summary>
        public static string ImportDialog_AddressHeader {
            get {
                return ResourceManager.GetString("ImportDialog_AddressHeader", resourceCulture);
            }
        }
        
        public static string ImportDialog_AllFilesFilter {
            get {
                return ResourceManager.GetString("ImportDialog_AllFilesFilter", resourceCulture);
            }
        }
        
        public static string ImportDialog_BindFileColumnToTagColumn {
            get {
                return ResourceManager.GetString("ImportDialog_BindFileColumnToTagColumn", resourceCulture);
            }
        }
        
        public static string ImportDialog_CancelButtonText {
            get {
                return ResourceManager.GetString("ImportDialog_CancelButtonText", resourceCulture);
            }
        }
        
        public static string ImportDialog_ColumnHeaderToolTip {
            get {
                return ResourceManager.GetString("ImportDialog_ColumnHeaderToolTip", resourceCulture);
            }
        }
        
        /// <summary>
        /// ColumnSeparatorComma, ColumnSeparatorLabel, ColumnSeparatorSemiColon and
        /// ColumnSeparatorTab are plain text lookups like the rest. No separator character is
        /// defined by this code, only the strings stored under these keys.
        /// </summary>
        public static string ImportDialog_ColumnSeparatorComma {
            get {
                return ResourceManager.GetString("ImportDialog_ColumnSeparatorComma", resourceCulture);
            }
        }
        
        public static string ImportDialog_ColumnSeparatorLabel {
            get {
                return ResourceManager.GetString("ImportDialog_ColumnSeparatorLabel", resourceCulture);
            }
        }
        
        public static string ImportDialog_ColumnSeparatorSemiColon {
            get {
                return ResourceManager.GetString("ImportDialog_ColumnSeparatorSemiColon", resourceCulture);
            }
        }
        
        public static string ImportDialog_ColumnSeparatorTab {
            get {
                return ResourceManager.GetString("ImportDialog_ColumnSeparatorTab", resourceCulture);
            }
        }
        
        public static string ImportDialog_FileColumnsPreview {
            get {
                return ResourceManager.GetString("ImportDialog_FileColumnsPreview", resourceCulture);
            }
        }
        
        public static string ImportDialog_FilenameLabel {
            get {
                return ResourceManager.GetString("ImportDialog_FilenameLabel", resourceCulture);
            }
        }
        
        public static string ImportDialog_ImportButtonText {
            get {
                return ResourceManager.GetString("ImportDialog_ImportButtonText", resourceCulture);
            }
        }
        
        public static string ImportDialog_MappingError {
            get {
                return ResourceManager.GetString("ImportDialog_MappingError", resourceCulture);
            }
        }
        
        public static string ImportDialog_ModuleLabel {
            get {
                return ResourceManager.GetString("ImportDialog_ModuleLabel", resourceCulture);
            }
        }
        
        public static string ImportDialog_MoreSettings {
            get {
                return ResourceManager.GetString("ImportDialog_MoreSettings", resourceCulture);
            }
        }
        
        public static string ImportDialog_PropertyMustBeUsed {
            get {
                return ResourceManager.GetString("ImportDialog_PropertyMustBeUsed", resourceCulture);
            }
        }
        
        public static string ImportDialog_PropertyUsedMoreThanOnce {
            get {
                return ResourceManager.GetString("ImportDialog_PropertyUsedMoreThanOnce", resourceCulture);
            }
        }
        
        /// <summary>
        /// SavedSettingsFilter sorts before SaveSettingsTitle because "Saved" and "SaveS" first
        /// differ at d versus s when case is ignored.
        /// </summary>
        public static string ImportDialog_SavedSettingsFilter {
            get {
                return ResourceManager.GetString("ImportDialog_SavedSettingsFilter", resourceCulture);
            }
        }
        
        public static string ImportDialog_SaveSettingsTitle {
            get {
                return ResourceManager.GetString("ImportDialog_SaveSettingsTitle", resourceCulture);
            }
        }
        
        public static string ImportDialog_SaveTemplateButton {
            get {
                return ResourceManager.GetString("ImportDialog_SaveTemplateButton", resourceCulture);
            }
        }
        
        public static string ImportDialog_SaveTemplateButtonTooltip {
            get {
                return ResourceManager.GetString("ImportDialog_SaveTemplateButtonTooltip", resourceCulture);
            }
        }
        
        public static string ImportDialog_SelectAllCheckBox {
            get {
                return ResourceManager.GetString("ImportDialog_SelectAllCheckBox", resourceCulture);
            }
        }
        
        public static string ImportDialog_SkipOfColumn {
            get {
                return ResourceManager.GetString("ImportDialog_SkipOfColumn", resourceCulture);
            }
        }
        
        public static string ImportDialog_StartImportRowLabel {
            get {
                return ResourceManager.GetString("ImportDialog_StartImportRowLabel", resourceCulture);
            }
        }
        
        public static string ImportDialog_TagNameHeader {
            get {
                return ResourceManager.GetString("ImportDialog_TagNameHeader", resourceCulture);
            }
        }
        
        /// <summary>
        /// ImportDialog_WindowTitle and its Alarms, Tags and Texts variants are four distinct keys.
        /// Reading one never falls back to another, so a missing variant entry is not filled from
        /// the plain title.
        /// </summary>
        public static string ImportDialog_WindowTitle {
            get {
                return ResourceManager.GetString("ImportDialog_WindowTitle", resourceCulture);
            }
        }
        
        public static string ImportDialog_WindowTitleAlarms {
            get {
                return ResourceManager.GetString("ImportDialog_WindowTitleAlarms", resourceCulture);
            }
        }
        
        public static string ImportDialog_WindowTitleTags {
            get {
                return ResourceManager.GetString("ImportDialog_WindowTitleTags", resourceCulture);
            }
        }
        
        public static string ImportDialog_WindowTitleTexts {
            get {
                return ResourceManager.GetString("ImportDialog_WindowTitleTexts", resourceCulture);
            }
        }
        
        /// <summary>
        /// This key and ImportDialog_WindowTitleTags have similar names but are separate entries.
        /// Each literal must match its own resource name, and editing either entry does not affect
        /// the other. In this file's ordering it lands after ImportDialog_WindowTitleTexts, because
        /// the underscore sorts before letters.
        /// </summary>
        public static string ImportDialogTags_WindowTitle {
            get {
                return ResourceManager.GetString("ImportDialogTags_WindowTitle", resourceCulture);
            }
        }
        
        public static string ImportedItems {
            get {
                return ResourceManager.GetString("ImportedItems", resourceCulture);
            }
        }
        
        public static string ImportExportNameConflict {
            get {
                return ResourceManager.GetString("ImportExportNameConflict", resourceCulture);
            }
        }
        
        public static string ImportExportNameConflictMessage {
            get {
                return ResourceManager.GetString("ImportExportNameConflictMessage", resourceCulture);
            }
        }
        
        public static string ImportFailedToOpenFile {
            get {
                return ResourceManager.GetString("ImportFailedToOpenFile", resourceCulture);
            }
        }
        
        public static string ImportFailure {
            get {
                return ResourceManager.GetString("ImportFailure", resourceCulture);
            }
        }
        
        public static string ImportFromFailed {
            get {
                return ResourceManager.GetString("ImportFromFailed", resourceCulture);
            }
        }
        
        public static string ImportingFile {
            get {
                return ResourceManager.GetString("ImportingFile", resourceCulture);
            }
        }
        
        public static string ImportingTags {
            get {
                return ResourceManager.GetString("ImportingTags", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like the ImportDialog_ entries, the ImportLocation_ prefix belongs to the key text
        /// itself. The ten members from here through ImportLocation_SolutionNameLabel are grouped
        /// by sort order alone.
        /// </summary>
        public static string ImportLocation_BrowseButton {
            get {
                return ResourceManager.GetString("ImportLocation_BrowseButton", resourceCulture);
            }
        }
        
        public static string ImportLocation_BrowseProjectButton {
            get {
                return ResourceManager.GetString("ImportLocation_BrowseProjectButton", resourceCulture);
            }
        }
        
        public static string ImportLocation_FileLabel {
            get {
                return ResourceManager.GetString("ImportLocation_FileLabel", resourceCulture);
            }
        }
        
        public static string ImportLocation_ImportProject {
            get {
                return ResourceManager.GetString("ImportLocation_ImportProject", resourceCulture);
            }
        }
        
        public static string ImportLocation_LocationLabel {
            get {
                return ResourceManager.GetString("ImportLocation_LocationLabel", resourceCulture);
            }
        }
        
        public static string ImportLocation_NameLabel {
            get {
                return ResourceManager.GetString("ImportLocation_NameLabel", resourceCulture);
            }
        }
        
        public static string ImportLocation_SaveProject {
            get {
                return ResourceManager.GetString("ImportLocation_SaveProject", resourceCulture);
            }
        }
        
        public static string ImportLocation_SelectNameAndLocation {
            get {
                return ResourceManager.GetString("ImportLocation_SelectNameAndLocation", resourceCulture);
            }
        }
        
        public static string ImportLocation_SelectProject {
            get {
                return ResourceManager.GetString("ImportLocation_SelectProject", resourceCulture);
            }
        }
        
        public static string ImportLocation_SolutionNameLabel {
            get {
                return ResourceManager.GetString("ImportLocation_SolutionNameLabel", resourceCulture);
            }
        }
        
        public static string ImportLogFinishedMessage {
            get {
                return ResourceManager.GetString("ImportLogFinishedMessage", resourceCulture);
            }
        }
        
        public static string ImportLogStartedMessage {
            get {
                return ResourceManager.GetString("ImportLogStartedMessage", resourceCulture);
            }
        }
        
        public static string ImportOfFailed {
            get {
                return ResourceManager.GetString("ImportOfFailed", resourceCulture);
            }
        }
        
        public static string ImportResult {
            get {
                return ResourceManager.GetString("ImportResult", resourceCulture);
            }
        }
        
        public static string ImportScreen {
            get {
                return ResourceManager.GetString("ImportScreen", resourceCulture);
            }
        }
        
        public static string ImportScreenSuccessMessage {
            get {
                return ResourceManager.GetString("ImportScreenSuccessMessage", resourceCulture);
            }
        }
        
        public static string ImportScreenTagsVerification {
            get {
                return ResourceManager.GetString("ImportScreenTagsVerification", resourceCulture);
            }
        }
        
        public static string ImportScreenTagsVerificationHeader {
            get {
                return ResourceManager.GetString("ImportScreenTagsVerificationHeader", resourceCulture);
            }
        }
        
        public static string ImportSuccess {
            get {
                return ResourceManager.GetString("ImportSuccess", resourceCulture);
            }
        }
        
        public static string ImportTranslationsItemsNotImported {
            get {
                return ResourceManager.GetString("ImportTranslationsItemsNotImported", resourceCulture);
            }
        }
        
        public static string ImportUserAccounts {
            get {
                return ResourceManager.GetString("ImportUserAccounts", resourceCulture);
            }
        }
        
        public static string ImportUserAccountsDescription {
            get {
                return ResourceManager.GetString("ImportUserAccountsDescription", resourceCulture);
            }
        }
        
        public static string ImportViewLogFile {
            get {
                return ResourceManager.GetString("ImportViewLogFile", resourceCulture);
            }
        }
        
        /// <summary>
        /// Long keys are resolved the same way as short ones; the literal must still equal the
        /// entry name character for character, with no trimming or normalisation in this getter.
        /// </summary>
        public static string ImpossibleToLoadScreenManualEditingOfScreenFileNeeded {
            get {
                return ResourceManager.GetString("ImpossibleToLoadScreenManualEditingOfScreenFileNeeded", resourceCulture);
            }
        }
        
        /// <summary>
        /// IncreaseFontSizeUndoText, ItalicUndoText, LimitNumberOfCharactersUndoText and
        /// LockAspectRatioUndoText share a suffix, but nothing in this class ties them together.
        /// Each is an unrelated single lookup.
        /// </summary>
        public static string IncreaseFontSizeUndoText {
            get {
                return ResourceManager.GetString("IncreaseFontSizeUndoText", resourceCulture);
            }
        }
        
        public static string IncrementAnalog {
            get {
                return ResourceManager.GetString("IncrementAnalog", resourceCulture);
            }
        }
        
        public static string IncrementAnalogDescription {
            get {
                return ResourceManager.GetString("IncrementAnalogDescription", resourceCulture);
            }
        }
        
        public static string IndicatorColorPropertyPageTitle {
            get {
                return ResourceManager.GetString("IndicatorColorPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string Information {
            get {
                return ResourceManager.GetString("Information", resourceCulture);
            }
        }
        
        /// <summary>
        /// The InformationDesignerDynamic entries run alphabetically from Alignment to ZeroFill.
        /// Each is its own key, and a missing one affects only the caller that reads that property.
        /// </summary>
        public static string InformationDesignerDynamicAlignment {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicAlignment", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicAngle {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicAngle", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicArcColor {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicArcColor", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicArcLimit {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicArcLimit", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicAspectRatio {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicAspectRatio", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicBlockNumber {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicBlockNumber", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicBorderStyle {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicBorderStyle", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicBox {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicBox", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicButtonColor {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicButtonColor", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicButtonStyle {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicButtonStyle", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicColorCurve {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicColorCurve", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicDate {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicDate", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicDayOfWeek {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicDayOfWeek", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicDecimals {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicDecimals", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicDirection {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicDirection", resourceCulture);
            }
        }
        
        /// <summary>
        /// EnabledOperatorInputNumber and EnableOperatorAcknowledge differ by "Enabled" versus
        /// "Enable". Each literal is used exactly as written, so both spellings must stay as they
        /// are to keep matching their entries. The sort puts this one first because d precedes O
        /// when case is ignored.
        /// </summary>
        public static string InformationDesignerDynamicEnabledOperatorInputNumber {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicEnabledOperatorInputNumber", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicEnableOperatorAcknowledge {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicEnableOperatorAcknowledge", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicFill {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicFill", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicFont {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicFont", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicFontEffects {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicFontEffects", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicGain {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicGain", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicGainCurve {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicGainCurve", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicGrid {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicGrid", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicGridColor {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicGridColor", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicIndicator {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicIndicator", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicLibraryNumber {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicLibraryNumber", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicListLineNo {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicListLineNo", resourceCulture);
            }
        }
        
        /// <summary>
        /// ManeuverableMaximum, ManeuverableMinimum, Max and Min are four independent keys. Max and
        /// Min follow the Maneuverable pair because "Man" sorts before "Max".
        /// </summary>
        public static string InformationDesignerDynamicManeuverableMaximum {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicManeuverableMaximum", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicManeuverableMinimum {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicManeuverableMinimum", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicMax {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicMax", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicMin {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicMin", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicNeedleColor {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicNeedleColor", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicOffset {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicOffset", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicOffsetCurve {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicOffsetCurve", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicOperatorInput {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicOperatorInput", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicPositions {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicPositions", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicRadius {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicRadius", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicScale {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicScale", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicScaleColor {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicScaleColor", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicScaleDivision {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicScaleDivision", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicScaleTicks {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicScaleTicks", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicSecurityLevel {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicSecurityLevel", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicShowActive {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicShowActive", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicShowDate {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicShowDate", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicShowDayOfWeek {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicShowDayOfWeek", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicShowRepeatCount {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicShowRepeatCount", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicShowSymbol {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicShowSymbol", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicShowTime {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicShowTime", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicSymbol {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicSymbol", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicSymbolNumber {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicSymbolNumber", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicSymbolPosition {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicSymbolPosition", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicTextOff {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicTextOff", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicTextOn {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicTextOn", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicTextPosition {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicTextPosition", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicTextRow {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicTextRow", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicThick {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicThick", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicTime {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicTime", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicTimeRange {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicTimeRange", resourceCulture);
            }
        }
        
        /// <summary>
        /// XEnd, XStart, YEnd and YStart are separate entries. End sorts before Start, which is why
        /// each End property appears above its Start counterpart.
        /// </summary>
        public static string InformationDesignerDynamicXEnd {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicXEnd", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicXStart {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicXStart", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicYEnd {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicYEnd", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicYStart {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicYStart", resourceCulture);
            }
        }
        
        public static string InformationDesignerDynamicZeroFill {
            get {
                return ResourceManager.GetString("InformationDesignerDynamicZeroFill", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportCouldNotResolveAlarmBannerSize {
            get {
                return ResourceManager.GetString("InformationDesignerImportCouldNotResolveAlarmBannerSize", resourceCulture);
            }
        }
        
        public static string InformationDesignerImportDidNotImportDynamic {
            get {
                return ResourceManager.GetString("InformationDesignerImportDidNotImportDynamic", resourceCulture);
            }
        }
        
        public static string InformationProgress_CancelButton {
            get {
                return ResourceManager.GetString("InformationProgress_CancelButton", resourceCulture);
            }
        }
        
        /// <summary>
        /// InputDelay_InputDelayDescription, InputDelay_SettingsGroupBox and InputDelay_TimeLabel
        /// come before InputDelayPropertyPageTitle because the underscore sorts ahead of the letter
        /// P in this ordering.
        /// </summary>
        public static string InputDelay_InputDelayDescription {
            get {
                return ResourceManager.GetString("InputDelay_InputDelayDescription", resourceCulture);
            }
        }
        
        public static string InputDelay_SettingsGroupBox {
            get {
                return ResourceManager.GetString("InputDelay_SettingsGroupBox", resourceCulture);
            }
        }
        
        public static string InputDelay_TimeLabel {
            get {
                return ResourceManager.GetString("InputDelay_TimeLabel", resourceCulture);
            }
        }
        
        public static string InputDelayPropertyPageTitle {
            get {
                return ResourceManager.GetString("InputDelayPropertyPageTitle", resourceCulture);
            }
        }
        
        public static string InstalledControlsViewModel_Title {
            get {
                return ResourceManager.GetString("InstalledControlsViewModel_Title", resourceCulture);
            }
        }
        
        /// <summary>
        /// Despite the name, this is not a singleton accessor. It returns the text stored under the
        /// key "Instance", looked up afresh on each read.
        /// </summary>
        public static string Instance {
            get {
                return ResourceManager.GetString("Instance", resourceCulture);
            }
        }
        
        public static string InvalidAddressItemRemoved {
            get {
                return ResourceManager.GetString("InvalidAddressItemRemoved", resourceCulture);
            }
        }
        
        public static string InvalidCharacterError {
            get {
                return ResourceManager.GetString("InvalidCharacterError", resourceCulture);
            }
        }
        
        public static string InvalidData {
            get {
                return ResourceManager.GetString("InvalidData", resourceCulture);
            }
        }
        
        public static string InvalidDataType {
            get {
                return ResourceManager.GetString("InvalidDataType", resourceCulture);
            }
        }
        
        public static string InvalidDataTypeSelectedErrorMessage {
            get {
                return ResourceManager.GetString("InvalidDataTypeSelectedErrorMessage", resourceCulture);
            }
        }
        
        public static string InvalidFileFormat {
            get {
                return ResourceManager.GetString("InvalidFileFormat", resourceCulture);
            }
        }
        
        public static string InvalidIPNumberPleaseEnterCorrectIPNumber {
            get {
                return ResourceManager.GetString("InvalidIPNumberPleaseEnterCorrectIPNumber", resourceCulture);
            }
        }
        
        public static string InvalidName {
            get {
                return ResourceManager.GetString("InvalidName", resourceCulture);
            }
        }
        
        public static string InvalidNameDialog {
            get {
                return ResourceManager.GetString("InvalidNameDialog", resourceCulture);
            }
        }
        
        public static string InvalidNameException {
            get {
                return ResourceManager.GetString("InvalidNameException", resourceCulture);
            }
        }
        
        public static string InvalidPath {
            get {
                return ResourceManager.GetString("InvalidPath", resourceCulture);
            }
        }
        
        public static string InvalidProjectName {
            get {
                return ResourceManager.GetString("InvalidProjectName", resourceCulture);
            }
        }
        
        public static string InvalidProjectPath {
            get {
                return ResourceManager.GetString("InvalidProjectPath", resourceCulture);
            }
        }
        
        public static string InvalidProjectPathColon {
            get {
                return ResourceManager.GetString("InvalidProjectPathColon", resourceCulture);
            }
        }
        
        public static string InvalidSystemTagInfo {
            get {
                return ResourceManager.GetString("InvalidSystemTagInfo", resourceCulture);
            }
        }
        
        /// <summary>
        /// The property name and key literal are identical, letter for letter. Because lookup
        /// depends on an exact match with the resource entry's name, respelling the literal without
        /// renaming the entry would make the getter find nothing.
        /// </summary>
        public static string InvalidystemTagInfoObject {
            get {
                return ResourceManager.GetString("InvalidystemTagInfoObject", resourceCulture);
            }
        }
        
        /// <summary>
        /// IPNumber follows the Invalid entries, which shows that the ordering ignores case.
        /// Compared case-insensitively, "in" precedes "ip", even though an uppercase P would come
        /// before a lowercase n in an ordinal comparison.
        /// </summary>
        public static string IPNumber {
            get {
                return ResourceManager.GetString("IPNumber", resourceCulture);
            }
        }
        
        public static string IPNumberShouldNotBeBlank {
            get {
                return ResourceManager.GetString("IPNumberShouldNotBeBlank", resourceCulture);
            }
        }
        
        public static string IPNumberWrongFormat {
            get {
                return ResourceManager.GetString("IPNumberWrongFormat", resourceCulture);
            }
        }
        
        public static string IsNotAValidAddress {
            get {
                return ResourceManager.GetString("IsNotAValidAddress", resourceCulture);
            }
        }
        
        public static string ItalicUndoText {
            get {
                return ResourceManager.GetString("ItalicUndoText", resourceCulture);
            }
        }
        
        public static string ItIsNotAllowedToDropObjectsHere {
            get {
                return ResourceManager.GetString("ItIsNotAllowedToDropObjectsHere", resourceCulture);
            }
        }
        
        public static string LanguageChange {
            get {
                return ResourceManager.GetString("LanguageChange", resourceCulture);
            }
        }
        
        public static string LanguageOptions {
            get {
                return ResourceManager.GetString("LanguageOptions", resourceCulture);
            }
        }
        
        public static string LayoutManager_Undo {
            get {
                return ResourceManager.GetString("LayoutManager_Undo", resourceCulture);
            }
        }
        
        /// <summary>
        /// The name ends in Key, but the getter returns the entry's text, not its key. The key is
        /// the literal "LayoutPaneTitleKey" itself.
        /// </summary>
        public static string LayoutPaneTitleKey {
            get {
                return ResourceManager.GetString("LayoutPaneTitleKey", resourceCulture);
            }
        }
        
        public static string LedHelpDescription {
            get {
                return ResourceManager.GetString("LedHelpDescription", resourceCulture);
            }
        }
        
        public static string LedsAddedOnTargetChange {
            get {
                return ResourceManager.GetString("LedsAddedOnTargetChange", resourceCulture);
            }
        }
        
        public static string LedsDifferenceTargetChange {
            get {
                return ResourceManager.GetString("LedsDifferenceTargetChange", resourceCulture);
            }
        }
        
        public static string LedsRemovedOnTargetChange {
            get {
                return ResourceManager.GetString("LedsRemovedOnTargetChange", resourceCulture);
            }
        }
        
        /// <summary>
        /// Left returns a localized string, not a layout or direction value. Code that compares
        /// against this text depends on the active culture's wording.
        /// </summary>
        public static string Left {
            get {
                return ResourceManager.GetString("Left", resourceCulture);
            }
        }
        
        public static string LightVariations {
            get {
                return ResourceManager.GetString("LightVariations", resourceCulture);
            }
        }
        
        public static string LimitNumberOfCharactersUndoText {
            get {
                return ResourceManager.GetString("LimitNumberOfCharactersUndoText", resourceCulture);
            }
        }
        
        public static string LinePosition {
            get {
                return ResourceManager.GetString("LinePosition", resourceCulture);
            }
        }
        
        public static string LinePositionTooltip {
            get {
                return ResourceManager.GetString("LinePositionTooltip", resourceCulture);
            }
        }
        
        public static string LoadDesktop {
            get {
                return ResourceManager.GetString("LoadDesktop", resourceCulture);
            }
        }
        
        public static string LoadingCategoryContent {
            get {
                return ResourceManager.GetString("LoadingCategoryContent", resourceCulture);
            }
        }
        
        public static string LoadRecipe {
            get {
                return ResourceManager.GetString("LoadRecipe", resourceCulture);
            }
        }
        
        public static string LoadRecipeDescription {
            get {
                return ResourceManager.GetString("LoadRecipeDescription", resourceCulture);
            }
        }
        
        /// <summary>
        /// LocationCanNotBeEmpty and LocationCannotContainFollowingCharacters are separate keys
        /// that differ in capitalisation of "Not" as well as length. Each literal must keep its
        /// exact casing to match its entry.
        /// </summary>
        public static string LocationCanNotBeEmpty {
            get {
                return ResourceManager.GetString("LocationCanNotBeEmpty", resourceCulture);
            }
        }
        
        public static string LocationCannotContainFollowingCharacters {
            get {
                return ResourceManager.GetString("LocationCannotContainFollowingCharacters", resourceCulture);
            }
        }
        
        public static string LockAspectRatioOnTerminalChangeQuery {
            get {
                return ResourceManager.GetString("LockAspectRatioOnTerminalChangeQuery", resourceCulture);
            }
        }
        
        public static string LockAspectRatioUndoText {
            get {
                return ResourceManager.GetString("LockAspectRatioUndoText", resourceCulture);
            }
        }
        
        /// <summary>
        /// Login, LoginDescription, LogOnce, LogOnceDescription, Logout and LogoutDescription are
        /// sorted ignoring case: "Logi" before "LogO", and "LogOn" before "Logou". Each pair is two
        /// independent lookups, so a name and its description can come from different fallback
        /// cultures if only one is translated.
        /// </summary>
        public static string Login {
            get {
                return ResourceManager.GetString("Login", resourceCulture);
            }
        }
        
        public static string LoginDescription {
            get {
                return ResourceManager.GetString("LoginDescription", resourceCulture);
            }
        }
        
        public static string LogOnce {
            get {
                return ResourceManager.GetString("LogOnce", resourceCulture);
            }
        }
        
        public static string LogOnceDescription {
            get {
                return ResourceManager.GetString("LogOnceDescription", resourceCulture);
            }
        }
        
        public static string Logout {
            get {
                return ResourceManager.GetString("Logout", resourceCulture);
            }
        }
        
        public static string LogoutDescription {
            get {
                return ResourceManager.GetString("LogoutDescription", resourceCulture);
            }
        }
        
        public static string ManageDesktops {
            get {
                return ResourceManager.GetString("ManageDesktops", resourceCulture);
            }
        }
        
        /// <summary>
        /// Manager returns localized text, not a manager object. Like Instance, the name only
        /// mirrors the key. It sorts after ManageDesktops because "Managed" and "Manager" first
        /// differ at d versus r.
        /// </summary>
        public static string Manager {
            get {
                return ResourceManager.GetString("Manager", resourceCulture);
            }
        }
        
        public static string MappingTagsInProject {
            get {
                return ResourceManager.GetString("MappingTagsInProject", resourceCulture);
            }
        }
        
        /// <summary>
        /// Like every getter here, this lookup runs only when the property is read. A missing or
        /// misspelled entry shows up at the point of use rather than when the class is first
        /// touched.
        /// </summary>
        public static string MaximumAlarmsError {
            get {
                return ResourceManager.GetString("MaximumAlarmsError", resourceCulture);
            }
        }
        
        /// <summary>
        /// This is the last member, and the alphabetical order holds to the end: MaximumAlarmsError
        /// precedes it because E sorts before I.
        /// </summary>
        public static string MaximumAlarmsInvalidValueMsgBoxCaption {
            get {
                return ResourceManager.GetString("MaximumAlarmsInvalidValueMsgBoxCaption", resourceCulture);
            }
        }
    }
}
