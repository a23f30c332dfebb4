/*
 * Upgrades project files saved by older releases by running a version-keyed set of XML converters
 * over them. XmlConverterManager registers every converter in its constructor, under a minimum
 * version taken from the converter's XmlConverterVersionAttribute or given explicitly, and keeps
 * them in a list sorted by that version. A file's own version comes from a BrandingVersion
 * processing instruction or an AdditionalInformation/Version element, and only converters whose
 * key is greater than it are applied, in ascending key order. Convert drives a whole project: it
 * records the project folder, then runs terminal, designer, cross-reference, type-reference,
 * configuration-file and project-document passes. The files this class writes itself are saved
 * only when a converter reports a change.
 */
namespace Peldevio.ApplicationFramework.Tools.Serialization.Converters
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Windows;
    using System.Xml;
    using System.Xml.Linq;
    using System.Xml.Serialization;
    using Core.Api.Service;
    using Core.Utilities.Assertion;
    using Interfaces;
    using log4net;
    using Peldevio.ApplicationFramework.Common;
    using Peldevio.ApplicationFramework.Common.Logging;
    using Peldevio.ApplicationFramework.Interfaces.Crates;
    using Peldevio.ApplicationFramework.Interfaces.EditorActionLink;
    using Peldevio.ApplicationFramework.Interfaces.Encodings;
    using Peldevio.ApplicationFramework.Interfaces.Target;
    using Peldevio.ApplicationFramework.Resources;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.Tools.Alarm.Xml;
    using Peldevio.ApplicationFramework.Tools.AlarmDistributorClient.Configuration;
    using Peldevio.ApplicationFramework.Tools.AlarmDistributorServer;
    using Peldevio.ApplicationFramework.Tools.Annotations;
    using Peldevio.ApplicationFramework.Tools.Build;
    using Peldevio.ApplicationFramework.Tools.ClientRuntime.StaticData;
    using Peldevio.ApplicationFramework.Tools.ComponentModel;
    using Peldevio.ApplicationFramework.Tools.Configuration;
    using Peldevio.ApplicationFramework.Tools.DebugEngine;
    using Peldevio.ApplicationFramework.Tools.DeviceManager;
    using Peldevio.ApplicationFramework.Tools.DevXXX;
    using Peldevio.ApplicationFramework.Tools.Expressions;
    using Peldevio.ApplicationFramework.Tools.Expressions.DesignerResources.ExpressionDesigner;
    using Peldevio.ApplicationFramework.Tools.IDrive;
    using Peldevio.ApplicationFramework.Tools.MainMenu;
    using Peldevio.ApplicationFramework.Tools.MultiLanguage;
    using Peldevio.ApplicationFramework.Tools.OpcClient;
    using Peldevio.ApplicationFramework.Tools.Physics;
    using Peldevio.ApplicationFramework.Tools.ProjectManager;
    using Peldevio.ApplicationFramework.Tools.Recipes;
    using Peldevio.ApplicationFramework.Tools.Report;
    using Peldevio.ApplicationFramework.Tools.ResourceManager;
    using Peldevio.ApplicationFramework.Tools.Scheduler;
    using Peldevio.ApplicationFramework.Tools.Script.Parser.Storage;
    using Peldevio.ApplicationFramework.Tools.Script.Validation;
    using Peldevio.ApplicationFramework.Tools.ScriptSystemTag;
    using Peldevio.ApplicationFramework.Tools.ScriptTable;
    using Peldevio.ApplicationFramework.Tools.Serialization.Converters.BackupActions;
    using Peldevio.ApplicationFramework.Tools.ServerRuntime;
    using Peldevio.ApplicationFramework.Tools.ServerRuntime.ActionsAndLinks;
    using Peldevio.ApplicationFramework.Tools.Simulation;
    using Peldevio.ApplicationFramework.Tools.Storage;
    using Peldevio.ApplicationFramework.Tools.StoreSoftware;
    using Peldevio.ApplicationFramework.Tools.Synchronization;
    using Peldevio.ApplicationFramework.Tools.Tag;
    using Peldevio.ApplicationFramework.Tools.Tag.Persistency;
    using Peldevio.ApplicationFramework.Tools.Trend;
    using Peldevio.ApplicationFramework.Tools.XamlConverters;

    /// <summary>
    /// Holds the converter registry plus two pieces of instance state: the project folder set by
    /// Convert and a lazily resolved brand service. Every converter is registered during
    /// construction, so an instance is complete as soon as it exists.
    /// </summary>
    public sealed class XmlConverterManager
    {
        #region Constants and Fields

        public const string ObjectNodeName = "Object";
        public const string InstanceDescriptorNodeName = "InstanceDescriptor";
        public const string PropertyNodeName = "Property";
        /// <summary>
        /// Built by formatting the namespace pattern with the serializer prefix. GetFileNames reads
        /// this attribute on each ProjectItem element to decide which item kind the element is.
        /// </summary>
        public static readonly string TypeAttributeName = string.Format(
            NamespaceManagement.TypeAttributeName, NamespaceManagement.SerializerNamespacePrefix);
        public static readonly string SiteNameAttributeName = string.Format(
            NamespaceManagement.SiteNameAttributeName, NamespaceManagement.SerializerNamespacePrefix);

        /// <summary>
        /// Backing field for BrandService, filled on first access.
        /// </summary>
        private IBrandServiceIde brandService;

        // Key is minVersion of converter
        private readonly SortedList<Version, IXmlConverter> converters = new SortedList<Version, IXmlConverter>();

        /// <summary>
        /// Folder of the project file, set only by Convert. ConvertTerminal, ConvertDesignerXaml
        /// and ConvertConfigurationFiles build paths from this field, so they depend on Convert
        /// having set it first.
        /// </summary>
        private string projectPath;

        private static readonly ILog Log = LogManager.GetLogger(typeof(XmlConverterManager));

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Registration order here does not decide run order. The SortedList orders entries by key,
        /// so converters run by ascending minimum version however they are listed. If two
        /// converters share an attribute version, Add throws ArgumentException and the constructor
        /// fails.
        /// </summary>
        public XmlConverterManager()
        {
            // Each call without an explicit version reads the key from the converter type's
            // attribute through GetMinVersion.
            RegisterConverter(new XamlVeryOldTrendsConverter());
            RegisterConverter(new XamlMultiSymbolConverter());
            RegisterConverter(new XamlActionsConverter());
            RegisterConverter(new XamlAnalogNumericConverter());
            RegisterConverter(new XamlButtonImageAlignmentConverter());
            RegisterConverter(new EPCToPCProjectConverter());
            RegisterConverter(new XamlMeterConverter());

            RegisterConverter(new VirtualKeyboardConverter());
            RegisterConverter(new RemoveLocalControllerIndexRegisters());
            RegisterConverter(new XamlPeldevioElementCanvasConverter());
            RegisterConverter(new XamlEventHandlerInfoConverter());
            RegisterConverter(new XmlMessageLibraryConverter());
            RegisterConverter(new XamlFunctionKeyConverter());
            RegisterConverter(new XamlForcedSetAnalogActionsConverter());

            RegisterConverter(new XamlTrendActionsConverter());
            RegisterConverter(new XamlBevelBitmapEffectConverter());
            RegisterConverter(new XamlBevelRemoveEmptyBitmapEffectPropertiesConverter());
            RegisterConverter(new XmlCom1PortModeConverter());
            RegisterConverter(new XmlTagsToControllerRunTimeSettingsConverter());
            RegisterConverter(new XamlAlarmViewerConverter());
            RegisterConverter(new XmlHardCodedKeyboardLayoutSIPConverter());

            RegisterConverter(new XamlAlarmItemConverter());
            RegisterConverter(new XamlTrendCurveConverter());
            RegisterConverter(new SecurityGroupsInScreenWindowConverter());
            RegisterConverter(new XamlCanvasBackgroundToWindowBackgroundConverter());
            RegisterConverter(new XamlBindingsConverterKeyConverter());
            RegisterConverter(new XamlScreenCloseActionsConverter());
            RegisterConverter(new XamlDatabaseExportActionXamlConverter());

            RegisterConverter(new XamlDatabaseExportActionDesignerConverter());
            RegisterConverter(new XamlDatabaseExportActionMillisecondXamlConverter());
            RegisterConverter(new XamlDatabaseExportActionMillisecondDesignerConverter());
            RegisterConverter(new XamlTrendToTrendViewerConverter());
            RegisterConverter(new XamlMoveExpressionNameOnCurvesConverter());
            RegisterConverter(new XmlArrayTagsConverter());
            RegisterConverter(new XmlLogItemsBindingDirectionConverter());

            RegisterConverter(new XmlPrinterDeviceSettingsSplitConverter());
            RegisterConverter(new XamlLabelMultiTextConverter());
            RegisterConverter(new XamlDataSourceContainerDataSourceTypeConverter());
            RegisterConverter(new XamlButtonMultiPictureConverter());
            RegisterConverter(new XamlScreenActionObjectPathProviderConverter());
            RegisterConverter(new RemoveUnusedDataItemsConverter());
            RegisterConverter(new XamlScreenActionsConverter());

            RegisterConverter(new ScreenImageSizeConverter());
            RegisterConverter(new RemoveEnableEnhancedDebugLoggingSystemTagConverter());
            RegisterConverter(new XamlCloseScreenWithServiceActionConverter());
            RegisterConverter(new XamlRemoveNonBoundLabelValueConverter());
            RegisterConverter(new XamlIDriveConverter());
            RegisterConverter(new XamlVisibilityDynamicsConverter());
            RegisterConverter(new XamlEnabledDynamicsConverter());

            RegisterConverter(new XamlAlarmViewerStateConverter());
            RegisterConverter(new XamlStringIntervalMapperNamespaceConverter());
            RegisterConverter(new XmlRenameOnCopyRemoval());
            RegisterConverter(new XamlVisibilityHiddenConverter());
            RegisterConverter(new XamlIsEnabledFalseConverter());
            RegisterConverter(new ReRunToSynch210Converter());
            RegisterConverter(new XamlVisibilityDynamicsConverterFix());

            RegisterConverter(new XamlIntervalNameConverter());
            RegisterConverter(new DefaultFontConverter());
            RegisterConverter(new RemoveDoubleOpcUaNamespaceInfoConverter());
            RegisterConverter(new AddAndUpdateProjectGuidConverter());
            RegisterConverter(new ProjectItemIsHiddenConverter());
            RegisterConverter(new TemplateScreenConverter());
            RegisterConverter(new AddParentScreenToProjectFileConverter());

            RegisterConverter(new RenameIXLiteFeature());
            RegisterConverter(new ReRun210Sp1Converters());
            RegisterConverter(new SecurityManagerNewVisibilityDefaultSettingConverter());
            RegisterConverter(new XmlRemoveTableNameInDataLoggers());
            RegisterConverter(new XmlProjectCurrentPlatformVersionConverter());
            RegisterConverter(new DependentUponEliminationXmlConverter());
            RegisterConverter(new XmlRemoveDatabaseRootComponentConverter());

            RegisterConverter(new SetSqlCeStorageProviderConverter());
            RegisterConverter(new MessageLibraryAssemblyMoveXmlConverter());
            RegisterConverter(new SetDirtyAndSaveScreenDesignProjectItemsConverter(ServiceContainerCF.GetServiceLazy<IProjectManager>()));
            RegisterConverter(new StorageProviderSettingsConverter());
            RegisterConverter(new DatabaseActionsMovedXmlConverter());
            RegisterConverter(new LocallyHostedStorageProviderSettingsConverter());
            RegisterConverter(new DatabaseViewerConverter());

            RegisterConverter(new XamlDatabaseActionsConverter());
            RegisterConverter(new XamlCacheableScreenWindowConverter());
            RegisterConverter(new XamlDatabaseExportActionSortOrderXamlConverter());
            RegisterConverter(new XamlAlarmServerMaxNumberOfAlarmsConverter());
            RegisterConverter(new RemoveMacroExtensionsCFReferencedAssemblyConverter());
            RegisterConverter(new XamlDataloggerMaxNumberOfLogItemsConverter());
            RegisterConverter(new AddGuidToRecipeAndDataLoggerConverter());

            RegisterConverter(new XmlTagActionDatabaseNameConverter());
            RegisterConverter(new RepairDesignerProjectItemsAndRemoveRedundantPropertyOnRecipeDataItemConverter());
            RegisterConverter(new DisableAllScreensSetToPreloadAtStartupConverter());
            RegisterConverter(new XmlRemove4000TagsFeaturesConverter());
            RegisterConverter(new ProjectTimeZoneIdConverter());
            // A converter type that is already registered can only be added again under an
            // explicit key, because its attribute key is taken. The extra instance runs once more
            // at the place its key sorts to, for any document whose version is below that key.
            RegisterConverter(new ProjectTimeZoneIdConverter(), "0.0.0.1");
            RegisterConverter(new ProjectTimeZoneIdConverter(), "0.0.0.2");

            RegisterConverter(new SetSqLiteStorageProviderConverter());
            // Each explicit key is a separate entry. A document below all of them therefore runs
            // this converter type once per entry, in key order.
            RegisterConverter(new XmlRemove4000TagsFeaturesConverter(), "0.0.0.3");
            RegisterConverter(new RetainDefaultMaxNumberOfAlarmsIfUnAltered());
            RegisterConverter(new AddScreenCacheDefaultToProjectFileConverter());
            RegisterConverter(new XamlSchedulerDatabaseActionConverter());
            RegisterConverter(new AddScreenCacheDefaultToProjectFileConverter(), "0.0.0.4");
            RegisterConverter(new X2NameChangeConverter());

            RegisterConverter(new XmlAlarmServerBindingDirectionConverter());
            RegisterConverter(new XmlAlarmServerBindingDirectionConverter(), "0.0.0.5");
            RegisterConverter(new XmlRemove4000TagsFeaturesConverter(), "0.0.0.6");
            RegisterConverter(new SetSqLiteStorageProviderConverter(), "0.0.0.7");
            RegisterConverter(new SetSqLiteStorageProviderConverter(), "0.0.0.8");
            RegisterConverter(new XmlRemove4000TagsFeaturesConverter(), "0.0.0.9");
            RegisterConverter(new RemoveWelvirenNeedleFeatureRequirementConverter());

            RegisterConverter(new XmlAuditTrailWithNewDefaultSettingForCyclicLoggingConverter());
            RegisterConverter(new PopupScreenIsNotCacheableConverter());
            RegisterConverter(new SetSqLiteStorageProviderConverter(), "0.0.0.10");
            RegisterConverter(new XamlGenerateReportActionConverter());
            RegisterConverter(new XmlGenerateReportActionTagConverter());
            RegisterConverter(new RemoveExtendedDemoTimeFeatureConverter());
            RegisterConverter(new XamlDatabaseExportActionFileExceededOptionsConverter());

            RegisterConverter(new AccessRightsEnumToCoreConverter());
            RegisterConverter(new XamlSchedulerDatabaseActionConverter(), "0.0.0.11");
            RegisterConverter(new SetSqLiteStorageProviderConverter(), "0.0.0.12");
            RegisterConverter(new X2NameChangeConverter(), "0.0.0.13");
            RegisterConverter(new AddScreenCacheDefaultToProjectFileConverter(), "0.0.0.14");
            RegisterConverter(new XmlAlarmServerBindingDirectionConverter(), "0.0.0.15");
            RegisterConverter(new ProjectTimeZoneIdConverter(), "0.0.0.16");

            RegisterConverter(new XmlRemove4000TagsFeaturesConverter(), "0.0.0.17");
            RegisterConverter(new RemoveCrossReferenceFilesConverter());
            RegisterConverter(new PopupScreenIsNotCacheableConverter(), "0.0.0.18");
            RegisterConverter(new RemoveWelvirenNeedleFeatureRequirementConverter(), "0.0.0.19");
            RegisterConverter(new RemoveExtendedDemoTimeFeatureConverter(), "0.0.0.20");
            RegisterConverter(new XamlDatabaseExportActionFileExceededOptionsConverter(), "0.0.0.21");
            RegisterConverter(new XamlQRCodeVersionConverter());

            RegisterConverter(new XamlGenerateReportActionConverter(), "0.0.0.22");
            RegisterConverter(new XmlGenerateReportActionTagConverter(), "0.0.0.23");
            RegisterConverter(new XamlRemoveRecipeActionParameterConverter());
            RegisterConverter(new XmlGenerateReportActionTagConverter(), "0.0.0.24");
            RegisterConverter(new ScriptConverter());
            RegisterConverter(new ScriptConverter230());
            RegisterConverter(new ScriptConverter240());

            RegisterConverter(new XmlGenerateReportActionConverter());
            RegisterConverter(new Converters.BackupActions.XmlDisparateBackupDatabaseActionsConverter());
            RegisterConverter(new Converters.BackupActions.XamlDisparateBackupDatabaseActionsConverter());
            RegisterConverter(new XamlQRCodeVersionConverter(), "0.0.0.25");
            RegisterConverter(new Converters.BackupActions.XmlAuditTrailDatabaseBackupActionConverter());
            RegisterConverter(new XmlGenerateReportActionConverterV1());
            RegisterConverter(new XmlGenerateReportActionConverterV1(), "0.0.0.26");

            RegisterConverter(new XamlMultiPictureStretchConverter());
            RegisterConverter(new XamlQRCodeVersionConverter(), "0.0.0.27");
            RegisterConverter(new RemoveStructuredTagsFeatureConverter());
            RegisterConverter(new XamlDatabaseExportActionAddEncodingParameterConverter());
            RegisterConverter(new XamlDatabaseExportActionAddEncodingParameterConverter(), "0.0.0.28");
            RegisterConverter(new DisableSdCardAccessInFtpConverter());
            RegisterConverter(new XamlTrendViewerTimeScaleConverter());

            RegisterConverter(new XamlCircularMeterRemoveMinMaxDynamicsConverter());

            // Asserts that, after every registration above, no converter occupies the key
            // ErroneousLastConverterVersionUtility.LAST_CONVERTER. Because the check runs last, it
            // also covers the converters added with explicit keys.
            Assert.IsFalse(
                Converters.ContainsKey(ErroneousLastConverterVersionUtility.LAST_CONVERTER),
                "The code must be modified to only register converters for your patch plus all not patch specific converters registered after your patch");
        }

        #endregion

        #region Properties

        /// <summary>
        /// Resolves IBrandServiceIde from the service container on first read and caches it. If the
        /// container returns null, the next read looks the service up again.
        /// </summary>
        public IBrandServiceIde BrandService
        {
            get
            {
                if (brandService == null)
                {
                    brandService = ServiceContainerCF.GetService<IBrandServiceIde>();
                }

                return brandService;
            }
        }

        /// <summary>
        /// Returns the live registry itself, so anything a caller adds to it changes which
        /// converters later conversions apply.
        /// </summary>
        public SortedList<Version, IXmlConverter> Converters
        {
            get
            {
                return converters;
            }
        }

        /// <summary>
        /// The keys are sorted ascending, so Last gives the highest minimum version among the
        /// registered converters. The constructor always registers converters, so the list is not
        /// empty here.
        /// </summary>
        public Version LastConverterVersion
        {
            get
            {
                return converters.Keys.Last();
            }
        }

        #endregion

        #region Public methods

        /// <summary>
        /// Takes the key from the converter's version attribute. GetMinVersion throws when the
        /// attribute is missing, and SortedList.Add throws when another converter already holds
        /// that key.
        /// </summary>
        public void RegisterConverter(IXmlConverter xmlConverter)
        {
            Version minVersion = GetMinVersion(xmlConverter);
            converters.Add(minVersion, xmlConverter);
        }

        /// <summary>
        /// Loads the file from disk to read its version, then applies the same rule as the private
        /// overload. A null or major-zero lastConverterVersion makes the document's own version
        /// decide.
        /// </summary>
        public bool IsConversionNeeded(string filePath, Version lastConverterVersion)
        {
            Version documentVersion = GetDocumentVersion(filePath);
            return IsConversionNeeded(documentVersion, lastConverterVersion);
        }
        
        /// <summary>
        /// True when any registered key is greater than documentVersion. With a highest key of 2.4,
        /// a document at 2.3 needs conversion and one at 2.4 does not.
        /// </summary>
        public bool IsConversionNeeded(Version documentVersion)
        {
            return IsConversionNeeded(documentVersion, null);
        }

        /// <summary>
        /// Throws ArgumentException with the localized "must exist" text for a missing file.
        /// Otherwise it loads the file through the serializer factory's XDocument loader and parses
        /// the version from it.
        /// </summary>
        public Version GetDocumentVersion(string filePath)
        {
            if (!File.Exists(filePath))
            {
                throw new ArgumentException(string.Format(TextsIde.ProjectFileMustExist, filePath));
            }

            var document = ServiceContainerCF.GetService<IObjectSerializerFactoryIde>().GetXDocumentLoader().Load(filePath);

            return this.GetVersion(document);
        }

        /// <summary>
        /// Returns true if any pass reported a change. Returns false, without writing anything,
        /// when no registered key is above the starting version.
        /// </summary>
        public bool Convert(string projectFilePath, Version lastConverterVersion)
        {
            if (!File.Exists(projectFilePath))
            {
                throw new ArgumentException(string.Format(TextsIde.ProjectFileMustExist, projectFilePath));
            }

            // Must be set before the passes below, because the terminal, designer and
            // configuration passes combine file names with this folder.
            this.projectPath = Path.GetDirectoryName(projectFilePath);

            XDocument document = ServiceContainerCF.GetService<IObjectSerializerFactoryIde>().GetXDocumentLoader().Load(projectFilePath);

            Version currentVersion = lastConverterVersion == null || lastConverterVersion.Major == 0
                ? this.GetVersion(document)
                : lastConverterVersion;
            if (this.IsConversionNeeded(currentVersion) == false)
            {
                return false;
            }

            var wasConverted = false;

            // The passes run in a fixed order: terminal, designer files, cross-reference files,
            // type-reference files, configuration files, then the project document. Each pass
            // applies every converter above currentVersion. An exception is logged and rethrown,
            // which stops the remaining passes.
            if (this.ConvertXaml(currentVersion))
            {
                wasConverted = true;
            }

            if (this.ConvertDesignerXaml(currentVersion, document))
            {
                wasConverted = true;
            }

            if (ConvertCrossReferenceFiles(currentVersion, projectPath, document))
            {
                wasConverted = true;
            }

            if (ConvertTypeReferenceFiles(currentVersion, projectPath, document))
            {
                wasConverted = true;
            }

            if (ConvertConfigurationFiles(currentVersion, projectPath, document))
            {
                wasConverted = true;
            }

            // The project document is written only here, and only when a project converter
            // reported a change. Earlier passes save their own files or leave saving to the
            // converters.
            if (ConvertProject(currentVersion, projectPath, document))
            {
                wasConverted = true;
                document.Save(projectFilePath);
            }

            return wasConverted;
        }

        /// <summary>
        /// Converts an in-memory project document without saving it. It returns true both when no
        /// conversion is due and when converters changed the document. It returns false only when
        /// conversion was due but no converter reported a change.
        /// </summary>
        public bool ConvertProject(string folderPath, XDocument projectDocument)
        {
            var documentVersion = this.GetVersion(projectDocument);
            if (IsConversionNeeded(documentVersion) == false)
            {
                return true;
            }

            if (this.ConvertProject(documentVersion, folderPath, projectDocument) == false)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Passing a null version makes ConvertDesigner take the version from the loaded file
        /// itself. ConvertScreenDesignFile saves the file when anything changed.
        /// </summary>
        public bool ConvertDesigner(string designerFilePath)
        {
            return ConvertScreenDesignFile(null, designerFilePath);
        }

        /// <summary>
        /// Runs on the given designer document in memory and returns whether anything changed. The
        /// caller saves the document, while a companion XAML file converted through
        /// ConvertScreenDesignerFile is saved by that path.
        /// </summary>
        public bool ConvertDesigner(Version currentVersion, string filePath, XDocument document)
        {
            if (currentVersion == null)
            {
                // A null version means the designer file's own stamp decides which converters
                // apply.
                currentVersion = this.GetVersion(document);
            }

            if (this.IsConversionNeeded(currentVersion) == false)
            {
                return false;
            }

            // Designer converters receive the folder of the file, not the file path.
            var directoryName = Path.GetDirectoryName(filePath);

            // For a screen design file, the .xaml file of the same name is converted and saved
            // first. Its result seeds wasConverted.
            bool wasConverted = this.ConvertScreenDesignerFile(currentVersion, filePath);

            try
            {
                Log.InfoFormat("ConvertDesigner, before: {0}", filePath);

                if (this.IsXamlFile(filePath))
                {
                    // A change reported by the XAML converters is recorded, and the designer
                    // converters still run on this call.
                    if (this.ConvertXaml(currentVersion, converter => converter.ConvertXaml(document)))
                    {
                        wasConverted = true;
                    }
                }

                // Returns true as soon as the designer converters report a change. Otherwise the
                // result reflects only the screen-file and XAML steps.
                if (this.ConvertXaml(currentVersion, converter => converter.ConvertDesigner(directoryName, document)))
                {
                    return true;
                }
            }
            catch (Exception exception)
            {
                // Logs the file path and rethrows, so callers see the original exception.
                Log.Error(string.Format(null, "Conversion failed: Converting project designer file \"{0}\"", filePath), exception);
                throw;
            }

            return wasConverted;
        }

        // terminal特有converter呼び出し.
        public bool ConvertConfigurationFile(Version currentVersion, string filePath, XDocument document)
        {
            // Runs ConvertConfigurationFile on every converter above currentVersion, passing the
            // file's folder and the in-memory document. It does not save; ConvertOutputDeviceFile
            // writes the file when this returns true.
            return this.ConvertXaml(currentVersion,
                (converter) => converter.ConvertConfigurationFile(Path.GetDirectoryName(filePath), document));
        }

        /// <summary>
        /// Parses with whitespace preserved, reads the version stamped in the XAML itself and
        /// applies the XAML converters above it. xaml is left untouched when no conversion is due
        /// or no converter reported a change.
        /// </summary>
        public bool ConvertXaml(ref string xaml)
        {
            Version documentVersion = null;
            var document = XDocument.Parse(xaml, LoadOptions.PreserveWhitespace);

            documentVersion = this.GetVersion(document);

            if (this.IsConversionNeeded(documentVersion) == false)
            {
                return false;
            }

            if (this.ConvertXaml(documentVersion, converter => converter.ConvertXaml(document)) == false)
            {
                return false;
            }

            // XDocument.ToString writes the markup without an XML declaration.
            xaml = document.ToString();

            return true;
        }

        /// <summary>
        /// Compares the extension case-insensitively, so ".XAML" matches as well as ".xaml".
        /// </summary>
        public bool IsXamlFile(string filePath)
        {
            return string.Compare(
                Path.GetExtension(filePath), ConverterCommon.ExtXaml, true) == 0;
        }

        /// <summary>
        /// Concatenates the FileName values of six project item kinds in a fixed order. The query
        /// is deferred, so it reads the project document again every time it is enumerated.
        /// </summary>
        public IEnumerable<string> GetDesignerFileNames(XDocument projectDocument)
        {
            return
                this.GetFileNames(projectDocument, typeof(DesignerProjectItem))
                    .Concat(this.GetFileNames(
                            projectDocument, typeof(ScreenDesignerProjectItem)))
                    .Concat(this.GetFileNames(
                            projectDocument, typeof(ControllerProjectItem)))
                    .Concat(this.GetFileNames(
                            projectDocument, typeof(ExpressionDesignerProjectItem)))

                    // Alarm
                    .Concat(this.GetFileNames(
                            projectDocument, typeof(AlarmDistributorServerProjectItem)))
                    .Concat(this.GetFileNames(
                        projectDocument, typeof(ReportsDesignerProjectItem)));
        }

        /// <summary>
        /// Tries three sources in turn: a BrandingVersion processing instruction, then the Source
        /// attribute of AdditionalInformation/Version, then the text of that element. It returns an
        /// empty Version when none is found.
        /// </summary>
        public Version GetVersion(XDocument document)
        {
            // Nodes() on the document yields only top-level nodes, so the processing instruction
            // counts only outside the root element.
            var versionInstruction = document.Nodes().OfType<XProcessingInstruction>().FirstOrDefault(
                el => el.Target == "BrandingVersion");
            if (versionInstruction != null)
            {
                return GetVersion(versionInstruction);
            }

            // Element on an XDocument finds the root only, and only when the root is named
            // AdditionalInformation.
            var additionalInformation = document.Element("AdditionalInformation");
            if (additionalInformation == null)
            {
                // new Version() is 0.0, so every converter keyed above 0.0 will apply.
                return new Version();
            }

            var platformVersion = additionalInformation.Element("Version");
            if (platformVersion == null)
            {
                return new Version();
            }

            // The Version constructor throws on a Source value that is not a well-formed version
            // string.
            var source = platformVersion.Attribute("Source");
            if (source != null)
            {
                return new Version(source.Value);
            }

            var sourceString = platformVersion.ToString();
            var strings = sourceString.Split(new[] { "\"" }, StringSplitOptions.RemoveEmptyEntries);
            if (strings.Count() > 1)
            {
                return new Version(strings[1].Substring(0, strings[1].IndexOf('/')));
            }

            return new Version();
        }

        /// <summary>
        /// Designer files are loaded through the serializer's LoadXDocumentSafe, whereas output
        /// device files use XDocument.Load directly.
        /// </summary>
        private static XDocument LoadXDocument(string file)
        {
            return ServiceContainerCF.GetService<IObjectSerializerFactoryIde>().GetSerializer(null, true).LoadXDocumentSafe(file);
        }

        /// <summary>
        /// Maps each project-relative name to a full path with the new extension, for example
        /// "Screens\Main.xaml" under folder F becomes F\Screens\Main plus newExtension. Only names
        /// whose file exists are kept. The query is deferred, so existence is checked again each
        /// time a converter enumerates it, and a file removed by an earlier converter drops out.
        /// </summary>
        private static IEnumerable<string> ConcatWithFullPathAndNewFileExtension(
            string filePath, IEnumerable<string> fileNames, string newExtension)
        {
            return from fileName in fileNames
                   select new
                              { 
                                  fileName, 
                                  fullFilePath = Path.Combine(filePath, Path.ChangeExtension(fileName, newExtension)) 
                              } into pair
                   where File.Exists(pair.fullFilePath)
                   select pair.fullFilePath;
        }
        
        /// <summary>
        /// Parses the explicit key. Version.Parse throws on a malformed string, and Add throws if
        /// the key is already used.
        /// </summary>
        private void RegisterConverter(IXmlConverter xmlConverter, string minVersion)
        {
            this.converters.Add(Version.Parse(minVersion), xmlConverter);
        }

        /// <summary>
        /// A major-zero lastConverterVersion is treated like null, so the document version is
        /// compared instead.
        /// </summary>
        private bool IsConversionNeeded(Version documentVersion, Version lastConverterVersion)
        {
            if (lastConverterVersion == null || lastConverterVersion.Major == 0)
            {
                return this.converters.Keys.Any(minVersion => minVersion > documentVersion);
            }

            return this.converters.Keys.Any(minVersion => minVersion > lastConverterVersion);
        }

        /// <summary>
        /// Lets every applicable converter act on the project folder in projectPath. Failures are
        /// logged with that folder and rethrown.
        /// </summary>
        private bool ConvertXaml(Version currentVersion)
        {
            try
            {
                return this.ConvertXaml(currentVersion, this.ConvertTerminal);
            }
            catch (Exception exception)
            {
                Log.Error(string.Format(null, "Conversion failed: Converting assembly \"{0}\"", this.projectPath), exception);
                throw;
            }
        }

        private bool ConvertDesignerXaml(Version currentVersion, XDocument document)
        {
            IEnumerable<string> designerFileNames = this.GetDesignerFileNames(document);

            return this.ConvertDesignerXaml(currentVersion, designerFileNames);
        }

        /// <summary>
        /// Each designer file is combined with projectPath, converted and saved on its own. The
        /// result is true if any single file changed.
        /// </summary>
        private bool ConvertDesignerXaml(Version currentVersion, IEnumerable<string> designerFileNames)
        {
            var result = false;

            foreach (string designerFileName in designerFileNames)
            {
                string fullPath = Path.Combine(this.projectPath, designerFileName);

                // Each file gets its own progress task. The finally block disposes it even when
                // conversion throws, and the null check covers a service that returns no task.
                var progressItem =
                    ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(
                        string.Format(TextsIde.ConvertingFile, Path.GetFileName(fullPath)), true, null, true);

                try
                {
                    if (ConvertScreenDesignFile(currentVersion, fullPath))
                    {
                        result = true;
                    }
                }
                finally
                {
                    if (progressItem != null)
                    {
                        progressItem.Dispose();
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Throws ArgumentException for a missing file. The file is rewritten only when
        /// ConvertDesigner reports a change.
        /// </summary>
        private bool ConvertScreenDesignFile(Version currentVersion, string filePath)
        {
            if (File.Exists(filePath) == false)
            {
                throw new ArgumentException(string.Format(TextsIde.ProjectFileMustExist, filePath));
            }

            XDocument document = LoadXDocument(filePath);

            if (ConvertDesigner(currentVersion, filePath, document) == false)
            {
                return false;
            }

            // CheckCharacters = false lets the writer emit characters that are invalid in XML
            // instead of throwing, so content loaded from the original file can be written back.
            using (XmlWriter writer = XmlWriter.Create(filePath, new XmlWriterSettings { CheckCharacters = false }))
            {
                document.Save(writer);
            }

            return true;
        }

        /// <summary>
        /// Applies only to files with the brand's screen extension and returns false for all
        /// others.
        /// </summary>
        private bool ConvertScreenDesignerFile(Version currentVersion, string filePath)
        {
            if (this.IsScreenDesignFile(filePath) == false)
            {
                return false;
            }

            // Converts the .xaml file of the same name. That file has the XAML extension, so the
            // nested ConvertDesigner call does not come back here unless the screen extension is
            // also the XAML one.
            string designerFilePath = Path.ChangeExtension(filePath, ConverterCommon.ExtXaml);
            if (string.IsNullOrEmpty(designerFilePath))
            {
                return false;
            }

            return this.ConvertScreenDesignFile(currentVersion, designerFilePath);
        }

        /// <summary>
        /// Gives each converter the folder path and the in-memory project document. Saving is left
        /// to the caller.
        /// </summary>
        private bool ConvertProject(Version currentVersion, string filePath, XDocument document)
        {
            try
            {
                return this.ConvertXaml(currentVersion, converter => converter.ConvertProject(filePath, document));
            }
            catch (Exception exception)
            {
                Log.Error(string.Format(null, "Conversion failed: Converting assembly \"{0}\"", filePath), exception);
                throw;
            }
        }

        /// <summary>
        /// Builds the cross-reference path list from the designer file names and passes the same
        /// deferred sequence to every applicable converter.
        /// </summary>
        private bool ConvertCrossReferenceFiles(
            Version currentVersion, string filePath, XDocument document)
        {
            IEnumerable<string> crossReferenceFileNames = this.GetDesignerFileNames(document);

            IEnumerable<string> fullPaths = ConcatWithFullPathAndNewFileExtension(
                    filePath, crossReferenceFileNames, ConverterCommon.ExtXef);

            return this.ConvertXaml(
                currentVersion, converter => converter.ConvertCrossReferenceFiles(fullPaths));
        }

        /// <summary>
        /// Same as the cross-reference pass, but with the type-reference extension and the
        /// ConvertTypeReferenceFiles call.
        /// </summary>
        private bool ConvertTypeReferenceFiles(
            Version currentVersion, string filePath, XDocument document)
        {
            IEnumerable<string> typeReferenceFileNames = this.GetDesignerFileNames(document);

            IEnumerable<string> fullPaths = ConcatWithFullPathAndNewFileExtension(
                    filePath, typeReferenceFileNames, ConverterCommon.ExtXsc);

            return this.ConvertXaml(
                currentVersion, converter => converter.ConvertTypeReferenceFiles(fullPaths));
        }

        /// <summary>
        /// Matches ProjectItem elements with no namespace anywhere in the document. Both queries
        /// are deferred and run again on each enumeration.
        /// </summary>
        private IEnumerable<string> GetFileNames(XDocument projectDocument, Type type)
        {
            const string ProjectItemName = "ProjectItem";
            var descendants = from descendant in projectDocument.Descendants(ProjectItemName)
                              select Tuple.Create(
                                  descendant,
                                  descendant.Attribute(XmlConverterManager.TypeAttributeName));
            // The type test is a substring match on the full type name. A matching item must have
            // a FileName attribute, otherwise reading .Value throws during enumeration.
            var designerFileNames = from pair in descendants
                                    where pair.Item2 != null && pair.Item2.Value.Contains(type.FullName)
                                    select pair.Item1.Attribute("FileName").Value;
            return designerFileNames;
        }

        /// <summary>
        /// Output device items are the only files handled by the configuration pass.
        /// </summary>
        private IEnumerable<string> GetOutputDeviceFileNames(XDocument projectDocument)
        {
            return this.GetFileNames(projectDocument, typeof(OutputDeviceProjectItem));
        }

        /// <summary>
        /// Shared loop behind every pass. It walks the converters in ascending key order and calls
        /// the delegate on each converter whose key is above currentVersion. It returns true if any
        /// call returned true.
        /// </summary>
        private bool ConvertXaml(Version currentVersion, Func<IXmlConverter, bool> converter)
        {
            var result = false;

            foreach (KeyValuePair<Version, IXmlConverter> kvp in this.converters)
            {
                var version = kvp.Key;

                // With currentVersion 2.1 and keys 2.0, 2.1 and 2.2, only the 2.2 converter runs,
                // because equal keys are skipped as well.
                if (currentVersion >= version)
                {
                    continue;
                }

                try
                {
                    Log.DebugFormat("ConvertXaml ({0}) ...", kvp.Value.GetType().FullName);
                    if (converter(kvp.Value))
                    {
                        result = true;
                    }
                }
                catch (Exception exception)
                {
                    // Logs the failing converter's type and rethrows, so the converters after it
                    // do not run. Changes already made to an in-memory document stay unsaved by
                    // this method.
                    Log.Error(
                        string.Format(null, "Error in converter \"{0}\" while converting Xaml", kvp.Value.GetType().FullName),
                        exception);
                    throw;
                }
            }

            return result;
        }

        /// <summary>
        /// Converts every output device file listed in the project, resolving each name against
        /// projectPath. It returns true if any file changed.
        /// </summary>
        private bool ConvertConfigurationFiles(Version currentVersion, string filePath, XDocument document)
        {
            var result = false;

            foreach (string outputDeviceFileName in this.GetOutputDeviceFileNames(document))
            {
                string fullPath = Path.Combine(this.projectPath, outputDeviceFileName);

                if (this.ConvertOutputDeviceFile(currentVersion, fullPath))
                {
                    result = true;
                }
            }

            return result;
        }

        /// <summary>
        /// Throws ArgumentException for a missing file. Loads it with whitespace preserved and
        /// writes it back only when a converter reported a change.
        /// </summary>
        private bool ConvertOutputDeviceFile(Version currentVersion, string filePath)
        {
            if (File.Exists(filePath) == false)
            {
                throw new ArgumentException(string.Format(TextsIde.ProjectFileMustExist, filePath));
            }

            XDocument document = XDocument.Load(filePath, LoadOptions.PreserveWhitespace);

            if (ConvertConfigurationFile(currentVersion, filePath, document) == false)
            {
                return false;
            }

            document.Save(filePath);

            return true;
        }

        // target converter
        private bool ConvertTerminal(IXmlConverter converter)
        {
            // Passes projectPath, so this is meaningful only after Convert has set the field.
            return converter.ConvertTerminal(this.projectPath);
        }

        /// <summary>
        /// Reads the attribute from the converter's own type only, because inherit is false; an
        /// attribute declared on a base class is not found. If the attribute is absent, it throws
        /// ArgumentException.
        /// </summary>
        private Version GetMinVersion(IXmlConverter xmlConverter)
        {
            object[] attributes = xmlConverter.GetType().GetCustomAttributes(typeof(XmlConverterVersionAttribute), false);

            if (attributes.Length == 0)
            {
                throw new ArgumentException(Resources.Texts.RegisteredConverterLackingVersionAttribute);
            }

            XmlConverterVersionAttribute versionAttribute = (XmlConverterVersionAttribute)attributes[0];

            return versionAttribute.MinVersion;
        }

        private Version GetVersion(XProcessingInstruction processingInstruction)
        {
            string data = processingInstruction.Data;
            var assignments = data.Split(new[] { '=' });
            foreach (var assignment in assignments)
            {
                var keyValue = assignment.Split(new[] { '\"' });
                if (keyValue.Length != 3)
                {
                    continue;
                }

                if (keyValue[0] != "Version ")
                {
                    continue;
                }
 
                return new Version(keyValue[1].Trim('\"'));
            }

            return new Version();
        }

        /// <summary>
        /// Compares the extension with the brand's screen file extension, ignoring case. It
        /// resolves BrandService on first use.
        /// </summary>
        private bool IsScreenDesignFile(string fileName)
        {
            return string.Compare(Path.GetExtension(fileName), BrandService.ScreenFileExtension, true) == 0;
        }

        #endregion
    }
}
