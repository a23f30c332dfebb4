/*
 * Builds the IDE's shared command objects as static readonly fields of one static class. Each is
 * made by a constructor call followed by an object initializer that sets its label, tooltip texts,
 * key tip and small and large icon locations. Labels and tooltips come from the CommandTextsIde
 * resource class, and icons are relative pack URIs into the Images folder of the CommonIde
 * assembly. Most entries are plain GlobalCommand or GlobalCommandAsync objects; the new, open and
 * close project, software update, upload-from-target and debug entries are generic wrappers typed
 * by a feature class from the Ribbon features namespace. All initializers run during type
 * initialization, in the order written, no later than the first read of any field. The About entry
 * resolves a service at that moment.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Peldevio.ApplicationFramework.Common.Features.Ribbon;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;

namespace Peldevio.ApplicationFramework.Common.Commands
{
    /// <summary>
    /// Because the class is static and each field is static readonly, every command exists as one
    /// process-wide instance. Any code that reads ApplicationCommands.Save gets the same object, so
    /// state set on it in one place is seen by every other user of that field. An exception thrown
    /// by any initializer below surfaces as a TypeInitializationException and makes every field of
    /// this class unreachable for the rest of the process, not only the failing one.
    /// </summary>
    public static class ApplicationCommands
    {
        /// <summary>
        /// Generic over NewProjectFeature and built with a parameterless constructor, unlike the
        /// GlobalCommand(true) entries. The icon paths are not checked here: the Uri constructor
        /// accepts any relative path, so a misspelled file name only shows up when something loads
        /// the image.
        /// </summary>
        public static readonly FeatureEnabledGlobalCommand<NewProjectFeature> New = new FeatureEnabledGlobalCommand<NewProjectFeature>
        {
                SmallImageUri = new Uri("/CommonIde;Component/Images/New.png", UriKind.Relative),                
                LargeImageUri = new Uri("/CommonIde;Component/Images/New32.png", UriKind.Relative),
                Text = CommandTextsIde.NewProject,
                ToolTipDescription = CommandTextsIde.NewProjectTooltip,
                KeyTip = "C"
            };

        /// <summary>
        /// The tooltip is computed once, during type initialization, by resolving IBrandService
        /// through ServiceContainerCF and substituting its ProductName into the AboutTooltip format
        /// text. It is stored as a finished string, so a later change of product name does not
        /// reach it. For example, if AboutTooltip were "About {0}" and the name "Studio", the
        /// tooltip would read "About Studio". A format item above {0} makes string.Format throw
        /// FormatException. That exception, or one from the service lookup, breaks the whole class.
        /// No icon is set.
        /// </summary>
        public static readonly GlobalCommand About = new GlobalCommand(true)
            {
                Text = CommandTextsIde.About,
                ToolTipDescription =
                    string.Format(CommandTextsIde.AboutTooltip,
                                  Core.Api.Service.ServiceContainerCF.GetService<IBrandService>().ProductName)
            };

        /// <summary>
        /// The object initializer runs after the GlobalCommand(true) constructor, so these
        /// assignments replace any values the constructor gave, in the order written. Only a small
        /// icon is assigned, so anything that asks this command for a large image gets the
        /// GlobalCommand default for LargeImageUri.
        /// </summary>
        public static readonly GlobalCommand Options = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Options.png", UriKind.Relative),
                Text = CommandTextsIde.Options,
                ToolTipDescription = CommandTextsIde.OptionsTooltip,
                KeyTip = "O"
            };

        /// <summary>
        /// Generic over OpenProjectFeature like New. Its large icon is Openbig.png rather than a
        /// name ending in 32, so a search for large icons by that suffix will miss it.
        /// </summary>
        public static readonly FeatureEnabledGlobalCommand<OpenProjectFeature> Open = new FeatureEnabledGlobalCommand<OpenProjectFeature>
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Open.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/Openbig.png", UriKind.Relative),
                Text = CommandTextsIde.OpenProject,
                ToolTipDescription = CommandTextsIde.OpenProjectTooltip,
                KeyTip = "O"
            };

        /// <summary>
        /// Text and ToolTipTitle both read SaveProject, so the tooltip header repeats the button
        /// label. This is the first entry here to set a ToolTipTitle.
        /// </summary>
        public static readonly GlobalCommand Save =
            new GlobalCommand(true)
                {
                    SmallImageUri = new Uri("/CommonIde;Component/Images/Save.png", UriKind.Relative),
                    LargeImageUri = new Uri("/CommonIde;Component/Images/saveProj.png", UriKind.Relative),
                    Text = CommandTextsIde.SaveProject,
                    ToolTipDescription = CommandTextsIde.SaveProjectTooltip,
                    ToolTipTitle = CommandTextsIde.SaveProject,
                    KeyTip = "S"
                };
        
        /// <summary>
        /// Same shape as Save but with no ToolTipTitle, so its tooltip carries only the
        /// SaveAsProjectTooltip description; the title stays at the GlobalCommand default.
        /// </summary>
        public static readonly GlobalCommand SaveAs =
            new GlobalCommand(true)
                {
                    SmallImageUri = new Uri("/CommonIde;Component/Images/SaveAs.png", UriKind.Relative),
                    LargeImageUri = new Uri("/CommonIde;Component/Images/SaveProjectAs32.png", UriKind.Relative),
                    Text = CommandTextsIde.SaveAsProject,
                    ToolTipDescription = CommandTextsIde.SaveAsProjectTooltip,
                    KeyTip = "A",
                };

        /// <summary>
        /// Takes its tooltip title from a separate BackupProjectHeader text rather than reusing the
        /// label. Unlike Save and SaveAs, it sets no KeyTip.
        /// </summary>
        public static readonly GlobalCommand BackupProject = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Backup.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/backupbig.png", UriKind.Relative),
                Text = CommandTextsIde.BackupProject,
                ToolTipDescription = CommandTextsIde.BackupProjectTooltip,
                ToolTipTitle = CommandTextsIde.BackupProjectHeader
            };

        /// <summary>
        /// The only FeatureEnabledGlobalCommandAsync field here, generic over
        /// UploadFromTargetFeature. Its texts use the UploadProjectFromTarget keys while the field
        /// says Terminal, so finding its uses and its resources needs both names.
        /// </summary>
        public static readonly FeatureEnabledGlobalCommandAsync<UploadFromTargetFeature> UploadProjectFromTerminal = new FeatureEnabledGlobalCommandAsync<UploadFromTargetFeature>
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Upload_from_target.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;component/Images/upload_target32.png", UriKind.Relative),
                Text = CommandTextsIde.UploadProjectFromTarget,
                ToolTipDescription = CommandTextsIde.UploadProjectFromTargetTooltip,
                ToolTipTitle = CommandTextsIde.UploadProjectFromTargetHeader
            };

        /// <summary>
        /// Generic over CloseProjectFeature. It is one of the FeatureEnabledGlobalCommand entries,
        /// alongside New, Open and UpdateSoftware. Turning it into a plain GlobalCommand would drop
        /// that feature type argument.
        /// </summary>
        public static readonly FeatureEnabledGlobalCommand<CloseProjectFeature> Close = new FeatureEnabledGlobalCommand<CloseProjectFeature>
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Close.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/CloseProject32.png", UriKind.Relative),
                Text = CommandTextsIde.CloseProject,
                ToolTipDescription = CommandTextsIde.CloseProjectTooltip,
                KeyTip = "I"
            };

        /// <summary>
        /// A plain GlobalCommand with both icon sizes and a key tip but no tooltip title. Its texts
        /// come from the Exit and ExitTooltip keys.
        /// </summary>
        public static readonly GlobalCommand Exit = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Exit.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/Exit32.png", UriKind.Relative),
                Text = CommandTextsIde.Exit,
                ToolTipDescription = CommandTextsIde.ExitTooltip,
                KeyTip = "X"
            };

        /// <summary>
        /// Sets a small icon only, with no tooltip title; the description comes from HelpTooltip.
        /// </summary>
        public static readonly GlobalCommand Help = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Help.png", UriKind.Relative),
                Text = CommandTextsIde.Help,
                ToolTipDescription = CommandTextsIde.HelpTooltip,
                KeyTip = "H"
            };

        /// <summary>
        /// Generic over UpdateSoftwareFeature. Its Update.png and updatep32.png icons are the same
        /// files UpdateDriversFromInternet uses, so editing either image changes the look of both
        /// commands.
        /// </summary>
        public static readonly FeatureEnabledGlobalCommand<UpdateSoftwareFeature> UpdateSoftware = new FeatureEnabledGlobalCommand<UpdateSoftwareFeature>
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Update.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;component/Images/updatep32.png", UriKind.Relative),
                Text = CommandTextsIde.Update,
                ToolTipDescription = CommandTextsIde.UpdateTooltip,
            };

        /// <summary>
        /// Its icons, library.png and library32.png, are used by no other command here. No KeyTip
        /// or ToolTipTitle is set.
        /// </summary>
        public static readonly GlobalCommand ImportSettings = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/library.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/library32.png", UriKind.Relative),
                Text = CommandTextsIde.ImportSettings,
                ToolTipDescription = CommandTextsIde.ImportSettingsTooltip,
            };

        /// <summary>
        /// The description is read from the UpdateDriversFromTileTooltip key. That key, not one
        /// derived from the field name, is the one CommandTextsIde must provide.
        /// </summary>
        public static readonly GlobalCommand UpdateDriversFromFile = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Update_from_file.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/update_file32.png", UriKind.Relative),
                Text = CommandTextsIde.UpdateDriversFromFile,
                ToolTipDescription = CommandTextsIde.UpdateDriversFromTileTooltip,
            };

        /// <summary>
        /// A plain GlobalCommand with no feature type, although it reuses the exact icons of
        /// UpdateSoftware. The two differ on screen only by their label and tooltip texts.
        /// </summary>
        public static readonly GlobalCommand UpdateDriversFromInternet = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Update.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;component/Images/updatep32.png", UriKind.Relative),
                Text = CommandTextsIde.UpdateDriversFromInternet,
                ToolTipDescription = CommandTextsIde.UpdateDriversFromInternetTooltip,
            };

        /// <summary>
        /// Label, tooltip header and description come from three separate keys: Cut,
        /// CutTooltipHeader and CutTooltip. Only a small icon is set.
        /// </summary>
        public static readonly GlobalCommand Cut = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Cut.png", UriKind.Relative),
                Text = CommandTextsIde.Cut,
                ToolTipTitle = CommandTextsIde.CutTooltipHeader,
                ToolTipDescription = CommandTextsIde.CutTooltip

            };

        /// <summary>
        /// Same layout as Cut: three distinct CommandTextsIde keys for label, header and
        /// description, so localizing it needs all three. There is no large icon.
        /// </summary>
        public static readonly GlobalCommand Copy = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Copy.png", UriKind.Relative),
                Text = CommandTextsIde.Copy,
                ToolTipTitle = CommandTextsIde.CopyTooltipHeader,
                ToolTipDescription = CommandTextsIde.CopyTooltip,

            };

        /// <summary>
        /// Unlike Cut and Copy, Paste also sets a large icon, edit_paste32.png, making it the only
        /// clipboard entry here with one.
        /// </summary>
        public static readonly GlobalCommand Paste = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Paste.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/edit_paste32.png", UriKind.Relative),
                Text = CommandTextsIde.Paste,
                ToolTipTitle = CommandTextsIde.PasteTooltipHeader,
                ToolTipDescription = CommandTextsIde.PasteTooltip

            };

        /// <summary>
        /// The tooltip title and description come from FormatPainterTooltipTitle and
        /// FormatPainterTooltip. Only a small icon is given.
        /// </summary>
        public static readonly GlobalCommand FormatPainter = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Text_format_painter.png", UriKind.Relative),
                Text = CommandTextsIde.FormatPainter,
                ToolTipTitle = CommandTextsIde.FormatPainterTooltipTitle,
                ToolTipDescription = CommandTextsIde.FormatPainterTooltip,
            };

        /// <summary>
        /// Sets a small icon and a description but no tooltip title. DecreaseFontSize below mirrors
        /// it with the Text_smaller image.
        /// </summary>
        public static readonly GlobalCommand IncreaseFontSize = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Text_bigger.png", UriKind.Relative),
                Text = CommandTextsIde.IncreaseFontSize,
                ToolTipDescription = CommandTextsIde.IncreaseFontSizeTooltip,

            };

        /// <summary>
        /// Paired with IncreaseFontSize, but as a separate object, so state set on one does not
        /// reach the other.
        /// </summary>
        public static readonly GlobalCommand DecreaseFontSize = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Text_smaller.png", UriKind.Relative),
                Text = CommandTextsIde.DecreaseFontSize,
                ToolTipDescription = CommandTextsIde.DecreaseFontSizeTooltip,

            };

        /// <summary>
        /// The visible label is read from the ToggleBoldTooltipHeader key and no ToolTipTitle is
        /// set, so editing that resource changes the command's label.
        /// </summary>
        public static readonly GlobalCommand ToggleBold = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Text_bold.png", UriKind.Relative),
                Text = CommandTextsIde.ToggleBoldTooltipHeader,
                ToolTipDescription = CommandTextsIde.ToggleBoldTooltip

            };

        /// <summary>
        /// Same pattern as ToggleBold: the label comes from ToggleItalicTooltipHeader and the
        /// description from ToggleItalicTooltip.
        /// </summary>
        public static readonly GlobalCommand ToggleItalic = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Text_italics.png", UriKind.Relative),
                Text = CommandTextsIde.ToggleItalicTooltipHeader,
                ToolTipDescription = CommandTextsIde.ToggleItalicTooltip
            };

        /// <summary>
        /// Same pattern again: the label is read from ToggleUnderlineTooltipHeader, not from a key
        /// named after the command.
        /// </summary>
        public static readonly GlobalCommand ToggleUnderline = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;component/Images/Text_underline.png", UriKind.Relative),
                Text = CommandTextsIde.ToggleUnderlineTooltipHeader,
                ToolTipDescription = CommandTextsIde.ToggleUnderlineTooltip
            };

        /// <summary>
        /// Text and ToolTipTitle both read CommandTextsIde.Undo, so the tooltip header shows the
        /// same text as the label.
        /// </summary>
        public static readonly GlobalCommand Undo = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Undo.png", UriKind.Relative),
                Text = CommandTextsIde.Undo,
                ToolTipTitle = CommandTextsIde.Undo,
                ToolTipDescription = CommandTextsIde.UndoTooltip
            };

        /// <summary>
        /// Unlike Undo, the tooltip title comes from RedoTooltip and the description from
        /// RedoTooltipDescription, so the Redo label and its tooltip header are separate texts.
        /// </summary>
        public static readonly GlobalCommand Redo = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Redo.png", UriKind.Relative),
                Text = CommandTextsIde.Redo,
                ToolTipTitle = CommandTextsIde.RedoTooltip,
                ToolTipDescription = CommandTextsIde.RedoTooltipDescription
            };
        

        /// <summary>
        /// BringToFront, SendToBack, BringForward and SendBackward share one shape: a small icon, a
        /// label and a description. None sets a large icon, key tip or tooltip title.
        /// </summary>
        public static readonly GlobalCommand BringToFront = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/BringToFront.png", UriKind.Relative),
                Text = CommandTextsIde.BringToFront,
                ToolTipDescription = CommandTextsIde.BringToFrontTooltip,
            };

        /// <summary>
        /// The counterpart of BringToFront, with its own SendToBack.png image and texts; only its
        /// indentation differs from the entries above.
        /// </summary>
        public static readonly GlobalCommand SendToBack = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/SendToBack.png", UriKind.Relative),
            Text = CommandTextsIde.SendToBack,
            ToolTipDescription = CommandTextsIde.SendToBackTooltip,
        };

        /// <summary>
        /// A separate instance from BringToFront, with its own BringForward image and texts.
        /// </summary>
        public static readonly GlobalCommand BringForward = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/BringForward.png", UriKind.Relative),
            Text = CommandTextsIde.BringForward,
            ToolTipDescription = CommandTextsIde.BringForwardTooltip,
        };

        /// <summary>
        /// Completes the group of four layering entries with the SendBackward image and texts.
        /// </summary>
        public static readonly GlobalCommand SendBackward = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/SendBackward.png", UriKind.Relative),
            Text = CommandTextsIde.SendBackward,
            ToolTipDescription = CommandTextsIde.SendBackwardTooltip,
        };

        /// <summary>
        /// Group, Ungroup and Regroup are three independent instances, each with its own icon and
        /// texts. Nothing here links them, so any rule about which one applies belongs to the code
        /// that handles them.
        /// </summary>
        public static readonly GlobalCommand Group = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Group.png", UriKind.Relative),
                Text = CommandTextsIde.Group,
                ToolTipDescription = CommandTextsIde.GroupTooltip,
            };
        /// <summary>
        /// A separate object from Group; its state does not follow Group's.
        /// </summary>
        public static readonly GlobalCommand Ungroup = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Ungroup.png", UriKind.Relative),
                Text = CommandTextsIde.Ungroup,
                ToolTipDescription = CommandTextsIde.UngroupTooltip,
            };
        /// <summary>
        /// A third instance beside Group and Ungroup, with its own Regroup image and texts.
        /// </summary>
        public static readonly GlobalCommand Regroup = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Regroup.png", UriKind.Relative),
                Text = CommandTextsIde.Regroup,
                ToolTipDescription = CommandTextsIde.RegroupTooltip,
            };

        /// <summary>
        /// MakeSameWidth, MakeSameHeight and MakeSameSize each set a small icon, a label and a
        /// description only.
        /// </summary>
        public static readonly GlobalCommand MakeSameWidth = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Make_same_width.png", UriKind.Relative),
                Text = CommandTextsIde.MakeSameWidth,
                ToolTipDescription = CommandTextsIde.MakeSameWidthTooltip,

            };
        /// <summary>
        /// Uses the Make_same_height image and texts; it is independent of MakeSameWidth.
        /// </summary>
        public static readonly GlobalCommand MakeSameHeight = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Make_same_height.png", UriKind.Relative),
                Text = CommandTextsIde.MakeSameHeight,
                ToolTipDescription = CommandTextsIde.MakeSameHeightTooltip,

            };
        /// <summary>
        /// Uses the Make_same_size image. Its label and tooltip come from the MakeSameSize keys.
        /// </summary>
        public static readonly GlobalCommand MakeSameSize = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Make_same_size.png", UriKind.Relative),
                Text = CommandTextsIde.MakeSameSize,
                ToolTipDescription = CommandTextsIde.MakeSameSizeTooltip,

            };

        /// <summary>
        /// The Align_left, Align_center and Align_right images of this group are reused by the
        /// PictureHorizontalAlign commands below, so replacing one of these files also changes the
        /// matching Picture command.
        /// </summary>
        public static readonly GlobalCommand AlignLeft = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Align_left.png", UriKind.Relative),
                Text = CommandTextsIde.AlignLeft,
                ToolTipDescription = CommandTextsIde.AlignLeftTooltip,

            };
        /// <summary>
        /// Its Align_center.png is also the icon of PictureHorizontalAlignCenter.
        /// </summary>
        public static readonly GlobalCommand AlignCenter = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Align_center.png", UriKind.Relative),
                Text = CommandTextsIde.AlignCenter,
                ToolTipDescription = CommandTextsIde.AlignCenterTooltip,

            };
        /// <summary>
        /// Its Align_right.png is also the icon of PictureHorizontalAlignRight.
        /// </summary>
        public static readonly GlobalCommand AlignRight = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Align_right.png", UriKind.Relative),
                Text = CommandTextsIde.AlignRight,
                ToolTipDescription = CommandTextsIde.AlignRightTooltip,

            };

        /// <summary>
        /// The vertical counterparts of AlignLeft to AlignRight. The Align_top, Align_middle and
        /// Align_bottom images are shared with PictureVerticalAlignTop, PictureVerticalAlignMiddle
        /// and PictureVerticalAlignBottom.
        /// </summary>
        public static readonly GlobalCommand AlignTop = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_top.png", UriKind.Relative),
            Text = CommandTextsIde.AlignTop,
            ToolTipDescription = CommandTextsIde.AlignTopTooltip,

        };
        /// <summary>
        /// Align_middle.png is shared with PictureVerticalAlignMiddle.
        /// </summary>
        public static readonly GlobalCommand AlignMiddle = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_middle.png", UriKind.Relative),
            Text = CommandTextsIde.AlignMiddle,
            ToolTipDescription = CommandTextsIde.AlignMiddleTooltip,

        };
        /// <summary>
        /// Align_bottom.png is shared with PictureVerticalAlignBottom.
        /// </summary>
        public static readonly GlobalCommand AlignBottom = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_bottom.png", UriKind.Relative),
            Text = CommandTextsIde.AlignBottom,
            ToolTipDescription = CommandTextsIde.AlignBottomTooltip,

        };

        /// <summary>
        /// Distribute_horizontally.png is also the icon of PictureHorizontalAlignStretch.
        /// </summary>
        public static readonly GlobalCommand DistributeHorizontally = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Distribute_horizontally.png", UriKind.Relative),
                Text = CommandTextsIde.DistributeHorizontally,
                ToolTipDescription = CommandTextsIde.DistributeHorizontallyTooltip,

            };
        /// <summary>
        /// Distribute_vertically.png is also the icon of PictureVerticalAlignStretch.
        /// </summary>
        public static readonly GlobalCommand DistributeVertically = new GlobalCommand(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Distribute_vertically.png", UriKind.Relative),
                Text = CommandTextsIde.DistributeVertically,
                ToolTipDescription = CommandTextsIde.DistributeVerticallyTooltip,

            };
        /// <summary>
        /// The first GlobalCommandAsync entry. Build, Rebuild and Run each give both icon sizes and
        /// a tooltip title separate from the label.
        /// </summary>
        public static readonly GlobalCommandAsync Build = new GlobalCommandAsync(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Build.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/Build32.png", UriKind.Relative),
                Text = CommandTextsIde.Build,
                ToolTipTitle = CommandTextsIde.BuildTooltipTitle,
                ToolTipDescription = CommandTextsIde.BuildTooltip,

            };
        /// <summary>
        /// Same shape as Build, with Rebuild images and the RebuildTooltipTitle and RebuildTooltip
        /// texts.
        /// </summary>
        public static readonly GlobalCommandAsync Rebuild = new GlobalCommandAsync(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Rebuild.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/Rebuild32.png", UriKind.Relative),
                Text = CommandTextsIde.Rebuild,
                ToolTipTitle = CommandTextsIde.RebuildTooltipTitle,
                ToolTipDescription = CommandTextsIde.RebuildTooltip,
            };
        /// <summary>
        /// The label comes from Run, the tooltip title from RunTooltip and the description from
        /// RunTooltipDescription.
        /// </summary>
        public static readonly GlobalCommandAsync Run = new GlobalCommandAsync(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Otlg_play.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/Otlg_play32.png", UriKind.Relative),
                Text = CommandTextsIde.Run,
                ToolTipTitle = CommandTextsIde.RunTooltip,
                ToolTipDescription = CommandTextsIde.RunTooltipDescription,
            };
        /// <summary>
        /// Like Run but with no tooltip title. Its small icon is Otlg_play_power.png and its large
        /// one is Otlg_play_pc32.png, so the two sizes have different base file names.
        /// </summary>
        public static readonly GlobalCommandAsync Simulate = new GlobalCommandAsync(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Otlg_play_power.png", UriKind.Relative),
            LargeImageUri = new Uri("/CommonIde;Component/Images/Otlg_play_pc32.png", UriKind.Relative),
            Text = CommandTextsIde.Simulate,
            ToolTipDescription = CommandTextsIde.SimulateTooltip,

        };

        /// <summary>
        /// The only FeatureControlledGlobalCommandAsync here, generic over DebugProjectFeature. Its
        /// type differs from the FeatureEnabled wrappers used for New, Open, Close, UpdateSoftware
        /// and UploadProjectFromTerminal, so it should not be assumed to act like them.
        /// </summary>
        public static readonly FeatureControlledGlobalCommandAsync<DebugProjectFeature> Debug = new FeatureControlledGlobalCommandAsync<DebugProjectFeature>
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Op_bug.png", UriKind.Relative),
            LargeImageUri = new Uri("/CommonIde;Component/Images/Otlg_bug32.png", UriKind.Relative),
            Text = CommandTextsIde.Debug,
            ToolTipDescription = CommandTextsIde.DebugTooltip
        };

        /// <summary>
        /// A plain GlobalCommandAsync with both icons and a description, but no tooltip title or
        /// key tip.
        /// </summary>
        public static readonly GlobalCommandAsync Download = new GlobalCommandAsync(true)
            {
                SmallImageUri = new Uri("/CommonIde;Component/Images/Download.png", UriKind.Relative),
                LargeImageUri = new Uri("/CommonIde;Component/Images/otlg_down32.png", UriKind.Relative),
                Text = CommandTextsIde.Download,
                ToolTipDescription = CommandTextsIde.DownloadTooltip,
            };
        /// <summary>
        /// The label joins TestBuildTitle and Mode with Environment.NewLine, so it spans two lines;
        /// for example, "Test build" would sit above the Mode text. The joined text is used as the
        /// format string of string.Format with no arguments. Any brace in either resource is
        /// therefore read as format syntax: "{{" becomes "{", and a "{0}" throws FormatException
        /// during type initialization. Only a large icon is set.
        /// </summary>
        public static readonly GlobalCommandAsync TestMode = new GlobalCommandAsync(true)
            {
                LargeImageUri = new Uri("/CommonIde;Component/Images/dress_pants32.png", UriKind.Relative),
                Text = string.Format(CommandTextsIde.TestBuildTitle + Environment.NewLine + CommandTextsIde.Mode),
                ToolTipDescription = CommandTextsIde.TestBuildToolTip,
            };
        /// <summary>
        /// Built the same way as TestMode, from ProductionBuildTitle and Mode. The Mode text is
        /// shared, so changing it alters both labels. Only a large icon is set.
        /// </summary>
        public static readonly GlobalCommandAsync ProductionMode = new GlobalCommandAsync(true)
            {
                LargeImageUri = new Uri("/CommonIde;Component/Images/business_shirt32.png", UriKind.Relative),
                Text = string.Format(CommandTextsIde.ProductionBuildTitle + Environment.NewLine + CommandTextsIde.Mode),
                ToolTipDescription = CommandTextsIde.ProductionBuildToolTip,
            };
        /// <summary>
        /// A GlobalCommand, not a GlobalCommandAsync like the build and download entries around it.
        /// It has both icon sizes and a description.
        /// </summary>
        public static readonly GlobalCommand UploadDatabase = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/otlg_db.png", UriKind.Relative),
            LargeImageUri = new Uri("/CommonIde;Component/Images/otlg_db32.png", UriKind.Relative),
            Text = CommandTextsIde.UploadDatabase,
            ToolTipDescription = CommandTextsIde.UploadDatabaseTooltip
        };

        /// <summary>
        /// A GlobalCommandAsync whose tooltip title comes from ExportTooltipHeader. Its large icon,
        /// import_export32.png, does not follow the small icon's Export name.
        /// </summary>
        public static readonly GlobalCommandAsync Export = new GlobalCommandAsync(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Export.png", UriKind.Relative),
            LargeImageUri = new Uri("/CommonIde;Component/Images/import_export32.png", UriKind.Relative),
            Text = CommandTextsIde.Export,
            ToolTipDescription = CommandTextsIde.ExportTooltip,
            ToolTipTitle = CommandTextsIde.ExportTooltipHeader,
        };

        /// <summary>
        /// Sets a small and a large icon plus label and description. The large file name,
        /// Addscreenb32.png, does not follow the small one, so both paths must be checked when
        /// images are renamed.
        /// </summary>
        public static readonly GlobalCommand AddScreen = new GlobalCommand(true)
        {

            SmallImageUri = new Uri("/CommonIde;Component/Images/AddScreen.png", UriKind.Relative),
            LargeImageUri = new Uri("/CommonIde;Component/Images/Addscreenb32.png", UriKind.Relative),
            Text = CommandTextsIde.AddScreen,
            ToolTipDescription = CommandTextsIde.AddScreenTooltip,
        };
        /// <summary>
        /// Mirrors AddScreen with the DeleteScreen and deletescreen32 images and texts; the two are
        /// separate objects.
        /// </summary>
        public static readonly GlobalCommand DeleteScreen = new GlobalCommand(true)
        {

            SmallImageUri = new Uri("/CommonIde;Component/Images/DeleteScreen.png", UriKind.Relative),
            LargeImageUri = new Uri("/CommonIde;Component/Images/deletescreen32.png", UriKind.Relative),
            Text = CommandTextsIde.DeleteScreen,
            ToolTipDescription = CommandTextsIde.DeleteScreenTooltip,
        };

        /// <summary>
        /// The initializer is empty, so this command keeps only what the GlobalCommand(true)
        /// constructor sets. No text, icon or tooltip is given here.
        /// </summary>
        public static readonly GlobalCommand ModifyScreenSizePosition = new GlobalCommand(true)
        {
        };

        /// <summary>
        /// Like ModifyScreenSizePosition, no properties are assigned; the two are separate
        /// instances.
        /// </summary>
        public static readonly GlobalCommand StopModifyScreenSizePosition = new GlobalCommand(true)
        {
        };

        /// <summary>
        /// Only Text is set. With no image or tooltip, any place that shows this command has only
        /// its AddDesigner label.
        /// </summary>
        public static readonly GlobalCommand AddDesigner = new GlobalCommand(true)
        {
            Text = CommandTextsIde.AddDesigner
        };
        /// <summary>
        /// Like AddDesigner, it carries a label only, read from DeleteDesigner.
        /// </summary>
        public static readonly GlobalCommand DeleteDesigner = new GlobalCommand(true)
        {
            Text = CommandTextsIde.DeleteDesigner
        };
        /// <summary>
        /// The text alignment commands use the message-justify images, which no other command here
        /// uses. The Picture alignment commands below instead borrow the object alignment icons.
        /// </summary>
        public static readonly GlobalCommand TextHorizontalAlignLeft = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-left.png", UriKind.Relative),
            Text = CommandTextsIde.TextHorizontalAlignLeft,
            ToolTipDescription = CommandTextsIde.TextHorizontalAlignLeftTooltip

        };
        /// <summary>
        /// Uses message-justify-center.png; the vertical center entry below uses
        /// message-justify-center-y.png, so the two centers have distinct images.
        /// </summary>
        public static readonly GlobalCommand TextHorizontalAlignCenter = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-center.png", UriKind.Relative),
            Text = CommandTextsIde.TextHorizontalAlignCenter,
            ToolTipDescription = CommandTextsIde.TextHorizontalAlignCenterTooltip,

        };
        /// <summary>
        /// Uses message-justify-right.png with the TextHorizontalAlignRight texts.
        /// </summary>
        public static readonly GlobalCommand TextHorizontalAlignRight = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-right.png", UriKind.Relative),
            Text = CommandTextsIde.TextHorizontalAlignRight,
            ToolTipDescription = CommandTextsIde.TextHorizontalAlignRightTooltip,
        };

        /// <summary>
        /// The stretch case uses message-justify-width.png.
        /// </summary>
        public static readonly GlobalCommand TextHorizontalAlignStretch = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-width.png", UriKind.Relative),
            Text = CommandTextsIde.TextHorizontalAlignStretch,
            ToolTipDescription = CommandTextsIde.TextHorizontalAlignStretchTooltip,

        };
        /// <summary>
        /// The vertical text alignment images end in -top, -center-y, -bottom and -height, pairing
        /// with the horizontal ones above.
        /// </summary>
        public static readonly GlobalCommand TextVerticalAlignTop = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-top.png", UriKind.Relative),
            Text = CommandTextsIde.TextVerticalAlignTop,
            ToolTipDescription = CommandTextsIde.TextVerticalAlignTopTooltip,

        };
        /// <summary>
        /// Uses message-justify-center-y.png, which keeps it apart from TextHorizontalAlignCenter's
        /// image.
        /// </summary>
        public static readonly GlobalCommand TextVerticalAlignCenter = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-center-y.png", UriKind.Relative),
            Text = CommandTextsIde.TextVerticalAlignCenter,
            ToolTipDescription = CommandTextsIde.TextVerticalAlignCenterTooltip,

        };
        /// <summary>
        /// Uses message-justify-bottom.png with the TextVerticalAlignBottom texts.
        /// </summary>
        public static readonly GlobalCommand TextVerticalAlignBottom = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-bottom.png", UriKind.Relative),
            Text = CommandTextsIde.TextVerticalAlignBottom,
            ToolTipDescription = CommandTextsIde.TextVerticalAlignBottomTooltip,

        };
        /// <summary>
        /// The vertical stretch case uses message-justify-height.png, the counterpart of the width
        /// image used for horizontal stretch.
        /// </summary>
        public static readonly GlobalCommand TextVerticalAlignStretch = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/message-justify-height.png", UriKind.Relative),
            Text = CommandTextsIde.TextVerticalAlignStretch,
            ToolTipDescription = CommandTextsIde.TextVerticalAlignStretchTooltip,

        };
        /// <summary>
        /// Reuses Align_left.png from AlignLeft. The Picture commands have texts of their own but
        /// borrow every image from the object alignment and distribute entries above.
        /// </summary>
        public static readonly GlobalCommand PictureHorizontalAlignLeft = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_left.png", UriKind.Relative),
            Text = CommandTextsIde.PictureHorizontalAlignLeft,
            ToolTipDescription = CommandTextsIde.PictureHorizontalAlignLeftTooltip,
        };
        /// <summary>
        /// Borrows Align_center.png from AlignCenter.
        /// </summary>
        public static readonly GlobalCommand PictureHorizontalAlignCenter = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_center.png", UriKind.Relative),
            Text = CommandTextsIde.PictureHorizontalAlignCenter,
            ToolTipDescription = CommandTextsIde.PictureHorizontalAlignCenterTooltip,

        };
        /// <summary>
        /// Borrows Align_right.png from AlignRight.
        /// </summary>
        public static readonly GlobalCommand PictureHorizontalAlignRight = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_right.png", UriKind.Relative),
            Text = CommandTextsIde.PictureHorizontalAlignRight,
            ToolTipDescription = CommandTextsIde.PictureHorizontalAlignRightTooltip,
        };

        /// <summary>
        /// Borrows Distribute_horizontally.png from DistributeHorizontally for the stretch case.
        /// </summary>
        public static readonly GlobalCommand PictureHorizontalAlignStretch = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Distribute_horizontally.png", UriKind.Relative),
            Text = CommandTextsIde.PictureHorizontalAlignStretch,
            ToolTipDescription = CommandTextsIde.PictureHorizontalAlignStretchTooltip,
        };
        /// <summary>
        /// Borrows Align_top.png from AlignTop.
        /// </summary>
        public static readonly GlobalCommand PictureVerticalAlignTop = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_top.png", UriKind.Relative),
            Text = CommandTextsIde.PictureVerticalAlignTop,
            ToolTipDescription = CommandTextsIde.PictureVerticalAlignTopTooltip,

        };
        /// <summary>
        /// Borrows Align_middle.png from AlignMiddle.
        /// </summary>
        public static readonly GlobalCommand PictureVerticalAlignMiddle = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_middle.png", UriKind.Relative),
            Text = CommandTextsIde.PictureVerticalAlignMiddle,
            ToolTipDescription = CommandTextsIde.PictureVerticalAlignMiddleTooltip,

        };
        /// <summary>
        /// Borrows Align_bottom.png from AlignBottom.
        /// </summary>
        public static readonly GlobalCommand PictureVerticalAlignBottom = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Align_bottom.png", UriKind.Relative),
            Text = CommandTextsIde.PictureVerticalAlignBottom,
            ToolTipDescription = CommandTextsIde.PictureVerticalAlignBottomTooltip,

        };
        /// <summary>
        /// Borrows Distribute_vertically.png from DistributeVertically for the vertical stretch
        /// case.
        /// </summary>
        public static readonly GlobalCommand PictureVerticalAlignStretch = new GlobalCommand(true)
        {
            SmallImageUri = new Uri("/CommonIde;Component/Images/Distribute_vertically.png", UriKind.Relative),
            Text = CommandTextsIde.PictureVerticalAlignStretch,
            ToolTipDescription = CommandTextsIde.PictureVerticalAlignStretchTooltip,

        };

        /// <summary>
        /// Only Text is set, as with AddDesigner: no icon, tooltip or key tip.
        /// </summary>
        public static readonly GlobalCommand FetchFiles = new GlobalCommand(true)
        {
            Text = CommandTextsIde.FetchFiles,
        };

        /// <summary>
        /// The last initializer in textual order, so it is created after all the others. Like
        /// FetchFiles, it carries only a label.
        /// </summary>
        public static readonly GlobalCommand UpgradeAssistant = new GlobalCommand(true)
        {
            Text = CommandTextsIde.UpgradeAssistant,
        };
    }
}
