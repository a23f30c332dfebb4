/*
 * Copies the screen being edited into a template folder, either under the general screen templates
 * path or under the project screen templates folder, both supplied by ScreenTemplateHelper. Both
 * public methods follow the same path. They prompt for a name, repeat the prompt until the name is
 * non-empty and accepted by the name creation service, and ask before replacing an existing
 * template, emptying its folder if the user agrees. They then call the private
 * SaveAsTemplateScreen overload. That overload copies the design file out of the project folder,
 * adjusts the sibling .dsc file's root attributes and copies the font files used by the screen's
 * symbols into an Assets subfolder.
 */
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.Design;
using Core.Controls.Api.Attributes;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.ScreenTemplateBrowseControl;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Screen;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Xml;
using ScreenDesignerScreen = Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// This class has UI logic for saving Screen to template.
    /// </summary>
    public class ScreenTemplateSaveHelper
    {
        /// <summary>
        /// Services are kept as lazy handles and read through Value at each use; the public
        /// constructor takes them from ServiceContainerCF, while the second constructor lets a
        /// caller pass its own.
        /// </summary>
        private readonly ILazy<IProjectManager> projectManager;
        private readonly ILazy<IMessageBoxServiceIde> messageBoxService;
        private readonly ILazy<ISymbolServiceIde> symbolService;
        private readonly ILazy<IBrandService> brandService;
        private readonly ILazy<INameCreationService> nameCreationService;
        /// <summary>
        /// Supplies the two root folders, ScreenTemplatesPath and ProjectScreenTemplatesFolderPath,
        /// that every path in this class is built on.
        /// </summary>
        private readonly ScreenTemplateHelper screenTemplateHelper;
        private readonly IPeldevioDesignerHost designerHost;
        /// <summary>
        /// Name of the screen being saved: it prefills the first dialog and, with the screen file
        /// extension, locates the design file in the project folder.
        /// </summary>
        private readonly string templateName;

        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenTemplateSaveHelper"/> class.
        /// </summary>
        /// <param name="templateName">specifies template name</param>
        /// <param name="designerHost">specifies current screen designer host</param>
        public ScreenTemplateSaveHelper(string templateName, IPeldevioDesignerHost designerHost)
            : this(
                templateName,
                designerHost,
                ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(),
                ServiceContainerCF.GetServiceLazy<ISymbolServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IBrandService>(),
                ServiceContainerCF.GetServiceLazy<INameCreationService>())
        {
        }

        /// <summary>
        /// Stores its arguments without null checks, so a null service only fails when its Value is
        /// first read.
        /// </summary>
        public ScreenTemplateSaveHelper(
            string templateName,
            IPeldevioDesignerHost designerHost,
            ILazy<IProjectManager> projectManager,
            ILazy<IMessageBoxServiceIde> messageBoxService,
            ILazy<ISymbolServiceIde> symbolService,
            ILazy<IBrandService> brandService,
            ILazy<INameCreationService> nameCreationService)
        {
            this.templateName = templateName;
            this.projectManager = projectManager;
            this.messageBoxService = messageBoxService;
            this.symbolService = symbolService;
            this.brandService = brandService;
            this.nameCreationService = nameCreationService;
            this.designerHost = designerHost;
            this.screenTemplateHelper = new ScreenTemplateHelper();
        }

        private IPeldevioDesignerHost DesignerHost
        {
            get
            {
                return this.designerHost;
            }
        }

        private string Name
        {
            get
            {
                return this.templateName;
            }
        }

        /// <summary>
        /// Saves the current screen as template.
        /// </summary>
        public void SaveAsTemplateScreen()
        {
            string screenTemplateName;
            string message = string.Empty;

            // The first prompt is prefilled with the current screen's name; cancelling leaves
            // everything untouched.
            if (!this.ShowDialog(this.Name, out screenTemplateName))
            {
                return;
            }

            // Because of short-circuiting, an empty name never reaches IsValidName, so the error
            // box shows whatever message holds from an earlier IsValidName call.
            while (string.IsNullOrEmpty(screenTemplateName) ||
                !this.nameCreationService.Value.IsValidName(screenTemplateName, ref message))
            {
                this.messageBoxService.Value.Show(
                   message,
                   TextsIde.InvalidName,
                   PeldevioMessageBoxButtons.OK,
                   PeldevioMessageBoxIcon.Error,
                   PeldevioDialogResult.OK);

                // Later prompts start empty rather than with the rejected name; cancelling any of
                // them ends the save.
                if (!this.ShowDialog(string.Empty, out screenTemplateName))
                {
                    return;
                }
            }

            // The template counts as existing only if
            // ScreenTemplatesPath\<name>\<name><ScreenFileExtension> is present, so a folder
            // without that file is treated as absent.
            bool isTemplateExist = this.IsScreenTemplateExist(screenTemplateName);

            if (isTemplateExist)
            {
                // Replacing needs a Yes answer. The folder is then emptied before copying, and if
                // that fails the save stops after the error was shown.
                if (!this.ShowMessageBox(screenTemplateName, TextsIde.ScreenTemplateExists))
                {
                    return;
                }

                if (!this.RemoveScreenTemplate(screenTemplateName))
                {
                    return;
                }
            }

            this.SaveAsTemplateScreen(screenTemplateName, this.screenTemplateHelper.ScreenTemplatesPath);
        }

        /// <summary>
        /// Save current edited screen as project template.
        /// </summary>
        public void SaveAsProjectTemplateScreen()
        {
            string screenTemplateName;
            string message = string.Empty;

            // Same sequence as SaveAsTemplateScreen, but it works against
            // ProjectScreenTemplatesFolderPath and uses the project-specific "already exists"
            // text.
            if (!this.ShowDialog(this.Name, out screenTemplateName))
            {
                return;
            }

            while (string.IsNullOrEmpty(screenTemplateName) ||
                !this.nameCreationService.Value.IsValidName(screenTemplateName, ref message))
            {
                this.messageBoxService.Value.Show(
                   message,
                   TextsIde.InvalidName,
                   PeldevioMessageBoxButtons.OK,
                   PeldevioMessageBoxIcon.Error,
                   PeldevioDialogResult.OK);

                if (!this.ShowDialog(string.Empty, out screenTemplateName))
                {
                    return;
                }
            }

            bool isProjectTemplateExist = this.IsProjectScreenTemplateExist(screenTemplateName);

            if (isProjectTemplateExist)
            {
                if (!this.ShowMessageBox(screenTemplateName, TextsIde.ProjectScreenTemplateAlreadyExists))
                {
                    return;
                }

                if (!this.RemoveProjectScreenTemplate(screenTemplateName))
                {
                    return;
                }
            }

            this.SaveAsTemplateScreen(screenTemplateName, this.screenTemplateHelper.ProjectScreenTemplatesFolderPath);
        }

        /// <summary>
        /// Empties the named template folder under ScreenTemplatesPath but leaves the folder itself
        /// in place for the copy that follows.
        /// </summary>
        private bool RemoveScreenTemplate(string screenTemplateName)
        {
            string screenTemplateFolderPath = Path.Combine(this.screenTemplateHelper.ScreenTemplatesPath, screenTemplateName);
            return this.RemoveReadOnlyFiles(screenTemplateFolderPath);
        }

        /// <summary>
        /// Builds the same folder\name+extension path that the private SaveAsTemplateScreen writes
        /// to, so the check and the save agree on location.
        /// </summary>
        private bool IsScreenTemplateExist(string screenTemplateName)
        {
            string screenFileName = screenTemplateName + this.brandService.Value.ScreenFileExtension;
            string screenFolderPath = Path.Combine(this.screenTemplateHelper.ScreenTemplatesPath, screenTemplateName);
            return File.Exists(Path.Combine(screenFolderPath, screenFileName));
        }

        private bool RemoveProjectScreenTemplate(string screenTemplateName)
        {
            string screenTemplateFolderPath = Path.Combine(this.screenTemplateHelper.ProjectScreenTemplatesFolderPath, screenTemplateName);
            return this.RemoveReadOnlyFiles(screenTemplateFolderPath);
        }

        private bool IsProjectScreenTemplateExist(string screenTemplateName)
        {
            string screenFileName = screenTemplateName + this.brandService.Value.ScreenFileExtension;
            string screenFolderPath = Path.Combine(this.screenTemplateHelper.ProjectScreenTemplatesFolderPath, screenTemplateName);
            return File.Exists(Path.Combine(screenFolderPath, screenFileName));
        }

        /// <summary>
        /// Deletes every subdirectory and then every file directly inside the folder through the
        /// helper classes, keeping the folder. Any exception, including a missing folder, is shown
        /// under the delete-failed caption and returns false, so the caller abandons the save.
        /// </summary>
        private bool RemoveReadOnlyFiles(string screenTemplateFolderPath)
        {
            DirectoryHelper directoryHelper = new DirectoryHelper();
            FileHelper fileHelper = new FileHelper();

            try
            {
                string[] subDirectories = Directory.GetDirectories(screenTemplateFolderPath);

                foreach (string directoryPath in subDirectories)
                {
                    directoryHelper.Delete(directoryPath);
                }

                string[] files = Directory.GetFiles(screenTemplateFolderPath);

                foreach (string path in files)
                {
                    fileHelper.Delete(path);
                }
            }
            catch (System.Exception exp)
            {
                this.messageBoxService.Value.Show(exp.Message, TextsIde.ScreenTemplateDeleteFailed, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// The view model carries the name both ways. ShowDialog returns a nullable bool, so both
        /// false and null count as cancel and leave the output as an empty string. Only a true
        /// result returns the edited name.
        /// </summary>
        private bool ShowDialog(string screenTemplateName, out string newScreenTemplateName)
        {
            var dialogView = new SaveScreenAsTemplateDialogView();
            var viewModel = new SaveScreenAsTemplateDialogViewModel { ScreenTemplateName = screenTemplateName };

            newScreenTemplateName = string.Empty;

            dialogView.DataContext = viewModel;
            if (dialogView.ShowDialog() == true)
            {
                newScreenTemplateName = viewModel.ScreenTemplateName;
                return true;
            }

            return false;
        }

        private bool ShowMessageBox(string screenTemplateName, string message)
        {
            // The given text, a newline and the replace question are joined first, and any {0}
            // placeholder in the result is then filled with the template name.
            string titleMessage = string.Format(string.Concat(message, System.Environment.NewLine, TextsIde.ScreenTemplateReplace), screenTemplateName);
            // Only a Yes answer returns true; any other result is treated as refusal.
            if (this.messageBoxService.Value.Show(
                    titleMessage,
                    TextsIde.ConfirmReplace,
                    PeldevioMessageBoxButtons.YesNo,
                    PeldevioMessageBoxIcon.Question,
                    PeldevioMessageBoxDefaultButton.Button1,
                    PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Example: with root R, template "Main" and current screen "Home", it ensures R and R\Main
        /// exist and copies &lt;Project.FolderPath&gt;\Home&lt;ext&gt; to R\Main\Main&lt;ext&gt;.
        /// Folder or copy errors are shown and end the method.
        /// </summary>
        private void SaveAsTemplateScreen(string screenTemplateName, string screenTemplateFolderPath)
        {
            string screenTemplateFolder;
            string screenFilePath;
            string screenName;
            IProjectItemFactory screenProjectItemFactory = ProjectItemFactory.Instance;
            screenTemplateFolder = Path.Combine(screenTemplateFolderPath, screenTemplateName);
            screenFilePath = Path.Combine(screenTemplateFolder, screenTemplateName + this.brandService.Value.ScreenFileExtension);
            screenName = this.Name + this.brandService.Value.ScreenFileExtension;
            string currentScreenDesignPath = Path.Combine(this.projectManager.Value.Project.FolderPath, screenName);
            try
            {
                this.IsFolderExist(screenTemplateFolderPath);
                this.IsFolderExist(screenTemplateFolder);

                screenProjectItemFactory.CopyDesigner(currentScreenDesignPath, screenFilePath);
            }
            catch (System.Exception exp)
            {
                this.messageBoxService.Value.Show(
                  exp.Message,
                  TextsIde.Error,
                  PeldevioMessageBoxButtons.OK,
                  PeldevioMessageBoxIcon.Error,
                  PeldevioDialogResult.OK);
                return;
            }

            // These two steps run only after the copy succeeded; neither sits inside the try
            // above.
            this.AddVersionToAttribute(screenFilePath);
            this.MapExpectedFontsToScreenTemplateAssets(screenTemplateFolder);
        }

        /// <summary>
        /// Updates the version information of the base .dsc file that belongs to the saved screen,
        /// if that file exists.
        /// </summary>
        /// <param name="screenFilePath">Specifies the screen file path</param>
        private void AddVersionToAttribute(string screenFilePath)
        {
            // Swaps the last extension for .dsc in the same folder, e.g. R\Main\Main<ext> becomes
            // R\Main\Main.dsc; when no such file exists there is nothing to adjust.
            string baseScreenFilePath = string.Format(
                    @"{0}.dsc",
                    Path.Combine(Path.GetDirectoryName(screenFilePath), Path.GetFileNameWithoutExtension(screenFilePath)));
            if (!File.Exists(baseScreenFilePath))
            {
                return;
            }

            // Any load, edit or save error is swallowed, leaving the .dsc file exactly as copied.
            try
            {
                var xmlDocument = new XmlDocument();
                xmlDocument.Load(baseScreenFilePath);
                // Cases: with a Version attribute, nothing is added and Version is removed. With a
                // DscBrush child but no Version, nothing changes except the save. With neither,
                // Version.OLD is added holding the background string.
                this.UpdateVersionAttribute(xmlDocument);
                xmlDocument.DocumentElement.RemoveAttribute(@"Version");
                xmlDocument.Save(baseScreenFilePath);
            }
            catch
            {
            }
        }

        private void UpdateVersionAttribute(XmlDocument xmlDocument)
        {
            if (this.IsVersionAttributeExists(xmlDocument))
            {
                return;
            }

            XmlAttribute xmlVersionOldAttribute = xmlDocument.CreateAttribute(@"Version.OLD");
            xmlVersionOldAttribute.Value = this.GetBackgroundColor();
            xmlDocument.DocumentElement.Attributes.Append(xmlVersionOldAttribute);
        }

        private bool IsVersionAttributeExists(XmlDocument xmlDocument)
        {
            if (xmlDocument.DocumentElement.Attributes[@"Version"] != null)
            {
                return true;
            }

            // Each child is cast to XmlElement, so a comment or text child throws; the catch in
            // AddVersionToAttribute absorbs that, and the file is not saved. Any element whose
            // name contains DscBrush counts as a match.
            foreach (XmlElement childNode in xmlDocument.DocumentElement.ChildNodes)
            {
                if (childNode.Name.Contains(@"DscBrush"))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Reads the Screen type's FillPropertyAttribute, looks up the property named by its
        /// DefaultProperty and converts that property's default brush to a string. Whenever a step
        /// finds nothing, it returns the literal fallback.
        /// </summary>
        private string GetBackgroundColor()
        {
            string colorCode = "#FFF3EFF5";
            FillPropertyAttribute screenAppearancePropertyAttribute =
                TypeDescriptor.GetAttributes(typeof(ScreenDesignerScreen))
                .OfType<FillPropertyAttribute>()
                .FirstOrDefault();
            if (screenAppearancePropertyAttribute == null)
            {
                return colorCode;
            }

            DefaultValueAttribute backgroundAttribute = Core.Api.ComponentModel.TypeDescriptorCache.GetProperties(typeof(ScreenDesignerScreen))
                                     .Find(screenAppearancePropertyAttribute.DefaultProperty, false)
                                     .Attributes.OfType<DefaultValueAttribute>()
                                     .FirstOrDefault();
            if (backgroundAttribute == null)
            {
                return colorCode;
            }

            System.Windows.Media.Brush brush = backgroundAttribute.Value as System.Windows.Media.Brush;
            if (brush == null)
            {
                return colorCode;
            }

            TypeConverter converter = TypeDescriptor.GetConverter(typeof(System.Windows.Media.Brush));
            if (converter == null)
            {
                return colorCode;
            }

            return converter.ConvertToString(brush);
        }

        /// <summary>
        /// Asks the symbol service for the symbols used by the root designer's elements and maps
        /// each symbol to a font file, skipping null or empty names. This method has no catch, so a
        /// copy failure escapes from the public save methods.
        /// </summary>
        private void MapExpectedFontsToScreenTemplateAssets(string currentScreenTemplateFolder)
        {
            FileHelper fileHelper = new FileHelper();
            IList<ISymbolSizeInfo> symbolsInfo = this.symbolService.Value.FindSymbolsUsed(((IScreenRootDesigner)this.DesignerHost.RootDesigner).Elements);
            List<string> fontFilesUsed = new List<string>();
            foreach (ISymbolSizeInfo symbolInfo in symbolsInfo)
            {
                string fontFile = this.symbolService.Value.GetFileName(symbolInfo.Name);
                if (!string.IsNullOrEmpty(fontFile))
                {
                    fontFilesUsed.Add(fontFile);
                }
            }

            // When no font files are found, no Assets folder is created.
            if (fontFilesUsed.Count == 0)
            {
               return;
            }

            string currentScreenTemplateAssetsPath = Path.Combine(currentScreenTemplateFolder, "Assets");
            this.IsFolderExist(currentScreenTemplateAssetsPath);

            foreach (var fontFile in fontFilesUsed)
            {
                 // Copy expected font to screen assets path
                string fontFilePath = fontFile;
                // Only the file name is kept, so two fonts with the same name from different
                // folders overwrite each other; duplicate entries are copied again with overwrite
                // on.
                string dstPath = Path.Combine(currentScreenTemplateAssetsPath, Path.GetFileName(fontFile));
                fileHelper.Copy(fontFilePath, dstPath, true);
                // Clears the read-only flag on the copy so that a later replace can delete this
                // folder's files.
                fileHelper.RemoveReadOnly(dstPath);
            }
        }

        /// <summary>
        /// Creates the folder if it does not exist.
        /// </summary>
        /// <param name="fullPath">The full path of the folder</param>
        private void IsFolderExist(string fullPath)
        {
            var directoryHelper = new DirectoryHelper();
            if (!directoryHelper.Exists(fullPath))
            {
                directoryHelper.CreateDirectory(fullPath);
            }
        }
  }
}
