/*
 * Decides whether a project document must be converted before the designer can open it, runs the
 * needed converters, and stamps the project XML with version markers. ConvertProjectIfNeeded reads
 * every version check first, applies the brand/project-name and driver-model converters, and then,
 * only after the user accepts a backup dialog, runs project and core-version conversion under a
 * progress task. It finishes by removing cross-reference files when an update was applied. The
 * remaining interface members hand designer, XAML and version reads to lazily resolved services,
 * and manage the upgrade assistant attributes and whether the assistant is shown. The instance
 * subscribes to ProjectOpened on construction and unsubscribes on Dispose.
 */
using Core.Api.Feature;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using log4net.Config;
using log4net.Repository;
using Peldevio.ApplicationFramework.Controls;
using Peldevio.ApplicationFramework.Controls.Dialogs;
using Peldevio.ApplicationFramework.Controls.Dialogs.BackupProject;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Extensions.Project;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.ConversionNotifications;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Contexts;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Converters;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Pipeline.Interfaces;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported;
using Peldevio.ApplicationFramework.Tools.Serialization.Conversion.Unsupported.Detector;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters;
using Peldevio.ApplicationFramework.Tools.Serialization.Converters.Blueprints;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Interop;
using System.Xml.Linq;
using System.Xml.Schema;
using ProjectOrigin = Peldevio.ApplicationFramework.Interfaces.Events.ProjectOriginEnum;

namespace Peldevio.ApplicationFramework.Tools.Serialization.Conversion
{
    internal class XmlConverterService : IXmlConverterService, IDisposable
    {
        private static readonly ILog Log = LogManager.GetLogger(typeof(XmlConverterService));

        #region Fields

        /// <summary>
        /// Each dependency is resolved on first access to Value, except the project manager, which
        /// the constructor resolves at once to attach its event handler.
        /// </summary>
        private readonly ILazy<IProjectManager> _projectManagerLazy;
        private readonly ILazy<IDocumentIoHelper> _documentIoHelperLazy;
        private readonly ILazy<XamlConversionService> _xamlConversionServiceLazy;
        private readonly ILazy<IPeldevioDocumentConversionHelper> _peldevioDocumentConversionHelperLazy;
        private readonly ILazy<IDesignerConversionService> _designerConversionService;
        private readonly ILazy<ProjectConversionService> _projectConversionServiceLazy;
        private readonly ILazy<IFeatureSecurityService> _featureSecurityServiceLazy;
        private readonly ILazy<IInformationProgressService> _informationProgressService;
        private readonly ILazy<IUnsupportedFeaturesDetector> _unsupportedFeaturesDetector;
        private readonly ILazy<IConvertersProvider> convertersProviderLazy;
        private readonly ILazy<IConversionPipeline> conversionPipelineLazy;
        private readonly ILazy<ICommandLineService> _commandLineServiceLazy;
        private readonly ProjectVersionChecker _projectVersionChecker;
        /// <summary>
        /// Read and cleared together by OnProjectOpened; if either is set, the open project is told
        /// its items changed.
        /// </summary>
        private bool _conversionDone;
        private bool _freshVersionOfProjectLoaded;
        /// <summary>
        /// Backing store of the static LastConverterKey, so it is shared by every instance rather
        /// than held per service.
        /// </summary>
        private static int? lastConverterKey;

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Resolves every dependency lazily from ServiceContainerCF and creates its own
        /// ProjectVersionChecker.
        /// </summary>
        [SuppressMessage("Style", "IDE0051", Justification = "Constructor of default implementation")]
        public XmlConverterService()
            : this(ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                  ServiceContainerCF.GetServiceLazy<IDocumentIoHelper>(),
                  ServiceContainerCF.GetServiceLazy<IPeldevioDocumentConversionHelper>(),
                  ServiceContainerCF.GetServiceLazy<XamlConversionService>(),
                  ServiceContainerCF.GetServiceLazy<IDesignerConversionService>(),
                  ServiceContainerCF.GetServiceLazy<ProjectConversionService>(),
                  ServiceContainerCF.GetServiceLazy<IFeatureSecurityService>(),
                  ServiceContainerCF.GetServiceLazy<IInformationProgressService>(),
                  ServiceContainerCF.GetServiceLazy<IUnsupportedFeaturesDetector>(),
                  ServiceContainerCF.GetServiceLazy<IConvertersProvider>(),
                  ServiceContainerCF.GetServiceLazy<IConversionPipeline>(),
                  ServiceContainerCF.GetServiceLazy<ICommandLineService>(),
                  new ProjectVersionChecker())
        {
        }

        /// <summary>
        /// Accepts every collaborator explicitly, so each one can be supplied from outside instead
        /// of from the service container.
        /// </summary>
        internal XmlConverterService(ILazy<IProjectManager> projectManagerLazy,
            ILazy<IDocumentIoHelper> documentIoHelperLazy,
            ILazy<IPeldevioDocumentConversionHelper> peldevioDocumentConversionHelperLazy,
            ILazy<XamlConversionService> xamlConversionServiceLazy,
            ILazy<IDesignerConversionService> designerConversionService,
            ILazy<ProjectConversionService> projectConversionServiceLazy,
            ILazy<IFeatureSecurityService> featureSecurityServiceLazy,
            ILazy<IInformationProgressService> informationProgressService,
            ILazy<IUnsupportedFeaturesDetector> unsupportedFeaturesDetector,
            ILazy<IConvertersProvider> convertersProviderLazy,
            ILazy<IConversionPipeline> conversionPipelineLazy,
            ILazy<ICommandLineService> commandLineServiceLazy,
            ProjectVersionChecker projectVersionChecker)
        {
            _projectManagerLazy = projectManagerLazy;
            _documentIoHelperLazy = documentIoHelperLazy;
            this.convertersProviderLazy = convertersProviderLazy;
            this.conversionPipelineLazy = conversionPipelineLazy;

            // Dispose removes this subscription; without it the project manager's event would keep
            // calling into a disposed service.
            projectManagerLazy.Value.ProjectOpened += OnProjectOpened;

            _peldevioDocumentConversionHelperLazy = peldevioDocumentConversionHelperLazy;
            _designerConversionService = designerConversionService;
            _projectConversionServiceLazy = projectConversionServiceLazy;
            _xamlConversionServiceLazy = xamlConversionServiceLazy;
            _featureSecurityServiceLazy = featureSecurityServiceLazy;
            _informationProgressService = informationProgressService;
            _unsupportedFeaturesDetector = unsupportedFeaturesDetector;
            _commandLineServiceLazy = commandLineServiceLazy;
            _projectVersionChecker = projectVersionChecker;
        }

        #endregion

        #region Public Properties

        public static int? LastConverterKey
        {
            get => lastConverterKey;
            private set => lastConverterKey = value;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Looked up through GetServiceSafe on every access instead of being cached in a field.
        /// </summary>
        private IMessageBoxServiceIde MessageBoxService => ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>();

        /// <summary>
        /// When true, DetermineUpgradeAssistantVisibility returns false before looking at the
        /// document at all.
        /// </summary>
        private bool IsUpgradeAssistantSuppressedByCommandLine => _commandLineServiceLazy.Value.CheckSwitch(CommandLineSwitches.SuppressUpgradeAssistant);

        #endregion

        #region Methods

        /// <summary>
        /// Walks from the document root named RootName to its child ProjectTaggedName; a null
        /// document or either element missing yields null, which every caller treats as nothing to
        /// write.
        /// </summary>
        private static XElement RootElement(XDocument document)
        {
            if (document == null)
            {
                return null;
            }

            var root = document.Element(CharacteristicsNames.RootName);
            if (root == null)
            {
                return null;
            }

            return root.Element(CharacteristicsNames.ProjectTaggedName);
        }

        /// <summary>
        /// Writes the previous version, the new version and the state attribute onto the project
        /// element, replacing any values already there; returns false without writing when that
        /// element is absent.
        /// </summary>
        private static bool SetPreviousAndNewConfiguredUpgradeAssistantVersions(IProjectDocument projectDoc, int previousUaVersion, int newUaVersion)
        {
            var rootElement = RootElement(projectDoc.Document);
            if (rootElement == null)
            {
                return false;
            }

            rootElement.SetAttributeValue(CharacteristicsNames.PreviousUpgradeAssistantVersionAttribName, previousUaVersion);
            rootElement.SetAttributeValue(CharacteristicsNames.UpgradeAssistantVersionAttribName, newUaVersion);
            rootElement.SetAttributeValue(CharacteristicsNames.UpgradeAssistantStateAttribName, CharacteristicsNames.UpgradeAssistantStateValue);

            return true;
        }

        private void UnsubscribeFromEvents()
        {
            _projectManagerLazy.Value.ProjectOpened -= OnProjectOpened;
        }

        /// <summary>
        /// Only projects opened from a file are handled; every other origin returns at once.
        /// </summary>
        private void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            if (!e.ProjectOrigin.Equals(ProjectOrigin.OpenedFromFile))
            {
                return;
            }

            // Both flags are cleared before FireItemChanged, so one pending state triggers at most
            // one change notification.
            if (_conversionDone || _freshVersionOfProjectLoaded)
            {
                _conversionDone = _freshVersionOfProjectLoaded = false;
                _projectManagerLazy.Value.Project.FireItemChanged();
            }
        }

        /// <summary>
        /// Returns true only when the dialog result is exactly true; false or null, such as a
        /// closed window, is treated as the user declining conversion.
        /// </summary>
        internal virtual bool ShowBackupDialog(IProjectDocument doc, bool showUAInfo)
        {
            var canBeBackuped = ProjectCanBeBackuped(doc);

            var dlgView = new BackupProjectDialogView(new BackupProjectDialogViewModel(doc.FilePath)
            {
                InformationDescription = GetInformationDescription(doc.FilePath),
                DialogTitle = TextsIde.ProjectConversion,
                ProjectBackupRecommendedDescription = TextsIde.ProjectBackupRecommended,
                ShowAdditionalInformation = showUAInfo,
                AdditionalInformationText = showUAInfo ? TextsIde.TargetIsDeprecatedDescription : string.Empty,
                ConversionNotifications = DetermineConversionNotifications(doc, canBeBackuped).ToList()
            });

            // These constants only name the two positional boolean arguments of ShowWpfDialog.
            const bool GROUP_DIALOG = true;
            const bool SHOW_DIALOG_CENTERED_ON_OWNER = true;
            bool? showDialogResult = MessageBoxService.ShowWpfDialog(dlgView, GROUP_DIALOG, SHOW_DIALOG_CENTERED_ON_OWNER);
            if (showDialogResult != true)
            {
                return false;
            }

            Log.InfoFormat(log4netMessages.ProjectSuccessfullyConvert);
            return true;
        }

        /// <summary>
        /// Lazy iterator that is forced by ToList when the dialog is built. A project that cannot
        /// be backed up gets no notifications; otherwise the system-settings notice always comes
        /// first, followed by any notices for detected unsupported features.
        /// </summary>
        private IEnumerable<IConversionNotification> DetermineConversionNotifications(IProjectDocument doc, bool canBeBackuped)
        {
            if (!canBeBackuped)
            {
                yield break;
            }

            yield return new SystemSettingsNoLongerSupportedConversionNotification();

            var unsupportedFeatureList = _unsupportedFeaturesDetector.Value.Detect(doc);
            // Notifications are requested only when the detector found at least one unsupported
            // feature or control.
            if (unsupportedFeatureList.UnsupportedFeatures.Count > 0 || unsupportedFeatureList.Controls.Count > 0)
            {
                foreach (var notification in _unsupportedFeaturesDetector.Value.CreateConversionNotifications(unsupportedFeatureList))
                {
                    yield return notification;
                }
            }
        }

        /// <summary>
        /// Generation 2 or lower qualifies; for example, generation 3 returns false and the dialog
        /// then lists no notifications.
        /// </summary>
        private bool ProjectCanBeBackuped(IProjectDocument doc)
        {
            return doc.ProjectGeneration <= 2;
        }

        /// <summary>
        /// The path is ignored; every project gets the same text.
        /// </summary>
        private string GetInformationDescription(string docFilePath)
        {
            return TextsIde.ProjectMustBeConvertedToBeOpenedInThisVersionOfDesigner;
        }

        private bool IsPeldevioLite4LastConversionNeeded(int? lastConverterKey)
        {
            return _peldevioDocumentConversionHelperLazy.Value.IsConversionNeeded(lastConverterKey);
        }

        /// <summary>
        /// Explicit interface member that reports the newest converter key from the provider, not
        /// the static LastConverterKey property.
        /// </summary>
        int IXmlConverterService.LastConverterKey => convertersProviderLazy.Value.LastApplicationFrameworkVersion;

        /// <summary>
        /// The newest converter's key, as the version the files' processing instruction carries.
        /// </summary>
        Version IXmlConverterService.LastConverterVersion => new Version(convertersProviderLazy.Value.LastApplicationFrameworkVersion, 0);

        /// <summary>
        /// Converts the project <paramref name="projectDoc"/> using the appropriate converters if needed.
        /// </summary>
        /// <param name="projectDoc">The project to convert.</param>
        /// <param name="isWkDouglasUpdateApplied">Determines if update is required for the WK-Douglas driver.</param>
        /// <param name="showUAInfo">Whether to show the UA info or not.</param>
        bool IXmlConverterService.ConvertProjectIfNeeded(IProjectDocument projectDoc, ref bool isWkDouglasUpdateApplied, bool showUAInfo)
        {
            // A project whose product version already verifies returns true at once: no converter
            // runs and isWkDouglasUpdateApplied keeps the caller's value.
            if (_projectVersionChecker.VerifyProjectVersion(projectDoc.Document.GetProductVersion()))
            {
                return true;
            }

            var driverModelConverter = new DriverModelConverter();
            var brandAndProjectNameConverter = new ConvertBrandAndProjectName();
            // These defaults are overwritten by the reads just below.
            int? lastConverterKey = null;
            bool isLastConverterKeyConversionNeeded = false;
            bool isUserCoreVersionUpdated = false;
            bool isSlaveXpUpdateRequired = false;

            // Every decision is taken from the document before any converter changes it, so the
            // checks reflect the project as it was loaded.
            lastConverterKey = projectDoc.LastConverterKey;
            isLastConverterKeyConversionNeeded = IsPeldevioLite4LastConversionNeeded(lastConverterKey);
            isUserCoreVersionUpdated = _projectVersionChecker.VerifyFrameworkVersion(projectDoc);
            isSlaveXpUpdateRequired = _projectVersionChecker.IsSlaveXpUpdateRequired(projectDoc.Document.GetProductVersion());

            // The brand/project-name and driver-model converters run before the backup dialog and
            // whatever its outcome, so they are applied even when the user later cancels.
            brandAndProjectNameConverter.FindControllersToConvert(projectDoc.FilePath, projectDoc.Document);
            if (brandAndProjectNameConverter.IsConversionNeeded)
            {
                brandAndProjectNameConverter.Convert();
            }

            // This converter receives only the file path, not the in-memory document.
            driverModelConverter.GetControllersToConvert(projectDoc.FilePath);
            if (driverModelConverter.IsConversionNeeded)
            {
                driverModelConverter.Convert();
            }

            // Created only after the user accepts the dialog; the finally block disposes it on
            // every exit, including the early cancel return and exceptions.
            IProgressTask progressTask = null;
            try
            {
                // The dialog appears when the stored converter key is out of date or the framework
                // version check fails; if neither holds, no prompt is shown.
                if (isLastConverterKeyConversionNeeded || isUserCoreVersionUpdated == false)
                {
                    if (ShowBackupDialog(projectDoc, showUAInfo))
                    {
                        progressTask = _informationProgressService.Value.BeginTask(TextsIde.ConvertingProject, true, null, true);
                        if (isLastConverterKeyConversionNeeded)
                        {
                            // The caller's ref value is replaced by the result of ConvertProject.
                            // The core-version branch below then forces it to true, so if
                            // ConvertProject returns false but the core version is outdated, the
                            // caller still receives true.
                            isWkDouglasUpdateApplied = _projectConversionServiceLazy.Value.ConvertProject(projectDoc);
                            // Stamps the newest converter key only after the project conversion
                            // has run, so an exception from ConvertProject leaves the old key in
                            // place.
                            UpdateAppliedPeldevioLite4ConvertersVersion(projectDoc);
                        }

                        if (isUserCoreVersionUpdated == false)
                        {
                            // The core converter edits the in-memory document, and
                            // UpdateVersionNumber then records the current product version on the
                            // project element.
                            new CoreVersionConverter().Convert(new DesignerConversionContext(projectDoc.Document));
                            UpdateVersionNumber(projectDoc);
                            isWkDouglasUpdateApplied = true;
                        }
                    }
                    else
                    {
                        // Declining returns false before the cross-reference cleanup below,
                        // leaving project and core conversion unapplied.
                        return false;
                    }
                }

                // isWkDouglasUpdateApplied may arrive already true from the caller even when
                // nothing in this method converted anything.
                if (isWkDouglasUpdateApplied || isSlaveXpUpdateRequired)
                {
                    // The constructor argument is true only when neither conversion ran and no
                    // slave XP update is needed, that is, when the cleanup was triggered solely by
                    // the caller's flag.
                    var removeCrossReferenceAndTypeReferenceFilesConverter = new RemoveCrossReferenceAndTypeReferenceFilesConverter(isUserCoreVersionUpdated == false && isLastConverterKeyConversionNeeded == false && isSlaveXpUpdateRequired == false);
                    // We need to delete the cross-references after update is made.

                    removeCrossReferenceAndTypeReferenceFilesConverter.Convert(new ProjectConversionContext(projectDoc.Document, projectDoc.FilePath));
                }

                return true;
            } finally
            {
                if (progressTask != null)
                    progressTask.Dispose();
            }
        }

        /// <summary>
        /// Writes the provider's newest converter key into the conversion-key attribute; without a
        /// project element nothing is written and no error is raised.
        /// </summary>
        private void UpdateAppliedPeldevioLite4ConvertersVersion(IProjectDocument document)
        {
            var rootElement = RootElement(document.Document);
            if (rootElement == null)
            {
                return;
            }

            rootElement.SetAttributeValue(CharacteristicsNames.ConversionKeyAttributeName, convertersProviderLazy.Value.LastApplicationFrameworkVersion);
        }

        /// <summary>
        /// Stores the current product version as a string attribute on the project element; it
        /// silently does nothing when that element is missing.
        /// </summary>
        private static void UpdateVersionNumber(IProjectDocument document)
        {
            var currentVersion = ProjectVersionChecker.GetCurrentProductVersion();
            var rootElement = RootElement(document.Document);
            if (rootElement == null)
            {
                return;
            }

            rootElement.SetAttributeValue(CharacteristicsNames.ProductVersionAttribName, currentVersion.ToString());
        }

        bool IXmlConverterService.ConvertDesigner(string targetPath)
        {
            return conversionPipelineLazy.Value.RunFromDesignerFile(targetPath);
        }

        bool IXmlConverterService.ConvertXaml(ref string xamlPath)
        {
            return _xamlConversionServiceLazy.Value.ConvertXaml(ref xamlPath);
        }

        /// <summary>
        /// Each call loads the whole document from the file through the IO helper; nothing is
        /// cached between calls.
        /// </summary>
        Version IXmlConverterService.GetDocumentProductVersion(string filePath)
        {
            return _documentIoHelperLazy.Value.LoadDocument(filePath).GetProductVersion();
        }


        /// <summary>
        /// Loads the document from disk in the same way and returns its stored converter key, which
        /// may be null.
        /// </summary>
        int? IXmlConverterService.GetDocumentLastConverterKey(string filePath)
        {
            return _documentIoHelperLazy.Value.LoadDocument(filePath).GetLastConverterKey();
        }

        /// <summary>
        /// Rejects a null document, a negative version, and any version at or above
        /// UpgradeAssistantVersionState.MaxValue. It writes only when the stored version is lower:
        /// stored 2 and new 3 records previous 2 and current 3, while stored 3 and new 3 returns
        /// false with nothing written.
        /// </summary>
        bool IXmlConverterService.UpgradeAssistantVersionIfNeeded([AllowNull]IProjectDocument projectDoc, int newUpgradeAssistantVersion)
        {
            if (projectDoc == null || newUpgradeAssistantVersion < 0 || newUpgradeAssistantVersion >= UpgradeAssistantVersionState.MaxValue)
            {
                return false;
            }

            // Read but not used below; the value written as the previous version comes from the
            // current UpgradeAssistantVersion.
            var previousUaVersion = projectDoc.PreviousUpgradeAssistantVersion;
            var oldUaVersion = projectDoc.UpgradeAssistantVersion;

            if ((int)oldUaVersion < newUpgradeAssistantVersion)
            {
                // A stored value of zero is written as previous version 0.
                var prevUaVersionInt = oldUaVersion == (UnsupportedFeatureVersion)0 ? 0 : (int)oldUaVersion;
                var currentUaVersionInt = newUpgradeAssistantVersion;
                return SetPreviousAndNewConfiguredUpgradeAssistantVersions(projectDoc, prevUaVersionInt, currentUaVersionInt);
            }

            return false;
        }

        /// <summary>
        /// The assistant is shown only when it is not suppressed, the stored previous version is
        /// below the current one, and the detector finds at least one unsupported feature or
        /// control. For example, previous 2 and current 2 returns false without running detection.
        /// </summary>
        bool IXmlConverterService.DetermineUpgradeAssistantVisibility([AllowNull]IProjectDocument doc)
        {
            if (doc == null || IsUpgradeAssistantSuppressedByCommandLine)
            {
                return false;
            }

            if (doc.PreviousUpgradeAssistantVersion >= doc.UpgradeAssistantVersion)
            {
                return false;
            }

            var unsupportedFeatureList = _unsupportedFeaturesDetector.Value.Detect(doc);
            return unsupportedFeatureList.UnsupportedFeatures.Count > 0 || unsupportedFeatureList.Controls.Count > 0;
        }

        /// <summary>
        /// Detaches the ProjectOpened handler that the constructor attached.
        /// </summary>
        void IDisposable.Dispose()
        {
            UnsubscribeFromEvents();
        }

        #endregion
    }
}
