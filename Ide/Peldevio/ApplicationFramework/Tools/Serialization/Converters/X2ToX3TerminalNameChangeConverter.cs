using Core.Api.Service;
using Core.Api.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using System;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    /// <summary>
    /// Represents a converter class that changes the terminal file name of a converted project to the name
    /// of the terminal that has the original terminal as a predecessor.
    /// </summary>
    internal class X2ToX3TerminalNameChangeConverter : IProjectConverter
    {
        #region Constants

        private const string ObjectElementName = "Object";
        private const string FilePathAttributeName = "FilePath";
        private const string TerminalFileName = "Terminal.xml";

        #endregion

        #region Fields

        private readonly ILazy<ITerminalManagerService> m_TerminalManagerService;

        #endregion

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="X2ToX3TerminalNameChangeConverter"/> class.
        /// </summary>
        public X2ToX3TerminalNameChangeConverter()
            : this(ServiceContainerCF.GetServiceLazy<ITerminalManagerService>())
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="X2ToX3TerminalNameChangeConverter"/> class.
        /// </summary>
        /// <param name="terminalManagerService">The terminal manager service.</param>
        public X2ToX3TerminalNameChangeConverter(ILazy<ITerminalManagerService> terminalManagerService)
        {
            m_TerminalManagerService = terminalManagerService;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Runs the converter implementation for the conversion context.
        /// </summary>
        /// <param name="context">The context for the conversion.</param>
        public void Convert(Conversion.Pipeline.Contexts.ProjectConversionContext context)
        {
            // Assumes the context file sits in the destination project folder; the terminal file
            // is looked up beside it. The bool result of the change is discarded, so a project
            // that cannot be matched is left unchanged without any signal.
            ChangeTerminalName(Path.GetDirectoryName(context.FilePath));
        }

        /// <summary>
        /// Returns false and leaves the file untouched when the document has no root, no Object
        /// element, no FilePath attribute or an empty path, or when no terminal lists the old name
        /// as a predecessor.
        /// </summary>
        private bool ChangeTerminalName(string destinationProjectFolder)
        {
            var filePath = Path.Combine(destinationProjectFolder, "Terminal.xml");
            // Whitespace is preserved on load so that the saved file differs from the input only
            // in the rewritten attribute.
            var document = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);

            if (document.Root == null)
            {
                return false;
            }
            var xElement = document.Root.Element("Object");
            if (xElement == null)
            {
                return false;
            }

            var attr = xElement.Attribute("FilePath");
            if (attr == null)
            {
                return false;
            }

            string firstPredecessor = attr.Value;

            if (string.IsNullOrEmpty(firstPredecessor))
            {
                return false;
            }
            var lazyTerminalManager = m_TerminalManagerService;
            // Only the file name without extension is compared, ignoring case, so "Old.xml" and
            // "old" both match a predecessor "OLD". The first terminal in list order wins when
            // several share a predecessor.
            ITerminal terminal = lazyTerminalManager
                .Value.GetTerminalList(false)?
                .FirstOrDefault(candidate => candidate.Predecessors.Contains(Path.GetFileNameWithoutExtension(firstPredecessor), StringComparer.InvariantCultureIgnoreCase));
            if (terminal == null)
            {
                return false;
            }

            // The new reference is the panel base name plus "_Terminal", for example "Panel7"
            // becomes "Panel7_Terminal".
            attr.Value = terminal.PanelBaseName + "_Terminal";
            document.Save(filePath);

            return true;
        }

        #endregion
    }
}
