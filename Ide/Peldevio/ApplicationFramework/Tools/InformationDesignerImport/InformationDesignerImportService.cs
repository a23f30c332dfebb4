/*
 * Imports an external project file into the current target, either an .a2i XML file or another
 * format whose text is treated as OEM. ImportProject resets the per-import settings and parses the
 * file into an XmlDocument. It moves one element into place and hands the document to
 * ConverterBase. Afterwards it writes HTML and CSV logs into a ConversionLog folder under the
 * target project path and can show a summary window. Settings the converters read (scale factors,
 * panel sizes, key-field data, terminal) live in private fields exposed only through explicit
 * IInformationDesignerImportService members. The color map is loaded lazily from ColorMap.txt
 * beside the source file and is invalidated whenever a project is opened.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Windows;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Exceptions;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConversionLogger;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.ConverterManager.Converters.Helpers;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.FileParser;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.ViewModels;
using Peldevio.ApplicationFramework.Tools.InformationDesignerImport.UI.Views;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Resources.Texts;
using TextsCF = Peldevio.ApplicationFramework.Resources.Texts.TextsCF;
using System.Windows.Forms;

namespace Peldevio.ApplicationFramework.Tools.InformationDesignerImport
{
    /// <summary>
    /// Every interface member is implemented explicitly, so outside callers reach them only through
    /// an IInformationDesignerImportService reference, and code inside the class goes through
    /// Implementation or a cast.
    /// </summary>
    public sealed class InformationDesignerImportService : IInformationDesignerImportService
    {
        private static readonly ILog Logger = LogManager.GetLogger(typeof(InformationDesignerImportService));

        /// <summary>
        /// Compared case-insensitively with the input file's extension; any other extension turns
        /// on OEM-to-Unicode conversion.
        /// </summary>
        private const string XmlFileExtensionForA2I = ".a2i";
        /// <summary>
        /// Looked up in the same directory as the imported project file.
        /// </summary>
        private const string ColorMapFilename = "ColorMap.txt";
        /// <summary>
        /// Folder name under the target project path; the two files below are combined into it.
        /// </summary>
        private const string ConversionLogFileName = "ConversionLog";
        private const string ConversionLogHtmlFileName = "ConversionLog.html";
        private const string ConversionLogCsvFileName = "ConversionLog.csv";

        /// <summary>
        /// Each lazy service is resolved through Value at the point of use, not at construction.
        /// </summary>
        private readonly ILazy<IConverterManager> converterManager;
        private readonly ILazy<IBrandServiceIde> brandService;
        private readonly ILazy<IConversionHelperService> conversionHelperService;
        private readonly ILazy<IWindowServiceIde> windowServiceIde;
        private readonly ILazy<IMessageBoxServiceIde> messageBozServiceCf;
        private readonly ILazy<IInformationProgressService> informationProgressService;
        private readonly ILazy<ITargetService> targetService;
        /// <summary>
        /// Built directly in the constructor rather than taken from the service container.
        /// </summary>
        private readonly ConversionLogCsvHelper conversionLogCsvHelper;
        private readonly ILazy<IActionService> actionService;

        /// <summary>
        /// Set by ImportProject and read by CustomColorMap to find ColorMap.txt; it keeps the last
        /// imported path between imports.
        /// </summary>
        private string projectFileName;        
        /// <summary>
        /// Assigned by ImportProject, ShowImportOptionsDialog and SaveImportOptions, exposed as
        /// TargetType, and cleared by ResetProperties.
        /// </summary>
        private ITerminal terminal;
        /// <summary>
        /// Cache behind CustomColorMap; null until a project is opened or the map is first read.
        /// </summary>
        private IDictionary<int, int> colorMap;
        /// <summary>
        /// Taken from the converter manager during ImportProject; until then ShowProgressDialog and
        /// the finally block do nothing.
        /// </summary>
        private ImportLogViewModel importLogViewModel;

        /// <summary>
        /// Casting this to the interface lets the class set its own explicitly implemented
        /// properties.
        /// </summary>
        private IInformationDesignerImportService Implementation => this;

        /// <summary>
        /// Resolves every dependency lazily from ServiceContainerCF and passes them to the private
        /// constructor.
        /// </summary>
        public InformationDesignerImportService()
            : this(ServiceContainerCF.GetServiceLazy<IConverterManager>(),
                ServiceContainerCF.GetServiceLazy<IBrandServiceIde>(),
                ServiceContainerCF.GetServiceLazy<IConversionHelperService>(),
                ServiceContainerCF.GetServiceLazy<IWindowServiceIde>(), 
                ServiceContainerCF.GetServiceLazy<IMessageBoxServiceIde>(), 
                ServiceContainerCF.GetServiceLazy<IInformationProgressService>(),
                ServiceContainerCF.GetServiceLazy<ITargetService>(),
                ServiceContainerCF.GetServiceLazy<IActionService>())
        {

        }

        /// <summary>
        /// Subscribes to ProjectOpened at once through a non-lazy GetService call, so
        /// IProjectManager must already be registered when this service is built.
        /// </summary>
        private InformationDesignerImportService(ILazy<IConverterManager> converterManager,
            ILazy<IBrandServiceIde> brandService,
            ILazy<IConversionHelperService> conversionHelperService,
            ILazy<IWindowServiceIde> windowServiceIde,
            ILazy<IMessageBoxServiceIde> messageBozServiceCf,
            ILazy<IInformationProgressService> informationProgressService,
            ILazy<ITargetService> targetService,
            ILazy<IActionService> actionService)
        {
            Assert.IsNotNull(converterManager);
            
            ServiceContainerCF.GetService<IProjectManager>().ProjectOpened += OnProjectOpened;

            //Ide
            this.windowServiceIde = windowServiceIde;
            this.messageBozServiceCf = messageBozServiceCf;
            this.converterManager = converterManager;
            this.brandService = brandService;
            this.conversionHelperService = conversionHelperService;
            this.informationProgressService = informationProgressService;
            this.actionService = actionService;
            this.targetService = targetService;
            this.conversionLogCsvHelper = new ConversionLogCsvHelper();

            //Default values
            Implementation.SourcePanelIsMonochrome = false;
        }

        /// <summary>
        /// Reloads the map whenever the cache satisfies IsNullOrEmpty. After OnProjectOpened sets
        /// it to an empty dictionary, the next read calls GetColorMap with the current
        /// projectFileName. The result, custom or default, is then cached until the next project
        /// opens.
        /// </summary>
        IDictionary<int, int> CustomColorMap
        {
            get
            {
                if (colorMap.IsNullOrEmpty())
                {
                    colorMap = GetColorMap(projectFileName);
                }

                return colorMap;
            }
        }

        
        /// <summary>
        /// Takes the first element with the playlist tag as parent and moves the first
        /// function-blocks element so it sits directly before the first IO configuration element.
        /// Both nodes must be children of that parent, because XmlNode.RemoveChild and InsertBefore
        /// throw ArgumentException otherwise. Any exception reaches the generic catch in
        /// ImportProject.
        /// </summary>
        private static void MoveCustomElements(XmlDocument xmlDokument)
        {
            XmlNode xmlTop = xmlDokument.GetElementsByTagName(ConverterValues.XmlCcwPlaylistTag)[0];

            XmlNodeList xmlFunctionBlocks = xmlDokument.GetElementsByTagName(ConverterValues.XmlCcwFunctionBlocksTag);
            XmlNodeList xmlCustomElements = xmlDokument.GetElementsByTagName(ConverterValues.XmlCcwIioConfigurationTag);

            // If either element is absent, the document is left unchanged.
            if (0 >= xmlFunctionBlocks.Count || 0 >= xmlCustomElements.Count)
            {
                return;
            }

            XmlNode xmlFunctionBlock = xmlFunctionBlocks[0];
            xmlTop.RemoveChild(xmlFunctionBlock);

            XmlNode xmlCustomElement = xmlCustomElements[0];
            xmlTop.InsertBefore(xmlFunctionBlock, xmlCustomElement);
        }

        /// <summary>
        /// An empty dictionary, rather than null, is enough to make CustomColorMap reload because
        /// its getter also treats an empty map as unset.
        /// </summary>
        private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            this.colorMap = new Dictionary<int, int>();
            converterManager.Value.ResetConverterManager();
        }
        
        /// <summary>
        /// Restores every per-import setting to its default. projectFileName and colorMap are left
        /// alone, and terminal is cleared, so ImportProject must assign terminal after calling
        /// this.
        /// </summary>
        private void ResetProperties()
        {
            terminal = null;
            Implementation.ScaleFactorX = ConverterValues.ScaleFactorDefaultX;
            Implementation.ScaleFactorY = ConverterValues.ScaleFactorDefaultY;
            Implementation.SourcePanelIsMonochrome = false;
            Implementation.SourcePanelScreenSize = new Size(ConverterValues.SourcePanelScreenSizeDefault, ConverterValues.SourcePanelScreenSizeDefault);
            Implementation.NumberOfKeyFields = 0;
            Implementation.KeyFieldsPadding = 0;
            Implementation.TemplateScreenName = null;
            Implementation.KeyPanelTemplateScreenSize = new Size(ConverterValues.KeyPanelTemplateScreenSizeDefault, ConverterValues.KeyPanelTemplateScreenSizeDefault);
            Implementation.ImportAreaOffset = new Point(ConverterValues.ImportAreaOffsetDefault, ConverterValues.ImportAreaOffsetDefault);
            Implementation.IsKeyPanelTemplateConversionInProgress = false;
            Implementation.KeyPanelImportProjectItem = null;
        }

        /// <summary>
        /// Every exception inside the try is caught: the caller gets false, and a message box
        /// appears if showMessageOnErrors is set. The steps after the try run in both cases, so
        /// logs are written and the summary is built even for a failed import.
        /// </summary>
        private bool ImportProject(string inputFileName, ITerminal terminal, bool showMessageOnErrors = true)
        {
            //Default values
            bool success = true;

            ((IInformationDesignerImportService) this).ProjectImportIsInProgress = true;
            // Tool windows and the ribbon are disabled for the duration of the import.
            windowServiceIde.Value.EnableToolWindowsAndRibbon(false);

            // Declared outside the try so both catch blocks can clean it up; it stays null when
            // the failure happens before construction.
            ConverterBase screensConverter = null;
            try
            {
                // Example: "plant.A2I" matches ".a2i" ignoring case, so ConvertOemToUnicode
                // becomes false; "plant.xyz" makes it true.
                var extension = Path.GetExtension(inputFileName);

                //Set OEM / UNICODE configuration
                conversionHelperService.Value.ConvertOemToUnicode = string.Compare(extension, XmlFileExtensionForA2I, StringComparison.OrdinalIgnoreCase) != 0;

                //Convert XmlDocument
                converterManager.Value.Initialize();

                // The lazy value must be the concrete ConverterManager; otherwise the cast throws,
                // the generic catch reports failure, and importLogViewModel keeps any instance
                // from a previous import.
                this.importLogViewModel = ((ConverterManager.Private.ConverterManager) converterManager.Value).ProgressBarManagerVM;
                this.importLogViewModel.ProjectName = Path.GetFileNameWithoutExtension(inputFileName);

                // Action types are initialised before any conversion step runs.
                actionService.Value.InitDefaultActionTypes();

                //Hack: Force UI Thread to restart
                System.Windows.Forms.Application.DoEvents();

                // Must precede the assignments below, because ResetProperties sets terminal to
                // null.
                ResetProperties();

                this.terminal = terminal;
                projectFileName = inputFileName;

                //Parse XML File in a A2I version independed manner
                XmlDocument xml = new FileParser.FileParser().ParseFile(this.projectFileName);

                // Hack: Force UI Thread to restart
                System.Windows.Forms.Application.DoEvents();

                //Suppress the progress bar during conversion
                informationProgressService.Value.SupressProgressBar = true;

                //Switch custom elements in the WinCC Classic-Xml file; needed for the screen item conversion.
                MoveCustomElements(xml);

                // Created only after parsing and element reordering have succeeded, so earlier
                // failures leave it null and skip CleanUp.
                screensConverter = new ConverterBase();

                //Do conversion
                screensConverter.Convert(xml);
            }
            catch (InformationDesignerProjectNotSupportedException ex)
            {
                // This catch must stay before the generic one. It reports the unsupported panel by
                // name through ex.PanelName.
                success = false;
                if (showMessageOnErrors)
                {
                    messageBozServiceCf.Value.Show(string.Format(TextsIde.FailedToImportFileNoSupportForPanel, inputFileName, ex.PanelName), TextsIde.ErrorImportingFile,
                        PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                }                    
                screensConverter?.CleanUp();
            }
            catch (Exception ex)
            {
                success = false;
                // The error is logged whether or not a message box is shown.
                Logger.Error("GENERIC-EXCEPTION: Error while parsing XML source file " + inputFileName, ex);
                if (showMessageOnErrors)
                {
                    messageBozServiceCf.Value.Show(string.Format(TextsIde.FailedToImportFile, inputFileName), TextsIde.ErrorImportingFile, 
                        PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                }                    
                screensConverter?.CleanUp();
            }
            finally
            {
                // Runs on success and failure alike, so the progress view model is always
                // completed.
                this.importLogViewModel?.CompleteProgress();
            }

            // Both catch blocks swallow their exceptions, so control reaches here after any
            // failure inside the try.
            informationProgressService.Value.SupressProgressBar = false;

            // Set paths
            string logFilePath = Path.Combine(targetService.Value.CurrentTargetInfo.ProjectPath, ConversionLogFileName);
            // Example: for project path P the files are P\ConversionLog\ConversionLog.html and
            // P\ConversionLog\ConversionLog.csv.
            string logFile = Path.Combine(logFilePath, ConversionLogHtmlFileName);
            string logCsvFile = Path.Combine(logFilePath, ConversionLogCsvFileName);

            // Log the conversion logger messages
            ConversionLogHelper.WriteLogToFile(logFile, converterManager.Value.ImportLogger);

            // The CSV is generated from the same ImportLogger as the HTML log, so the two agree.
            conversionLogCsvHelper.GenerateCsvLogFile(logCsvFile, converterManager.Value.ImportLogger);

            // Do garbage collection to free objects holding a reference to the libraries
            GC.Collect();
            // Blocks until pending finalizers have run, so objects freed by the collection above
            // are finalized before the import continues.
            GC.WaitForPendingFinalizers();

            // Define ImportFinishedViewModel to display in "ImportFinishedWindow" 
            var importFinishedViewModel = new ImportFinishedViewModel()
            {
                HasConversionFailed = success == false,
                LogFile = logFile,
                NumberOfErrors = converterManager.Value.ImportLogger.NumberOfErrors,
                NumberOfWarnings = converterManager.Value.ImportLogger.NumberOfWarnings,
                NumberOfInformations = converterManager.Value.ImportLogger.NumberOfInfos
            };

            // HasConversionFailed reflects only the success flag; error counts from the logger are
            // shown but do not set it.
            if (showMessageOnErrors)
            {
                var windowImportFinished = new ImportFinishedWindow()
                {
                    DataContext = importFinishedViewModel,
                };
                // Owned by the main window and shown modally, so the method waits here until the
                // user closes it.
                windowImportFinished.MakeMainWindowOwner();

                windowImportFinished.ShowDialog();
            }

            // Done importing project!
            ((IInformationDesignerImportService) this).ProjectImportIsInProgress = false;

            // Hook down the ProjectCreated event when the import failed
            if (!success)
            {
                // Called only after a failed import; a successful one leaves the ProjectCreated
                // hook in place.
                converterManager.Value.ControllerConverterManager.HookDownProjectCreatedEvent();
            }

            return success;
        }

        /// <summary>
        /// Returns the selected path, or an empty string if the dialog is not accepted, so callers
        /// should test for empty rather than null.
        /// </summary>
        private string AskUserForSourceFile()
        {
            //Create StandardOpenFile Dialog
            OpenFileDialog openFileDialog = new OpenFileDialog
            {
                Title = TextsIde.SelectProjectFileToImport,
                Filter = FileDialogFilters.BrandedInformationDesignerFileFilters
            };

            //If OpenFileDialog is accepted try to convert
            if (openFileDialog.ShowDialog() == DialogResult.OK)
            {
                return openFileDialog.FileName;
            }
            return String.Empty;
        }

        /// <summary>
        /// Stores the terminal before showing the modal options window. DialogResult is compared
        /// with true, so a cancelled or closed window saves nothing and returns false.
        /// </summary>
        private bool ImportAsksForOptions(ITerminal terminal)
        {
            this.terminal = terminal;
            var importOptionsViewModel = new ImportOptionsViewModel();

            var importOptionsWindow = new ImportOptionsWindow()
            {
                DataContext = importOptionsViewModel,
            };
            importOptionsWindow.MakeMainWindowOwner();

            importOptionsWindow.ShowDialog();
            if (importOptionsViewModel.DialogResult == true)
            {
                importOptionsViewModel.Save();

                // Continue with import
                return true;
            }

            // Don't continue with import
            return false;
        }

        /// <summary>
        /// Saves options without showing a window, with AllOptions set to true, after storing the
        /// terminal.
        /// </summary>
        private void SaveImportOptions(ITerminal terminal)
        {
            this.terminal = terminal;
            var importOptionsViewModel = new ImportOptionsViewModel
            {
                AllOptions = true
            };

            importOptionsViewModel.Save();
        }

        /// <summary>
        /// Splits the file on commas, removes duplicate strings, and keeps each entry that
        /// int.TryParse accepts as a key mapped to itself. Example: "12, 34,12,x" gives "12", " 34"
        /// and "x"; " 34" parses because surrounding whitespace is allowed, and "x" is skipped,
        /// giving {12→12, 34→34}. A missing file, or a file with no valid numbers, yields
        /// ColorMapHelper.DefaultColorMap.
        /// </summary>
        private IDictionary<int, int> GetColorMap(string projectFileName)
        {
            Dictionary<int, int> concreteCustomColorMap = new Dictionary<int, int>();

            string path = Path.GetDirectoryName(projectFileName);
            // The path is built with a literal backslash separator rather than Path.Combine.
            string colorMapPath = string.Format(CultureInfo.CurrentCulture, "{0}\\{1}", path, ColorMapFilename);

            if (!File.Exists(colorMapPath))
            {
                //If not ColorMap.txt is found use ColorMapHelper.DefaultColorMap
                return ColorMapHelper.DefaultColorMap;
            }

            string fileText;
            using (var file = File.OpenText(colorMapPath))
            {
                fileText = file.ReadToEnd();
            }

            // Distinct works on the raw strings, so "12" and " 12" both survive it; the
            // ContainsKey check below prevents a duplicate-key exception when both parse to the
            // same number.
            var colorIdList = fileText.Split(',').ToList().Distinct();
            foreach (var item in colorIdList)
            {
                var parsingSucceeded = int.TryParse(item, out int colorHash);
                if (!parsingSucceeded)
                {
                    continue;
                }

                // Define map of color values
                if (!concreteCustomColorMap.ContainsKey(colorHash))
                {
                    concreteCustomColorMap.Add(colorHash, colorHash);
                }
            }

            //When there are none entries found in the ColorMap the ColorMapHelper.DefaultColorMap is used.
            var colorMapContainsElements = concreteCustomColorMap.Count != 0;

            return colorMapContainsElements ? concreteCustomColorMap : ColorMapHelper.DefaultColorMap;
        }

        #region Private fields

        /// <summary>
        /// Backing fields for the interface properties; they are written only through those
        /// properties and ResetProperties.
        /// </summary>
        private double scaleFactorX;
        private double scaleFactorY;
        private bool sourcePanelIsMonochrome;
        private Size sourcePanelScreenSize;
        private int numberOfKeyFields;
        private int keyFieldsPadding;
        private string templateScreenName;
        private Size keyPanelTemplateScreenSize;
        private Point importAreaOffset;
        private bool isKeyPanelTemplateConversionInProgress;
        private IProjectItem keyPanelImportProjectItem;
        private bool projectImportIsInProgress;

        #endregion

        #region Implementation of IImportService

        /// <summary>
        /// Returns the terminal stored by the most recent import or options call.
        /// </summary>
        ITerminal IInformationDesignerImportService.TargetType => terminal;

        double IInformationDesignerImportService.ScaleFactorX
        {
            get { return scaleFactorX; }
            
            set { scaleFactorX = value; }
        }

        double IInformationDesignerImportService.ScaleFactorY
        {
            get { return scaleFactorY; }

            set { scaleFactorY = value; }
        }

        /// <summary>
        /// Null until the first ImportProject call.
        /// </summary>
        string IInformationDesignerImportService.ProjectFileName => projectFileName;

        /// <summary>
        /// Always reports false; nothing in this class changes it.
        /// </summary>
        bool IInformationDesignerImportService.IsImportSupported => false;

        /// <summary>
        /// Forwards to the lazily loading private property.
        /// </summary>
        IDictionary<int, int> IInformationDesignerImportService.CustomColorMap => CustomColorMap;

        bool IInformationDesignerImportService.SourcePanelIsMonochrome
        {
            get { return sourcePanelIsMonochrome; }
            set { sourcePanelIsMonochrome = value; }
        }

        Size IInformationDesignerImportService.SourcePanelScreenSize
        {
            get { return sourcePanelScreenSize; }
            set { sourcePanelScreenSize = value; }
        }

        int IInformationDesignerImportService.NumberOfKeyFields
        {
            get { return numberOfKeyFields; }
            set { numberOfKeyFields = value; }
        }

        int IInformationDesignerImportService.KeyFieldsPadding
        {
            get { return keyFieldsPadding; }
            set { keyFieldsPadding = value; }
        }

        string IInformationDesignerImportService.TemplateScreenName
        {
            get { return templateScreenName; }
            set { templateScreenName = value; }
        }

        Size IInformationDesignerImportService.KeyPanelTemplateScreenSize
        {
            get { return keyPanelTemplateScreenSize; }
            set { keyPanelTemplateScreenSize = value; }
        }

        Point IInformationDesignerImportService.ImportAreaOffset
        {
            get { return importAreaOffset; }
            set { importAreaOffset = value; }
        }

        bool IInformationDesignerImportService.IsKeyPanelTemplateConversionInProgress
        {
            get { return isKeyPanelTemplateConversionInProgress; }
            set { isKeyPanelTemplateConversionInProgress = value; }
        }

        IProjectItem IInformationDesignerImportService.KeyPanelImportProjectItem
        {
            get { return keyPanelImportProjectItem; }
            set { keyPanelImportProjectItem = value; }
        }

        /// <summary>
        /// Set true at the start of ImportProject and false only after the summary window closes.
        /// </summary>
        bool IInformationDesignerImportService.ProjectImportIsInProgress
        {
            get { return projectImportIsInProgress; }
            set { projectImportIsInProgress = value; }
        }

        /// <summary>
        /// Forwards all three arguments unchanged to the private implementation.
        /// </summary>
        bool IInformationDesignerImportService.ImportProject(string inputFileName, ITerminal terminal, bool showMessageOnErrors)
        {
            return ImportProject(inputFileName, terminal, showMessageOnErrors);
        }
        
        /// <summary>
        /// Returns an empty string when the user cancels.
        /// </summary>
        string IInformationDesignerImportService.ShowOpenFileDialog()
        {
            return AskUserForSourceFile();
        }

        /// <summary>
        /// Returns true only when the user accepted the options and they were saved.
        /// </summary>
        bool IInformationDesignerImportService.ShowImportOptionsDialog(ITerminal terminal)
        {
            return ImportAsksForOptions(terminal);
        }

        /// <summary>
        /// Saves all options without user interaction.
        /// </summary>
        void IInformationDesignerImportService.SaveImportOptions(ITerminal terminal)
        {
            SaveImportOptions(terminal);
        }

        /// <summary>
        /// Does nothing until an import has stored a progress view model.
        /// </summary>
        void IInformationDesignerImportService.ShowProgressDialog()
        {
            this.importLogViewModel?.ShowDialog();
        }

        #endregion
    }
}
