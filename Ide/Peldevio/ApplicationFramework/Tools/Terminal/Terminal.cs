namespace Peldevio.ApplicationFramework.Tools.Terminal
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Windows.Media.Imaging;
    using System.Xml;
    using System.Xml.Schema;
    using log4net;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.ComPorts;
    using Peldevio.ApplicationFramework.Common.Graphics.Controls;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Core.Api.ProjectTarget;
    using Core.Api.Platform;
    using Core.Api.DI.PlatformFactory;
    using global::Core.Utilities.Assertion;

    /// <summary>
    /// Class to represent a terminal
    /// </summary>
    public partial class Terminal : NotifyPropertyChangedCF, ITerminal, ITerminalDescription
    {
        /// <summary>
        /// XML schema filename
        /// </summary>
        private const string SchemaFilename = "Terminal.xsd";

        /// <summary>
        /// Width of image in XML.
        /// </summary>
        private const string WidthAttribute = "Width";

        /// <summary>
        /// Height of image in XML.
        /// </summary>
        private const string HeightAttribute = "Height";

        /// <summary>
        /// Is the project experimental (only visible for xml loading).
        /// </summary>
        private const string ExperimentalAttribute = "Experimental";

        /// <summary>
        /// Default timeout for data transfer
        /// </summary>
        private const int DefaultTimeoutForTransfer = 24;

        /// <summary>
        /// A global and static instance of the Logger for this class
        /// </summary>
        private static readonly ILog Log = LogManager.GetLogger(typeof(Terminal));

        /// <summary>
        /// List of all types that should be removed from the palette
        /// </summary>
        private readonly IList<string> unsupportedTypes;

        /// <summary>
        /// List of all types that should be shown in the palette
        /// </summary>
        private readonly IList<string> requiredDesignerItems;

        /// <summary>
        /// List of all hardware IDs that are supported by this terminal
        /// </summary>
        private readonly IList<int> panelHardwareIDs;

        /// <summary>
        /// Dictionary for all known port modes
        /// </summary>
        private readonly IDictionary<ComPort, IComPortSettings> comPortModes;

        /// <summary>
        /// Dictionary for all known ethernet modes
        /// </summary>
        private readonly IDictionary<int, string> ethernetAdapterNames;

        /// <summary>
        /// List Contains the old listId of terminal if it is deprecated
        /// </summary>
        private readonly IList<string> predecessors;

        /// <summary>
        /// Filename of terminal image
        /// </summary>
        private string fileNameImage;

        /// <summary>
        /// Filename of thumbnail image
        /// </summary>
        private string fileNameThumbnail;

        /// <summary>
        /// Terminal name
        /// </summary>
        private string name;

        /// <summary>
        /// Base name of corresponding panel project
        /// </summary>
        private string panelBaseName;

        /// <summary>
        /// Location of area for automation screens
        /// </summary>
        private Point screenLocation;

        /// <summary>
        /// Size of area for automation screens
        /// </summary>
        private Size screenSize;

        /// <summary>
        /// Size of the screen as read from the terminal information
        /// </summary>
        private Size originalScreenSize;

        /// <summary>
        /// The rotation of the screen
        /// </summary>
        private IScreenRotation screenRotation;

        /// <summary>
        /// Signals if schema is valid
        /// </summary>
        private bool isSchemaValid;

        /// <summary>
        /// File name of the terminal XML
        /// </summary>
        private string basePath;

        /// <summary>
        /// Image width to read in XML
        /// </summary>
        private int imageWidth;

        /// <summary>
        /// Image height to read in XML
        /// </summary>
        private int imageHeight;

        /// <summary>
        /// Width scale factor of terminal
        /// </summary>
        private double itemWidthScaleFactor;

        /// <summary>
        /// Height scale factor of terminal
        /// </summary>
        private double itemHeightScaleFactor;

        /// <summary>
        /// Number of function keys
        /// </summary>
        private int numberOfFunctionKeys;

        /// <summary>
        /// Number of LEDs
        /// </summary>
        private int numberOfLeds;

        /// <summary>
        /// Number of digital outputs
        /// </summary>
        private int numberOfDigitalOutputs;

        /// <summary>
        /// Number of CPU cores
        /// </summary>
        private int numberOfCpuCores;

        /// <summary>
        /// the target platform on which the solution will deploy on
        /// </summary>
        private TargetPlatform platform;

        /// <summary>
        /// The platform version
        /// </summary>
        private TargetPlatformVersion platformVersion;

        /// <summary>
        /// The CPU architecture of the target platform (i.e. DeviceEmulator, Mod0, etc.)
        /// </summary>
        private CpuArchitecture cpuArchitecture;

        /// <summary>
        /// the terminal has the keypad
        /// </summary>
        private bool isKeyPanel;

        /// <summary>
        /// Internal memory size
        /// </summary>
        private int internalMemorySize;

        /// <summary>
        /// External memory size
        /// </summary>
        private int externalMemorySize;

        /// <summary>
        /// Random access memory size
        /// </summary>
        private int ramSize;

        /// <summary>
        /// Does the device support ResolutionAroundWorkaround.
        /// </summary>
        private bool supportTerminalAround;

        /// <summary>
        /// Does the device support changing the resolution (device event).
        /// </summary>
        private bool supportChangeResolution;

        /// <summary>
        /// Does the device support rotating the screen (device event).
        /// </summary>
        private bool supportRotate;

        /// <summary>
        /// Does the device support Dip Switches
        /// </summary>
        private bool supportDipSwitch;

        /// <summary>
        /// Does the device support Serial Number
        /// </summary>
        private bool supportSerialNumber;

        /// <summary>
        /// Does the device support Flash lifetime information
        /// </summary>
        private bool supportFlashLifeTimeInfo;
        /// <summary>
        /// Does the device support ME ! cloud
        /// </summary>
        private bool supportCloud;

        /// <summary>
        /// Disables the power led's
        /// </summary>
        private bool disablePowerLeds;

        /// <summary>
        /// The timeout that is needed to transfer all data to the target
        /// </summary>
        private int timeoutForTransfer;

        /// <summary>
        /// Signals if the terminal information was loaded successfully
        /// </summary>
        private bool isXmlLoaded;

        /// <summary>
        /// Mask for identifying maximize on startup
        /// </summary>
        private bool maximizeOnStartup;

        /// <summary>
        /// Mask for comport modes
        /// </summary>
        private int comFlags;

        /// <summary>
        /// Mask for border styles
        /// </summary>
        private ScreenBorderStyle borderStyle;

        /// <summary>
        /// Can the terminal be used for panels?
        /// </summary>
        private bool isPanel;

        /// <summary>
        /// Terminal group null or LES/TES/PPC3 and others
        /// </summary>
        private TerminalGroup terminalGroup;

        /// <summary>
        /// Panel type group null DR/Panels/KP/BuP/HMIs
        /// </summary>
        private PanelTypeGroup panelTypeGroup;

        /// <summary>
        /// The oemID of terminal
        /// </summary>
        private int oemId;

        /// <summary>
        /// ProjectWizardPanelGroup null DR/Panels/KP/BuP/HMIs
        /// </summary>
        private ProjectWizardPanelGroup projectWizardPanelGroup;

        /// <summary>
        ///  Defines sorting priority in element selection dialog. Important for experimental panels.
        /// </summary>
        private int sortingPriority;

        /// <summary>
        /// Defines the TerminalDescription is Depracated
        /// </summary>
        private bool isDeprecated;

        /// <summary>
        /// Defines the Keyboard Layout.
        /// </summary>
        private readonly string defaultKeyboardLayout;

        /// <summary>
        /// Defines the Description.
        /// </summary>
        private string description;

        /// <summary>
        /// Defines the Topmost.
        /// </summary>
        private bool topmost;

        /// <summary>
        /// Initializes a new instance of the Terminal class.
        /// </summary>
        public Terminal()
        {
            // Defaults that apply whenever the XML omits an element. The load steps only overwrite
            // a field when its element is present and parses.
            this.unsupportedTypes = new List<string>();
            this.requiredDesignerItems = new List<string>();
            this.name = string.Empty;
            this.fileNameImage = string.Empty;
            this.fileNameThumbnail = string.Empty;
            this.isSchemaValid = true;
            this.itemWidthScaleFactor = 1.0;
            this.itemHeightScaleFactor = 1.0;
            this.platform = TargetPlatform.HW;
            this.platformVersion = TargetPlatformVersion.Desktop;
            this.cpuArchitecture = CpuArchitecture.x86;
            this.isKeyPanel = false;
            this.internalMemorySize = 0;
            this.externalMemorySize = 0;
            this.ramSize = 0;
            this.supportTerminalAround = true;
            this.supportChangeResolution = false;
            this.supportRotate = false;
            this.supportDipSwitch = true;
            this.supportCloud = false;
            this.timeoutForTransfer = DefaultTimeoutForTransfer;
            this.maximizeOnStartup = false;
            this.comFlags = 0;
            this.panelHardwareIDs = new List<int>();
            this.comPortModes = new Dictionary<ComPort, IComPortSettings>();
            this.ethernetAdapterNames = new Dictionary<int, string>();
            this.borderStyle = ScreenBorderStyle.NoBorder;
            // Angle 0 is the starting orientation. ScreenRotation swaps sizes relative to this.
            this.screenRotation = new ScreenRotation(0);
            this.isPanel = true;
            this.predecessors = new List<string>();
            this.isDeprecated = false;
            this.terminalGroup = TerminalGroup.Null;
            this.panelTypeGroup = PanelTypeGroup.Unknown;
            this.oemId = 0;
            // This is the same default as the transfer timeout. ReadSortingPriority replaces it
            // only when the XML has a valid value.
            this.sortingPriority = 24;
            this.topmost = false;
            this.defaultKeyboardLayout = "DefaultKeyboardLayout";
            this.disablePowerLeds = false;
        }

        /// <summary>
        /// Initializes a new instance of the Terminal class.
        /// </summary>
        /// <param name="fileName">The filename of the XML with terminal information.</param>
        public Terminal(string fileName) : this()
        {
            // Loading runs inside the constructor, so a bad file makes construction throw
            // ArgumentException.
            this.FilePath = fileName;
        }

        /// <summary>
        /// Gets the number of function keys
        /// </summary>
        public int NumberOfFunctionKeys
        {
            get { return this.numberOfFunctionKeys; }
        }

        /// <summary>
        /// Gets the number of LEDs
        /// </summary>
        public int NumberOfLeds
        {
            get { return this.numberOfLeds; }
        }

        /// <summary>
        /// Gets the number of digital outputs
        /// </summary>
        public int NumberOfDigitalOutputs
        {
            get { return this.numberOfDigitalOutputs; }
        }

        /// <summary>
        /// Gets the number of CPU cores
        /// </summary>
        public int NumberOfCpuCores
        {
            get { return this.numberOfCpuCores; }
        }

        /// <summary>
        /// Gets the width of the image
        /// </summary>
        public int ImageWidth
        {
            get { return this.imageWidth; }
        }

        /// <summary>
        /// Gets the height of the image
        /// </summary>
        public int ImageHeight
        {
            get { return this.imageHeight; }
        }

        /// <summary>
        /// Gets the terminal width scale factor
        /// </summary>
        public double ItemWidthScaleFactor
        {
            get { return this.itemWidthScaleFactor; }
        }

        /// <summary>
        /// Gets the terminal height scale factor
        /// </summary>
        public double ItemHeightScaleFactor
        {
            get { return this.itemHeightScaleFactor; }
        }

        /// <summary>
        /// Gets the directory path that contains the XML files
        /// </summary>
        public virtual string DirectoryPath
        {
            // Every lookup, for the XML, the schema and the images, is relative to this folder.
            // Overriding it in a subclass redirects all of them.
            get { return Path.Combine(PeldevioApplication.ResourcesPath, @"Terminals"); }
        }

        /// <summary>
        /// Gets or sets the full filename
        /// </summary>
        public string FilePath
        {
            get
            {
                return this.basePath;
            }

            set
            {
                // Only the file name part is kept, so FilePath never returns the directory the
                // caller gave. Loading happens here as a side effect of setting the property.
                this.basePath = Path.GetFileName(value);
                this.CheckValidValidation(this.basePath);
            }
        }

        /// <summary>
        /// Gets the terminal image
        /// </summary>
        public BitmapImage Image
        {
            // A new bitmap is decoded on every get. An empty name or a file that does not exist
            // yields null.
            get { return (this.fileNameImage != string.Empty) ? this.CreateBitmapImage(this.fileNameImage) : null; }
        }

        /// <summary>
        /// Gets the thumbnail of the terminal
        /// </summary>
        public BitmapImage Thumbnail
        {
            get { return (this.fileNameThumbnail != string.Empty) ? this.CreateBitmapImage(this.fileNameThumbnail) : null; }
        }

        /// <summary>
        /// Creates a bitmap image from the path given.
        /// </summary>
        /// <param name="pathToImage">The path to the image that should be loaded.</param>
        /// <returns>Returns a valid image or null on faulty paths.</returns>
        private BitmapImage CreateBitmapImage(string pathToImage)
        {
            if (File.Exists(pathToImage))
            {
                BitmapImage image = new BitmapImage(new Uri(pathToImage));
                // Freezing makes the bitmap read-only, so it can be used from threads other than
                // the one that created it.
                image.Freeze();

                return image;
            }

            return null;
        }

        /// <summary>
        /// Gets the terminal name
        /// </summary>
        public string Name
        {
            get { return this.name; }
        }

        /// <summary>
        /// Gets the panel name
        /// </summary>
        public string PanelBaseName
        {
            get { return this.panelBaseName; }
        }

        /// <summary>
        /// Gets the screen location
        /// </summary>
        public Point ScreenLocation
        {
            get { return this.screenLocation; }
        }

        /// <summary>
        /// Gets or sets the screen size
        /// </summary>
        public Size ScreenSize
        {
            get
            {
                return this.screenSize;
            }

            set
            {
                // The change event fires only on a real change. ScreenRotation relies on this when
                // it swaps the size.
                if (this.screenSize == value)
                {
                    return;
                }

                this.screenSize = value;
                this.FirePropertyChanged(@"ScreenSize");
            }
        }

        /// <summary>
        /// Gets or sets the screen rotation
        /// </summary>
        private IScreenRotation ScreenRotation
        {
            get
            {
                return this.screenRotation;
            }

            set
            {
                // This is a reference comparison. An equal rotation held in a different instance
                // still passes and is assigned.
                if (this.screenRotation == value)
                {
                    return;
                }

                // The size is swapped only when the landscape/portrait orientation flips, and it
                // is always taken from originalScreenSize, so repeated rotations never accumulate.
                // Example: original 800x480 with a rotation to portrait gives 480x800, and
                // rotating back to landscape gives 800x480 again.
                if (this.screenRotation.IsLandscape != value.IsLandscape)
                {
                    // ScreenSize fires its own change event, so subscribers see ScreenSize change
                    // before ScreenRotation does.
                    this.ScreenSize = value.IsLandscape ? this.originalScreenSize : new Size(this.originalScreenSize.Height, this.originalScreenSize.Width);
                }

                this.screenRotation = value;
                this.FirePropertyChanged("ScreenRotation");
            }
        }

        /// <summary>
        /// Gets or sets the screen rotation angle
        /// </summary>
        public int ScreenRotationAngle
        {
            get
            {
                return this.screenRotation.Angle;
            }

            set
            {
                if (this.screenRotation.Angle == value)
                {
                    return;
                }

                // Setting the angle replaces the rotation object directly. It does not go through
                // the ScreenRotation setter, so the screen size is not swapped here and no
                // ScreenRotation change is raised.
                this.screenRotation = new ScreenRotation(value);
                this.FirePropertyChanged("ScreenRotationAngle");
            }
        }

        /// <summary>
        /// Gets a value indicating if the panel is selectable as a target of PC
        /// </summary>
        public bool IsPC
        {
            get { return this.platform == TargetPlatform.PC; }
        }

        /// <summary>
        /// Gets a value indicating the target platform on which the solution will deploy on
        /// </summary>
        public TargetPlatform Platform
        {
            get { return this.platform; }
        }

        /// <summary>
        /// Gets a value indicating the platform version
        /// </summary>
        public TargetPlatformVersion PlatformVersion
        {
            get { return this.platformVersion; }
        }

        /// <summary>
        /// Gets a value indicating the CPU architecture of the target platform (i.e. DeviceEmulator, Mod0, etc.)
        /// </summary>
        public CpuArchitecture CpuArchitecture
        {
            get { return this.cpuArchitecture; }
        }

        /// <summary>
        /// Gets Terminal Group null or LES/TES/PPC3
        /// </summary>
        private TerminalGroup TerminalGroup
        {
            get { return this.terminalGroup; }
        }

        /// <summary>
        /// Gets PanelTypeGroup null or DR/Robots
        /// </summary>
        private PanelTypeGroup PanelTypeGroup
        {
            get { return this.panelTypeGroup; }
        }

        /// <summary>
        /// Gets the OEM ID
        /// </summary>
        private int OemId
        {
            get { return this.oemId; }
        }

        /// <summary>
        /// Gets ProjectWizardPanelGroup null or DR/Robots
        /// </summary>
        private ProjectWizardPanelGroup ProjectWizardPanelGroup
        {
            get { return this.projectWizardPanelGroup; }
        }

        /// <summary>
        /// Gets a value indicating if the panel is selectable as a target of KeyPanel (LES).
        /// </summary>
        public bool IsKeyPanel
        {
            get { return this.isKeyPanel; }
        }

        /// <summary>
        /// Gets a value indicating if the terminal can be used for Panels
        /// </summary>
        public bool IsPanel
        {
            get { return this.isPanel; }
        }

        /// <summary>
        /// Gets a value indicating if the panel can be used for HeadlessRuntimes
        /// </summary>
        public bool IsHeadless
        {
            get
            {
                // Only the BuP and KP panel groups count as headless. panelTypeGroup is Unknown
                // unless it is set elsewhere, so this returns false after a plain load.
                switch (this.panelTypeGroup)
                {
                    case PanelTypeGroup.BuP:
                    case PanelTypeGroup.KP:
                        return true;
                    default:
                        return false;
                }
            }
        }

        /// <summary>
        /// Gets the time that is needed to transfer all data to the target
        /// </summary>
        public int TimeoutForTransfer
        {
            get { return this.timeoutForTransfer; }
        }

        /// <summary>
        /// Gets the value for internal memory
        /// </summary>
        private int InternalMemorySize
        {
            get { return this.internalMemorySize; }
        }

        /// <summary>
        /// Gets the value for external memory card support
        /// </summary>
        private int ExternalMemorySize
        {
            get { return this.externalMemorySize; }
        }

        /// <summary>
        /// Gets the value for random access memory size
        /// </summary>
        private int RAMSize
        {
            get { return this.ramSize; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Resolution around Workarounds
        /// </summary>
        public bool SupportTerminalAround
        {
            get { return this.supportTerminalAround; }
        }

        /// <summary>
        /// Gets a value indicating if the device support changing the resolution (device event)
        /// </summary>
        public bool SupportChangeResolution
        {
            get { return this.supportChangeResolution; }
        }

        /// <summary>
        /// Gets a value indicating if the device support rotating the screen (device event)
        /// </summary>
        public bool SupportRotate
        {
            get { return this.supportRotate; }
        }

        /// <summary>
        /// Gets a value indicating if the device support ME ! cloud
        /// </summary>
        public bool SupportCloud
        {
            get { return this.supportCloud; }
        }

        /// <summary>
        /// Gets a value indicating if all power-LEDs are disabled.
        /// </summary>
        public bool DisablePowerLeds
        {
            get { return this.disablePowerLeds; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Dip switches
        /// </summary>
        public bool SupportDipSwitch
        {
            get { return this.supportDipSwitch; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Serial number
        /// </summary>
        public bool SupportSerialNumber
        {
            get { return this.supportSerialNumber; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Flash lifetime info
        /// </summary>
        public bool SupportFlashLifeTimeInfo
        {
            get { return this.supportFlashLifeTimeInfo; }
        }

        /// <summary>
        /// Gets the list of unsupported types
        /// </summary>
        public IList<string> UnsupportedTypes
        {
            get { return this.unsupportedTypes; }
        }

        /// <summary>
        /// Gets the list of types that should be visible in the palette
        /// </summary>
        public IList<string> RequiredDesignerItems
        {
            get { return this.requiredDesignerItems; }
        }

        /// <summary>
        /// Gets the list of hardware IDs
        /// </summary>
        public IList<int> PanelHardwareIDs
        {
            get { return this.panelHardwareIDs; }
        }

        /// <summary>
        /// Gets the com port modes dictionary
        /// </summary>
        public IDictionary<ComPort, IComPortSettings> ComPortModes
        {
            get { return this.comPortModes; }
        }

        /// <summary>
        /// Gets the com port flags
        /// </summary>
        public int ComFlags
        {
            get { return this.comFlags; }
        }

        /// <summary>
        /// Gets the ethernet adapter names
        /// </summary>
        public IDictionary<int, string> EthernetAdapterNames
        {
            get { return this.ethernetAdapterNames; }
        }

        /// <summary>
        /// Gets or sets the border style
        /// </summary>
        public ScreenBorderStyle BorderStyle
        {
            get
            {
                return this.borderStyle;
            }

            set
            {
                if (this.borderStyle == value)
                {
                    return;
                }

                this.borderStyle = value;
                this.FirePropertyChanged(@"BorderStyle");
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the device should start maximized
        /// </summary>
        public bool MaximizeOnStartup
        {
            get
            {
                return this.maximizeOnStartup;
            }

            set
            {
                if (this.maximizeOnStartup == value)
                {
                    return;
                }

                this.maximizeOnStartup = value;
                this.FirePropertyChanged(@"MaximizeOnStartup");
            }
        }

        /// <summary>
        /// Gets or sets the sorting priority
        /// </summary>
        public int SortingPriority
        {
            get
            {
                return this.sortingPriority;
            }

            set
            {
                if (this.sortingPriority == value)
                {
                    return;
                }

                this.sortingPriority = value;
                this.FirePropertyChanged(@"SortingPriority");
            }
        }

        /// <summary>
        /// Gets the path to the default keyboard layout.
        /// </summary>
        public string DefaultKeyboardLayout
        {
            get { return this.defaultKeyboardLayout; }
        }

        /// <summary>
        /// Gets the terminal's description
        /// </summary>
        public string Description
        {
            get { return this.description; }
        }

        /// <summary>
        /// Gets or sets a value indicating if the terminal is Topmost
        /// </summary>
        public bool Topmost
        {
            get
            {
                return this.topmost;
            }

            set
            {
                // Unlike the other settable flags, Topmost raises no change notification.
                this.topmost = value;
            }
        }

        /// <summary>
        /// Gets a value indicating Predecessors of an terminal
        /// </summary>
        public IList<string> Predecessors
        {
            get { return this.predecessors; }
        }

        /// <summary>
        /// Gets a value indicating if the terminal is Deprecated
        /// </summary>
        public bool IsDeprecated
        {
            get { return this.isDeprecated; }
        }

        /// <summary>
        ///  Validate the content of XML file by schema
        /// </summary>
        /// <param name="fileName">The file name</param>
        private void CheckValidValidation(string fileName)
        {
            // The XML is loaded exactly once, through the FilePath setter during construction.
            // Setting FilePath a second time trips this assertion.
            Assert.IsFalse(this.isXmlLoaded, "This call should always be False as this code is executed on creation of the terminal.");

            // GetFileName strips any directory part, so the file is always looked up in
            // DirectoryPath, whatever path the caller passed.
            string tmpString = Path.GetFileName(fileName);
            try
            {
                this.isXmlLoaded = this.LoadXmlDocument(tmpString);
            }
            catch (Exception exception)
            {
                // Any exception from parsing or reading, not only a missing file, is reported as
                // "not found". The original exception is kept as the inner exception.
                throw new ArgumentException("The file " + fileName + " not found", exception);
            }

            // A false result covers a missing file, unreadable XML, a missing schema, schema
            // errors and a missing root. All of these surface the same ArgumentException.
            if (this.isXmlLoaded == false)
            {
                throw new ArgumentException("The file " + fileName + " not found");
            }
        }

        /// <summary>
        /// Load XML document from file
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <returns>True if successfully</returns>
        private bool LoadXmlDocument(string fileName)
        {
            // loading file name
            string loadFileName = Path.Combine(this.DirectoryPath, fileName);

            // loading XML document from file
            XmlDocument xmlDocument = this.LoadXml(loadFileName);

            if (xmlDocument == null)
            {
                return false;
            }

            // validate by schema
            if (!this.ValidateSchema(xmlDocument))
            {
                return false;
            }

            // get root element
            System.Xml.XmlElement root = xmlDocument.DocumentElement;

            // check root element
            if (root == null)
            {
                return false;
            }

            // check the file by element
            this.LoadXmlProperties(root);

            // Step order matters: ReadStandardTypeGroup further down uses ScreenSize, but
            // ScreenSize is only filled in by ReadCommonProperties, which runs later. When the
            // group is classified, the size is therefore still the default zero size unless it was
            // set before loading.
            this.ReadNumberOfFunctionKeys(xmlDocument);
            this.ReadStandardTypesGroups(xmlDocument);
            this.ReadRandomAccessMemorySize(xmlDocument);
            this.ReadInternalMemorySize(xmlDocument);
            // Classification uses the current ScreenSize and the platform. It also writes the
            // result into the static StyleHelper.CurrentTerminalGroup, so loading any terminal
            // changes shared state for every caller.
            this.ReadStandardTypeGroup();
            this.ReadEthernetAdapterNames(xmlDocument);
            this.ReadUnsupportedTypes(xmlDocument);
            this.ReadPreviewImage(root);
            this.ReadCommonProperties(xmlDocument);
            this.ReadNumberOfLeds(xmlDocument);
            this.ReadDescription(xmlDocument);
            this.ReadPredecessors(xmlDocument);
            this.ReadExternalMemoryCardSupport(xmlDocument);
            this.ReadPanelIDs(xmlDocument);
            this.ReadSortingPriority(xmlDocument);
            this.ReadThumbnail(root);
            this.ReadComPortMode(xmlDocument);

            return true;
        }

        /// <summary>
        /// Read predecessor terminal id
        /// </summary>
        /// <param name="xmlDocument">XmlDocument containing predecessor terminal ids</param>
        private void ReadPredecessors(XmlDocument xmlDocument)
        {
            foreach (XmlElement predecessor in xmlDocument.SelectNodes(@"/Terminal/RelatedTerminals/Predecessors/Predecessor"))
            {
                this.Predecessors.Add(predecessor.InnerText);
            }
        }

        /// <summary>
        /// Read the StandardTypeGroup to filter terminals for wizard.
        /// </summary>
        private void ReadStandardTypeGroup()
        {
            if (this.IsPC)
            {
                this.terminalGroup = TerminalGroup.Null;
            }
            else if (Equals(this.ScreenSize, new Size(320, 240)))
            {
                this.terminalGroup = TerminalGroup.LES;
            }
            else if (this.ScreenSize.Height <= 480 || this.ScreenSize.Width <= 800)
            {
                this.terminalGroup = TerminalGroup.LES;
            }
            else
            {
                this.terminalGroup = TerminalGroup.Null;
            }

            StyleHelper.CurrentTerminalGroup = this.terminalGroup;
        }

        /// <summary>
        /// Read the SortingPriority from XML and write it to sortingPriority.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadSortingPriority(XmlDocument xmlDocument)
        {
            System.Xml.XmlElement sortingprioElement = (System.Xml.XmlElement)xmlDocument.SelectSingleNode("/Terminal/SortingPriority");
            if (sortingprioElement == null)
            {
                return;
            }

            // TryParse overwrites this initial value. An absent or unparsable SortingValue keeps
            // the constructor default of 24.
            int temSortingPriority = -1;
            // The write goes to the field directly, bypassing the setter, so no change
            // notification is raised during load.
            if (!int.TryParse(sortingprioElement.GetAttribute("SortingValue"), out temSortingPriority))
            {
                return;
            }

            this.sortingPriority = temSortingPriority;
        }

        /// <summary>
        /// Read the InternalMemorySize from XML and write it to internalMemorySize.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadInternalMemorySize(XmlDocument xmlDocument)
        {
            System.Xml.XmlElement memoryinternalElement = (System.Xml.XmlElement)xmlDocument.SelectSingleNode("/Terminal/Properties/InternalMemorySize");
            if (memoryinternalElement == null)
            {
                return;
            }

            string temMemorySize = memoryinternalElement.GetAttribute("NVRAM");
            int temInternalMemorySize = -1;
            // If NVRAM is missing or not an integer, the size stays at 0.
            if (!int.TryParse(temMemorySize, out temInternalMemorySize))
            {
                return;
            }

            this.internalMemorySize = temInternalMemorySize;
        }

        /// <summary>
        /// Read the ExternalMemorySize from XML and write it to externalMemorySize.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadExternalMemoryCardSupport(XmlDocument xmlDocument)
        {
            System.Xml.XmlElement memoryextelement = (System.Xml.XmlElement)xmlDocument.SelectSingleNode("/Terminal/Properties/ExternalMemCard");
            string temMemorySizeString = (memoryextelement == null) ? null : memoryextelement.GetAttribute("Support");
            int temExternalMemorySize;
            // TryParse returns false for null, so a missing element or attribute leaves the
            // default 0.
            if (!int.TryParse(temMemorySizeString, out temExternalMemorySize))
            {
                return;
            }

            this.externalMemorySize = temExternalMemorySize;
        }

        /// <summary>
        /// Read the RAMSize from XML and write it to ramSize.
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadRandomAccessMemorySize(XmlDocument xmlDocument)
        {
            System.Xml.XmlElement memoryramelement = (System.Xml.XmlElement)xmlDocument.SelectSingleNode("/Terminal/Properties/MemoryRam");
            string temMemorySizeString = (memoryramelement == null) ? null : memoryramelement.GetAttribute("Size");
            int temRamSize;
            if (!int.TryParse(temMemorySizeString, out temRamSize))
            {
                return;
            }

            this.ramSize = temRamSize;
        }

        /// <summary>
        /// Load the XML document from stream
        /// </summary>
        /// <param name="fileName">The file name</param>
        /// <returns>Xml document object if successfully</returns>
        private XmlDocument LoadXml(string fileName)
        {
            XmlDocument xmlDocument = new XmlDocument();
            try
            {
                // Only directory-not-found, file-not-found and malformed-XML errors are turned
                // into a null result here. Other IO or access errors propagate to
                // CheckValidValidation.
                xmlDocument.Load(fileName);
            }
            catch (DirectoryNotFoundException exception)
            {
                Log.Error("Failed to load terminal information from the directory", exception);
                return null;
            }
            catch (FileNotFoundException exception)
            {
                Log.Error("Failed to load terminal information from the file", exception);
                return null;
            }
            catch (XmlException exception)
            {
                Log.Error("The terminal information contains invalid data", exception);
                return null;
            }

            return xmlDocument;
        }

        /// <summary>
        /// Validate XML document by schema
        /// </summary>
        /// <param name="xmlDocument">The XmlDocument to be validated</param>
        /// <returns>True if the document is compatible with schema</returns>
        private bool ValidateSchema(XmlDocument xmlDocument)
        {
            // add the schema file
            try
            {
                string schemaFile = Path.Combine(this.DirectoryPath, SchemaFilename);
                // Schema load problems other than a missing file, such as an invalid XSD, are not
                // caught here. They propagate to the caller.
                xmlDocument.Schemas.Add(null, schemaFile);
            }
            catch (FileNotFoundException exception)
            {
                Log.Error("The terminal information cannot be validated", exception);
                return false;
            }

            // remove UnsupportedTypes if needed
            this.RemoveUnsupportedTypesIfNeeded(xmlDocument);

            // validate the schema
            xmlDocument.Validate(this.ValidationHandler);

            // return the result
            if (this.isSchemaValid)
            {
                return true;
            }

            Log.Error("There are schema errors in terminal information");
            return false;
        }

        /// <summary>
        /// Handler of validation errors from schema validation
        /// </summary>
        /// <param name="sender">The notify sender</param>
        /// <param name="e">Validation event arguments</param>
        private void ValidationHandler(object sender, ValidationEventArgs e)
        {
            // This flag is never reset, so validation errors persist for the life of this
            // instance.
            this.isSchemaValid = false;
            Log.Error(e.Message);
        }

        /// <summary>
        /// Read the terminal image file name and image size from Xml
        /// </summary>
        /// <param name="root">The root element of XML document</param>
        private void ReadPreviewImage(XmlElement root)
        {
            XmlElement imageElement = (XmlElement)root.SelectSingleNode("/Terminal/Preview/ImageFilename");
            if (imageElement == null)
            {
                return;
            }

            this.fileNameImage = imageElement.InnerText;
            // A relative file name is resolved against DirectoryPath. A rooted path is kept as is,
            // and an empty name is left empty, so Image then returns null.
            if (!string.IsNullOrEmpty(this.fileNameImage) && !Path.IsPathRooted(this.fileNameImage))
            {
                this.fileNameImage = Path.Combine(this.DirectoryPath, this.fileNameImage);
            }

            // read actual size of image
            if (imageElement.HasAttribute(WidthAttribute))
            {
                // Width and Height are optional. When present they must be integers, or
                // Int32.Parse throws.
                this.imageWidth = Int32.Parse(imageElement.GetAttribute(WidthAttribute));
            }

            if (imageElement.HasAttribute(HeightAttribute))
            {
                this.imageHeight = Int32.Parse(imageElement.GetAttribute(HeightAttribute));
            }
        }

        /// <summary>
        /// Read the thumbnail file name from Xml
        /// </summary>
        /// <param name="root">The root element of XML document</param>
        private void ReadThumbnail(XmlElement root)
        {
            XmlElement thumbnail = (XmlElement)root.SelectSingleNode("/Terminal/Preview/LibraryImageFilename");

            // read thumbnail file name
            this.fileNameThumbnail = (thumbnail != null) ? thumbnail.InnerText : null;

            if (!string.IsNullOrEmpty(this.fileNameThumbnail) && !Path.IsPathRooted(this.fileNameThumbnail))
            {
                this.fileNameThumbnail = Path.Combine(this.DirectoryPath, this.fileNameThumbnail);
            }
        }

        /// <summary>
        /// Read terminal's common properties from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadCommonProperties(XmlDocument xmlDocument)
        {
            // get element CommonProperties
            XmlNode commonProperties = xmlDocument.SelectSingleNode("/Terminal/CommonProperties");
            if (commonProperties == null)
            {
                return;
            }

            // get the terminal's location for screen
            this.screenLocation.X = Int32.Parse(commonProperties.SelectSingleNode("ScreenLocation/X").InnerText);
            this.screenLocation.Y = Int32.Parse(commonProperties.SelectSingleNode("ScreenLocation/Y").InnerText);

            // get the terminal size as default size for screen size
            this.screenSize.Width = Int32.Parse(commonProperties.SelectSingleNode("ScreenSize/Width").InnerText);
            this.screenSize.Height = Int32.Parse(commonProperties.SelectSingleNode("ScreenSize/Height").InnerText);
            // originalScreenSize is captured once, at load. The rotation setter derives every
            // later ScreenSize from this value, so an orientation change made after a manual
            // ScreenSize edit discards that edit.
            this.originalScreenSize = this.screenSize;

            // read percent width value
            var percentNode = commonProperties.SelectSingleNode("Percentage");
            if (percentNode != null)
            {
                // The invariant culture is used so that "0.5" parses the same under every UI
                // culture. Without a Percentage element the factor stays 1.0.
                this.itemWidthScaleFactor = double.Parse(percentNode.InnerText, NumberFormatInfo.InvariantInfo);
            }

            // read percent height value
            percentNode = commonProperties.SelectSingleNode("PercentageHeight");
            if (percentNode != null)
            {
                this.itemHeightScaleFactor = double.Parse(percentNode.InnerText, NumberFormatInfo.InvariantInfo);
            }

            // get the border styles
            XmlNode borderStyleNode = commonProperties.SelectSingleNode("BorderStyle");
            // A missing BorderStyle leaves NoBorder. Because this returns early, any statement
            // added after it would be skipped in that case.
            if (borderStyleNode == null)
            {
                return;
            }

            var borderConverter = TypeDescriptor.GetConverter(typeof(ScreenBorderStyle));
            // The text must match a ScreenBorderStyle name (or value) exactly as the enum
            // converter accepts it. Unknown text throws.
            this.borderStyle = (ScreenBorderStyle)borderConverter.ConvertFromInvariantString(borderStyleNode.InnerText);
        }

        /// <summary>
        /// Read the number of function keys from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadNumberOfFunctionKeys(XmlDocument xmlDocument)
        {
            XmlElement numberOfFunctionKeysElement = (XmlElement)xmlDocument.SelectSingleNode("/Terminal/Properties/NumberOfFunctionKeys");
            string numberOfFunctionKeysString = (numberOfFunctionKeysElement == null) ? null : numberOfFunctionKeysElement.GetAttribute("Value");
            int numberOfFunctionKeys;
            if (!int.TryParse(numberOfFunctionKeysString, out numberOfFunctionKeys))
            {
                return;
            }

            this.numberOfFunctionKeys = numberOfFunctionKeys;
        }

        /// <summary>
        /// Read the number of LEDs from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadNumberOfLeds(XmlDocument xmlDocument)
        {
            XmlElement numberOfLedsElement = (XmlElement)xmlDocument.SelectSingleNode("/Terminal/Properties/NumberOfLeds");
            string numberOfLedsString = (numberOfLedsElement == null) ? null : numberOfLedsElement.GetAttribute("Value");
            int numberOfLeds;
            if (!int.TryParse(numberOfLedsString, out numberOfLeds))
            {
                return;
            }

            this.numberOfLeds = numberOfLeds;
        }

        /// <summary>
        /// Read terminal's information from Xml for specific current language
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadDescription(XmlDocument xmlDocument)
        {
            // Get the description for the current language culture
            XmlNode descriptionNode = xmlDocument.SelectSingleNode(@"/Terminal/CommonProperties/Description[@lang=""" + CultureInfo.CurrentUICulture.Name + @""" or @lang=""en-US""]");
            if (descriptionNode == null)
            {
                return;
            }

            // When no Description matches, description stays null rather than empty.
            this.description = descriptionNode.InnerText;
        }

        /// <summary>
        /// Read project wizard's StandardTypeGroups from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadStandardTypesGroups(XmlDocument xmlDocument)
        {
            // Use the standard types tag
            XmlNode standardNode = xmlDocument.SelectSingleNode("/Terminal/StandardTypeGroup");

            XmlNodeList standardTypes = standardNode?.SelectNodes("StandardTypes");
            if (standardTypes == null)
            {
                return;
            }

            foreach (XmlElement element in standardTypes)
            {
                this.requiredDesignerItems.Add(element.InnerText);
            }
        }

        /// <summary>
        /// Read terminal's UnsupportedTypes from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadUnsupportedTypes(XmlDocument xmlDocument)
        {
            // Use the unsupported types tag
            XmlNode unSupportedNode = xmlDocument.SelectSingleNode("/Terminal/UnSupportedTypeGroup");

            XmlNodeList unsupportedTypes =  unSupportedNode?.SelectNodes("UnSupportedTypes");
            if (unsupportedTypes == null)
            {
                return;
            }

            foreach (XmlElement element in unsupportedTypes)
            {
                this.unsupportedTypes.Add(element.InnerText);
            }
        }

        /// <summary>
        /// Read panel's information from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadPanelIDs(XmlDocument xmlDocument)
        {
            XmlNode panelIDsNode = xmlDocument.SelectSingleNode("/Terminal/HardwareIDs");

            XmlNodeList panelIDs = panelIDsNode?.SelectNodes("HardwareID");
            if (panelIDs == null)
            {
                return;
            }

            foreach (XmlElement element in panelIDs)
            {
                // Every HardwareID must be an integer. A bad value throws, and
                // CheckValidValidation rewraps that as a "not found" ArgumentException.
                var panelid = int.Parse(element.InnerText);
                this.panelHardwareIDs.Add(panelid);
            }
        }

        /// <summary>
        /// Read com flags and com port mode's information from Xml
        /// </summary>
        /// <param name="xmlDocument">XmlDocument a given document to read from</param>
        private void ReadComPortMode(XmlDocument xmlDocument)
        {
            XmlNode comFlagNode = xmlDocument.SelectSingleNode("/Terminal/Properties/ComFlags");
            if (comFlagNode == null)
            {
                return;
            }

            XmlNode maskNode = comFlagNode.SelectSingleNode("Mask");
            if (maskNode != null)
            {
                this.comFlags = int.Parse(maskNode.InnerText);
            }

            // The ComPorts section is reached only when a ComFlags element exists. Without
            // ComFlags, the port modes stay empty even if ComPorts is present.
            XmlNode comNode = xmlDocument.SelectSingleNode("/Terminal/ComPorts");
            if (comNode == null)
            {
                return;
            }

            XmlNodeList comNodes = comNode.ChildNodes;
            if (comNodes.Count == 0)
            {
                return;
            }

            // Every child node of ComPorts is read as a port. Its element name is converted to the
            // ComPort key, so each port must have a distinct name; Dictionary.Add throws on a
            // duplicate key.
            foreach (XmlNode node in comNodes)
            {
                var stopbits = this.GetAttributeIfAvailable("StopBits", true, node);
                var parity = this.GetAttributeIfAvailable("Parity", false, node);

                var modeNodes = node.SelectNodes("Modes/Mode");

                // A null result here ends the whole method, not just this port, so any ports after
                // it are not read.
                if (modeNodes == null)
                {
                    return;
                }

                var modes = new List<IComPortMode>();
                foreach (var xmlNode in modeNodes)
                {
                    var element = (XmlElement)xmlNode;

                    var name = element.InnerText;
                    var maxBaudRateStr = element.GetAttribute("MaxBaudRate");
                    var allowedBaudRatesStr = element.GetAttribute("AllowedBaudRates");

                    modes.Add(new ComPortMode(name, ParseMaxBaudRate(maxBaudRateStr), ParseAllowedBaudRate(allowedBaudRatesStr)));
                }

                // The StopBits default is true and the Parity default is false when the attribute
                // is missing.
                var settings = new ComPortSettings(modes, stopbits, parity);

                var comport = new ComPortHelper().ConvertFromComStringToComPortEnum(node.Name);
                // ComPortHelper converts the node name. Whatever it returns for an unrecognised
                // name becomes the key.
                this.comPortModes.Add(new KeyValuePair<ComPort, IComPortSettings>(comport, settings));
            }
        }

        /// <summary>
        /// Parse a string to get an allowed baud rate
        /// </summary>
        /// <param name="allowedBaudRatesStr">allowed baud rate string, seperated by <seealso cref="ComPortToken.Seperator"/></param>
        /// <returns>The allowed baud rates</returns>
        private int[] ParseAllowedBaudRate(string allowedBaudRatesStr)
        {
            // A missing or empty attribute gives an empty array, never null.
            int[] allowedBaudRates = new int[0];
            if (!allowedBaudRatesStr.IsNullOrEmpty())
            {
                // Every part between separators must parse as an int. An empty part, for example
                // from a trailing separator, makes int.Parse throw.
                allowedBaudRates = allowedBaudRatesStr.Split(ComPortToken.Seperator).Select(s => int.Parse(s)).ToArray();
            }

            return allowedBaudRates;
        }

        /// <summary>
        /// Parse a string to get an max baud rate.
        /// </summary>
        /// <param name="maxBaudrateString">single max baud rate string</param>
        /// <returns>The max baud rate, or 0 if none is given</returns>
        private int ParseMaxBaudRate(string maxBaudrateString)
        {
            // A missing or empty attribute gives 0. Any other non-numeric text throws.
            int maxBaudrate = 0;
            if (!maxBaudrateString.IsNullOrEmpty())
            {
                maxBaudrate = int.Parse(maxBaudrateString);
            }

            return maxBaudrate;
        }

        /// <summary>
        /// Reads the MaxBaudRate attribute of the given node
        /// </summary>
        /// <param name="xmlNode">the node in which the attribute could be</param>
        /// <returns>it returns the parsed value of the attribute or 0 if the attribute is not set</returns>
        private int GetMaxBaudrateIfAvailable(XmlNode xmlNode)
        {
            // This helper reads MaxBaudRate from a node and returns 0 when the attribute is
            // missing or not an integer.
            if (xmlNode.Attributes == null)
            {
                return 0;
            }

            IEnumerable<XmlAttribute> casted = xmlNode.Attributes.Cast<XmlAttribute>();

            IEnumerator<XmlAttribute> enumerator =
                casted.Where(a => a.Name.Equals("MaxBaudRate")).GetEnumerator();

            while (enumerator.MoveNext())
            {
                int baudrate;
                var parsed = int.TryParse(enumerator.Current.Value, out baudrate);

                // Only the first matching attribute is looked at. The loop returns on its first
                // pass.
                return parsed ? baudrate : 0;
            }

            return 0;
        }

        /// <summary>
        ///  Reads the value of a given attributename, returns the default if not present.
        /// </summary>
        /// <param name="attributeName">the string defining the attributename</param>
        /// <param name="defaultValue">the default to be returned if the attribute is not available</param>
        /// <param name="xmlNode">the node in which the attribute could be</param>
        private bool GetAttributeIfAvailable(string attributeName, bool defaultValue, XmlNode xmlNode)
        {
            if (xmlNode.Attributes == null)
            {
                return defaultValue;
            }

            IEnumerable<XmlAttribute> casted = xmlNode.Attributes.Cast<XmlAttribute>();

            IEnumerator<XmlAttribute> enumerator =
                casted.Where(a => a.Name.Equals(attributeName)).GetEnumerator();

            bool retVal;

            // The attribute name is matched case-sensitively and only the first match counts. When
            // the attribute is absent the caller's default comes back.
            while (enumerator.MoveNext())
            {
                string value = enumerator.Current.Value;
                var parsed = bool.TryParse(value, out retVal);
                // The expression returns true when the text does not parse as a bool, whatever
                // defaultValue is. It returns the parsed value when it does parse. Example: "yes"
                // gives true, "False" gives false, and "True" gives true.
                return !parsed | retVal;
            }

            return defaultValue;
        }

        /// <summary>
        /// Reads ethernet adapter names from the terminal reference file
        /// </summary>
        /// <param name="xmlDocument">The xml document to be read</param>
        private void ReadEthernetAdapterNames(XmlDocument xmlDocument)
        {
            var ethernetNode = xmlDocument.SelectSingleNode("/Terminal/EthernetAdapters");

            var ethernetNodes = ethernetNode?.SelectNodes("EthernetAdapter");
            if (ethernetNodes == null)
            {
                return;
            }

            foreach (XmlElement node in ethernetNodes)
            {
                var adapterId = int.Parse(node.GetAttribute("AdapterId"));
                var name = node.GetAttribute("DefaultName");
                // Adapter ids must be unique, because Add throws on a duplicate key. A missing or
                // non-numeric AdapterId makes int.Parse throw and aborts the load.
                this.ethernetAdapterNames.Add(new KeyValuePair<int, string>(adapterId, name));
            }
        }

        /// <summary>
        /// Check if it is an experimental panel.
        /// </summary>
        public bool IsExperimental()
        {
            // Throws NullReferenceException when PanelBaseName was never set, because nothing
            // assigns panelBaseName during load.
            return this.PanelBaseName.Equals("ExperimentalPanel", StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets a parameter.
        /// </summary>
        /// <param name="parameterName">the name of the parameter to get.</param>
        /// <returns>the value of the parameter.</returns>
        public object GetParameter(string parameterName)
        {
            // Reflection looks up a public instance property by its exact name. An unknown name
            // gives null from GetProperty, and the call then throws NullReferenceException.
            // Explicit interface members are not found this way.
            return this.GetType().GetProperty(parameterName).GetValue(this, null);
        }

        /// <summary>
        /// Returns the name of the terminal.
        /// </summary>
        /// <returns>The terminal name.</returns>
        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Defines if two terminals are equivalent.
        /// </summary>
        /// <param name="obj">The terminal to check.</param>
        /// <returns>True if the indicated terminal is equal to this one.</returns>
        public override bool Equals(object obj)
        {
            var comp = obj as Terminal;
            // Equality depends on Name alone, so two terminals loaded from different files but
            // with the same Name are equal. GetHashCode below must keep using the same field.
            return comp != null && this.Name == comp.Name;
        }

        /// <summary>
        /// Get an integer that is describing the hashcode of the current object.
        /// </summary>
        /// <returns>An integer as a hashcode of the current object.</returns>
        public override int GetHashCode()
        {
            // Name is set to string.Empty in the constructor, so this never sees null unless name
            // is reassigned.
            return this.Name.GetHashCode();
        }

        /// <summary>
        /// Reads standard types group node and deletes generated over the limit node.
        /// </summary>
        /// <param name="xmlDocument">Terminal xml node to read from.</param>
        private void RemoveUnsupportedTypesIfNeeded(XmlDocument xmlDocument)
        {
            var standardTypeGroupNode = xmlDocument.SelectSingleNode("/Terminal/StandardTypeGroup");

            if (standardTypeGroupNode == null)
            {
                return;
            }

            this.RemoveOverLimitedNode(standardTypeGroupNode);
        }

        /// <summary>
        /// Removes generated over limited node from given xml node.
        /// </summary>
        /// <param name="standardTypeGroupNode">Standard type group node to read from.</param>
        private void RemoveOverLimitedNode(XmlNode standardTypeGroupNode)
        {
            // Only the first GeneratedOverLimit child is removed. Any further ones stay and are
            // validated.
            var generatedOverLimitNode = standardTypeGroupNode.SelectSingleNode("GeneratedOverLimit");

            if (generatedOverLimitNode != null)
            {
                standardTypeGroupNode.RemoveChild(generatedOverLimitNode);
            }
        }

        /// <summary>
        /// Gets the image
        /// </summary>
        BitmapImage ITerminal.Image
        {
            get { return this.Image; }
        }

        /// <summary>
        /// Gets the thumbnail
        /// </summary>
        BitmapImage ITerminal.Thumbnail
        {
            get { return this.Thumbnail; }
        }

        /// <summary>
        /// Gets the screen location
        /// </summary>
        Point ITerminal.ScreenLocation
        {
            get { return this.ScreenLocation; }
        }

        /// <summary>
        /// Gets or sets the screen size
        /// </summary>
        Size ITerminal.ScreenSize
        {
            get { return this.ScreenSize; }
            set { this.ScreenSize = value; }
        }

        /// <summary>
        /// Gets or sets the screen rotation
        /// </summary>
        IScreenRotation ITerminal.ScreenRotation
        {
            get { return this.ScreenRotation; }
            set { this.ScreenRotation = value; }
        }

        /// <summary>
        /// Gets the width of the image
        /// </summary>
        int ITerminal.ImageWidth
        {
            get { return this.ImageWidth; }
        }

        /// <summary>
        /// Gets the height of the image
        /// </summary>
        int ITerminal.ImageHeight
        {
            get { return this.ImageHeight; }
        }

        /// <summary>
        /// Gets the terminal width scale factor
        /// </summary>
        double ITerminal.ItemWidthScaleFactor
        {
            get { return this.ItemWidthScaleFactor; }
        }

        /// <summary>
        /// Gets the terminal height scale factor
        /// </summary>
        double ITerminal.ItemHeightScaleFactor
        {
            get { return this.ItemHeightScaleFactor; }
        }

        /// <summary>
        /// Gets the number of function keys
        /// </summary>
        int ITerminal.NumberOfFunctionKeys
        {
            get { return this.NumberOfFunctionKeys; }
        }

        /// <summary>
        /// Gets the number of LEDs
        /// </summary>
        int ITerminal.NumberOfLeds
        {
            get { return this.NumberOfLeds; }
        }

        /// <summary>
        /// Gets the number of digital outputs
        /// </summary>
        int ITerminal.NumberOfDigitalOutputs
        {
            get { return this.NumberOfDigitalOutputs; }
        }

        /// <summary>
        /// Gets the number of CPU cores
        /// </summary>
        int ITerminal.NumberOfCpuCores
        {
            get { return this.NumberOfCpuCores; }
        }

        /// <summary>
        /// Gets a value indicating if the panel is a PC
        /// </summary>
        bool ITerminal.IsPC
        {
            get { return this.IsPC; }
        }

        /// <summary>
        /// Gets StandardTypeGroup
        /// </summary>
        TerminalGroup ITerminal.TerminalGroup
        {
            get { return this.TerminalGroup; }
        }

        /// <summary>
        /// Gets PanelTypeGroup null or DR/Panels/KP/BuP/HMIs
        /// </summary>
        PanelTypeGroup ITerminal.PanelTypeGroup
        {
            get { return this.PanelTypeGroup; }
        }

        /// <summary>
        /// Gets the OEM ID
        /// </summary>
        int ITerminal.OemId
        {
            get { return this.OemId; }
        }

        /// <summary>
        /// Gets ProjectWizardPanelGroup null or DR/Panels/KP/BuP/HMIs
        /// </summary>
        ProjectWizardPanelGroup ITerminal.ProjectWizardPanelGroup
        {
            get { return this.ProjectWizardPanelGroup; }
        }

        /// <summary>
        /// Gets a value indicating if the panel is a key panel
        /// </summary>
        bool ITerminal.IsKeyPanel
        {
            get { return this.IsKeyPanel; }
        }

        /// <summary>
        /// Gets a value if the terminal can be used as panel
        /// </summary>
        bool ITerminal.IsPanel
        {
            get { return this.IsPanel; }
        }

        /// <summary>
        /// Gets a value if the terminal can be used as headless
        /// </summary>
        bool ITerminal.IsHeadless
        {
            get { return this.IsHeadless; }
        }

        /// <summary>
        /// Gets the time that is needed to transfer all data to the target
        /// </summary>
        int ITerminal.TimeoutForTransfer
        {
            get { return this.TimeoutForTransfer; }
        }

        /// <summary>
        /// Gets the value for internal memory size
        /// </summary>
        int ITerminal.InternalMemorySize
        {
            get { return this.InternalMemorySize; }
        }

        /// <summary>
        /// Gets the value for external memory card support
        /// </summary>
        int ITerminal.ExternalMemCardSupport
        {
            get { return this.ExternalMemorySize; }
        }

        /// <summary>
        /// Gets the value for random access memory size
        /// </summary>
        int ITerminal.RAMSize
        {
            get { return this.RAMSize; }
        }

        /// <summary>
        /// Gets a value indicating if the device support ResolutionAroundWorkaround
        /// </summary>
        bool ITerminal.SupportTerminalAround
        {
            get { return this.SupportTerminalAround; }
        }

        /// <summary>
        /// Gets a value indicating if the device support changing the resolution (device event)
        /// </summary>
        bool ITerminal.SupportChangeResolution
        {
            get { return this.SupportChangeResolution; }
        }

        /// <summary>
        /// Gets a value indicating if the device support rotating the screen (device event)
        /// </summary>
        bool ITerminal.SupportRotate
        {
            get { return this.SupportRotate; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Dip switches
        /// </summary>
        bool ITerminal.SupportDipSwitch
        {
            get { return this.SupportDipSwitch; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Serial number
        /// </summary>
        bool ITerminal.SupportSerialNumber
        {
            get { return this.SupportSerialNumber; }
        }

        /// <summary>
        /// Gets a value indicating if the device support Flash lifetime info
        /// </summary>
        bool ITerminal.SupportFlashLifeTimeInfo
        {
            get { return this.SupportFlashLifeTimeInfo; }
        }

        /// <summary>
        /// Gets the list of unsupported types
        /// </summary>
        IList<string> ITerminal.UnsupportedTypes
        {
            get { return this.UnsupportedTypes; }
        }

        /// <summary>
        /// Gets the list of types that should be visible in the palette
        /// </summary>
        IList<string> ITerminal.RequiredDesignerItems
        {
            get { return this.RequiredDesignerItems; }
        }

        /// <summary>
        /// Gets the com port modes dictionary
        /// </summary>
        IDictionary<ComPort, IComPortSettings> ITerminal.ComPortModes
        {
            get { return this.ComPortModes; }
        }

        /// <summary>
        /// Gets the com port flags
        /// </summary>
        int ITerminal.ComFlags
        {
            get { return this.ComFlags; }
        }

        /// <summary>
        /// Gets the ethernet adapter names
        /// </summary>
        IDictionary<int, string> ITerminal.EthernetAdapterNames
        {
            get { return this.EthernetAdapterNames; }
        }

        /// <summary>
        /// Gets the terminal's description
        /// </summary>
        string ITerminal.Description
        {
            get { return this.Description; }
        }

        /// <summary>
        /// Gets or sets the border style
        /// </summary>
        ScreenBorderStyle ITerminal.BorderStyle
        {
            get { return this.BorderStyle; }
            set { this.BorderStyle = value; }
        }

        /// <summary>
        /// Gets the path to the default keyboard layout.
        /// </summary>
        string ITerminal.DefaultKeyboardLayout
        {
            get { return this.DefaultKeyboardLayout; }
        }

        /// <summary>
        /// Triggers on property changed
        /// </summary>
        event PropertyChangedEventHandler ITerminal.PropertyChanged
        {
            add
            {
                this.PropertyChanged += value;
            }

            remove
            {
                this.PropertyChanged -= value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating if the terminal starts maximized on startup
        /// </summary>
        bool ITerminal.MaximizeOnStartup
        {
            get { return this.MaximizeOnStartup; }
            set { this.MaximizeOnStartup = value; }
        }

        /// <summary>
        /// Gets the sorting priority
        /// </summary>
        int ITerminal.SortingPriority
        {
            // This reads the field directly, matching the public getter.
            get { return this.sortingPriority; }
        }

        /// <summary>
        /// Gets is the terminal is topmost
        /// </summary>
        bool ITerminal.Topmost
        {
            get { return this.Topmost; }
            set { this.Topmost = value; }
        }

        /// <summary>
        /// Gets the predecessors of the terminal
        /// </summary>
        IEnumerable<string> ITerminal.Predecessors
        {
            get { return this.Predecessors; }
        }

        /// <summary>
        /// Gets a value indicating if a terminal is deprecated
        /// </summary>
        bool ITerminal.IsDeprecated
        {
            get { return this.IsDeprecated; }
        }

        /// <summary>
        /// Gets a value indicating if the device support ME ! cloud
        /// </summary>
        bool ITerminal.SupportCloud
        {
            get { return this.SupportCloud; }
        }

        /// <summary>
        /// Gets a value indicating if all power-LEDs are disabled.
        /// </summary>
        bool ITerminal.DisablePowerLeds
        {
            get { return this.DisablePowerLeds; }
        }

        /// <summary>
        /// Gets the names of the terminal
        /// </summary>
        string ITerminalDescription.Name
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the name of the corresponding panel project
        /// </summary>
        string ITerminalDescription.PanelBaseName
        {
            get { return this.PanelBaseName; }
        }

        /// <summary>
        /// Gets all HardwareIds of the terminal
        /// </summary>
        IEnumerable<int> ITerminalDescription.HardwareIds
        {
            get { return this.PanelHardwareIDs; }
        }

        /// <summary>
        /// Gets the target platform on which the solution will deploy on
        /// </summary>
        TargetPlatform ITerminalDescription.Platform
        {
            get { return this.Platform; }
        }

        /// <summary>
        /// Gets the CPU architecture of the target platform (i.e. DeviceEmulator, Mod0, etc.)
        /// </summary>
        CpuArchitecture ITerminalDescription.CpuArchitecture
        {
            get { return this.CpuArchitecture; }
        }
    }
}
