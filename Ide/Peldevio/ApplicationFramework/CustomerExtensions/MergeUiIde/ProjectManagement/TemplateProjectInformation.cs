/*
 * Reads summary data about a template project packed in a zip archive, for listing it and for
 * comparing it with a reference project. The constructor records the archive's last write time and
 * then runs InitializeProperties, which finds the project file by the brand's project extension,
 * reads its ObjectData element through GetXmlNode (decrypting it when needed) and fills the
 * identity properties. When full information is requested, it also loads start screen images
 * through GetImageSource and panel details from the terminal configuration file. Failures are
 * logged rather than thrown, so callers check IsValidProject, which becomes true only when parsing
 * finished and the stored project version equals the brand build.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml;
using log4net;
using Peldevio.ApplicationFramework.Common.Serialization.Encryption;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.Resources;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Tools.Terminal;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.CustomerExtensions.MergeUiIde.ProjectManagement
{
    public class TemplateProjectInformation : ITemplateProjectInformation
    {
        #region Fields

        private static readonly ILog logger = LogManager.GetLogger(typeof(TemplateProjectInformation));
        private string projectName;
        private readonly string zipFileName;
        private readonly long zipFileTicks;
        private Guid projectGuid;
        private ImageSource projectStartScreenThumbnail;
        private ImageSource projectStartScreenBackgroundThumbnail;
        /// <summary>
        /// Volatile so a read from another thread sees the latest value written during
        /// initialization.
        /// </summary>
        private volatile bool isValidProject;
        /// <summary>
        /// Holds the raw terminal name; the public property formats it for display, while
        /// TargetHardwareMatchesReferenceProject compares this raw value.
        /// </summary>
        private string terminalNameDisplayString;
        /// <summary>
        /// Written through the TerminalResolutionDisplayString setter, which stores either the
        /// headless text or the resolution with its parentheses removed.
        /// </summary>
        private string terminalResolution;
        private ITerminal terminal;
        private int screenRotationAngle = 0;
        private IProject referenceProject;
        private string projectVersion;
        /// <summary>
        /// Attribute names read from the project and terminal XML, exposed through the static
        /// properties at the end of the class.
        /// </summary>
        private static readonly string ProjectGuidAttribute;
        private static readonly string ProjectGuidAttribute2;
        private static readonly string ProjectStartScreenAttribute;
        private static readonly string ProjectNameAttribute;
        private static readonly string ProjectVersionAttribute;
        private static readonly string TerminalFilePathAttribute;
        private static readonly string TerminalResolutionAttribute;
        private static readonly string TerminalScreenRotationAttribute;
        private static readonly Lazy<string> ExpectedBrandVersion;

        private Guid projectGuid2;
        private ImageSource projectStartScreenCombinedThumbnail;
        
        #endregion
        static TemplateProjectInformation()
        {
            #region Static initialization

            ProjectGuidAttribute = "ProjectGuid";
            ProjectGuidAttribute2 = "OriginalTemplateProjectGuid";
            ProjectStartScreenAttribute = "StartupScreen";
            ProjectNameAttribute = "Name";
            ProjectVersionAttribute = "ProjectVersion";
            TerminalFilePathAttribute = "FilePath";
            TerminalResolutionAttribute = "Resolution";
            TerminalScreenRotationAttribute = "Rotation";
            // Lazy, so the brand service is asked for its build only at the first version check,
            // and the result is shared by every instance.
            ExpectedBrandVersion = new Lazy<string>(() => ServiceContainerCF.GetService<IBrandServiceIde>().Build);

            #endregion
        }

        #region Constructors

        public TemplateProjectInformation(string zipFileName, bool fullInformation)
        {
            #region Constructor

            this.zipFileName = zipFileName;

            // Taken once at construction; later writes to the archive do not change this value.
            zipFileTicks = new FileInfo(ZipFileName).LastWriteTimeUtc.Ticks;

            InitializeProperties(fullInformation);

            #endregion
        }

        #endregion

        #region Private Methods

        #region InitializeProperties

        private void InitializeProperties(bool fullInformation)
        {
            #region InitializeProject

            try
            {
                var zipFileFactory = new PeldevioZipFileFactory();
                using(var zipFile = zipFileFactory.GetZipFile(ZipFileName))
                {
                    // Backslashes in the brand extension are doubled so that they match literally
                    // once the extension is placed inside the regex pattern.
                    var buildExtension = ServiceContainerCF.GetService<IBrandServiceIde>()
                        .ProjectFileExtension.Replace(@"\", @"\\");
                    var projectFileExtensionRegex = new Regex(@".*."+buildExtension + @"$", RegexOptions.IgnoreCase);

                    // Takes the first archive entry, in the order the archive lists them, whose
                    // path ends with the extension, ignoring case.
                    var projectFilePath =
                        zipFile.GetFilePaths().FirstOrDefault(a => projectFileExtensionRegex.IsMatch(a));

                    // An archive without a project file leaves every property at its default, so
                    // IsValidProject stays false.
                    if(string.IsNullOrEmpty(projectFilePath))
                        return;

                    // Cleared before parsing, so a parse that fails or throws part way leaves the
                    // project marked invalid.
                    IsValidProject = false;
                    if(!AddProjectToCache(projectFilePath, zipFile, fullInformation))
                        return;

                    IsValidProject = IsValidProjectVersion;
                }
            }
            catch(Exception ex)
            {
                // Also catches a FormatException from Guid.Parse and a FileNotFoundException from
                // a missing thumbnail or terminal file. The instance keeps whatever properties
                // were already set.
                logger.Error(MergeUiTextsIde.ErrorParsingZippedFiles, ex);
            }
            #endregion
        }

        #endregion

        #region AddProjectToCache

        private bool AddProjectToCache(string projectFilePath, IZipFileArchive zipFile, bool fullInformation)
        {
            #region AddProjectToCache

            try
            {
                // The leading slash is trimmed because the paths listed by the archive are used
                // for the lookup without it. The indexer returns the first child element named
                // ObjectData under the document root.
                XmlElement projectNode = GetXmlNode(zipFile, projectFilePath.TrimStart('/'))[NodeObject];

                // ProjectGuid, Name and ProjectVersion are required: a missing attribute yields a
                // NullReferenceException caught below. A malformed GUID instead throws a
                // FormatException that reaches InitializeProperties.
                Guid projectGuid = Guid.Parse(projectNode.Attributes[GuidAttributeProject].InnerText);
                Guid templateProjectGuid = projectNode.HasAttribute(TemplateGuidAttributeProject) ? Guid.Parse(projectNode.Attributes[TemplateGuidAttributeProject].InnerText) : Guid.Empty;
                var projectName = projectNode.Attributes[NameAttributeProject].InnerText;
                // StartupScreen is optional; when it is absent, the thumbnails are skipped instead
                // of failing.
                string startupScreenGuid = projectNode.Attributes[StartupScreenAttributeProject]?.InnerText;
                // Stored before fullInformation is checked, so the version check works for both
                // light and full loading.
                projectVersion = projectNode.Attributes[VersionAttributeProject].InnerText;

                TemplateProjectGuid = templateProjectGuid;
                ProjectGuid = projectGuid;
                ProjectName = projectName;

                // Light loading stops here and leaves the thumbnails and terminal data null.
                if(!fullInformation)
                    return true;

                if(startupScreenGuid != null)
                    SetStartScreenThumbnails(zipFile, startupScreenGuid);

                // A missing attribute in the terminal file also ends in the NullReferenceException
                // handler below and returns false.
                SetTerminalThumbnail(zipFile);

                return true;
            }
            catch(NullReferenceException ex)
            {
                logger.Error(MergeUiTextsIde.ErrorParsingTemplateProjectFile, ex);
                return false;
            }
            #endregion
        }

        #endregion

        #region SetStartScreenThumbnails

        private void SetStartScreenThumbnails(IZipFileArchive archive, string startScreenGuid)
        {
            #region Method Implementation
            // The underlay and basedata thumbnails are required once a startup screen is named; a
            // missing one throws FileNotFoundException out of this method.
            var headthumbnail = GetImageSource(archive, startScreenGuid, @"/underlay/src/images/thumbnail_{0}.png");

            ProjectStartScreenThumbnail = headthumbnail;

            ProjectStartScreenBackgroundThumbnail =
                GetImageSource(archive, startScreenGuid, @"/basedata/src/images/thumbnail_{0}.png");

            // The combined image is optional. For screen "abc" it is looked up at
            // "/abc/images/background_start.png", and it is left null when that file is absent.
            try
            {
                ProjectStartScreenCombinedThumbnail =
                GetImageSource(archive, startScreenGuid, @"/{0}/images/background_start.png");
            }
            catch(FileNotFoundException)
            {
                ProjectStartScreenCombinedThumbnail = null;
            }
            #endregion
        }
        #region GetImageSource

        private ImageSource GetImageSource(IZipFileArchive archive, string startScreenGuid, string path)
        {
            // The path template gets the screen GUID, e.g.
            // "/underlay/src/images/thumbnail_{0}.png" with "abc" gives
            // "/underlay/src/images/thumbnail_abc.png".
            var fileName = string.Format(path, startScreenGuid);

            Stream imgStream;
            if(!archive.TryGetStream(fileName, out imgStream))
                throw new FileNotFoundException();

            // Rewound so the image decoder reads the stream from its first byte.
            imgStream.Position = 0;

            BitmapImage bitmapImage = new BitmapImage();
            // BeginInit and EndInit bracket the property changes, so the bitmap is built from the
            // stream once EndInit is called.
            bitmapImage.BeginInit();
            bitmapImage.StreamSource = imgStream;
            bitmapImage.EndInit();

            return bitmapImage;
        }

        #endregion

        #endregion

        #region SetTerminalThumbnail

        private void SetTerminalThumbnail(IZipFileArchive archive)
        {
            #region Method Implementation

            // A fixed path inside the archive, given without a leading slash.
            var terminalXmlNode = GetXmlNode(archive, @"format/terminal/terminalConfiguration.xml");

            var terminalDataElement = terminalXmlNode[NodeObject];

            var filePath = terminalDataElement.Attributes[FilePathAttributeTerminal].InnerText;
            var resolution = terminalDataElement.Attributes[DisplayResolutionAttributeTerminal].InnerText;
            var stringRotationAngle = terminalDataElement.Attributes[RotationAngleAttributeTerminal].InnerText;

            // A missing or non-numeric Rotation value parses to 0; for example "90" gives 90, and
            // "abc" gives 0.
            int rotationAngle = 0;
            int.TryParse(stringRotationAngle, out rotationAngle);

            var terminal = new Terminal(filePath);

            Terminal = terminal;
            TerminalNameDisplayString = terminal.Name;
            // A headless panel shows the localized headless text; otherwise "(800x480)" is stored
            // as "800x480".
            TerminalResolutionDisplayString = terminal.IsHeadless ? MergeUiTextsIde.TemplateProjectInformation_Headless : resolution.Replace("(","").Replace(")","");

            ScreenRotationAngle = rotationAngle;

            #endregion
        }

        #endregion

        private XmlNode GetXmlNode(IZipFileArchive archive, string filePath)
        {
            #region GetXmlNode

            // The lookup fails with FileNotFoundException so that callers can tell a missing entry
            // from bad content.
            System.IO.Stream mainStream;
            if(!archive.TryGetStream(filePath, out mainStream))
                throw new FileNotFoundException();

            mainStream.Position = 0;

            var xmlDocument = new XmlDocument();
            // A null resolver stops the document from fetching external resources while it loads.
            xmlDocument.XmlResolver = null;

            xmlDocument.Load(mainStream);

            // Encryption is detected from the loaded document itself, so plain and encrypted files
            // are both handled.
            var crypto = ServiceContainerCF.GetService<IEncryptionStrategyFactory>().GetEncryptionStrategy<IXmlEncryptionStrategyDesigntime>(true);

            if(crypto.IsDocumentEcrypted(xmlDocument))
                return crypto.DecryptDocument(xmlDocument).DocumentElement;

            return xmlDocument.DocumentElement;

            #endregion
        }

        #endregion

        #region Properties

        public string ZipFileName { get { return zipFileName; } }
        public long ZipFileTicks { get { return zipFileTicks; } }
        public Guid ProjectGuid { get { return projectGuid; } private set { projectGuid = value; } }
        public Guid TemplateProjectGuid { get { return projectGuid2; } private set { projectGuid2 = value; } }
        public ImageSource ProjectStartScreenThumbnail { get { return projectStartScreenThumbnail; } private set { projectStartScreenThumbnail = value; } }
        public ImageSource ProjectStartScreenBackgroundThumbnail { get { return projectStartScreenBackgroundThumbnail; } private set { projectStartScreenBackgroundThumbnail = value; } }
        public ImageSource ProjectStartScreenCombinedThumbnail { get { return projectStartScreenCombinedThumbnail; } private set { projectStartScreenCombinedThumbnail = value; } }
        public string ProjectName { get { return projectName; } private set { projectName = value; } }
        /// <summary>
        /// The getter wraps the raw name in the localized panel label; the setter stores the name
        /// unformatted.
        /// </summary>
        public string TerminalNameDisplayString { get { return string.Format(MergeUiTextsIde.InstalledTemplateProjects_PanelName, terminalNameDisplayString); } private set { terminalNameDisplayString = value; } }
        /// <summary>
        /// The getter and the TerminalResolution property read the same field; only this getter
        /// adds the localized label.
        /// </summary>
        public string TerminalResolutionDisplayString { get { return string.Format(MergeUiTextsIde.InstalledTemplateProjects_DisplayResolution, terminalResolution); } private set { terminalResolution = value; } }
        public string CurrentProjectTemplateDisplayString { get { return string.Format(@"({0})", MergeUiTextsIde.InstalledTemplateProjects_CurrentTemplateProject); } }
        public string TerminalResolution { get { return terminalResolution; } }
        /// <summary>
        /// Public setter, unlike most properties here, so the angle read from the terminal file can
        /// be replaced from outside.
        /// </summary>
        public int ScreenRotationAngle { get { return screenRotationAngle; } set { screenRotationAngle = value; } }
        public ITerminal Terminal { get { return terminal; } private set { terminal = value; } }
        public bool IsValidProject { get { return isValidProject; } private set { isValidProject = value; } }
        /// <summary> True when the template's panel is headless. </summary>
        public bool IsHeadless { get { return terminal != null && terminal.IsHeadless; } }
        /// <summary>
        /// True when no reference project is set; otherwise the reference terminal's name must
        /// equal this template's raw terminal name exactly.
        /// </summary>
        public bool TargetHardwareMatchesReferenceProject
        {
            get { return referenceProject == null || referenceProject.Terminal.Name == terminalNameDisplayString; }
        }
        /// <summary>
        /// False without a reference project; otherwise true when the reference was created from
        /// this template, found by matching its template GUID to this ProjectGuid.
        /// </summary>
        public bool IsCurrentProjectsTemplate { get { return referenceProject == null ? false : (referenceProject.TemplateProjectGuid == this.ProjectGuid); } }
        public IProject ReferenceProject { get { return referenceProject; } set { referenceProject = value; } }

        private static string ExpectedBuild { get { return ExpectedBrandVersion.Value; } }
        /// <summary>
        /// Exact, case-sensitive string equality; a project without a stored version does not match
        /// a non-null build.
        /// </summary>
        public bool IsValidProjectVersion { get { return projectVersion == ExpectedBuild; } }
        public bool HasProjectVersion { get { return projectVersion != null; } }
        /// <summary>
        /// Element name of the data node read from both the project file and the terminal
        /// configuration file.
        /// </summary>
        public static string NodeObject
        {
            get { return "ObjectData"; }
        }
        public static string GuidAttributeProject
        {
            get { return ProjectGuidAttribute; }
        }

        public static string TemplateGuidAttributeProject
        {
            get { return ProjectGuidAttribute2; }
        }
        public static string StartupScreenAttributeProject
        {
            get { return ProjectStartScreenAttribute; }
        }
        public static string NameAttributeProject
        {
            get { return ProjectNameAttribute; }
        }
        public static string VersionAttributeProject
        {
            get { return ProjectVersionAttribute; }
        }
        public static string FilePathAttributeTerminal
        {
            get { return TerminalFilePathAttribute; }
        }
        public static string DisplayResolutionAttributeTerminal
        {
            get { return TerminalResolutionAttribute; }
        }
        public static string RotationAngleAttributeTerminal
        {
            get { return TerminalScreenRotationAttribute; }
        }
        #endregion
    }
}
