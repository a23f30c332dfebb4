using System.IO;
using log4net;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Common;
using Peldevio.ApplicationFramework.Tools.Help.HelpGenerator.Html;
using Peldevio.Compression;
using Peldevio.Compression.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.Help.HelpGenerator
{
    /// <summary>
    /// Generator help factory
    /// </summary>
    internal abstract class Generator
    {
        /// <summary>
        /// All generators share this logger, which is named after the base type.
        /// </summary>
        protected static readonly ILog s_logger = LogManager.GetLogger(typeof(Generator));

        // Constants
        protected const string CompressedFileExtension = ".zip.chm";

        protected const string HtmlPath = "temporaryDriverFolder";

        private const string HelpIndex = "help.html";

        private const string DriverhelpZipFileName = "Driverhelp.zip";

        /// <summary>
        /// File Path cache.
        /// </summary>
        protected readonly FilePathCache m_FilePathCache;

        /// <summary>
        /// Settings Parser. 
        /// </summary>
        protected readonly SettingsParser m_htmlParser;

        /// <summary>
        /// Html Writer.
        /// </summary>
        protected readonly HtmlWriter m_htmlWriter;
        
        /// <summary>
        /// Settings dictionary.
        /// </summary>
        protected Common.SettingsDictionary m_Settings;

        // Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public Generator()
        {
            // The cache, parser and writer share one replacement table, so links they rewrite stay
            // consistent.
            var htmlReplace = new HtmlReplace();
            m_FilePathCache = new FilePathCache(htmlReplace);
            m_htmlParser = new SettingsParser(m_FilePathCache, htmlReplace);
            m_htmlWriter = new HtmlWriter(m_FilePathCache, htmlReplace);
        }

        // Properties

        /// <summary>
        /// full path to the HTML Help file.
        /// </summary>
        protected string HelpFilePath
        {
            // The start page is always "help.html" inside the configured settings folder, e.g.
            // "C:\h" gives "C:\h\help.html".
            get { return Path.Combine(this.m_Settings[SettingsDictionary.SettingsDefaultFilePath], HelpIndex); }
        }

        // Methods - Driver Help Zip
        /// <summary>
        /// Get the zip archive of a driver help zip file.
        /// </summary>
        /// <returns>A zip archive.</returns>
        protected IZipArchive GetDriverHelpZip()
        {
            // The archive is opened with no password; the caller must dispose it.
            return ZipArchive.Open(this.m_Settings[SettingsDictionary.DDFPath], null);
        }

        /// <summary>
        /// Unzip the Rich Text Format Pages (MPD).
        /// </summary>
        /// <param name="helpZipPath">The path to the help zip.</param>
        public void UnzipRTFPages(string helpZipPath)
        {
            // Looks in a sibling of the install folder named with a "_Driver" suffix, e.g.
            // "C:\App" becomes "C:\App_Driver\Driverhelp.zip".
            string driverHelpZip = Path.Combine(
                    string.Format(@"{0}_{1}", Peldevio.ApplicationFramework.Common.Utilities.PeldevioApplicationDT.ApplicationInstallFolderPath, "Driver"),
                    "Driverhelp.zip");
            // If the shared archive is missing, nothing is added and no error is raised.
            if (File.Exists(driverHelpZip))
            {
                using (IZipArchive zip = ZipArchive.Open(driverHelpZip, null))
                {
                    zip.ExtractAll(helpZipPath);
                }
            }
        }
    }
}
