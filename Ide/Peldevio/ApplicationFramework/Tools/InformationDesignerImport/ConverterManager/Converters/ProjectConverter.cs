/*
 * Converts the root project element of an import by preparing the target, symbols and controllers
 * before the base conversion runs, then showing the progress dialog. The first ';' field of the
 * "keypanel_screen" value picks the source screen size and decides whether a key panel template is
 * used. When one is used, a template screen is unpacked from a zip, added to the project, and its
 * "templateProjectArea" rectangle sets the scale factors and offset. Results are stored on
 * InformationDesignerImportService, including the template screen name that AllChildrenConverted
 * later uses to find the screen and mark it dirty.
 */
namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel.Design;
    using System.IO;
    using System.Linq;
    using System.Runtime.InteropServices;
    using System.Text;
    using System.Windows;
    using System.Windows.Forms;

    using Core.Api.Platform;
    using Core.Api.ProjectTarget;
    using Core.Api.Service;
    using Core.Api.Utilities;

    using Common;
    using Common.Utilities;


    using Interfaces;

    using Resources.Texts;

    using Peldevio.ApplicationFramework.Controls.Controls;

    using ImportExport;

    using Tools;
    using Tools.ProjectManager;
    using Tools.ProjectManager.ProjectExplorer;


    [ElementConverter("Project")]
    public class ProjectConverter : ConverterBase
    {
        /// <summary>
        /// Lazy wrappers, so each service is resolved only when Value is first read, as
        /// TargetService does.
        /// </summary>
        private readonly ILazy<ITargetService> targetService;
        private readonly ILazy<IMessageBoxService> messageBoxService;

        /// <summary>
        /// These codes are matched by a case-sensitive switch, so their mixed casing must equal the
        /// first field of "keypanel_screen" exactly.
        /// </summary>
        private const String MicroBepp10mKbTerminalCode = "MicroBepp10mKB";
        private const String MicroBepp20mKbTerminalCode = "MicroBepp20mKB";

        private const String Bepp30mKbTerminalCode = "Bepp30mKB";

        private const String Bepp40TTerminalCode = "Bepp40T";
        private const String Bepp40mTTerminalCode = "Bepp40mT";

        private const String Bepp60cTTerminalCode = "BEPP60cT";
        private const String Bepp60mTTerminalCode = "Bepp60mT";

        private const String Bepp60cKbTerminalCode = "BEPP60cKB";
        private const String Bepp60mKbTerminalCode = "BEPP60mKB";

        private const String Bepp64KbTerminalCode = "BEPP64KB";
        private const String Bepp64TTerminalCode = "BEPP64T";

        private const String Bepp104TTerminalCode = "BEPP104T";
        private const String Bepp104KbTerminalCode = "BEPP104KB";

        private const String Bepp150TTerminalCode = "BEPP150T";

        private const String Bepp40TPortraitTerminalCode = "Bepp40TPORTRAIT";
        private const String Bepp40mTPortraitTerminalCode = "Bepp40mTPORTRAIT";

        private const String Bepp60cTPortraitTerminalCode = "BEPP60cTPORTRAIT";
        private const String Bepp60mTPortraitTerminalCode = "Bepp60mTPORTRAIT";

        private const String Bepp64TPortraitTerminalCode = "BEPP64TPORTRAIT";
        private const String Bepp104TPortraitTerminalCode = "BEPP104TPORTRAIT";
        private const String Bepp150TPortraitTerminalCode = "BEPP150TPORTRAIT";
        /// <summary>
        /// Name of the rectangle in the template screen that marks where imported content is
        /// placed.
        /// </summary>
        private const String TemplateProjectArea = "templateProjectArea";
        /// <summary>
        /// Relative path, so File.Exists resolves it against the current working directory; the zip
        /// path is this folder, then the panel type, then "Template.zip", e.g. "BEPP64KB" gives
        /// ".\Resources\KeyPanelTemplates\BEPP64KBTemplate.zip".
        /// </summary>
        private const String TemplateTerminalFolder = @".\Resources\KeyPanelTemplates\";
        private const String TemplateZipFile = "Template.zip";
        /// <summary>
        /// The leading backslash lets it be appended straight to the temp folder; Substring(1) and
        /// the split at '.' turn it into the screen name "keyPanelTemplateScreen".
        /// </summary>
        private const String TemplateXamlFile = @"\keyPanelTemplateScreen.neoxaml";

        /// <summary>
        /// Win32 call that writes the string converted to the OEM code page into lpszDst; used to
        /// build an alternate symbol file name.
        /// </summary>
        [DllImport("user32.dll")]
        private static extern Boolean CharToOem(String lpszSrc, [Out] StringBuilder lpszDst);

        /// <summary>
        /// Resolves both services from the service container; the other constructor lets callers
        /// pass them in directly.
        /// </summary>
        public ProjectConverter() : this(ServiceContainerCF.GetServiceLazy<ITargetService>(), ServiceContainerCF.GetServiceLazy<IMessageBoxService>())
        {
        }

        public ProjectConverter(ILazy<ITargetService> targetService, ILazy<IMessageBoxService> messageBoxService)
        {
            this.targetService = targetService;
            this.messageBoxService = messageBoxService;
        }

        protected ITargetService TargetService
        {
            get
            {
                return this.targetService.Value;
            }
        }

        /// <summary>
        /// SetupTerminal runs first so the target platform, scale factors and template item are set
        /// before base conversion; the progress dialog is shown only after everything else.
        /// </summary>
        protected override void DoConvert()
        {
            this.SetupTerminal();
            this.SaveKeyPanelScreen();
            this.CreateControllers();
            base.DoConvert();
            this.InformationDesignerImportService.ShowProgressDialog();
        }

        /// <summary>
        /// Finds the imported template screen by TemplateScreenName; SingleOrDefault throws if
        /// several items share that name, and returns null when no template was imported, in which
        /// case nothing is marked dirty.
        /// </summary>
        protected override void AllChildrenConverted()
        {
            base.AllChildrenConverted();

            var screenProjectItem = this.ProjectManager.Project.GetProjectItems().SingleOrDefault(this.ProjectItemFilter) as IScreenDesignerProjectItem;
            if (screenProjectItem == null)
                return;

            screenProjectItem.DesignerHost.SetDirty();
        }

        private void SetupTerminal()
        {
            if (this.InformationDesignerImportService == null)
                return;

            ITerminal importTerminal = this.InformationDesignerImportService.TargetType;

            // Records the import terminal on the current target; a non-PC terminal also switches
            // the project to Windows CE with that terminal's platform version.
            if (this.TargetService != null)
            {
                this.TargetService.CurrentTargetInfo.TerminalDescription = importTerminal;
                if (importTerminal.IsPC == false)
                {
                    // CE terminal supports conversion
                    ConverterApiService.SetToCETarget();
                    this.ProjectManager.Project.SetCurrentTargetPlatform(TargetPlatform.WindowsCE, importTerminal.PlatformVersion);
                }
            }

            // The value is ';'-separated and only its first field is used, e.g. "BEPP64KB;..."
            // gives "BEPP64KB"; PC and MIXED panels stop the whole conversion with an exception.
            var keyPanelScreenXml = GetValue("keypanel_screen");
            var panelType = keyPanelScreenXml.Split(';')[0];
            if (panelType == "PC" || panelType == "MIXED")
                throw new InformationDesignerProjectNotSupportedException(panelType == "PC" ? Properties.Resources.ConvertingPcPanelsIsNotSupportedError : Properties.Resources.ConvertingMixedPanelsIsNotSupportedError);

            // Must run before the query below, because GetTerminalScreenSize is what sets
            // IsKeyPanelTemplateConversionInProgress for key panel codes.
            var terminalScreenSize = GetTerminalScreenSize(panelType);
            this.InformationDesignerImportService.SourcePanelScreenSize = terminalScreenSize;

            // The user is asked only when a key panel was detected; answering No clears the flag,
            // so all template steps below are skipped.
            if (this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress &&
                (DialogResult)this.messageBoxService.Value.Show(TextsIde.KeyPanelFoundQuery, TextsIde.KeyPanelFoundHeader, PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question, PeldevioMessageBoxDefaultButton.Button1, PeldevioDialogResult.Yes) == DialogResult.No)
            {
                this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress = false;
            }

            // A PC terminal that is not a panel keeps a 1:1 scale and takes the source size as its
            // own; otherwise MapResolution scales, e.g. an 800x600 target from a 320x240 source
            // gives 2.5 on both axes.
            if (importTerminal.IsPC && !importTerminal.IsPanel)
            {
                this.InformationDesignerImportService.ScaleFactorX = this.InformationDesignerImportService.ScaleFactorY = 1.0;
                this.InformationDesignerImportService.TargetType.ScreenSize = terminalScreenSize;
            }
            else
            {
                MapResolution(importTerminal.ScreenSize, terminalScreenSize);
            }

            if (!this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress)
                return;

            // For key panel terminals the template zip is picked by panel type; if it is missing
            // or has no area rectangle, the full-screen scale factors set above remain.
            var zipFile = TemplateTerminalFolder + panelType + TemplateZipFile;

            if (!this.CreateImportProjectItem(zipFile))
                return;

            var element = GetTemplateArea();

            if (element == null)
                return;

            // Scaling is redone to fit the source screen into the template rectangle instead of
            // the full screen, e.g. a 480x360 rectangle and 320x240 source give 1.5, and the
            // rectangle's Canvas Left and Top become the offset for imported elements.
            this.MapResolution(new Size(element.Width, element.Height), terminalScreenSize);
            this.InformationDesignerImportService.ImportAreaOffset = new Point((Double)element.GetValue(System.Windows.Controls.Canvas.LeftProperty), (Double)element.GetValue(System.Windows.Controls.Canvas.TopProperty));
        }

        /// <summary>
        /// Each factor is the target dimension divided by the source dimension;
        /// GetTerminalScreenSize never returns a zero size, so toSize is never zero here.
        /// </summary>
        private void MapResolution(Size fromSize, Size toSize)
        {
            this.InformationDesignerImportService.ScaleFactorX = fromSize.Width / toSize.Width;
            this.InformationDesignerImportService.ScaleFactorY = fromSize.Height / toSize.Height;
        }

        /// <summary>
        /// Returns false only when the zip does not exist; otherwise it unpacks into a temp folder
        /// unique through its Guid, imports the template screen, records its name and size, adds it
        /// to the project and removes the temp folder.
        /// </summary>
        private Boolean CreateImportProjectItem(String zipFile)
        {
            if (!File.Exists(zipFile))
                return false;

            var tempFolder = Path.Combine(Path.GetTempPath(), String.Format("InformationDesignerImport_{0}", Guid.NewGuid()));
            using (IZipFileArchive file = new PeldevioZipFile(zipFile))
                file.ExpandTo(tempFolder);

            // The screen and its size are read from the unpacked files, so both must happen before
            // the temp folder is deleted below.
            var keyPanelScreen = ProjectItemFactory.Instance.ImportDesigner(tempFolder + TemplateXamlFile, String.Empty, true);
            this.InformationDesignerImportService.KeyPanelImportProjectItem = keyPanelScreen;
            this.InformationDesignerImportService.TemplateScreenName = TemplateXamlFile.Substring(1).Split('.')[0];
            var keyPanelScreenSize = new ImportScreenHelper(((IDesignerProjectItem)keyPanelScreen).DesignerHost.GetService<IScreenDesignerView>().RootDesigner, new Lazy<IXDocumentLoader>(() => new global::Peldevio.ApplicationFramework.Common.Serialization.XDocumentLoaderFactory().GetXDocumentLoader())).GetScreenSize(tempFolder + TemplateXamlFile);

            this.ProjectManager.Project.Add(keyPanelScreen);
            this.InformationDesignerImportService.KeyPanelTemplateScreenSize = new Size(keyPanelScreenSize.Width, keyPanelScreenSize.Height);
            // After an IO or access error the delete is tried once more; an exception from that
            // second attempt is not caught here.
            try
            {
                Directory.Delete(tempFolder, true);
            }
            catch (IOException)
            {
                Directory.Delete(tempFolder, true);
            }
            catch (UnauthorizedAccessException)
            {
                Directory.Delete(tempFolder, true);
            }

            return true;
        }

        /// <summary>
        /// Returns null when no template item was imported or no rectangle has the area name;
        /// SingleOrDefault throws if several rectangles share that name.
        /// </summary>
        private Rectangle GetTemplateArea()
        {
            if (this.InformationDesignerImportService.KeyPanelImportProjectItem == null)
                return null;

            return ((IDesignerProjectItem)this.InformationDesignerImportService.KeyPanelImportProjectItem).DesignerHost.GetService<IScreenDesignerView>().Elements.OfType<Rectangle>().SingleOrDefault(e => e.Name == TemplateProjectArea);
        }

        /// <summary>
        /// Codes not listed keep the 800x600 default; key panel codes also set
        /// IsKeyPanelTemplateConversionInProgress, and this method only ever sets it true, never
        /// false.
        /// </summary>
        private Size GetTerminalScreenSize(String TerminalCode)
        {
            var size = new Size(800, 600);
            switch (TerminalCode)
            {
                // Only this code also sets the key field count, monochrome source and zero key
                // field padding.
                case Bepp30mKbTerminalCode:
                    size.Width = 240;
                    this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress = true;
                    this.InformationDesignerImportService.NumberOfKeyFields = 6;
                    this.InformationDesignerImportService.SourcePanelIsMonochrome = true;
                    this.InformationDesignerImportService.KeyFieldsPadding = 0;
                    size.Height = 64;
                    break;

                case Bepp40TTerminalCode:
                case Bepp40mTTerminalCode:
                case Bepp60cTTerminalCode:
                case Bepp60mTTerminalCode:
                    size.Width = 320;
                    size.Height = 240;
                    break;

                case Bepp40TPortraitTerminalCode:
                case Bepp40mTPortraitTerminalCode:
                case Bepp60cTPortraitTerminalCode:
                case Bepp60mTPortraitTerminalCode:
                    size.Width = 240;
                    size.Height = 320;
                    break;

                case Bepp60cKbTerminalCode:
                case Bepp60mKbTerminalCode:
                    size.Width = 320;
                    this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress = true;
                    size.Height = 240;
                    break;

                case Bepp64KbTerminalCode:
                    size.Width = 640;
                    size.Height = 480;
                    this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress = true;
                    break;

                case Bepp64TTerminalCode:
                    size.Width = 640;
                    size.Height = 480;
                    break;

                case Bepp64TPortraitTerminalCode:
                    size.Width = 480;
                    size.Height = 640;
                    break;

                case Bepp104TTerminalCode:
                    size.Width = 800;
                    size.Height = 600;
                    break;

                case Bepp104TPortraitTerminalCode:
                    size.Width = 600;
                    size.Height = 800;
                    break;

                case Bepp104KbTerminalCode:
                    size.Width = 800;
                    size.Height = 600;
                    this.InformationDesignerImportService.IsKeyPanelTemplateConversionInProgress = true;
                    break;

                case Bepp150TTerminalCode:
                    size.Width = 1024;
                    size.Height = 768;
                    break;

                case Bepp150TPortraitTerminalCode:
                    size.Width = 768;
                    size.Height = 1024;
                    break;
            }

            return size;
        }

        /// <summary>
        /// Ensures a global controller exists, then shows the selector form, prefilled from the
        /// "IP1" and "IP2" values, modally only when its controllers are not yet set.
        /// </summary>
        private void CreateControllers()
        {
            ConverterApiService.CreateGlobalControllerIfMissing();
            var form = new TemporaryControllerSelectorForm(GetValue("IP1"), GetValue("IP2"));
            if (form.ControllersNotSet())
                form.ShowDialog();
        }

        /// <summary>
        /// Registers each file of the "&lt;project&gt;_ki" folder beside the project file as a
        /// symbol, e.g. "p\Demo.ext" gives "p\Demo_ki"; the symbols folder is created even when
        /// that folder does not exist.
        /// </summary>
        private void SaveKeyPanelScreen()
        {
            if (this.InformationDesignerImportService == null)
                return;

            var folderPath = Path.GetDirectoryName(this.InformationDesignerImportService.ProjectFileName) + @"\" + Path.GetFileNameWithoutExtension(this.InformationDesignerImportService.ProjectFileName) + @"_ki";
            if (this.TargetService == null)
                return;

            Directory.CreateDirectory(this.TargetService.CurrentTargetInfo.SymbolsPath);
            if (!Directory.Exists(folderPath))
            {
                return;
            }
            var symbolService = ServiceContainerCF.GetService<ISymbolServiceIde>();
            var symbols = Directory.GetFiles(folderPath);
            var deleteList = new List<String>();
            // Every file is added under its own name; when the OEM-converted name differs, a copy
            // under that name is also added and later deleted. A failure on one file is swallowed
            // so the rest are still processed.
            for (var i = 0; i < symbols.Length; i++)
            {
                try
                {
                    var destinationFile = symbols[i];
                    var fileName = Path.GetFileName(symbols[i]);
                    var encodedFileName = fileName;
                    var encodedName = new StringBuilder(fileName.Length + 1);
                    CharToOem(fileName, encodedName);
                    encodedFileName = encodedName.ToString();
                    symbolService.AddSymbol(destinationFile);
                    // A name unchanged by the OEM conversion needs no extra copy.
                    if (fileName == encodedFileName)
                        continue;
                    destinationFile = Path.Combine(Path.GetDirectoryName(symbols[i]), encodedFileName);
                    File.Copy(symbols[i], destinationFile);
                    deleteList.Add(destinationFile);
                    symbolService.AddSymbol(destinationFile);
                }
                catch
                {
                }
            }
            // Runs after all symbols are added, so the copies exist while AddSymbol reads them.
            DeleteCopiedFiles(deleteList);
        }

        /// <summary>
        /// Deletes the temporary OEM-named copies; a file that cannot be deleted is left in place
        /// without an error.
        /// </summary>
        private void DeleteCopiedFiles(List<String> deleteList)
        {
            foreach (var destinationFile in deleteList)
            {
                try
                {
                    File.Delete(destinationFile);
                }
                catch (Exception)
                {
                }
            }
        }

        /// <summary>
        /// Predicate for AllChildrenConverted that matches the item named after the template screen
        /// recorded in CreateImportProjectItem.
        /// </summary>
        private Boolean ProjectItemFilter(IProjectItem item)
        {
            return item.Name == this.InformationDesignerImportService.TemplateScreenName;
        }
    }
}
