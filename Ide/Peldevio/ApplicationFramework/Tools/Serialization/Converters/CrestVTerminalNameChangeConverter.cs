/*
 * Rewrites the panel reference in a terminal folder's Terminal.xml when it points at a Local\
 * file, replacing it with the matching terminal's panel base name. ConvertTerminal hands the
 * folder to ConvertFilePath. That method walks from the root to the Object child and then to its
 * FilePath and ScreenRotationAngle attributes. It returns false at the first missing or unsuitable
 * piece, leaving the file untouched. Only when every check passes is the terminal manager service
 * queried and the file saved.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.IO;
    using System.Linq;
    using System.Xml.Linq;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Common.Features;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Resources.Texts;

    [XmlConverterVersion("2.50.00010")]
    public class CrestVTerminalNameChangeConverter : XamlConverter
    {
        #region Const Fields
        private const string GraphicsViewer = "Object";
        private const string FilePathProperty = "FilePath";
        private const string ScreenRotationAngleProperty = "ScreenRotationAngle";
        private const string TerminalFileName = "Terminal.xml";
        #endregion

        #region Fields
        /// <summary>
        /// Held lazily, so the service is looked up only after all the file checks have passed.
        /// </summary>
        private readonly ILazy<ITerminalManagerService> terminalManagerService;
        #endregion

        #region Constructors
        /// <summary>
        /// Takes the terminal manager from the service container; the second constructor lets a
        /// caller supply it instead.
        /// </summary>
        public CrestVTerminalNameChangeConverter()
            : this(ServiceContainerCF.GetServiceLazy<ITerminalManagerService>())
        {
        }

        public CrestVTerminalNameChangeConverter(ILazy<ITerminalManagerService> terminalManagerService)
        {
            this.terminalManagerService = terminalManagerService;
        }
        #endregion

        #region Overridden methods

        protected override bool ConvertTerminal(string folderPath)
        {
            return this.ConvertFilePath(folderPath);
        }

        protected override bool ConvertProject(string folderPath, XDocument document)
        {
            return base.ConvertProject(folderPath, document);
        }

        #endregion

        #region Private methods

        private bool ConvertFilePath(string folderPath)
        {
            // XDocument.Load throws when this file does not exist, so an absent Terminal.xml
            // raises an exception instead of returning false.
            var filePath = Path.Combine(folderPath, TerminalFileName);

            // Load file xml
            var document = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);

            // If file has no root element, exit
            if (document.Root == null)
            {
                return false;
            }

            var viewerElement = document.Root.Element("Object");

            // If file has no viewer element, exit
            if (viewerElement == null)
            {
                return false;
            }

            var filePathAttribute = viewerElement.Attribute("FilePath");

            // If file has not FilePath attribute, exit
            if (filePathAttribute == null)
            {
                return false;
            }

            var currentFilePath = filePathAttribute.Value;

            // If currentFilePath is null or empty, exit
            if (string.IsNullOrEmpty(currentFilePath))
            {
                return false;
            }

            // The prefix test ignores case, so "local\\Panel.xml" qualifies just as
            // "Local\\Panel.xml" does.
            if (!currentFilePath.StartsWith("Local\\", StringComparison.InvariantCultureIgnoreCase))
            {
                return false;
            }

            var screenRotationAngle = viewerElement.Attribute("ScreenRotationAngle");
            var screenRotationAngleValue = screenRotationAngle?.Value;

            if (string.IsNullOrEmpty(screenRotationAngleValue))
            {
                return false;
            }

            // A missing or empty angle only skips the conversion, while any other non-empty value
            // than Angle0 stops it with an exception.
            if (screenRotationAngleValue != "Angle0")
            {
                throw new Exception(TextsIde.ScreenRotationNotSupported);
            }

            var terminals = this.terminalManagerService.Value.GetTerminalList(false);

            // Matching uses the file name without folder or extension, compared
            // case-insensitively. For "Local\\Main.xml", a terminal whose Predecessors contain
            // "main" is chosen, and the first such terminal in list order wins.
            var terminal = terminals?.FirstOrDefault(t => t.Predecessors.Contains(Path.GetFileNameWithoutExtension(currentFilePath), StringComparer.InvariantCultureIgnoreCase));

            if (terminal == null)
            {
                return false;
            }
            
            // Continuing the example, a PanelBaseName of "Panel7" sets FilePath to "Panel7.gso";
            // the Local\ prefix is not kept.
            filePathAttribute.Value = terminal.PanelBaseName + ".gso";

            document.Save(filePath);

            return true;
        }

        #endregion
    }
}
