using Core.Api.DI;
using Core.Api.Platform;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Utilities;
using log4net;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Serialization;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.MultiLanguage.TextID;
using Peldevio.ApplicationFramework.InformationDesignerImport.API;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Linq;
using Peldevio.ApplicationFramework.Tools.Properties;

namespace Peldevio.ApplicationFramework.Tools.MultiLanguage
{
    /// <summary>
    /// MultiLanguage service implementation used at design time in the IDE.
    /// It knows how to import, export and serialize language resources.
    /// </summary>
    public class MultiLanguageServiceIde : MultiLanguageService, IMultiLanguageServiceIde
    {
        #region Declarations
        private const string NG_LARGE_H = "Large_H=";
        private const double LargeHeightFactor = 0.7;

        private static readonly ILog Log = LogManager.GetLogger(typeof(MultiLanguageServiceIde));
        private readonly IProjectManager projectManager;
        private MultiLanguageImporter<DesignerResourceItem> multiLanguageKeyImporter;
        private MultiLanguageImporter<DesignerResourceItem> multiLanguageReferenceTextImporter;
        private MultiLanguageImporter<TextIDResourceItem> textIDImporter;
        private IMultiLanguageExporter textIDExporter;

        private MultiLanguageImporter<ResourceItem> multiLanguageSystemTextsImporter;
        private IMultiLanguageExporter multiLanguageSystemTextsExporter;
        private IMultiLanguageExporter multiLanguageExporter;

        private IFontService fontService;
        private readonly ILazy<ISystemGenerationService> systemGenerationServices;
        private List<string> relevantLog;
        #endregion

        /// <summary>
        /// Constructor - Gets the build service and the system generation service from the service container.
        /// </summary>

        public MultiLanguageServiceIde()
            : this(ServiceContainerCF.GetServiceSafe<IBuildService>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>())
        {

        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="buildService">Build service.</param>
        /// <param name="systemGenerationService">System generation service.</param>
        public MultiLanguageServiceIde(IBuildService buildService, ILazy<ISystemGenerationService> systemGenerationService)
        {
            projectManager = ServiceContainerCF.GetService<IProjectManager>();
            projectManager.ProjectClosing += ProjectClosing;

            if (buildService == null)
            {
                return;
            }

            buildService.BuildCompleted += BuildCompleted;

            systemGenerationServices = systemGenerationService;
        }

        #region Properties

        private bool isActive;

        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        protected virtual bool IsActive
        {
            get
            {
                return isActive;
            }
            private set
            {
                // ActivateMultiLanguage runs only when the value actually flips. Assigning the
                // same server twice does not reactivate the designers.
                if (isActive != value)
                {
                    isActive = value;
                    ActivateMultiLanguage();
                }
            }
        }

        /// <summary>
        /// Gets or sets the current language tage.
        /// </summary>
        /// <value>The current language tage.</value>
        protected string CurrentLanguageTag
        {
            get
            {
                if (MultiLanguageServer == null)
                {
                    return string.Empty;
                }
                else
                {
                    return MultiLanguageServer.CurrentLanguageTag;
                }
            }

            set
            {
                if (MultiLanguageServer == null)
                {
                    return;
                }

                MultiLanguageServer.CurrentLanguageTag = value;
            }
        }

        /// <summary>
        /// Gets or sets the multi language server.
        /// </summary>
        /// <value>The multi language server.</value>
        protected override IMultiLanguageServer MultiLanguageServer
        {
            get
            {
                return base.MultiLanguageServer;
            }
            set
            {
                base.MultiLanguageServer = value;
                // Setting a server activates the designers and setting null deactivates them.
                // Closing a project sets null through this path.
                IsActive = value != null;
            }
        }

        /// <summary>
        /// Gets and Sets current language
        /// </summary>
        protected override string CurrentLanguage
        {
            get
            {
                return base.CurrentLanguage;
            }
            set
            {
                var orignalLanguage = base.CurrentLanguage;
                // Null is stored as an empty string, so setting null and setting an empty string
                // count as the same language and do not refire the change.
                base.CurrentLanguage = value ?? string.Empty;

                // Item updates and the change event run only when the stored value differs from
                // the previous one.
                if (base.CurrentLanguage == orignalLanguage)
                {
                    return;
                }

                // Resource items are refreshed before the event fires, so listeners already see
                // values for the new language.
                ResetVariability();
                UpdateTextIDResourceItems();
                FireLanguageChanged();
            }
        }

        private IOutputWindowService OutputWindowService
        {
            get { return ServiceContainerCF.GetServiceSafe<IOutputWindowService>(); }
        }

        private IMessageBoxServiceIde MessageBoxService
        {
            get { return ServiceContainerCF.GetServiceSafe<IMessageBoxServiceIde>(); }
        }

        /// <summary>
        /// Gets the system resource items.
        /// </summary>
        /// <returns>IResourceItemList.</returns>
        private IResourceItemList<IResourceItem> SystemResourceItems
        {
            get
            {
                if (MultiLanguageServer == null)
                {
                    throw new InvalidOperationException();
                }

                return MultiLanguageServer.SystemResourceItems;
            }
        }

        private IFontService FontService
        {
            get
            {
                return fontService ?? (fontService = ServiceContainerCF.GetService<IFontService>());
            }
        }

        private static ITargetService TargetService
        {
            get { return ServiceContainerCF.GetService<ITargetService>(); }
        }

        private bool TargetIsCe6
        {
            get { return TargetService.CurrentTarget.PlatformVersion.Equals(TargetPlatformVersion.PlatformVersion20013); }
        }

        private FileHelper fileHelper;

        private FileHelper FileHelper
        {
            get { return fileHelper ?? (fileHelper = new FileHelper()); }
        }

    #endregion

    #region Methods

    /// <summary>
    /// Ensures that the multi language server designer exists, and resets the current language when it does.
    /// </summary>
    public void EnsureRootComponentAndServiceConnected()
        {
            if (MultiLanguageServer != null)
            {
                // When a server already exists, this resets the current language to the empty
                // string through the CurrentLanguage setter.
                CurrentLanguage = null;
            }
            else
            {
                // When no server exists, a new designer is added. The server is assigned later,
                // when the factory event reaches SetMultiLanguageServerIfAppropriate.
                projectManager.AddNewDesigner(typeof(MultiLanguageServer), false);
            }
        }

        /// <summary>
        /// Sets the multi language server if appropriate.
        /// The appropriateness criteria of the MultiLanguage server is the DesignerType of the IDesignerProjectItem. 
        /// If the DesignerType is MultiLanguageServer then the contained object of the ProjectItem becomes the Server.
        /// </summary>
        /// <param name="e">The <see cref="ProjectItemFactoryEventArgs"/> instance containing the event data.</param>
        public void SetMultiLanguageServerIfAppropriate(ProjectItemFactoryEventArgs e)
        {
            if (e.ProjectItem is IDesignerProjectItem dpi)
            {
                if (dpi.DesignerType == typeof(MultiLanguageServer))
                {
                    // A contained object that is not an IMultiLanguageServer sets the server to
                    // null, which also deactivates the service.
                    MultiLanguageServer = dpi.ContainedObject as IMultiLanguageServer;
                }
            }
        }

        /// <summary>
        /// Does the actual loading of language resource items from underlying serializer 
        /// </summary>
        protected override void LoadLanguage()
        {
            // overriden to avoid loading at design time
        }

        /// <summary>
        /// Called when resource item list is changed
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="e">list change event args</param>
        protected override void OnResourceItemsListChanged(object sender, ListChangedEventArgs e)
        {
            base.OnResourceItemsListChanged(sender, e);

            // Only added items get a project guid stamped. Changed, moved and removed items are
            // left as they are.
            if (e.ListChangedType != ListChangedType.ItemAdded)
            {
                return;
            }

            var projectManager = ServiceContainerCF.GetServiceSafe<IProjectManager>();
            if (projectManager?.Project != null)
            {
                // NewIndex is the position in the list raised by the event. This assumes
                // ResourceItems uses the same order.
                ResourceItems.ElementAt(e.NewIndex).ProjectGuid = projectManager.Project.Guid;
            }
        }

        /// <summary>
        /// Imports from specified file
        /// </summary>
        /// <param name="filePath">Path of source file</param>
        /// <param name="languageNames">List of strings specifying which languages to import</param>
        /// <param name="resourceType">Which kind of resource items to import</param>
        /// <param name="delimiter">The character that separates the columns</param>
        /// <param name="importStrategy">Which strategy to use to import</param>
        /// <param name="importModule">The module which should be used for import</param>
        protected virtual void Import(
            string filePath,
            IList<string> languageNames,
            MultiLanguageResourceItemType resourceType,
            char delimiter,
            MultiLanguageImportStrategy importStrategy,
            IImportModule importModule)
        {
            // System texts can only be imported by reference text. GetImporter would reject this
            // pair too, but checking here throws before any items are collected.
            if (resourceType == MultiLanguageResourceItemType.SystemText &&
                importStrategy == MultiLanguageImportStrategy.ApplyKeys)
            {
                throw new ArgumentException(TextsIde.NotAValidCombinationOfResourceTypeAndImportStrategy);
            }

            var items = GetResourcesItemByType(resourceType);
            var importer = GetImporter(importStrategy, resourceType);

            try
            {
                importModule.FileName = filePath;
                // The file name is set on the module before the import, because the importer reads
                // it from the module.
                importer.Import(importModule, languageNames, items, delimiter);
            }
            catch (InvalidDataException ide)
            {
                ServiceContainerCF.GetService<IErrorReporterService>()
                    .ReportAndShow(ide, string.Format(TextsIde.ImportOfFailed, filePath));
            }
            catch (Exception e)
            {
                ServiceContainerCF.GetService<IErrorReporterService>()
                    .ReportAndShow(e, string.Format(TextsIde.ImportFromFailed, filePath));
            }
        }

        /// <summary>
        /// Exports to specified filepath.
        /// </summary>
        /// <param name="filePath">Path to destination file</param>
        /// <param name="languageNames">Languages to export</param>
        /// <param name="resourceType">Resource type which should be exported</param>
        /// <param name="delimiter">The character which separates column data</param>
        /// <param name="exportModule">The module which should be used for export</param>
        protected virtual void Export(
            string filePath,
            IList<string> languageNames,
            MultiLanguageResourceItemType resourceType,
            char delimiter,
            IExportModule exportModule)
        {
            try
            {
                // Resolving the items is inside the try, so an unsupported type is reported to the
                // user instead of thrown.
                var items = GetResourcesItemByType(resourceType);
                ((IImportExportModule)exportModule).FileName = filePath;
                ((IImportExportModule)exportModule).Separator = delimiter.ToString();
                GetExporter(resourceType).Export(exportModule, items, languageNames, delimiter);
            }
            catch (Exception e)
            {
                ServiceContainerCF.GetService<IErrorReporterService>()
                    .ReportAndShow(e, string.Format(TextsIde.ExportToFailed, filePath));
            }
        }

        /// <summary>
        /// Adds the language.
        /// </summary>
        /// <param name="language">The language.</param>
        /// <returns>ILanguageInfo.</returns>
        protected virtual ILanguageInfo AddLanguage(string language)
        {
            var languageInfo = new LanguageInfo(language, nameof(MultiLanguageServiceIde));
            // The name suggests the largest index, but the value returned is one above it.
            var newIndex = GetLargestIndex();
            languageInfo.Index = newIndex;
            // This adds to the language list created by CreateLanguageList, so the validator runs
            // on the new entry.
            MultiLanguageServer.Languages.Add(languageInfo);
            return languageInfo;
        }

        /// <summary>
        /// Gets the index to use for a new language, one above the largest existing index.
        /// </summary>
        private int GetLargestIndex()
        {
            // For example, existing indices 1 and 3 give 4, and an empty list gives 1. Gaps left
            // by removed languages are never reused.
            var languages = MultiLanguageServer.Languages.OrderByDescending(language => language.Index).ToList();
            if (languages.Count > 0)
            {
                return languages[0].Index + 1;
            }

            return 1;
        }

        /// <summary>
        /// Update all resource items variability
        /// </summary>
        private void ResetVariability()
        {
            // The list is copied to an array first, so items that change the list during Update do
            // not break the enumeration.
            foreach (var item in ResourceItems.ToArray())
            {
                item.Update();
            }
        }

        private void UpdateTextIDResourceItems()
        {
            foreach (var item in MultiLanguageServer.TextIDResourceItems)
            {
                item.Update();
            }
        }

        /// <summary>
        /// Activates multi language in all open designers.
        /// </summary>
        private void ActivateMultiLanguage()
        {
            // Deactivation does nothing here, because only the transition to active touches the
            // open designers.
            if (!IsActive)
            {
                return;
            }

            // While a project is loading, activation is skipped. A later change of IsActive is
            // needed to run it.
            if (projectManager.IsProjectLoading)
            {
                return;
            }

            using (ServiceContainerCF.GetService<IInformationProgressService>().BeginTask(TextsIde.ActivatingMultiLanguageServer, true, null, true))
            {
                var projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();
                var designerItems = projectItemFinder.GetProjectItems(obj => obj is IDesignerProjectItem);
                for (var i = 0; i < designerItems.Length; i++)
                {
                    // Designers that offer no multi-language designer service are skipped without
                    // error.
                    var designerService = ((IDesignerProjectItem)designerItems[i]).DesignerHost.GetService(typeof(IMultiLanguageDesignerService)) as IMultiLanguageDesignerService;
                    if (designerService != null)
                    {
                        designerService.ActivateMultiLanguage();
                    }
                }
            }
        }

        private IMultiLanguageImporter GetImporter(MultiLanguageImportStrategy importStrategy, MultiLanguageResourceItemType resourceType)
        {
            // Only four strategy and resource-type pairs are supported. Any other pair throws an
            // ArgumentException.
            if (importStrategy == MultiLanguageImportStrategy.ApplyKeys &&
                resourceType == MultiLanguageResourceItemType.ProjectText)
            {
                return MultiLanguageKeyImporter;
            }
            else if (importStrategy == MultiLanguageImportStrategy.ApplyKeys &&
                resourceType == MultiLanguageResourceItemType.TextID)
            {
                return TextIDImporter;
            }
            else if (importStrategy == MultiLanguageImportStrategy.ApplyReferenceText &&
                resourceType == MultiLanguageResourceItemType.SystemText)
            {
                return MultiLanguageSystemTextsImporter;
            }
            else if (importStrategy == MultiLanguageImportStrategy.ApplyReferenceText &&
                resourceType == MultiLanguageResourceItemType.ProjectText)
            {
                return MultiLanguageReferenceTextImporter;
            }

            throw new ArgumentException("The importStrategy and the resourceType given does not correspond to an supported importer");
        }

        private IMultiLanguageExporter GetExporter(MultiLanguageResourceItemType resourceType)
        {
            switch (resourceType)
            {
                case MultiLanguageResourceItemType.ProjectText:
                    return MultiLanguageExporter;

                case MultiLanguageResourceItemType.SystemText:
                    return MultiLanguageSystemTextsExporter;
                case MultiLanguageResourceItemType.TextID:
                    return TextIDExporter;

                default:
                    throw new ArgumentException("The resourceType given is not supported");
            }
        }

        private IEnumerable<IResourceItem> GetResourcesItemByType(
            MultiLanguageResourceItemType itemType)
        {
            switch (itemType)
            {
                case MultiLanguageResourceItemType.ProjectText:
                    // The casts return lazy sequences over the live server lists, not snapshots.
                    return MultiLanguageServer.ResourceItems.Cast<IResourceItem>();
                case MultiLanguageResourceItemType.SystemText:
                    return MultiLanguageServer.SystemResourceItems.Cast<IResourceItem>();
                case MultiLanguageResourceItemType.TextID:
                    return MultiLanguageServer.TextIDResourceItems.Cast<IResourceItem>();
                default:
                    throw new ArgumentException("Can't find the resource items", nameof(itemType));
            }
        }

        /// <summary>
        /// Saves the specified folder path.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        protected override void Save(string folderPath)
        {
            // With no server loaded, saving writes nothing.
            if (MultiLanguageServer == null)
            {
                return;
            }

            MultiLanguageSerializer.Save<DesignerResourceItem>(folderPath, MultiLanguageServer.ResourceItems.Cast<IResourceItem>());
            MultiLanguageSerializer.Save<ResourceItem>(folderPath, MultiLanguageServer.SystemResourceItems);
            MultiLanguageSerializer.Save<TextIDResourceItem>(folderPath, MultiLanguageServer.TextIDResourceItems.Cast<IResourceItem>());
            // The default-language text ID file is written only when the project has text IDs
            // enabled. The text ID items themselves are always saved.
            if (IsTextIDEnabled())
            {
                MultiLanguageSerializer.SaveTextIDDefaultLanguage(folderPath,
                    MultiLanguageServer.TextIDResourceItems.Cast<IResourceItem>());
            }
        }

        /// <summary>
        /// Loads the specified folder path.
        /// </summary>
        /// <param name="folderPath">The folder path.</param>
        protected override void Load(string folderPath)
        {
            try
            {
                MultiLanguageSerializer.Load<DesignerResourceItem>(folderPath, MultiLanguageServer.ResourceItems.Cast<IResourceItem>());
            }
            catch (Exception)
            {
                // The first load of the designer texts failed, so duplicate keys are pruned from
                // the server list before a second load is tried. If the second load also fails,
                // its exception propagates to the caller.
                if (ProjectNeedsConvert(folderPath))
                {
                    // The conversion is deferred until the project has opened, because it saves
                    // the multi-language project item and writes to the output window and a
                    // message box.
                    projectManager.ProjectOpened += ConvertProject;
                }

                // This retry runs whether or not anything was removed.
                MultiLanguageSerializer.Load<DesignerResourceItem>(folderPath, MultiLanguageServer.ResourceItems.Cast<IResourceItem>());
            }

            MultiLanguageSerializer.Load<ResourceItem>(folderPath, MultiLanguageServer.SystemResourceItems);

            try
            {
                // A missing text ID file is logged and not rethrown, so projects without saved
                // text IDs still load.
                MultiLanguageSerializer.Load<TextIDResourceItem>(folderPath, MultiLanguageServer.TextIDResourceItems.Cast<IResourceItem>());
            }
            catch (FileNotFoundException fnfe)
            {
                //It could be that the TextIDs table is not necessary if it is empty.
                //However, a way to handle languages with text ids is to define the text id in another language than default
                //if we don't allow to load empty TextIDs table, we would not allow to handle this situation.
                Log.Error(fnfe.Message);
            }
        }

        /// <summary>
        /// Creates the language list. This overriden method uses validating binding list
        /// With informationdesigner term validator.
        /// </summary>
        /// <returns>The new list.</returns>
        protected override IExtendedBindingList<ILanguageInfo> CreateLanguageList()
        {
            // Languages added to this list pass through LanguageInfoValidator, so invalid entries
            // can be rejected when they are added.
            return new ValidatingBindingList<ILanguageInfo>(new LanguageInfoValidator());
        }

        /// <summary>
        /// Gets the object names.
        /// </summary>
        /// <param name="designerName">Name of the designer.</param>
        /// <returns>The names.</returns>
        protected virtual IList<string> GetObjectNames(string designerName)
        {
            // Each object name is listed once, even if it has several resource items.
            return ResourceItems.
                Where(obj => obj.DesignerName == designerName)
                .Select(obj => obj.ObjectName).Distinct().ToList();
        }

        /// <summary>
        /// Gets the sorted languages.
        /// </summary>
        /// <param name="includeDefaultLanguage"> include default language</param>
        /// <returns>The languages.</returns>
        protected virtual IEnumerable<ILanguageInfo> GetSortedLanguages(bool includeDefaultLanguage)
        {
            IList<ILanguageInfo> languages = new List<ILanguageInfo>();
            // Without a server, the result is an empty list even when the default language was
            // requested.
            if (MultiLanguageServer == null)
            {
                return languages;
            }

            if (includeDefaultLanguage)
            {
                // The default language always comes first. The project languages follow, ordered
                // by name.
                languages.Add(LanguageInfo.Default);
            }

            foreach (var language in MultiLanguageServer.Languages.OrderBy<ILanguageInfo, string>(language => language.Name))
            {
                languages.Add(language);
            }

            return languages;
        }

        /// <summary>
        /// Gets the system text resource items from assemblies.
        /// </summary>
        /// <returns>IResourceItemList.</returns>
        protected override IResourceItemList<IResourceItem> GetSystemResourceItemsFromAssemblies()
        {
            var resourceReader = new AssemblyResourceReader(TargetService.CurrentTarget);
            return resourceReader.GetSystemResourceItems();
        }

        /// <summary>
        /// Gets the language build files.
        /// </summary>
        /// <returns>The files.</returns>
        protected virtual IList<string> GetLanguageBuildFiles(TargetPlatform target)
        {
            IList<string> dependentFilePaths = new List<string>();
            // Only WinCE targets need extra language files. Every other target gets an empty list.
            if (target != TargetPlatform.WinCe)
            {
                return dependentFilePaths;
            }

            GetDependentKeyboardBinaryFiles(ref dependentFilePaths);
            GetDependentKeyboardImages(ref dependentFilePaths);

            // Font files are added only when font templates are enabled. Keyboard files are always
            // added for WinCE.
            if (MultiLanguageServer.FontTemplatesEnabled)
            {
                GetDependentFontFiles(ref dependentFilePaths);
            }

            return dependentFilePaths;
        }

        /// <summary>
        /// Determines whether text IDs are enabled in the current project.
        /// </summary>
        protected override bool IsTextIDEnabled()
        {
            if (projectManager.Project != null)
            {
                return projectManager.Project.IsMultiLanguageTextIDsEnabled;
            }

            return false;
        }

        /// <summary>
        /// Gets the designer resource item, wrapped as a text ID item when its value is text ID formatted.
        /// </summary>
        protected override IDesignerResourceItem GetDesignerResourceItem(string designerName, string objectName, string propertyName, object value)
        {
            var designerResourceItem = base.GetDesignerResourceItem(designerName, objectName, propertyName, value);
            // Items without a reference value are returned unwrapped.
            if (designerResourceItem.ReferenceValue == null)
            {
                return designerResourceItem;
            }

            uint textId = 0;
            // Only values in text ID format are wrapped. The parsed ID replaces the initial 0.
            if (!TextIdSerializationHelperCF.TryGetTextIdFromTextIdFormattedString(value.ToString(), out textId))
            {
                return designerResourceItem;
            }

            return new TextIDDesignerResourceItem(textId, designerResourceItem);
        }
        #endregion

        #region IMultiLanguageServiceIde Implementation
        /// <summary>
        /// Gets a value indicating whether this instance is active.
        /// </summary>
        /// <value><c>true</c> if this instance is active; otherwise, <c>false</c>.</value>
        /// <remarks>The interface require define a different property</remarks>
        bool IMultiLanguageServiceIde.IsActive => this.IsActive;

        string IMultiLanguageServiceIde.CurrentLanguageTag
        {
            get => this.CurrentLanguageTag;
            set => this.CurrentLanguageTag = value;
        }

        void IMultiLanguageServiceIde.Import(string filePath,
            IList<string> languageNames,
            MultiLanguageResourceItemType resourceType,
            char delimiter,
            MultiLanguageImportStrategy importStrategy,
            IImportModule importModule)
        {
            this.Import(filePath, languageNames, resourceType, delimiter, importStrategy, importModule);
        }

        void IMultiLanguageServiceIde.Export(string filePath,
            IList<string> languageNames,
            MultiLanguageResourceItemType resourceType,
            char delimiter,
            IExportModule exporterModule)
        {
            this.Export(filePath, languageNames, resourceType, delimiter, exporterModule);
        }

        /// <summary>
        /// CHanges the translations.
        /// </summary>
        /// <param name="languageToTranslateFrom">The language to translate from.</param>
        /// <param name="languageToTranslateTo">The language to translate to.</param>
        void IMultiLanguageServiceIde.ChangeLanguageOfTranslations(string languageToTranslateFrom, string languageToTranslateTo)
        {
            this.ReplaceTranslationsInAllResourceItems(languageToTranslateFrom, languageToTranslateTo);
        }

        /// <summary>
        /// Changes all keyboard names not supported by the LCD to the default keyboard
        /// </summary>
        /// <returns>A list of all keyboards that is not LCD supported.</returns>
        IList<string> IMultiLanguageServiceIde.ChangeNotSupportedKeyboardsToDefault()
        {
            return this.ChangeNotSupportedKeyboardsToDefault();
        }

        /// <summary>
        /// Helper to create a new language
        /// </summary>
        /// <param name="language">The name of the language to add</param>
        ILanguageInfo IMultiLanguageServiceIde.AddLanguage(string language)
        {
            return this.AddLanguage(language);
        }

        /// <summary>
        /// Gets the object names.
        /// </summary>
        /// <param name="designerName">Name of the designer.</param>
        /// <returns>The names.</returns>
        IList<string> IMultiLanguageServiceIde.GetObjectNames(string designerName)
        {
            return this.GetObjectNames(designerName);
        }

        /// <summary>
        /// Gets the sorted languages.
        /// </summary>
        /// <param name="includeDefaultLanguage"> Should the default language be included in the list. </param>
        /// <returns>The sorted languages.</returns>
        IEnumerable<ILanguageInfo> IMultiLanguageServiceIde.GetSortedLanguages(bool includeDefaultLanguage)
        {
            return this.GetSortedLanguages(includeDefaultLanguage);
        }

        IList<string> IMultiLanguageServiceIde.GetLanguageBuildFiles(TargetPlatform target)
        {
            return this.GetLanguageBuildFiles(target);
        }

        IEnumerable<ILanguageInfo> IMultiLanguageServiceIde.GetLanguagesSortedByIndex(bool includeDefaultLanguage)
        {
            IList<ILanguageInfo> languages = new List<ILanguageInfo>();
            if (MultiLanguageServer == null)
            {
                return languages;
            }

            if (includeDefaultLanguage)
            {
                languages.Add(LanguageInfo.Default);
            }

            // This is the same as GetSortedLanguages, but ordered by Index, so the order matches
            // how languages were added through AddLanguage.
            foreach (var language in MultiLanguageServer.Languages.OrderBy<ILanguageInfo, int>(language => language.Index))
            {
                languages.Add(language);
            }

            return languages;
        }
        #endregion

        #region IMultiLanguageServiceIde Paramater Declarations
        /// <summary>
        /// Translator gets invoked when text to resolve is read from the file and helps importer resolve
        /// to appropriate resource item.
        /// Optimizations are possible by using this delegate to transform texts to some intermediate
        /// format like structs which might make searching for resource items quicker
        /// </summary>
        public TextReaderResolverDelegate TextReaderResolver { get; set; }

        /// <summary>
        /// Translator gets invoked when resource item is to be written as a text to some file by the
        /// exporter to accommodate processing a different data flow than what it knows natively in 
        /// exported files
        /// </summary>
        public TextWriterResolverDelegate TextWriterResolver { get; set; }

        /// <summary>
        /// Gets or sets the importer.
        /// </summary>
        /// <value>The importer.</value>
        public MultiLanguageImporter<DesignerResourceItem> MultiLanguageKeyImporter
        {
            // The importers and exporters are created lazily on first use. A value set from
            // outside replaces the default instance.
            get { return multiLanguageKeyImporter ?? (multiLanguageKeyImporter = new MultiLanguageImporter<DesignerResourceItem>(new MultiLanguageImportKeyStrategy(this))); }
            set { multiLanguageKeyImporter = value; }
        }

        /// <summary>
        /// Gets or sets the importer.
        /// </summary>
        /// <value>The importer.</value>
        public MultiLanguageImporter<TextIDResourceItem> TextIDImporter
        {
            get { return textIDImporter ?? (textIDImporter = new MultiLanguageImporter<TextIDResourceItem>(new TextIDImportStrategy(this))); }
            set { textIDImporter = value; }
        }

        /// <summary>
        /// Gets or sets the importer.
        /// </summary>
        /// <value>The importer.</value>
        public MultiLanguageImporter<DesignerResourceItem> MultiLanguageReferenceTextImporter
        {
            get { return multiLanguageReferenceTextImporter ?? (multiLanguageReferenceTextImporter = new MultiLanguageImporter<DesignerResourceItem>(new MultiLanguageImportReferenceTextStrategy(this))); }
            set { multiLanguageReferenceTextImporter = value; }
        }



        /// <summary>
        /// Gets or sets the exporter.
        /// </summary>
        /// <value>The exporter.</value>
        public IMultiLanguageExporter MultiLanguageExporter
        {
            get { return multiLanguageExporter ?? (multiLanguageExporter = new MultiLanguageExporter<DesignerResourceItem>()); }
            set { multiLanguageExporter = value; }
        }

        /// <summary>
        /// Gets or sets the importer.
        /// </summary>
        /// <value>The importer.</value>
        public MultiLanguageImporter<ResourceItem> MultiLanguageSystemTextsImporter
        {
            // System texts share the reference-text strategy with project texts, with ResourceItem
            // as the item type.
            get { return multiLanguageSystemTextsImporter ?? (multiLanguageSystemTextsImporter = new MultiLanguageImporter<ResourceItem>(new MultiLanguageImportReferenceTextStrategy(this))); }
            set { multiLanguageSystemTextsImporter = value; }
        }

        /// <summary>
        /// Gets or sets the exporter.
        /// </summary>
        /// <value>The exporter.</value>
        public IMultiLanguageExporter MultiLanguageSystemTextsExporter
        {
            get { return multiLanguageSystemTextsExporter ?? (multiLanguageSystemTextsExporter = new MultiLanguageExporter<ResourceItem>()); }
            set { multiLanguageSystemTextsExporter = value; }
        }

        /// <summary>
        /// Gets or sets the exporter.
        /// </summary>
        /// <value>The exporter.</value>
        public IMultiLanguageExporter TextIDExporter
        {
            get { return textIDExporter ?? (textIDExporter = new MultiLanguageExporter<TextIDResourceItem>()); }
            set { textIDExporter = value; }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        ///  Handles build completion event.
        /// </summary>
        private void BuildCompleted(object sender, EventArgs e)
        {
        }

        /// <summary>
        /// Releases the multi language server when the project is closing
        /// </summary>
        private void ProjectClosing(object sender, EventArgs e)
        {
            // Clearing the server sets IsActive to false through the MultiLanguageServer setter.
            MultiLanguageServer = null;
        }

        private void ConvertProject(object sender, ProjectOpenedEventArgs eventArgs)
        {
            // The handler unsubscribes itself first, so the conversion runs once per load that
            // needed it.
            projectManager.ProjectOpened -= ConvertProject;

            var projectItemFinder = ServiceContainerCF.GetService<IProjectItemFinder>();
            var recentlyOpenedElements = projectItemFinder.GetProjectItems(obj => obj is IDesignerProjectItem);
            for (var i = 0; i < recentlyOpenedElements.Length; i++)
            {
                var item = recentlyOpenedElements[i];
                // Only the multi-language designer item is marked changed and saved, so the pruned
                // resource list is written back. The loop stops after the first match.
                if (item.Name != MultiLanguageProjectItemTemplate.DefaultFileName)
                {
                    continue;
                }

                item.FireItemChanged();
                item.Save();
                break;
            }

            // The log was filled by ProjectNeedsConvert, which always runs before this handler is
            // subscribed. The entries are cleared after printing so they are not shown twice.
            foreach (var logEntry in relevantLog)
            {
                OutputWindowService.Print(logEntry);
            }
            relevantLog.Clear();
            MessageBoxService.Show(TextsIde.MultipleObjectsWithTheSameKeyFound, TextsIde.Warning);
        }

        private void ReplaceTranslationsInAllResourceItems(string languageToTranslateFrom, string languageToTranslateTo)
        {
            foreach (var designerItem in ResourceItems)
            {
                ReplaceTranslationsInAResourceItemForLanguage(designerItem, languageToTranslateFrom, languageToTranslateTo);
            }
            // SystemResourceItems throws InvalidOperationException when no server is set.
            foreach (var systemItem in SystemResourceItems)
            {
                ReplaceTranslationsInAResourceItemForLanguage(systemItem, languageToTranslateFrom, languageToTranslateTo);
            }
        }

        private void ReplaceTranslationsInAResourceItemForLanguage(IResourceItem resourceItem, string languageToTranslateFrom, string languageToTranslateTo)
        {
            // Items with no value for the source language are left unchanged.
            if (!resourceItem.LanguageValues.TryGetValue(languageToTranslateFrom, out var value))
            {
                return;
            }

            resourceItem.LanguageValues.Remove(languageToTranslateFrom);
            // Add throws if the target language already has a value. In that case the source value
            // has already been removed.
            resourceItem.LanguageValues.Add(languageToTranslateTo, value);
        }

        private static List<IGrouping<string, IResourceItem>> GetKeyGrouping(IEnumerable<IResourceItem> ResourceItems)
        {
            // Only keys shared by more than one item are returned. Unique keys never reach the
            // removal logic, so a project without duplicates gives an empty list and needs no
            // conversion.
            return ResourceItems.GroupBy(item => item.Key).Where(obj => obj.Count() > 1).ToList();
        }

        private static XElement ReadXMLAndGetObjectKeyNodeNamed(string folderPath, IDesignerResourceItem designerResourceItem)
        {
            try
            {
                // The file name comes from the designer name through the language file prefix
                // format. The first element whose object key attribute equals the formatted object
                // name is returned.
                return XDocument.Load(Path.Combine(folderPath, string.Format(MultiLanguageStringCollection.LanguageFilePrefix,
                    designerResourceItem.DesignerName)))
                    .Descendants().Where(obj => obj.Attribute(MultiLanguageStringCollection.ObjectKeyField) != null &&
                    obj.Attribute(MultiLanguageStringCollection.ObjectKeyField).Value ==
                    string.Format(MultiLanguageStringCollection.FormatObjectKeyField, designerResourceItem.ObjectName)).FirstOrDefault();
            }
            catch (Exception)
            {
                //if the file doesn't exists, throws exception
                return null;
            }
        }

        private bool ProjectNeedsConvert(string folderPath)
        {
            relevantLog = new List<string>();
            var ResourceItems = this.MultiLanguageServer.ResourceItems;

            var filteredGroups = GetKeyGrouping(ResourceItems.Cast<IResourceItem>());

            return RemoveUnwantedResourceItems(filteredGroups, folderPath);
        }

        private bool RemoveUnwantedResourceItems(List<IGrouping<string, IResourceItem>> groupList, string folderPath)
        {
            var hadToConvert = false;
            foreach (var group in groupList)
            {
                var message = string.Format(MultiLanguageStringCollection.RemoveLogMessage, group.Key);
                Log.Error(message);
                relevantLog.Add(message);
                var matchingItemFound = false;
                foreach (var item in group.ToList())
                {
                    var designerResourceItem = (IDesignerResourceItem)item;
                    // Once a kept item is found, the rest of the group is dropped. For example, in
                    // a group of three where the second item matches the file, the first and third
                    // are removed.
                    if (matchingItemFound)
                    {
                        // Each removal assigns true, so a single removal in any group makes the
                        // method report that conversion is needed.
                        hadToConvert = RemovalOfResourceItem(designerResourceItem);
                        continue;
                    }

                    // Only the first item in a duplicate-key group whose language file still holds
                    // a matching object key node, property attribute and value is kept. Items
                    // before it that fail the check are removed, and every item after it is
                    // removed without reading the file.
                    var objectKeyNode = ReadXMLAndGetObjectKeyNodeNamed(folderPath, designerResourceItem);
                    if (objectKeyNode == null)
                    {
                        hadToConvert = RemovalOfResourceItem(designerResourceItem);
                    }
                    else if (!CheckForAttribute(objectKeyNode, designerResourceItem))
                    {
                        hadToConvert = RemovalOfResourceItem(designerResourceItem);
                    }
                    else if (objectKeyNode.Attribute(designerResourceItem.PropertyName).Value !=
                        item.CurrentValue.ToString())
                    {
                        hadToConvert = RemovalOfResourceItem(designerResourceItem);
                    }
                    else
                    {
                        matchingItemFound = true;
                    }
                }
            }

            // This is true when at least one duplicate was removed. Load uses it to decide whether
            // to hook ConvertProject once the project has opened.
            return hadToConvert;
        }

        private bool CheckForAttribute(XElement node, IDesignerResourceItem item)
        {
            // The attribute name is compared with an ordinal, case-sensitive Equals on the full
            // name string.
            return node.Attributes().Any(obj => obj.Name.ToString().Equals(item.PropertyName));
        }

        private bool RemovalOfResourceItem(IDesignerResourceItem item)
        {
            MultiLanguageServer.ResourceItems.Remove(item);
            return true;
        }

        /// <summary>
        /// Gets a text reader when none is explicitly provided.
        /// </summary>
        /// <param name="filePath">Fully qualified path to the file to read</param>
        /// <returns>Text reader pointing to specified file.</returns>
        private TextReader GetTextReader(string filePath)
        {
            // The resolver, when set, replaces the default UTF-8 file reader.
            return TextReaderResolver != null
                ? TextReaderResolver.Invoke(filePath)
                : new StreamReader(filePath, Encoding.UTF8);
        }

        /// <summary>
        /// Gets a text writer when one is not explicitly provided.
        /// </summary>
        /// <param name="filePath">File to write to.</param>
        /// <returns>Text writer pointing to specified file.</returns>
        private TextWriter GetTextWriter(string filePath)
        {
            return TextWriterResolver != null
                ? TextWriterResolver.Invoke(filePath)
                : new StreamWriter(filePath, false, Encoding.UTF8);
        }

        private void GetDependentKeyboardBinaryFiles(ref IList<string> dependents)
        {
            foreach (var layout in KeyboardHelperFactory.KeyboardHelper.SystemDefaultKeyboardLayouts)
            {
                dependents.Add(layout.FilePath);
            }
        }

        private void GetDependentKeyboardImages(ref IList<string> dependents)
        {
            var supportedKeyboards = GetSupportedKeyboards();
            foreach (var layout in KeyboardHelperFactory.KeyboardHelper.KeyboardLayouts)
            {
                // Only layouts used by the project keyboard or by a language contribute images and
                // fonts.
                if (!supportedKeyboards.Contains(layout.Name))
                {
                    continue;
                }

                // Layouts marked Ce6CabOnly pass that flag, so their core language binary files
                // are skipped on targets other than CE6.
                AddGeneratedKeyboardFilePath(layout.DependentFiles, GetCe6KeyboardFilePath, ref dependents, layout.Ce6CabOnly);
                AddGeneratedKeyboardFilePath(layout.DependentFontFiles, GetFontFilePath, ref dependents);
            }
        }

        private void GetDependentFontFiles(ref IList<string> dependents)
        {
            foreach (var language in MultiLanguageServer.Languages)
            {
                var path = FontService.GetFontFile(language.FontName);

                if (string.IsNullOrEmpty(path))
                    continue;

                // Several languages can share one font file, so each path is added only once.
                // Languages without a resolvable font are skipped.
                if (!dependents.Contains(path))
                {
                    dependents.Add(path);
                }
            }
        }

        /// <summary>
        /// Adds the resolved paths of the given files to the dependents.
        /// </summary>
        private void AddGeneratedKeyboardFilePath(IList<string> fileNames, Func<string, string> getFilePath, ref IList<string> dependents, bool ce6CabOnly = false)
        {
            if (fileNames == null)
            {
                return;
            }

            foreach (var fileName in fileNames)
            {
                var filePath = getFilePath(fileName);
                // Paths already collected are skipped, so layouts that share files do not add them
                // twice.
                if (dependents.Contains(filePath))
                {
                    continue;
                }

                if (ce6CabOnly && !TargetIsCe6 && IsValidWin5LanggFile(filePath))
                {
                    continue;
                }

                if (fileName.Equals("") && !File.Exists(filePath))
                {
                    continue;
                }

                dependents.Add(filePath);
            }
        }

        /// <summary>
        /// Applies the wince make file transformations.
        /// </summary>
        private void ApplyWinCeMakeFileTransformations(string fileName)
        {
            if (!File.Exists(fileName))
            {
                return;
            }

            ApplyLcdTemplateDefinitions(fileName);
        }

        /// <summary>
        /// Applies the LCD template definitions.
        /// </summary>
        private void ApplyLcdTemplateDefinitions(string fileName)
        {
            var cocoaInformation = TargetService.CurrentTargetInfo.TerminalDescription.GetParameter(TerminalParameters.DisplaySize);
            // If the display size parameter is not a Size, the file is left unchanged.
            if (!(cocoaInformation is System.Windows.Size cocoa))
            {
                return;
            }

            // The value written is 70 percent of the display height, rounded. For example, a
            // height of 480 gives 336.
            var cocoaHeight = Math.Round(cocoa.Height * LargeHeightFactor);
            var templateContent = File.ReadAllLines(fileName);
            // Only lines that start with the Large_H= key are replaced. All other lines are
            // written back unchanged.
            templateContent = templateContent.Select(line => line.StartsWith(NG_LARGE_H) ? NG_LARGE_H + cocoaHeight.ToString() : line).ToArray();
            File.WriteAllLines(fileName, templateContent);
        }

        /// <summary>
        /// Determines whether the specified file path is a windows ce 5 language file.
        /// </summary>
        /// <param name="filePath">The file path.</param>
        /// <returns><c>true</c> if the specified file path is a windows ce 5 language file; otherwise, <c>false</c>.</returns>
        private bool IsValidWin5LanggFile(string filePath)
        {
            var extention = Path.GetExtension(filePath);
            // A path without an extension is never treated as a core language binary file.
            if (!string.IsNullOrEmpty(extention))
            {
                // The extension comparison ignores case.
                return extention.Equals(FilenameExtensions.CoreLanguageBinaryLCF, StringComparison.InvariantCultureIgnoreCase);
            }

            return false;
        }

        /// <summary>
        /// Gets the requiered keyboards.
        /// </summary>
        /// <returns>IList&lt;System.String&gt;.</returns>
        private IList<string> GetSupportedKeyboards()
        {

            var keyboardLayouts = new List<string>();

            // The project keyboard counts only when the on-screen keyboard is enabled and the
            // layout has a name.
            if (projectManager.Project.IsOnScreenKeyboardEnabled)
            {
                if (!string.IsNullOrEmpty(projectManager.Project.KeyboardLayout.Name))
                {
                    keyboardLayouts.Add(projectManager.Project.KeyboardLayout.Name);
                }
            }

            foreach (var language in Languages)
            {
                // Language layout names are added without a null or empty check, but duplicates
                // are skipped.
                if (!keyboardLayouts.Contains(language.KeyboardLayoutName))
                {
                    keyboardLayouts.Add(language.KeyboardLayoutName);
                }
            }

            return keyboardLayouts;
        }

        /// <summary>
        /// Changes all keyboardlayouts not supported by the LCD to the default
        /// </summary>
        /// <returns>a list of all changed keyboard layouts that should end up on the LCD.</returns>
        private IList<string> ChangeNotSupportedKeyboardsToDefault()
        {
            var result = new List<string>();
            var helper = KeyboardHelperFactory.KeyboardHelper;
            var supportedKeyboard = helper.KeyboardLayouts.Select(layout => layout.Name).ToList();
            // Unsupported layouts are replaced with the layout looked up by the "US-English" name.
            var defaultKeyboard = helper.GetKeyboardLayout("US-English");

            if (projectManager.Project.IsOnScreenKeyboardEnabled)
            {
                if (!string.IsNullOrEmpty(projectManager.Project.KeyboardLayout.Name))
                {
                    if (!supportedKeyboard.Contains(projectManager.Project.KeyboardLayout.Name))
                    {
                        // The returned list holds the original unsupported names. Each name
                        // appears once, even if several languages used it.
                        result.Add(projectManager.Project.KeyboardLayout.Name);
                        projectManager.Project.KeyboardLayout = defaultKeyboard;
                    }
                }
            }

            foreach (var language in Languages)
            {
                if (supportedKeyboard.Contains(language.KeyboardLayoutName))
                {
                    continue;
                }
                if (!result.Contains(language.KeyboardLayoutName))
                {
                    result.Add(language.KeyboardLayoutName);
                }
                language.KeyboardLayoutName = defaultKeyboard.Name;
            }

            // The helper's layout cache is cleared after the reassignment.
            helper.ClearKeyboardLayouts();
            return result;
        }

        /// <summary>
        /// Gets the ce6 keyboard file path.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>System.String in string path.</returns>
        private string GetCe6KeyboardFilePath(string fileName)
        {
            var platform = GetCpuArchitecture();

            // The platform version selects the image cache folder. PlatformVersion20012 uses one
            // folder, and every other version uses the other.
            var targetPlatform = (TargetService.CurrentTarget.PlatformVersion.Equals(TargetPlatformVersion.PlatformVersion20012) ? KeyboardImagesFolders.CacheKbMaintain50 : KeyboardImagesFolders.CacheKbInnovators55);

            var path = Path.Combine(PeldevioApplication.StartupPath, KeyboardImagesFolders.Gen);

            var platformKeyboardImagePath = Path.Combine(path, targetPlatform, KeyboardImagesFolders.Main + KeyboardImagesFolders.Buttons, platform, fileName);

            // Lookup order is the CPU-specific folder first, then the shared button folder, and
            // last the generation root. The root path is returned even if the file does not exist
            // there.
            if (FileHelper.Exists(platformKeyboardImagePath))
            {
                return platformKeyboardImagePath;
            }

            var fullKeyboardImagePath = Path.Combine(path, targetPlatform, KeyboardImagesFolders.Main + KeyboardImagesFolders.Buttons, fileName);

            if (FileHelper.Exists(fullKeyboardImagePath))
            {
                return fullKeyboardImagePath;
            }

            return Path.Combine(path, fileName);
        }

        /// <summary>
        /// Gets the cpu architecture as a string.
        /// </summary>
        /// <returns>System.String.</returns>
        private string GetCpuArchitecture()
        {
            var cpuArchitecture = TargetService.CurrentTargetInfo.TerminalDescription.CpuArchitecture;

            switch (cpuArchitecture)
            {
                case Core.Api.DI.PlatformFactory.CpuArchitecture.Sh4:
                    return KeyboardImagesFolders.SH4;
                case Core.Api.DI.PlatformFactory.CpuArchitecture.Mips:
                    return KeyboardImagesFolders.MIPSII_FP;
                // Any CPU architecture other than SH4 or MIPS uses the ARM folder.
                default:
                    return KeyboardImagesFolders.ARM_Final;
            }
        }

        /// <summary>
        /// Gets the font file path.
        /// </summary>
        /// <param name="fileName">The file name.</param>
        /// <returns>System.String full font path.</returns>
        private string GetFontFilePath(string fileName)
        {

            return Path.Combine(EnvironmentFolders.Fonts, fileName);

        }
        #endregion
    }
}
