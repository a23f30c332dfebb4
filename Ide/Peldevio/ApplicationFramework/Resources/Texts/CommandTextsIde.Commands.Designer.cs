namespace Peldevio.ApplicationFramework.Resources.Texts {
    
    
    /// <summary>
    ///   The texts the application commands name that CommandTextsIde.Designer.cs does not hold; looked up like its own.
    /// </summary>
    public partial class CommandTextsIde {
        
        public static string About {
            get {
                return ResourceManager.GetString("About", resourceCulture);
            }
        }
        
        public static string AboutTooltip {
            get {
                return ResourceManager.GetString("AboutTooltip", resourceCulture);
            }
        }
        
        public static string AddDesigner {
            get {
                return ResourceManager.GetString("AddDesigner", resourceCulture);
            }
        }
        
        public static string AlignBottom {
            get {
                return ResourceManager.GetString("AlignBottom", resourceCulture);
            }
        }
        
        public static string AlignBottomTooltip {
            get {
                return ResourceManager.GetString("AlignBottomTooltip", resourceCulture);
            }
        }
        
        public static string AlignCenter {
            get {
                return ResourceManager.GetString("AlignCenter", resourceCulture);
            }
        }
        
        public static string AlignCenterTooltip {
            get {
                return ResourceManager.GetString("AlignCenterTooltip", resourceCulture);
            }
        }
        
        public static string AlignLeft {
            get {
                return ResourceManager.GetString("AlignLeft", resourceCulture);
            }
        }
        
        public static string AlignLeftTooltip {
            get {
                return ResourceManager.GetString("AlignLeftTooltip", resourceCulture);
            }
        }
        
        public static string AlignMiddle {
            get {
                return ResourceManager.GetString("AlignMiddle", resourceCulture);
            }
        }
        
        public static string AlignMiddleTooltip {
            get {
                return ResourceManager.GetString("AlignMiddleTooltip", resourceCulture);
            }
        }
        
        public static string AlignRight {
            get {
                return ResourceManager.GetString("AlignRight", resourceCulture);
            }
        }
        
        public static string AlignRightTooltip {
            get {
                return ResourceManager.GetString("AlignRightTooltip", resourceCulture);
            }
        }
        
        public static string AlignTop {
            get {
                return ResourceManager.GetString("AlignTop", resourceCulture);
            }
        }
        
        public static string AlignTopTooltip {
            get {
                return ResourceManager.GetString("AlignTopTooltip", resourceCulture);
            }
        }
        
        public static string BackupProject {
            get {
                return ResourceManager.GetString("BackupProject", resourceCulture);
            }
        }
        
        public static string BackupProjectHeader {
            get {
                return ResourceManager.GetString("BackupProjectHeader", resourceCulture);
            }
        }
        
        public static string BackupProjectTooltip {
            get {
                return ResourceManager.GetString("BackupProjectTooltip", resourceCulture);
            }
        }
        
        public static string BringForward {
            get {
                return ResourceManager.GetString("BringForward", resourceCulture);
            }
        }
        
        public static string BringForwardTooltip {
            get {
                return ResourceManager.GetString("BringForwardTooltip", resourceCulture);
            }
        }
        
        public static string BringToFront {
            get {
                return ResourceManager.GetString("BringToFront", resourceCulture);
            }
        }
        
        public static string BringToFrontTooltip {
            get {
                return ResourceManager.GetString("BringToFrontTooltip", resourceCulture);
            }
        }
        
        public static string CloseProject {
            get {
                return ResourceManager.GetString("CloseProject", resourceCulture);
            }
        }
        
        public static string CloseProjectTooltip {
            get {
                return ResourceManager.GetString("CloseProjectTooltip", resourceCulture);
            }
        }
        
        public static string Copy {
            get {
                return ResourceManager.GetString("Copy", resourceCulture);
            }
        }
        
        public static string CopyTooltip {
            get {
                return ResourceManager.GetString("CopyTooltip", resourceCulture);
            }
        }
        
        public static string CopyTooltipHeader {
            get {
                return ResourceManager.GetString("CopyTooltipHeader", resourceCulture);
            }
        }
        
        public static string Cut {
            get {
                return ResourceManager.GetString("Cut", resourceCulture);
            }
        }
        
        public static string CutTooltip {
            get {
                return ResourceManager.GetString("CutTooltip", resourceCulture);
            }
        }
        
        public static string CutTooltipHeader {
            get {
                return ResourceManager.GetString("CutTooltipHeader", resourceCulture);
            }
        }
        
        public static string DecreaseFontSize {
            get {
                return ResourceManager.GetString("DecreaseFontSize", resourceCulture);
            }
        }
        
        public static string DecreaseFontSizeTooltip {
            get {
                return ResourceManager.GetString("DecreaseFontSizeTooltip", resourceCulture);
            }
        }
        
        public static string DeleteDesigner {
            get {
                return ResourceManager.GetString("DeleteDesigner", resourceCulture);
            }
        }
        
        public static string DistributeHorizontally {
            get {
                return ResourceManager.GetString("DistributeHorizontally", resourceCulture);
            }
        }
        
        public static string DistributeHorizontallyTooltip {
            get {
                return ResourceManager.GetString("DistributeHorizontallyTooltip", resourceCulture);
            }
        }
        
        public static string DistributeVertically {
            get {
                return ResourceManager.GetString("DistributeVertically", resourceCulture);
            }
        }
        
        public static string DistributeVerticallyTooltip {
            get {
                return ResourceManager.GetString("DistributeVerticallyTooltip", resourceCulture);
            }
        }
        
        public static string Exit {
            get {
                return ResourceManager.GetString("Exit", resourceCulture);
            }
        }
        
        public static string ExitTooltip {
            get {
                return ResourceManager.GetString("ExitTooltip", resourceCulture);
            }
        }
        
        public static string FormatPainter {
            get {
                return ResourceManager.GetString("FormatPainter", resourceCulture);
            }
        }
        
        public static string FormatPainterTooltip {
            get {
                return ResourceManager.GetString("FormatPainterTooltip", resourceCulture);
            }
        }
        
        public static string FormatPainterTooltipTitle {
            get {
                return ResourceManager.GetString("FormatPainterTooltipTitle", resourceCulture);
            }
        }
        
        public static string Group {
            get {
                return ResourceManager.GetString("Group", resourceCulture);
            }
        }
        
        public static string GroupTooltip {
            get {
                return ResourceManager.GetString("GroupTooltip", resourceCulture);
            }
        }
        
        public static string Help {
            get {
                return ResourceManager.GetString("Help", resourceCulture);
            }
        }
        
        public static string HelpTooltip {
            get {
                return ResourceManager.GetString("HelpTooltip", resourceCulture);
            }
        }
        
        public static string ImportSettings {
            get {
                return ResourceManager.GetString("ImportSettings", resourceCulture);
            }
        }
        
        public static string ImportSettingsTooltip {
            get {
                return ResourceManager.GetString("ImportSettingsTooltip", resourceCulture);
            }
        }
        
        public static string IncreaseFontSize {
            get {
                return ResourceManager.GetString("IncreaseFontSize", resourceCulture);
            }
        }
        
        public static string IncreaseFontSizeTooltip {
            get {
                return ResourceManager.GetString("IncreaseFontSizeTooltip", resourceCulture);
            }
        }
        
        public static string MakeSameHeight {
            get {
                return ResourceManager.GetString("MakeSameHeight", resourceCulture);
            }
        }
        
        public static string MakeSameHeightTooltip {
            get {
                return ResourceManager.GetString("MakeSameHeightTooltip", resourceCulture);
            }
        }
        
        public static string MakeSameSize {
            get {
                return ResourceManager.GetString("MakeSameSize", resourceCulture);
            }
        }
        
        public static string MakeSameSizeTooltip {
            get {
                return ResourceManager.GetString("MakeSameSizeTooltip", resourceCulture);
            }
        }
        
        public static string MakeSameWidth {
            get {
                return ResourceManager.GetString("MakeSameWidth", resourceCulture);
            }
        }
        
        public static string MakeSameWidthTooltip {
            get {
                return ResourceManager.GetString("MakeSameWidthTooltip", resourceCulture);
            }
        }
        
        public static string Mode {
            get {
                return ResourceManager.GetString("Mode", resourceCulture);
            }
        }
        
        public static string NewProject {
            get {
                return ResourceManager.GetString("NewProject", resourceCulture);
            }
        }
        
        public static string NewProjectTooltip {
            get {
                return ResourceManager.GetString("NewProjectTooltip", resourceCulture);
            }
        }
        
        public static string OpenProject {
            get {
                return ResourceManager.GetString("OpenProject", resourceCulture);
            }
        }
        
        public static string OpenProjectTooltip {
            get {
                return ResourceManager.GetString("OpenProjectTooltip", resourceCulture);
            }
        }
        
        public static string Options {
            get {
                return ResourceManager.GetString("Options", resourceCulture);
            }
        }
        
        public static string OptionsTooltip {
            get {
                return ResourceManager.GetString("OptionsTooltip", resourceCulture);
            }
        }
        
        public static string Paste {
            get {
                return ResourceManager.GetString("Paste", resourceCulture);
            }
        }
        
        public static string PasteTooltip {
            get {
                return ResourceManager.GetString("PasteTooltip", resourceCulture);
            }
        }
        
        public static string PasteTooltipHeader {
            get {
                return ResourceManager.GetString("PasteTooltipHeader", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignCenter {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignCenter", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignCenterTooltip {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignCenterTooltip", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignLeft {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignLeft", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignLeftTooltip {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignLeftTooltip", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignRight {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignRight", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignRightTooltip {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignRightTooltip", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignStretch {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignStretch", resourceCulture);
            }
        }
        
        public static string PictureHorizontalAlignStretchTooltip {
            get {
                return ResourceManager.GetString("PictureHorizontalAlignStretchTooltip", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignBottom {
            get {
                return ResourceManager.GetString("PictureVerticalAlignBottom", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignBottomTooltip {
            get {
                return ResourceManager.GetString("PictureVerticalAlignBottomTooltip", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignMiddle {
            get {
                return ResourceManager.GetString("PictureVerticalAlignMiddle", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignMiddleTooltip {
            get {
                return ResourceManager.GetString("PictureVerticalAlignMiddleTooltip", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignStretch {
            get {
                return ResourceManager.GetString("PictureVerticalAlignStretch", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignStretchTooltip {
            get {
                return ResourceManager.GetString("PictureVerticalAlignStretchTooltip", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignTop {
            get {
                return ResourceManager.GetString("PictureVerticalAlignTop", resourceCulture);
            }
        }
        
        public static string PictureVerticalAlignTopTooltip {
            get {
                return ResourceManager.GetString("PictureVerticalAlignTopTooltip", resourceCulture);
            }
        }
        
        public static string ProductionBuildTitle {
            get {
                return ResourceManager.GetString("ProductionBuildTitle", resourceCulture);
            }
        }
        
        public static string ProductionBuildToolTip {
            get {
                return ResourceManager.GetString("ProductionBuildToolTip", resourceCulture);
            }
        }
        
        public static string Rebuild {
            get {
                return ResourceManager.GetString("Rebuild", resourceCulture);
            }
        }
        
        public static string RebuildTooltip {
            get {
                return ResourceManager.GetString("RebuildTooltip", resourceCulture);
            }
        }
        
        public static string RebuildTooltipTitle {
            get {
                return ResourceManager.GetString("RebuildTooltipTitle", resourceCulture);
            }
        }
        
        public static string Redo {
            get {
                return ResourceManager.GetString("Redo", resourceCulture);
            }
        }
        
        public static string RedoTooltip {
            get {
                return ResourceManager.GetString("RedoTooltip", resourceCulture);
            }
        }
        
        public static string RedoTooltipDescription {
            get {
                return ResourceManager.GetString("RedoTooltipDescription", resourceCulture);
            }
        }
        
        public static string Regroup {
            get {
                return ResourceManager.GetString("Regroup", resourceCulture);
            }
        }
        
        public static string RegroupTooltip {
            get {
                return ResourceManager.GetString("RegroupTooltip", resourceCulture);
            }
        }
        
        public static string RunTooltipDescription {
            get {
                return ResourceManager.GetString("RunTooltipDescription", resourceCulture);
            }
        }
        
        public static string SaveAsProject {
            get {
                return ResourceManager.GetString("SaveAsProject", resourceCulture);
            }
        }
        
        public static string SaveAsProjectTooltip {
            get {
                return ResourceManager.GetString("SaveAsProjectTooltip", resourceCulture);
            }
        }
        
        public static string SaveProject {
            get {
                return ResourceManager.GetString("SaveProject", resourceCulture);
            }
        }
        
        public static string SaveProjectTooltip {
            get {
                return ResourceManager.GetString("SaveProjectTooltip", resourceCulture);
            }
        }
        
        public static string SendBackward {
            get {
                return ResourceManager.GetString("SendBackward", resourceCulture);
            }
        }
        
        public static string SendBackwardTooltip {
            get {
                return ResourceManager.GetString("SendBackwardTooltip", resourceCulture);
            }
        }
        
        public static string SendToBack {
            get {
                return ResourceManager.GetString("SendToBack", resourceCulture);
            }
        }
        
        public static string SendToBackTooltip {
            get {
                return ResourceManager.GetString("SendToBackTooltip", resourceCulture);
            }
        }
        
        public static string TestBuildTitle {
            get {
                return ResourceManager.GetString("TestBuildTitle", resourceCulture);
            }
        }
        
        public static string TestBuildToolTip {
            get {
                return ResourceManager.GetString("TestBuildToolTip", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignCenter {
            get {
                return ResourceManager.GetString("TextHorizontalAlignCenter", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignCenterTooltip {
            get {
                return ResourceManager.GetString("TextHorizontalAlignCenterTooltip", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignLeft {
            get {
                return ResourceManager.GetString("TextHorizontalAlignLeft", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignLeftTooltip {
            get {
                return ResourceManager.GetString("TextHorizontalAlignLeftTooltip", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignRight {
            get {
                return ResourceManager.GetString("TextHorizontalAlignRight", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignRightTooltip {
            get {
                return ResourceManager.GetString("TextHorizontalAlignRightTooltip", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignStretch {
            get {
                return ResourceManager.GetString("TextHorizontalAlignStretch", resourceCulture);
            }
        }
        
        public static string TextHorizontalAlignStretchTooltip {
            get {
                return ResourceManager.GetString("TextHorizontalAlignStretchTooltip", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignBottom {
            get {
                return ResourceManager.GetString("TextVerticalAlignBottom", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignBottomTooltip {
            get {
                return ResourceManager.GetString("TextVerticalAlignBottomTooltip", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignCenter {
            get {
                return ResourceManager.GetString("TextVerticalAlignCenter", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignCenterTooltip {
            get {
                return ResourceManager.GetString("TextVerticalAlignCenterTooltip", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignStretch {
            get {
                return ResourceManager.GetString("TextVerticalAlignStretch", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignStretchTooltip {
            get {
                return ResourceManager.GetString("TextVerticalAlignStretchTooltip", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignTop {
            get {
                return ResourceManager.GetString("TextVerticalAlignTop", resourceCulture);
            }
        }
        
        public static string TextVerticalAlignTopTooltip {
            get {
                return ResourceManager.GetString("TextVerticalAlignTopTooltip", resourceCulture);
            }
        }
        
        public static string ToggleBoldTooltip {
            get {
                return ResourceManager.GetString("ToggleBoldTooltip", resourceCulture);
            }
        }
        
        public static string ToggleBoldTooltipHeader {
            get {
                return ResourceManager.GetString("ToggleBoldTooltipHeader", resourceCulture);
            }
        }
        
        public static string ToggleItalicTooltip {
            get {
                return ResourceManager.GetString("ToggleItalicTooltip", resourceCulture);
            }
        }
        
        public static string ToggleItalicTooltipHeader {
            get {
                return ResourceManager.GetString("ToggleItalicTooltipHeader", resourceCulture);
            }
        }
        
        public static string ToggleUnderlineTooltip {
            get {
                return ResourceManager.GetString("ToggleUnderlineTooltip", resourceCulture);
            }
        }
        
        public static string ToggleUnderlineTooltipHeader {
            get {
                return ResourceManager.GetString("ToggleUnderlineTooltipHeader", resourceCulture);
            }
        }
        
        public static string Undo {
            get {
                return ResourceManager.GetString("Undo", resourceCulture);
            }
        }
        
        public static string UndoTooltip {
            get {
                return ResourceManager.GetString("UndoTooltip", resourceCulture);
            }
        }
        
        public static string Ungroup {
            get {
                return ResourceManager.GetString("Ungroup", resourceCulture);
            }
        }
        
        public static string UngroupTooltip {
            get {
                return ResourceManager.GetString("UngroupTooltip", resourceCulture);
            }
        }
        
        public static string Update {
            get {
                return ResourceManager.GetString("Update", resourceCulture);
            }
        }
        
        public static string UpdateDriversFromFile {
            get {
                return ResourceManager.GetString("UpdateDriversFromFile", resourceCulture);
            }
        }
        
        public static string UpdateDriversFromInternet {
            get {
                return ResourceManager.GetString("UpdateDriversFromInternet", resourceCulture);
            }
        }
        
        public static string UpdateDriversFromInternetTooltip {
            get {
                return ResourceManager.GetString("UpdateDriversFromInternetTooltip", resourceCulture);
            }
        }
        
        public static string UpdateDriversFromTileTooltip {
            get {
                return ResourceManager.GetString("UpdateDriversFromTileTooltip", resourceCulture);
            }
        }
        
        public static string UpdateTooltip {
            get {
                return ResourceManager.GetString("UpdateTooltip", resourceCulture);
            }
        }
        
        public static string UploadProjectFromTarget {
            get {
                return ResourceManager.GetString("UploadProjectFromTarget", resourceCulture);
            }
        }
        
        public static string UploadProjectFromTargetHeader {
            get {
                return ResourceManager.GetString("UploadProjectFromTargetHeader", resourceCulture);
            }
        }
        
        public static string UploadProjectFromTargetTooltip {
            get {
                return ResourceManager.GetString("UploadProjectFromTargetTooltip", resourceCulture);
            }
        }
        
        public static string FetchFiles {
            get {
                return ResourceManager.GetString("FetchFiles", resourceCulture);
            }
        }
        
        public static string UpgradeAssistant {
            get {
                return ResourceManager.GetString("UpgradeAssistant", resourceCulture);
            }
        }
    }
}
