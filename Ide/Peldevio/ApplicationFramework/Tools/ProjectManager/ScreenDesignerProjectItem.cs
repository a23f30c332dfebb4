/*
 * Connects a screen's designer host to the project. It keeps screen-level settings (pop-up,
 * public, preload, screen id, template screen), raises property-change and item-change
 * notifications when they change, and generates code for each target platform. Thumbnails are
 * cached in fields. Each one is loaded from disk, preferring a newer temporary copy, or rendered
 * from the designer, and is then layered over and under the template (parent) screen's own layers.
 * The parent screen is found lazily through DependentUpon, and its change events come back here to
 * mark this item dirty and drop the composite thumbnail. Load and unload overrides hook and unhook
 * element, binding, alias and language events. Additional storage writes the screen XAML to an
 * ".xml" file, lists non-system font files for builds and keeps type references in a versioned
 * side file.
 */
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.Feature;
using Core.Api.Platform;
using Core.Api.ProjectOutput;
using Core.Api.Service;
using Core.Api.Utilities;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Design;
using log4net;
using Peldevio.ApplicationFramework.Common.Constants;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Controls.Screen.Alias;
using Core.Utilities.IO;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager;
using Peldevio.ApplicationFramework.Tools.CrossReference.Validation;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.ProjectManager.Features;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign;
using Peldevio.ApplicationFramework.Tools.Screen.ScreenEditor;
using Peldevio.ApplicationFramework.Tools.TypeReference;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Data;
using System.Xml;
using System.Xml.Linq;
using IServiceProvider = System.IServiceProvider;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    [DebuggerDisplay("ScreenDPI: {Name}, Loaded: {IsLoaded}, IsDirty: {IsDirty}")]
    public partial class ScreenDesignerProjectItem : DesignerProjectItem, IScreenDesignerProjectItem, IProtectableItem, IPublic, IProjectGuid, ISuppressPropertyChanged, IAdditionalStorage, IScreenDesignerRedundantData
    {
        /// <summary>
        /// Combined with TypeReferenceManager.DocumentExtension to name the type-reference side
        /// file. Path.ChangeExtension on "Main" with any extension gives "Main.xaml." followed by
        /// that document extension.
        /// </summary>
        private const string XamlFileExtension = ".xaml";
        /// <summary>
        /// Read through Value in UpdateBindings to get the property binder for the editor canvas.
        /// </summary>
        private readonly ILazy<IPropertyBinderFactory> m_PropertyBinderFactory;
        /// <summary>
        /// Read through Value in SubscribeToBindingEvents to subscribe to binding added and removed
        /// events.
        /// </summary>
        private readonly ILazy<IEventBrokerService> m_EventBrokerService;
        /// <summary>
        /// Answers both IsVisible and IsExtensionScreen for this item.
        /// </summary>
        private readonly ILazy<IProtectableItemServiceIde> m_ProtectableItemService;
        private readonly ILazy<IProjectManager> m_ProjectManagerService;
        /// <summary>
        /// Maps a font cross-reference to its font file in GetBuildFiles.
        /// </summary>
        private readonly ILazy<IFontService> m_FontService;
        /// <summary>
        /// Read only in Save, where transparency is calculated before the XAML is written.
        /// </summary>
        private readonly Lazy<RenderableControlResourcesHelper> m_RenderableControlResourcesHelper;
        /// <summary>
        /// True only while CreateLayeredThumbnail runs; DisposeThumbnails returns without freeing
        /// anything while it is set, so the images being composed stay valid.
        /// </summary>
        private bool m_IsCreatingThumbnail;
        /// <summary>
        /// The screen's own foreground thumbnail at master size; it is freed and nulled by
        /// DisposeThumbnails(false) and rebuilt on the next GetThumbnail call.
        /// </summary>
        private Image m_Thumbnail;
        /// <summary>
        /// Background thumbnail at master size, kept and freed together with m_Thumbnail.
        /// </summary>
        private Image m_ThumbnailBackground;
        /// <summary>
        /// Composite of background and foreground at master size. Each CreateLayeredThumbnail call
        /// scales a copy of it, and DisposeThumbnails clears it in both of its modes.
        /// </summary>
        private Image m_LayeredThumbnail;
        /// <summary>
        /// Backing delegate for the TemplateScreenChanged event accessors;
        /// FireTemplateScreenChanged invokes it.
        /// </summary>
        private System.EventHandler m_TemplateScreenChanged;
        private BitmapHelper m_BitmapHelper;
        private IMultiLanguageServiceIde m_MultiLanguageService;
        private TypeReferenceManager m_TypeReferenceManager;
        private bool m_PreloadAtRuntimeStartup;
        /// <summary>
        /// Cache behind the parentScreen property; ResetParentScreen clears it when TemplateScreen
        /// changes so that the new name is looked up again.
        /// </summary>
        private IScreenDesignerProjectItem m_ParentScreen;
        /// <summary>
        /// Nullable, so the ScreenID setter's equality check treats null as a distinct value: going
        /// from null to 0 counts as a change.
        /// </summary>
        private System.Nullable<UInt16> m_ScreenId;
        private bool m_IsPopUp;
        private bool m_IsPublic;
        /// <summary>
        /// Set by HookupLanguageChangedEvent and cleared by UnhookLanguageChangedEvent, so repeated
        /// activations subscribe OnLanguageChanged only once.
        /// </summary>
        private bool m_IsLanguageChangedHooked;
        private ITemplateScreen m_TemplateScreen;
        /// <summary>
        /// Subscription tokens returned by the event broker; disposing a token ends that
        /// subscription, which Dispose and SubscribeToBindingEvents rely on.
        /// </summary>
        private IDisposable m_BindingAddedSubscription;
        private IDisposable m_BindingRemovedSubscription;
        private Guid m_ProjectGuid;

        /// <summary>
        /// Empty array that every IAdditionalStorage member with nothing to report returns; one
        /// shared instance, never written to.
        /// </summary>
        private readonly static string[] SCReferencedAssemblies = new string[0];
        private readonly static ILog Log = LogManager.GetLogger(typeof(ScreenDesignerProjectItem));

        /// <summary>
        /// Looks up the parent only while the cache is null and DependentUpon has a value. A lookup
        /// that finds nothing, or an item that is not a screen, leaves the cache null, so the next
        /// read tries again.
        /// </summary>
        private IScreenDesignerProjectItem parentScreen => (m_ParentScreen == null && !string.IsNullOrEmpty(DependentUpon)) ? m_ParentScreen = GetProjectItem(DependentUpon) as IScreenDesignerProjectItem : m_ParentScreen;

        /// <summary>
        /// Resolves the multi-language service from the container on first use and keeps it for
        /// later reads.
        /// </summary>
        private IMultiLanguageServiceIde multiLanguageService => m_MultiLanguageService == null ? m_MultiLanguageService = ServiceContainerCF.GetService<IMultiLanguageServiceIde>() : m_MultiLanguageService;

        /// <summary>
        /// Starts with an empty name; the name constructor fills in the lazy service references.
        /// </summary>
        public ScreenDesignerProjectItem() : this(string.Empty)
        {

        }

        /// <summary>
        /// Same as the default constructor, then stores the project guid given.
        /// </summary>
        public ScreenDesignerProjectItem(Guid guid) : this(string.Empty)
        {
            ProjectGuid = guid;
        }

        /// <summary>
        /// Each service is requested as a lazy handle, so nothing is resolved until a member first
        /// reads its Value.
        /// </summary>
        public ScreenDesignerProjectItem(string name) : this(name,
                                                             ServiceContainerCF.GetServiceLazy<IProtectableItemServiceIde>(),
                                                             ServiceContainerCF.GetServiceLazy<IPropertyBinderFactory>(),
                                                             ServiceContainerCF.GetServiceLazy<IProjectItemFinder>(),
                                                             ServiceContainerCF.GetServiceLazy<IEventBrokerService>(),
                                                             ServiceContainerCF.GetServiceLazy<IProjectManager>(),
                                                             ServiceContainerCF.GetServiceLazy<IFontService>())
        { }
        
        /// <summary>
        /// Assigning the current value is a no-op. Any other value raises PropertyChanged and then
        /// FireItemChanged, which in this class also drops the cached thumbnails.
        /// </summary>
        public virtual bool IsPopUp
        {
            get
            {
                return m_IsPopUp;
            }
            set
            {
                if (m_IsPopUp == value)
                {
                    return;
                }

                m_IsPopUp = value;
                FirePropertyChanged(() => IsPopUp);
                FireItemChanged();
            }
        }

        [PeldevioDefaultValue(true)]
        public bool IsPublic
        {
            get
            {
                return m_IsPublic;
            }
            set
            {
                if (m_IsPublic == value)
                {
                    return;
                }

                m_IsPublic = value;
                FirePropertyChanged(() => IsPublic);
                FireItemChanged();
            }
        }

        /// <summary>
        /// Unlike the other settings, the setter stores the guid without raising any notification
        /// or item change.
        /// </summary>
        public Guid ProjectGuid
        {
            get
            {
                return m_ProjectGuid;
            }

            set
            {
                m_ProjectGuid = value;
            }
        }

        /// <summary>
        /// The order matters here. DependentUpon, and therefore parentScreen, is derived from
        /// TemplateScreen, so the old parent's events must be unhooked before the value is
        /// replaced. The cache is then reset so the new parent is looked up before hooking.
        /// DependentUpon is notified too because its value changes with this property.
        /// </summary>
        public ITemplateScreen TemplateScreen
        {
            get
            {
                return m_TemplateScreen;
            }
            set
            {
                if (Equals(m_TemplateScreen, value))
                {
                    return;
                }

                UnhookParentScreenEvents();
                UnhookParentLanguageChangedEvent();
                m_TemplateScreen = value;
                ResetParentScreen();
                HookParentScreenEvents();
                HookupParentLanguageChangedEvent();
                FirePropertyChanged(() => TemplateScreen);
                FirePropertyChanged(() => DependentUpon);
                FireItemChanged();
            }
        }

        public override string FileExtension => BrandService.ScreenFileExtension;

        public bool PreloadAtRuntimeStartup
        {
            get
            {
                return m_PreloadAtRuntimeStartup;
            }
            set
            {
                if (m_PreloadAtRuntimeStartup == value)
                {
                    return;
                }

                m_PreloadAtRuntimeStartup = value;
                FirePropertyChanged(() => PreloadAtRuntimeStartup);
                FireItemChanged();
            }
        }

        /// <summary>
        /// Creates the helper on first access and returns the same instance after that.
        /// </summary>
        public BitmapHelper BitmapHelper => m_BitmapHelper == null ? m_BitmapHelper = new BitmapHelper() : m_BitmapHelper;

        /// <summary>
        /// Replaced with the current alias instance names by UpdateRedundantInstanceNames whenever
        /// the alias configuration reports an instance change.
        /// </summary>
        public string[] RedundantInstanceNames { get; set; }

        protected override bool ShouldRemoveParentGroup => false;
        /// <summary>
        /// Square thumbnails use the width of the master thumbnail size.
        /// </summary>
        protected override int ThumbnailSize => ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width;
        protected override bool SupportsUnloading => true;
        /// <summary>
        /// If the delete feature is active, every screen can be deleted; otherwise only extension
        /// screens can. The three properties below follow the same rule for their own features.
        /// </summary>
        protected override bool IsDeletable => FeatureSecurityService.IsActivated<DeleteScreenFeature>() ? true : IsExtensionScreen;
        protected virtual bool IsShowable => FeatureSecurityService.IsActivated<ShowScreenFeature>() ? true : IsExtensionScreen;
        protected virtual bool IsRenamable => FeatureSecurityService.IsActivated<RenameScreenFeature>() ? true : IsExtensionScreen;
        protected virtual bool CanBeSavedAsTemplate => FeatureSecurityService.IsActivated<SaveScreenAsTemplateFeature>() ? true : IsExtensionScreen;

        /// <summary>
        /// Win32 builds generate a ".cs" file; every other platform takes the base extension.
        /// </summary>
        protected override string GetGeneratedFileExtension()
        {
            return ((this.ProjectManager.Project.CurrentTargetPlatform == TargetPlatform.Win32) ?
                                                        ".cs" : base.GetGeneratedFileExtension());
        }

        protected virtual bool IsExtensionScreen => m_ProtectableItemService.Value.IsEnabled(this);

        /// <summary>
        /// Comes entirely from TemplateScreen: its Name when one is set, otherwise null. It cannot
        /// be assigned; the setter always throws NotSupportedException.
        /// </summary>
        protected override string DependentUpon
        {
            get
            {
                return TemplateScreen == null ? null : TemplateScreen.Name;
            }
            set
            {
                throw new NotSupportedException(string.Format("{0} Dependert upon cannot be set.", typeof(ScreenDesignerProjectItem).Name));
            }
        }

        protected IScreenDesignerView ScreenDesignerView => ScreenRootDesigner.DefaultView;

        /// <summary>
        /// Null when the designer host's root designer is not a screen root designer, and
        /// ScreenDesignerView above would then fail on the null.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected IScreenRootDesigner ScreenRootDesigner => DesignerHost.RootDesigner as IScreenRootDesigner;

        protected override IEnumerable<IRemoteAssembly> ReferencedAssemblies => CurrentTypeReferenceManager.ReferencedAssemblies;

        protected override bool ForceSaveUponRename => true;

        protected override bool SupportsValidatingUnpersistedCrossReferenceProviders => true;

        /// <summary>
        /// Fetches the service from the container on every read instead of caching it.
        /// </summary>
        private static IFeatureSecurityServiceIde FeatureSecurityService => ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>().Value;

        /// <summary>
        /// Deletes thumbnail files left under the current name so a new screen does not show an old
        /// image, then arms the forced-parent subscription.
        /// </summary>
        public override void InitNew()
        {
            base.InitNew();
            DeleteThumbnailFiles();
            SubscribeToForcedParentScreen();
        }

        /// <summary>
        /// Items marked always hidden stay hidden whatever the protectable item service reports.
        /// </summary>
        protected override bool IsVisible()
        {
            return IsAlwaysHidden ? false : m_ProtectableItemService.Value.IsVisible(this);
        }

        #region Overridden ProjectItem Methods

        /// <summary>
        /// Only the null check looks at item. A null item clears the template screen on both this
        /// item and the designer's screen window. Any other item copies this item's current
        /// TemplateScreen onto the window.
        /// </summary>
        protected override void SetDependentItem(IProjectItem item)
        {
            if (item == null)
            {
                TemplateScreen = null;
                ((IScreen)ScreenRootDesigner.ScreenWindow).TemplateScreen = null;

                return;
            }

            ((IScreen)ScreenRootDesigner.ScreenWindow).TemplateScreen = TemplateScreen;
        }

        /// <summary>
        /// Saves the template under the project item's Name, while CreateProjectTemplateScreen
        /// below uses the root component's site name.
        /// </summary>
        protected virtual void CreateTemplateScreen()
        {
            ScreenTemplateSaveHelper helper = new ScreenTemplateSaveHelper(Name, DesignerHost);
            helper.SaveAsTemplateScreen();
        }

        protected virtual void CreateProjectTemplateScreen()
        {
            ScreenTemplateSaveHelper helper = new ScreenTemplateSaveHelper(DesignerHost.RootComponent.Site.Name, DesignerHost);
            helper.SaveAsProjectTemplateScreen();
        }

        #endregion

        #region Assembly compiling

        /// <summary>
        /// WinCE targets use the WPF-to-CF generator when that service is available and otherwise
        /// return an empty string. Every other target goes through CreateCSharpFile.
        /// </summary>
        protected override string SetupCodeFile(ICodeFileGenerator codeFileGenerator)
        {
            string codeString = string.Empty;

            if ((TargetPlatform)codeFileGenerator.Target.Id == TargetPlatform.WinCE)
            {
                IWPFToCFCodeGeneratorService wpfToCFCodeGeneratorService = ProjectItem.GetServiceSafe<IWPFToCFCodeGeneratorService>();
                if (wpfToCFCodeGeneratorService != null)
                {
                    codeString = wpfToCFCodeGeneratorService.GenerateCode(codeFileGenerator.TargetInfo, codeFileGenerator.Target, DesignerHost);
                }
            }
            else
            {
                codeString = CreateCSharpFile(codeFileGenerator);
            }

            return codeString;
        }

        #endregion

        /// <summary>
        /// Callable only on a loaded screen; otherwise it throws. If any invalid unpersisted
        /// reference is found it returns false. The error box is shown only when the screen is not
        /// unloading; details go to the error list.
        /// </summary>
        protected override bool ValidateUnpersistedCrossReferences()
        {
            if (!IsLoaded)
            {
                throw new Exception("Screen is not loaded.");
            }

            if (GetInvalidUnpersistedCrossReferences().Any())
            {
                string message = String.Concat(TextsIde.ValidatingDependenciesFAILED.ToLower().UppercaseFirst(), "\n\n", TextsIde.SeeErrorListForDetails);
                if (!IsUnloading)
                    ServiceContainerCF.GetService<IMessageBoxServiceIde>().Show(message, TextsIde.ProjectSaveAsFAILED, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
                return false;
            }

            return true;
        }

        /// <summary>
        /// Repeats full passes until a pass changes no binding. Each pass recomputes the invalid
        /// references, because clearing one binding can change what the validator reports.
        /// </summary>
        protected override void ResolveInvalidUnpersistedCrossReferences()
        {
            bool hasUpdated;

            do
            {
                IEnumerable<ICrossReferenceItem> invalidCrossReferences = GetInvalidUnpersistedCrossReferences();

                hasUpdated = false;

                this.UpdateUnpersistedReferences<FrameworkElement, BindingExpression>((e, property, binding) =>
                {
                    foreach (ICrossReferenceItem invalidCrossReference in invalidCrossReferences)
                    {
                        // The element name is the second '/'-separated segment of TargetName; for
                        // "Screen1/Button1" that segment is "Button1".
                        if (e.Name != invalidCrossReference.TargetName.Split('/')[1])
                        {
                            continue;
                        }

                        if (invalidCrossReference.TargetPropertyName != property)
                        {
                            continue;
                        }

                        // Reads the fallback before ClearBinding, because ClearBinding removes the
                        // binding and with it the binding's fallback value.
                        DependencyProperty dependencyProperty = e.GetDependencyProperty(property);

                        object fallbackValue = binding.ParentBinding.FallbackValue;

                        BindingOperations.ClearBinding(e, dependencyProperty);

                        // SetIfExist skips a null fallback and any property named "Restore", so
                        // such properties keep whatever value they have once the binding is
                        // cleared.
                        SetIfExist(e, fallbackValue, dependencyProperty);

                        hasUpdated = true;

                        // Handles at most one matching reference per callback; any others for the
                        // same element are picked up by the next pass of the do loop.
                        break;
                    }
                });
            } while (hasUpdated);
        }

        /// <summary>
        /// Adds the C# file that sits beside the screen file, with the same name and a ".cs"
        /// extension, to the base list.
        /// </summary>
        protected override IList<string> GetVersionedFiles()
        {
            IList<string> versionedFiles = base.GetVersionedFiles();

            versionedFiles.Add(System.IO.Path.ChangeExtension(FilePath, ".cs"));

            return versionedFiles;
        }

        #region IDisposable

        /// <summary>
        /// Calling Dispose again does nothing because of the IsDisposed check.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                UnhookLanguageChangedEvent();
                UnhookParentScreenEvents();
                DisposeThumbnails();
                DeleteTempThumbnailFiles();
                m_BindingAddedSubscription?.Dispose();
                m_BindingRemovedSubscription?.Dispose();

                // Uses the m_ParentScreen field rather than the parentScreen property, so
                // disposing never starts a project lookup just to unhook.
                IProjectTreeItem parentTreeItem = m_ParentScreen as IProjectTreeItem;
                if (parentTreeItem != null)
                {
                    parentTreeItem.ItemChanged -= OnParentScreenChanged;
                }

                if (m_ParentScreen != null)
                {
                    m_ParentScreen.TemplateScreenChanged -= OnParentScreenChanged;
                }

                System.GC.SuppressFinalize(this);
            }

            base.Dispose(disposing);
        }

        #endregion

        #region Overridden Methods

        /// <summary>
        /// Suppression is on while the base loads the extra files, so that loading does not count
        /// as user edits. The finally block turns it off even if loading throws.
        /// </summary>
        protected override void LoadAdditionalFiles(string filePath)
        {
            BeginSuppressNotifyPropertyChanged();

            try
            {
                base.LoadAdditionalFiles(filePath);
            }
            finally
            {
                EndSuppressNotifyPropertyChanged();
            }
        }

        protected override IMultiLanguageDesignerService CreateMultiLanguageDesignerService()
        {
            return new MultiLanguageScreenDesignerService(m_DesignerHost);
        }

        /// <summary>
        /// One ElementChangeService instance is registered under both interfaces, so changes and
        /// change notifications go through the same object.
        /// </summary>
        protected override void RegisterLocalServicesBeforeLoad()
        {
            base.RegisterLocalServicesBeforeLoad();

            ElementChangeService elementChangeService = new ElementChangeService(m_DesignerHost);

            m_DesignerHost.AddService<IElementChangeService>(elementChangeService);
            m_DesignerHost.AddService<IElementChangeNotificationService>(elementChangeService);
            Peldevio.ApplicationFramework.Tools.Screen.Alias.AliasServiceRegistrator.Register(m_DesignerHost);
        }

        /// <summary>
        /// Element and binding events are hooked only once both the project and this item are
        /// loaded, because both need the designer host.
        /// </summary>
        protected override void OnProjectLoadedAndProjectItemLoaded()
        {
            base.OnProjectLoadedAndProjectItemLoaded();

            HookElementChangedEvent();
            SubscribeToBindingEvents();
        }

        /// <summary>
        /// HookParentScreenEvents returns early while the project is loading, so the hook is
        /// repeated here once loading has finished.
        /// </summary>
        protected override async Task OnProjectLoadedAsync()
        {
            await base.OnProjectLoadedAsync();
            HookParentScreenEvents();
        }

        protected override async Task OnProjectCreatedAsync()
        {
            await base.OnProjectCreatedAsync();
            HookParentScreenEvents();
        }

        /// <summary>
        /// Alias changes are hooked before the base hooks its own events, and
        /// UpdateRedundantInstanceNames runs during this step.
        /// </summary>
        protected override void HookUpEvents()
        {
            HookAliasInstanceChanged();

            base.HookUpEvents();
        }

        /// <summary>
        /// The order matters. Temporary files, including thumbnails, are saved while the designer
        /// still exists. Events are unhooked before the designer host is disposed, and IsLoaded is
        /// cleared last.
        /// </summary>
        protected override void OnUnload()
        {
            Log.InfoFormat("{0} unload", Name);

            SaveTempFiles();

            UnhookElementChangedEvent();

            UnhookAliasInstanceChanged();

            base.OnUnload();

            CloseDesigner();

            ClearDesignerEditors();

            DisposeDesignerHost();

            m_ActivePane = null;

            IsLoaded = false;
        }

        /// <summary>
        /// Thumbnails are not saved while the item is being disposed; the base temporary files are
        /// still saved.
        /// </summary>
        protected override void SaveTempFiles()
        {
            base.SaveTempFiles();

            if (IsDisposing)
            {
                return;
            }

            SaveTempThumbnails();
        }

        /// <summary>
        /// The using block applies the field prefix toggle on the root elements for the duration of
        /// the base save and toggles it back on dispose. WriteCSharpCodeToFile below uses the same
        /// pattern.
        /// </summary>
        protected override void DoSave(string directoryPath, string fileName)
        {
            using (FieldPrefixAppender.TogglePrefixOnElements(ScreenRootDesigner.RootElements, this))
            {
                base.DoSave(directoryPath, fileName);
            }
        }

        /// <summary>
        /// Thumbnails are written into the same directory as the item file.
        /// </summary>
        protected override void SaveDesignerProjectItemFiles(string filePath)
        {
            base.SaveDesignerProjectItemFiles(filePath);

            string directoryPath = Path.GetDirectoryName(filePath);

            SaveThumbnails(directoryPath);
        }


        /// <summary>
        /// Thumbnail files follow the rename; MoveThumbnailFiles skips any file that does not
        /// exist.
        /// </summary>
        protected override void RenameDesignerProjectItemFiles(string oldName, string newName)
        {
            base.RenameDesignerProjectItemFiles(oldName, newName);

            MoveThumbnailFiles(oldName, newName);
        }

        protected override void DeleteDesignerProjectItemFiles(string oldName)
        {
            base.DeleteDesignerProjectItemFiles(oldName);

            DeleteThumbnailFiles(oldName);
        }

        /// <summary>
        /// Removes the elements from the default view before the base delete runs; this step is
        /// skipped when there is no screen root designer.
        /// </summary>
        protected override void Delete()
        {
            if (ScreenRootDesigner != null)
            {
                ScreenRootDesigner.DefaultView.RemoveElements(ScreenRootDesigner.Elements);
            }

            base.Delete();
        }

        /// <summary>
        /// Any item change makes the cached thumbnails stale, so they are dropped before listeners
        /// are notified; the next request renders them again.
        /// </summary>
        protected override void FireItemChanged()
        {
            DisposeThumbnails();

            base.FireItemChanged();
        }

        protected override string WriteCSharpCodeToFile(ICodeFileGenerator codeFileGenerator)
        {
            using (FieldPrefixAppender.TogglePrefixOnElements(ScreenRootDesigner.RootElements, this))
            {
                return base.WriteCSharpCodeToFile(codeFileGenerator);
            }
        }

        /// <summary>
        /// Activation refreshes the bindings for the current language and then listens for later
        /// language changes; DeactivateDesigner removes that listener.
        /// </summary>
        protected override void ActivateDesigner()
        {
            base.ActivateDesigner();

            UpdateBindings();
            HookupLanguageChangedEvent();
        }

        protected override void DeactivateDesigner()
        {
            base.DeactivateDesigner();

            UnhookLanguageChangedEvent();
        }

        /// <summary>
        /// Shows a progress task while references are collected from the screen elements; disposing
        /// the task ends it.
        /// </summary>
        protected override void UpdateTypeReferences()
        {
            using (var task = ProjectItem.GetService<IInformationProgressService>()
                    .BeginTask(string.Format(TextsIde.UpdatingTypeReferencesForProject, Name), false, null, true))
            {
                CurrentTypeReferenceManager.UpdateReferences(ScreenRootDesigner.Elements);
            }
        }

        /// <summary>
        /// Clears the template screen on the screen window first, then rescales the screen size and
        /// objects to match the imported file.
        /// </summary>
        protected override void UpdateDuringImport(string filePath)
        {
            ((IScreen)ScreenRootDesigner.ScreenWindow).TemplateScreen = null;

            ImportScreenHelper importScreenHelper = new ImportScreenHelper(ScreenRootDesigner, new Lazy<IXDocumentLoader>(() => new Peldevio.ApplicationFramework.Common.Serialization.XDocumentLoaderFactory().GetXDocumentLoader()));
            importScreenHelper.SetCorrectScreenSizeAndScaleObjects(filePath);
        }

        /// <summary>
        /// After the base import step, data bindings from the imported screen are added to the
        /// project, and the forced parent screen is applied if that feature is active.
        /// </summary>
        protected override void UpdateAfterImport()
        {
            base.UpdateAfterImport();

            ImportScreenHelper importScreenHelper = new ImportScreenHelper(ScreenRootDesigner, new Lazy<IXDocumentLoader>(() => new Peldevio.ApplicationFramework.Common.Serialization.XDocumentLoaderFactory().GetXDocumentLoader()));
            importScreenHelper.ImportDataBindingsInImportedScreenAndAddToProject();

            SubscribeToForcedParentScreen();
        }
        #endregion
        #region Private Methods

        /// <summary>
        /// Leaves the property untouched when the value is null or the property is named "Restore".
        /// </summary>
        private static void SetIfExist(FrameworkElement element, object value, DependencyProperty property)
        {
            if (property.Name == "Restore")
            {
                return;
            }

            if (value != null)
            {
                element.SetValue(property, value);
            }
        }

        /// <summary>
        /// Returns null for an empty name and also when the finder's result is not a project tree
        /// item.
        /// </summary>
        private static IProjectTreeItem GetProjectItem(String dependentUpon)
        {
            if (string.IsNullOrEmpty(dependentUpon))
            {
                return null;
            }

            return ServiceContainerCF.GetService<IProjectItemFinder>().GetProjectItem(dependentUpon) as IProjectTreeItem;
        }

        private void ResetParentScreen()
        {
            m_ParentScreen = null;
        }

        /// <summary>
        /// Does nothing when there is no dependency or the project is still loading. The same
        /// handler is attached to ItemChanged, when the parent is a tree item, and to
        /// TemplateScreenChanged.
        /// </summary>
        private void HookParentScreenEvents()
        {
            if (string.IsNullOrEmpty(DependentUpon))
            {
                return;
            }

            if (this.ProjectManager.IsProjectLoading)
            {
                return;
            }

            if (parentScreen is IProjectTreeItem)
            {
                ((IProjectTreeItem)parentScreen).ItemChanged += OnParentScreenChanged;
            }

            if (parentScreen != null)
            {
                parentScreen.TemplateScreenChanged += OnParentScreenChanged;
            }
        }

        /// <summary>
        /// Mirrors HookParentScreenEvents. It reads the parentScreen property, which may look the
        /// parent up if the cache is empty.
        /// </summary>
        private void UnhookParentScreenEvents()
        {
            if (parentScreen is IProjectTreeItem)
            {
                ((IProjectTreeItem)parentScreen).ItemChanged -= OnParentScreenChanged;
            }

            if (parentScreen != null)
            {
                parentScreen.TemplateScreenChanged -= OnParentScreenChanged;
            }
        }

        /// <summary>
        /// Keeps references that target this designer by Name and providers that support
        /// unpersisted validation.
        /// </summary>
        private IEnumerable<ICrossReferenceItem> GetInvalidUnpersistedCrossReferences()
        {
            var validator = new CrossReferencesProjectValidator();
            return validator.GetReferences(s => s.TargetDesignerName == Name, provider => provider.SupportsUnpersistedValidation, false, false);
        }

        /// <summary>
        /// Only active when the forced parent screen feature is on. The handler runs at most once,
        /// on the next ProjectItemAdded for any item. It then makes the project's forced parent
        /// screen this screen's parent, if the project defines one.
        /// </summary>
        private void SubscribeToForcedParentScreen()
        {
            if (!FeatureSecurityService.IsActivated<UseForcedParentScreenFeature>())
            {
                return;
            }

            // Declared as null first so that the lambda can refer to itself and unsubscribe on its
            // first call.
            EventHandler<ProjectItemFactoryEventArgs> handler = null;
            handler = (sender, args) =>
            {
                // Unsubscribes before the checks below, so the handler is also removed on the
                // paths that return early.
                this.ProjectManager.ProjectItemAdded -= handler;

                if (this.ProjectManager.Project == null)
                {
                    return;
                }

                if (this.ProjectManager.Project.TemplateProjectForcedParentScreen == null)
                {
                    return;
                }

                new TemplateScreenUpdater().SetParentScreen(Name, this.ProjectManager.Project.TemplateProjectForcedParentScreen);
                FireItemChanged();
                // The idle request is made after FireItemChanged so the change to the parent is
                // processed on the next idle pass.
                ServiceContainerCF.GetService<IApplicationService>().RequestIdleEvent();
            };

            this.ProjectManager.ProjectItemAdded += handler;
        }

        /// <summary>
        /// An object that does not implement ISuppressPropertyChanged, including null, is skipped.
        /// EndSuppress below follows the same rule.
        /// </summary>
        private static void BeginSuppress(object item)
        {
            ISuppressPropertyChanged suppressPropertyChanged = item as ISuppressPropertyChanged;
            if (suppressPropertyChanged == null)
            {
                return;
            }

            suppressPropertyChanged.Begin();
        }

        private static void EndSuppress(object item)
        {
            ISuppressPropertyChanged suppressPropertyChanged = item as ISuppressPropertyChanged;
            if (suppressPropertyChanged == null)
            {
                return;
            }

            suppressPropertyChanged.End();
        }
        #endregion

        #region Thumbnails

        /// <summary>
        /// Raises PropertyChanged on every assignment, with no equality check and no item change.
        /// </summary>
        public virtual string Group
        {
            get
            {
                return base.Group;
            }
            set
            {
                base.Group = value;
                FirePropertyChanged(() => Group);
            }
        }

        /// <summary>
        /// True between BeginSuppressNotifyPropertyChanged and EndSuppressNotifyPropertyChanged;
        /// OnElementChanged ignores element changes while it is set.
        /// </summary>
        protected bool IsNotifyPropertyChangedSuppressed { get; private set; }

        protected string ThumbnailPath => GetThumbnailFilePath(Name);

        protected string ThumbnailBackgroundPath => GetThumbnailBackgroundFilePath(Name);

        /// <summary>
        /// Temporary copies use the same file names as the saved thumbnails, but inside
        /// TemporaryFolderPath.
        /// </summary>
        protected string ThumbnailTempPath => Path.Combine(TemporaryFolderPath, ThumbnailFileName);

        protected string ThumbnailBackgroundTempPath => Path.Combine(TemporaryFolderPath, ThumbnailBackgroundFileName);

        /// <summary>
        /// Falls back to the process's current directory when the item has no folder path yet.
        /// </summary>
        protected string ThumbnailDirectoryPath
        {
            get
            {
                string directoryPath = FolderPath;
                if (string.IsNullOrEmpty(directoryPath))
                {
                    directoryPath = Environment.CurrentDirectory;
                }

                return directoryPath;
            }
        }

        protected string ThumbnailFileName => ThumbnailFilename(Name);

        protected string ThumbnailBackgroundFileName => ThumbnailBackgroundFilename(Name);

        protected string ThumbnailCombinedFileName => ThumbnailCombinedFilename(Name);

        private bool TempThumbnailExists => ((FileHelperCF)File).Exists(ThumbnailTempPath);

        private bool TempThumbnailBackgroundExists => ((FileHelperCF)File).Exists(ThumbnailBackgroundTempPath);

        /// <summary>
        /// For the name "Main" these three helpers give "Main.png", "Main.background.png" and
        /// "Main.combined.png".
        /// </summary>
        private static string ThumbnailFilename(string name)
        {
            return String.Format("{0}.png", (object)name);
        }

        private static string ThumbnailBackgroundFilename(string name)
        {
            return String.Format("{0}.background.png", (object)name);
        }

        private static string ThumbnailCombinedFilename(string name)
        {
            return String.Format("{0}.combined.png", (object)name);
        }

        protected string GetThumbnailFilePath(string name)
        {
            return Path.Combine(ThumbnailDirectoryPath, ThumbnailFilename(name));
        }

        protected string GetThumbnailBackgroundFilePath(string name)
        {
            return Path.Combine(ThumbnailDirectoryPath, ThumbnailBackgroundFilename(name));
        }

        /// <summary>
        /// Uses the foreground cache, its saved and temporary paths, and master-size rendering as
        /// the way to create it.
        /// </summary>
        protected Image GetThumbnail()
        {
            return GetThumbnail(ref m_Thumbnail, ThumbnailPath, ThumbnailTempPath, CreateMasterThumbnail);
        }

        protected Image GetThumbnailBackground()
        {
            return GetThumbnail(ref m_ThumbnailBackground, ThumbnailBackgroundPath, ThumbnailBackgroundTempPath, CreateBackgroundThumbnail);
        }

        /// <summary>
        /// Returns a square of thumbHeight by thumbHeight. Cached images are dropped first only
        /// when an update is requested and the screen is loaded, since only a loaded screen can be
        /// rendered again.
        /// </summary>
        protected override Image CreateThumbnail(int thumbHeight, bool updateIfNeeded)
        {
            if (updateIfNeeded && IsLoaded)
            {
                DisposeThumbnails();
            }

            return CreateLayeredThumbnail(thumbHeight, thumbHeight, false);
        }

        protected override Image CreateThumbnail(int availableWidth, int availableHeight)
        {
            return CreateLayeredThumbnail(availableWidth, availableHeight, false);
        }

        /// <summary>
        /// With a parent screen, the parent's foreground is rendered at master size and composited
        /// with this screen's thumbnail. A Foreground render mode puts the parent on top; otherwise
        /// this screen is drawn over the parent. Without a parent, only this screen's thumbnail is
        /// used. The result is scaled to the size requested.
        /// </summary>
        protected virtual Image CreateLayeredThumbnailForeground(int width, int height, bool useExistingThumbnail)
        {
            Image thumbnail = null;
            IScreenDesignerProjectItem parent = parentScreen;

            if (parent != null)
            {
                bool renderParentInFront = false;
                if (TemplateScreen != null)
                {
                    renderParentInFront = TemplateScreen.RenderMode == RenderModes.Foreground;
                }

                // Converted to 96 DPI so that DrawImage at (0,0) lines up pixel for pixel with the
                // other layer.
                Image parentForeground = CreateBitmapWithResolution(parent.CreateLayeredThumbnailForeground(ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width, ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height));
                Image ownThumbnail = useExistingThumbnail ? m_Thumbnail : GetThumbnail();

                Image topImage;
                Image bottomImage;
                if (renderParentInFront)
                {
                    topImage = parentForeground;
                    // In this branch the image being drawn on comes from ThumbnailCreator rather
                    // than being the cached m_Thumbnail itself.
                    bottomImage = ThumbnailCreator.GetThumbnail(ownThumbnail, ownThumbnail.Width, ownThumbnail.Height);
                }
                else
                {
                    topImage = ownThumbnail;
                    bottomImage = parentForeground;
                }

                using (Graphics graphics = Graphics.FromImage(bottomImage))
                {
                    graphics.DrawImage(topImage, 0, 0);
                }

                thumbnail = bottomImage;
            }
            else
            {
                thumbnail = GetThumbnail();
            }

            return ThumbnailCreator.GetThumbnail(thumbnail, width, height);
        }

        /// <summary>
        /// Deletes the saved files first so that the loader cannot bring back the old image, then
        /// renders again with an update.
        /// </summary>
        protected virtual Image RefreshThumbnail()
        {
            DeleteThumbnailFiles();
            return CreateThumbnail(ThumbnailSize, true);
        }

        /// <summary>
        /// With a parent screen, this screen's background is drawn over the parent's background,
        /// which is rendered at master size. Without a parent, only this screen's background is
        /// used. The result is scaled like the foreground.
        /// </summary>
        protected virtual Image CreateLayeredThumbnailBackground(int width, int height, bool useExistingThumbnail)
        {
            Image thumbnail = null;
            IScreenDesignerProjectItem parent = parentScreen;

            if (parent != null)
            {
                thumbnail = CreateBitmapWithResolution(parent.CreateLayeredThumbnailBackground(ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width, ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height));

                using (Graphics graphics = Graphics.FromImage(thumbnail))
                {
                    Image background = useExistingThumbnail ? m_ThumbnailBackground : GetThumbnailBackground();
                    graphics.DrawImage(background, 0, 0);
                }
            }
            else
            {
                thumbnail = GetThumbnailBackground();
            }

            return ThumbnailCreator.GetThumbnail(thumbnail, width, height);
        }

        /// <summary>
        /// Removes the item from its current parent before setting Group and adding it to the
        /// target item.
        /// </summary>
        protected virtual void MoveToGroup(IProjectItem moveTo)
        {
            Parent.RemoveItem(this);
            Group = moveTo.Name;
            moveTo.Add(this);
        }

        /// <summary>
        /// Suppresses notifications on this item, on the screen editor when the screen is loaded,
        /// and on the parent screen. EndSuppressNotifyPropertyChanged reverses each step.
        /// </summary>
        protected virtual void BeginSuppressNotifyPropertyChanged()
        {
            IsNotifyPropertyChangedSuppressed = true;

            if (IsLoaded)
            {
                BeginSuppress(DesignerHost.GetService<IScreenEditor>());
            }

            BeginSuppress(parentScreen);
        }

        protected virtual void EndSuppressNotifyPropertyChanged()
        {
            IsNotifyPropertyChangedSuppressed = false;

            if (IsLoaded)
            {
                EndSuppress(DesignerHost.GetService<IScreenEditor>());
            }

            EndSuppress(parentScreen);
        }

        protected virtual void FireTemplateScreenChanged()
        {
            m_TemplateScreenChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// While the project is not loading, a temporary copy newer than the saved file wins.
        /// Otherwise the saved file is used if it exists. If neither exists it returns false with a
        /// null image.
        /// </summary>
        private bool TryLoadThumbnailFromFile(string path, string tempPath, out Image thumbnail)
        {
            if (!this.ProjectManager.IsProjectLoading)
            {
                if (((FileHelperCF)File).Exists(tempPath) && IsTempFileNewer(path, tempPath))
                {
                    thumbnail = LoadThumbnail(tempPath);
                    return true;
                }
            }

            if (((FileHelperCF)File).Exists(path))
            {
                thumbnail = LoadThumbnail(path);
                return true;
            }

            thumbnail = null;
            return false;
        }

        /// <summary>
        /// The file is copied into memory and closed before the Bitmap is built, so the thumbnail
        /// file is not held open. FileShare.ReadWrite lets other writers keep the file open while
        /// it is read.
        /// </summary>
        private Bitmap LoadThumbnail(string path)
        {
            using (Stream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
            {
                MemoryStream memoryStream = new MemoryStream();
                fileStream.CopyTo(memoryStream);
                memoryStream.Position = 0;
                return new Bitmap(memoryStream);
            }
        }

        private void DeleteThumbnailFiles(string name)
        {
            DeleteFileIfExists(GetThumbnailFilePath(name));
            DeleteFileIfExists(GetThumbnailBackgroundFilePath(name));
        }

        private void DeleteThumbnailFiles()
        {
            DeleteFileIfExists(ThumbnailPath);
            DeleteFileIfExists(ThumbnailBackgroundPath);
        }

        private void DeleteTempThumbnailFiles()
        {
            DeleteFileIfExists(ThumbnailTempPath);
            DeleteFileIfExists(ThumbnailBackgroundTempPath);
        }

        private void DeleteFileIfExists(string path)
        {
            if (!((FileHelperCF)File).Exists(path))
            {
                return;
            }

            ((FileHelperCF)File).Delete(path);
        }

        /// <summary>
        /// Uses the cached image, otherwise a stored one, otherwise a newly rendered one, and
        /// returns null with a warning if all three fail. A loaded, clean screen writes the image
        /// to the path when no file exists there yet. A replaced previous image is disposed.
        /// </summary>
        private Image GetThumbnail(ref Image thumbnail, string path, string tempPath, Func<Image> createThumbnail)
        {
            Image previousThumbnail = thumbnail;

            if (thumbnail == null && !TryGetStoredThumbnail(ref thumbnail, path, tempPath))
            {
                thumbnail = createThumbnail();
            }

            if (thumbnail == null)
            {
                Log.WarnFormat("No thumbnail could be created for {0}", Name);
                return null;
            }

            if (IsLoaded && !IsDirty && !((FileHelperCF)File).Exists(path))
            {
                SaveThumbnail(thumbnail, path);
            }

            if (previousThumbnail != thumbnail && previousThumbnail != null)
            {
                previousThumbnail.Dispose();
            }

            return thumbnail;
        }

        /// <summary>
        /// A screen that is not loaded cannot be rendered, so it reuses a cached image or loads one
        /// from disk. For a loaded screen it returns false, disposing any image passed in, so the
        /// caller renders a fresh one.
        /// </summary>
        private bool TryGetStoredThumbnail(ref Image thumbnail, string path, string tempPath)
        {
            if (!IsLoaded && thumbnail != null)
            {
                return true;
            }

            if (!IsLoaded && TryLoadThumbnailFromFile(path, tempPath, out thumbnail))
            {
                return true;
            }

            if (thumbnail != null)
            {
                thumbnail.Dispose();
                thumbnail = null;
            }

            return false;
        }

        private Image CreateMasterThumbnail()
        {
            return base.CreateThumbnail(ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width, ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height);
        }

        /// <summary>
        /// Returns null when there is no designer host or the root designer is not a screen root
        /// designer; GetThumbnail then logs a warning.
        /// </summary>
        private Image CreateBackgroundThumbnail()
        {
            if (DesignerHost == null)
            {
                return null;
            }

            IScreenRootDesigner screenRootDesigner = DesignerHost.RootDesigner as IScreenRootDesigner;
            if (screenRootDesigner == null)
            {
                return null;
            }

            return screenRootDesigner.CreateBackgroundThumbnail(ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width, ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height);
        }

        /// <summary>
        /// The composite is built once at master size: the layered background, with the layered
        /// foreground drawn over it. Later calls only scale the cached composite to width by
        /// height. The flag stops DisposeThumbnails from freeing images in the middle of
        /// composition.
        /// </summary>
        private Image CreateLayeredThumbnail(int width, int height, bool useExistingThumbnail)
        {
            m_IsCreatingThumbnail = true;

            try
            {
                if (m_LayeredThumbnail == null)
                {
                    m_LayeredThumbnail = CreateBitmapWithResolution(CreateLayeredThumbnailBackground(ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width, ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height, useExistingThumbnail));

                    using (Graphics graphics = Graphics.FromImage(m_LayeredThumbnail))
                    using (Image foreground = CreateLayeredThumbnailForeground(ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Width, ProjectItemConstants.MASTER_THUMBNAIL_SIZE.Height, useExistingThumbnail))
                    {
                        graphics.DrawImage(CreateBitmapWithResolution(foreground), 0, 0);
                    }
                }

                return ThumbnailCreator.GetThumbnail(m_LayeredThumbnail, width, height);
            }
            finally
            {
                m_IsCreatingThumbnail = false;
            }
        }

        /// <summary>
        /// Copies the image into a new bitmap set to 96 DPI, because DrawImage at a point uses the
        /// image's physical size, which depends on its DPI.
        /// </summary>
        private Bitmap CreateBitmapWithResolution(Image image)
        {
            Bitmap bitmap = new Bitmap(image);
            bitmap.SetResolution(96f, 96f);
            return bitmap;
        }

        /// <summary>
        /// An empty old name means nothing was saved yet, so nothing is moved. Each of the two
        /// files is moved only if it exists.
        /// </summary>
        private void MoveThumbnailFiles(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            string sourcePath = GetThumbnailFilePath(oldName);
            string destinationPath = GetThumbnailFilePath(newName);
            MoveFileIfExists(sourcePath, destinationPath);

            sourcePath = GetThumbnailBackgroundFilePath(oldName);
            destinationPath = GetThumbnailBackgroundFilePath(newName);
            MoveFileIfExists(sourcePath, destinationPath);
        }

        private void MoveFileIfExists(string sourcePath, string destinationPath)
        {
            if (!((FileHelperCF)File).Exists(sourcePath))
            {
                return;
            }

            ((FileHelperCF)File).Move(sourcePath, destinationPath);
        }

        private void DisposeThumbnails()
        {
            DisposeThumbnails(false);
        }

        /// <summary>
        /// True keeps the screen's own foreground and background and frees only the composite,
        /// which is enough when just the parent screen changed. False frees all three.
        /// </summary>
        private void DisposeThumbnails(bool background)
        {
            if (m_IsCreatingThumbnail)
            {
                return;
            }

            if (!background)
            {
                if (m_Thumbnail != null)
                {
                    m_Thumbnail.Dispose();
                    m_Thumbnail = null;
                }

                if (m_ThumbnailBackground != null)
                {
                    m_ThumbnailBackground.Dispose();
                    m_ThumbnailBackground = null;
                }
            }

            if (m_LayeredThumbnail != null)
            {
                m_LayeredThumbnail.Dispose();
                m_LayeredThumbnail = null;
            }
        }
        #endregion

        #region Private Publish/Subscribe Methods

        private void HookElementChangedEvent()
        {
            IElementChangeService elementChangeService = DesignerHost.GetService(typeof(IElementChangeService)) as IElementChangeService;
            if (elementChangeService != null)
            {
                elementChangeService.ElementChanged += OnElementChanged;
            }
        }

        /// <summary>
        /// Does nothing unless the screen is loaded, since the designer host is needed to find the
        /// service.
        /// </summary>
        private void UnhookElementChangedEvent()
        {
            if (!IsLoaded)
            {
                return;
            }

            IElementChangeService elementChangeService = DesignerHost.GetService(typeof(IElementChangeService)) as IElementChangeService;
            if (elementChangeService != null)
            {
                elementChangeService.ElementChanged -= OnElementChanged;
            }
        }

        /// <summary>
        /// Any earlier subscription is disposed before a new one is made, so calling this again
        /// never leaves duplicate handlers. Both subscriptions share the same-screen filter.
        /// </summary>
        private void SubscribeToBindingEvents()
        {
            Predicate<BindingEventArgs> predicate = IsTargetInSameScreen;

            m_BindingAddedSubscription?.Dispose();
            m_BindingAddedSubscription = m_EventBrokerService.Value.Subscribe<BindingAddedEvent, BindingEventArgs>(OnBindingAdded, predicate);

            m_BindingRemovedSubscription?.Dispose();
            m_BindingRemovedSubscription = m_EventBrokerService.Value.Subscribe<BindingRemovedEvent, BindingEventArgs>(OnBindingRemoved, predicate);
        }

        /// <summary>
        /// Walks up from the binding target to the nearest service provider and gets its designer
        /// host. It accepts the event only when that host's root component site has this item's
        /// Name. A missing target, provider, root component or site rejects the event.
        /// </summary>
        private bool IsTargetInSameScreen(BindingEventArgs args)
        {
            var target = args.TargetObject;

            if (target == null)
            {
                return false;
            }

            var serviceProvider = target.FindAncestor<IServiceProvider>();
            if (serviceProvider == null)
            {
                return false;
            }

            var designerHost = serviceProvider.GetService<IPeldevioDesignerHost>();

            if (designerHost.RootComponent == null)
            {
                return false;
            }

            if (designerHost.RootComponent.Site == null)
            {
                return false;
            }

            return designerHost.RootComponent.Site.Name == Name;
        }
        #endregion

        #region Private Unloading Methods

        /// <summary>
        /// Disposes the root component before the host itself and then clears the field; a null
        /// host is ignored.
        /// </summary>
        private void DisposeDesignerHost()
        {
            if (m_DesignerHost == null)
            {
                return;
            }

            if (m_DesignerHost.RootComponent != null)
            {
                m_DesignerHost.RootComponent.Dispose();
            }

            ((IDisposable)m_DesignerHost).Dispose();
            m_DesignerHost = null;
        }

        private void ClearDesignerEditors()
        {
            if (m_DesignerEditors == null)
            {
                return;
            }

            m_DesignerEditors.Clear();
            m_DesignerEditors = null;
        }

        private void CloseDesigner()
        {
            CloseDesignerDocument();
        }

        /// <summary>
        /// Saves into the temporary folder only when the screen is clean and at least one of the
        /// two temporary thumbnails is missing.
        /// </summary>
        private void SaveTempThumbnails()
        {
            if (IsDirty)
            {
                return;
            }

            if (!TempThumbnailExists || !TempThumbnailBackgroundExists)
            {
                string tempDir = TemporaryFolderPath;
                SaveThumbnails(tempDir);
            }
        }

        /// <summary>
        /// Writes the cached foreground and background as PNG files; SaveThumbnail skips a null
        /// image. A combined thumbnail is also written, at the foreground's size from the existing
        /// cached images, but only for the project's startup screen and only when a foreground
        /// exists.
        /// </summary>
        private void SaveThumbnails(string directoryPath)
        {
            var thumbPath = Path.Combine(directoryPath, ThumbnailFileName);
            SaveThumbnail(m_Thumbnail, thumbPath);

            string backgroundThumbPath = Path.Combine(directoryPath, ThumbnailBackgroundFileName);
            SaveThumbnail(m_ThumbnailBackground, backgroundThumbPath);

            if ((this.ProjectManager.Project == null) || (this.ProjectManager.Project.StartupScreen != this.Name) || (m_Thumbnail == null))
            {
                return;
            }

            string combinedThumbPath = Path.Combine(directoryPath, ThumbnailCombinedFileName);
            Image combinedThumb = CreateLayeredThumbnail(m_Thumbnail.Width, m_Thumbnail.Height, true);
            SaveThumbnail(combinedThumb, combinedThumbPath);
        }

        /// <summary>
        /// Creates the directory if needed and writes a PNG. IO errors and access errors are
        /// logged, not thrown, so a failed save does not stop the caller.
        /// </summary>
        private void SaveThumbnail(Image image, string path)
        {
            if (image == null)
            {
                return;
            }

            try
            {
                var directoryPath = Path.GetDirectoryName(path);

                EnforceDirectory(directoryPath);
                image.Save(path, ImageFormat.Png);
            }
            catch (IOException exception)
            {
                Log.Error("IO Error saving file" + ThumbnailPath, exception);
            }
            catch (UnauthorizedAccessException exception)
            {
                Log.Error("Unauthorized access to file " + ThumbnailPath, exception);
            }
        }

        /// <summary>
        /// Element edits mark the item changed unless notifications are suppressed, as happens
        /// while bindings are updated or extra files are loaded.
        /// </summary>
        private void OnElementChanged(object sender, PropertyChangedEventArgs e)
        {
            if (IsNotifyPropertyChangedSuppressed)
            {
                return;
            }

            FireItemChanged();
        }
        #endregion

        #region Changes in Screens
        /// <summary>
        /// Calls the parent's HookupLanguageChangedEvent, which in turn hooks its own parent, so
        /// the whole template chain listens. Each item's flag prevents double subscriptions.
        /// </summary>
        private void HookupParentLanguageChangedEvent()
        {
            if (string.IsNullOrEmpty(DependentUpon))
            {
                return;
            }

            IScreenDesignerProjectItem parentScreen = this.parentScreen;

            parentScreen?.HookupLanguageChangedEvent();
        }

        private void HookupLanguageChangedEvent()
        {
            if (m_IsLanguageChangedHooked)
            {
                return;
            }

            HookupParentLanguageChangedEvent();

            multiLanguageService.LanguageChanged += OnLanguageChanged;
            m_IsLanguageChangedHooked = true;
        }

        private void OnLanguageChanged(object sender, EventArgs e)
        {
            UpdateBindings();
        }

        /// <summary>
        /// Runs under suppression so that re-evaluating bindings for a new language does not mark
        /// the screen changed. The finally block ends suppression even if the update throws.
        /// </summary>
        private void UpdateBindings()
        {
            BeginSuppressNotifyPropertyChanged();

            try
            {
                ((IPropertyBinderWpf)m_PropertyBinderFactory.Value.GetPropertyBinder(ScreenDesignerView.ScreenEditor.EditorCanvas as PeldevioElementCanvas)).UpdateBindings(ScreenRootDesigner.Elements);
            }
            finally
            {
                EndSuppressNotifyPropertyChanged();
            }
        }

        private void UnhookParentLanguageChangedEvent()
        {
            if (string.IsNullOrEmpty(DependentUpon))
            {
                return;
            }

            IScreenDesignerProjectItem parentScreen = this.parentScreen;
            if (parentScreen != null)
            {
                parentScreen.UnhookLanguageChangedEvent();
            }
        }

        /// <summary>
        /// The handler is removed whatever the flag says, then the parent chain is unhooked as
        /// well, mirroring HookupLanguageChangedEvent.
        /// </summary>
        private void UnhookLanguageChangedEvent()
        {
            multiLanguageService.LanguageChanged -= OnLanguageChanged;
            UnhookParentLanguageChangedEvent();
            m_IsLanguageChangedHooked = false;
        }
        #endregion

        #region Callback Events

        private void OnBindingRemoved(BindingEventArgs args)
        {
            FireItemChanged();
        }

        private void OnBindingAdded(BindingEventArgs args)
        {
            FireItemChanged();
        }
        #endregion

        #region ISuppressPropertyChanged Members

        /// <summary>
        /// Lets other screens suppress this item through the interface, as BeginSuppress does for a
        /// parent screen.
        /// </summary>
        bool ISuppressPropertyChanged.IsSuppressed
        {
            get
            {
                return IsNotifyPropertyChangedSuppressed;
            }
        }

        void ISuppressPropertyChanged.Begin()
        {
            BeginSuppressNotifyPropertyChanged();
        }

        void ISuppressPropertyChanged.End()
        {
            EndSuppressNotifyPropertyChanged();
        }

        #endregion

        #region IScreenDesignerProjectItem Members

        bool IScreenDesignerProjectItem.PreloadAtRuntimeStartup
        {
            get
            {
                return PreloadAtRuntimeStartup;
            }
            set
            {
                PreloadAtRuntimeStartup = value;
            }
        }


        bool IScreenDesignerProjectItem.IsPopUp
        {
            get
            {
                return IsPopUp;
            }
            set
            {
                IsPopUp = value;
            }
        }

        bool IScreenDesignerProjectItem.IsShowable
        {
            get
            {
                return IsShowable;
            }
        }

        bool IScreenDesignerProjectItem.IsRenamable
        {
            get
            {
                return IsRenamable;
            }
        }

        bool IScreenDesignerProjectItem.CanBeSavedAsTemplate
        {
            get
            {
                return CanBeSavedAsTemplate;
            }
        }

        bool IScreenDesignerProjectItem.IsExtensionScreen
        {
            get
            {
                return IsExtensionScreen;
            }
        }

        /// <summary>
        /// Same pattern as the other settings: equal values are ignored, and a change raises
        /// PropertyChanged and FireItemChanged.
        /// </summary>
        public virtual System.Nullable<UInt16> ScreenID
        {
            get
            {
                return m_ScreenId;
            }
            set
            {
                if (m_ScreenId == value)
                {
                    return;
                }

                m_ScreenId = value;
                FirePropertyChanged(() => ScreenID);
                FireItemChanged();
            }
        }

        System.Nullable<UInt16> IScreenDesignerProjectItem.ScreenID
        {
            get
            {
                return ScreenID;
            }
            set
            {
                ScreenID = value;
            }
        }

        /// <summary>
        /// The interface event forwards to the protected virtual event, so a derived class that
        /// overrides the accessors also receives interface subscriptions.
        /// </summary>
        event System.EventHandler IScreenDesignerProjectItem.TemplateScreenChanged
        {
            add
            {
                TemplateScreenChanged += value;
            }

            remove
            {
                TemplateScreenChanged -= value;
            }
        }

        protected virtual event System.EventHandler TemplateScreenChanged
        {
            add
            {
                m_TemplateScreenChanged += value;
            }

            remove
            {
                m_TemplateScreenChanged -= value;
            }
        }

        void IScreenDesignerProjectItem.HookupLanguageChangedEvent()
        {
            HookupLanguageChangedEvent();
        }

        void IScreenDesignerProjectItem.UnhookLanguageChangedEvent()
        {
            UnhookLanguageChangedEvent();
        }

        System.Drawing.Image IScreenDesignerProjectItem.RefreshThumbnail()
        {
            return RefreshThumbnail();
        }

        void IScreenDesignerProjectItem.CreateTemplateScreen()
        {
            CreateTemplateScreen();
        }

        void IScreenDesignerProjectItem.CreateProjectTemplateScreen()
        {
            CreateProjectTemplateScreen();
        }

        System.Drawing.Image IScreenDesignerProjectItem.CreateLayeredThumbnailBackground(int width, int height)
        {
            return CreateLayeredThumbnailBackground(width, height, false);
        }

        System.Drawing.Image IScreenDesignerProjectItem.CreateLayeredThumbnailForeground(int width, int height)
        {
            return CreateLayeredThumbnailForeground(width, height, false);
        }

        string[] IScreenDesignerRedundantData.RedundantInstanceNames
        {
            get
            {
                return RedundantInstanceNames;
            }
        }
        #endregion

        #region Method to check if an alias instance is removed

        /// <summary>
        /// A direct cast, so it throws if the root component is not a screen root component.
        /// </summary>
        private IScreenRootComponent GetScreenRootComponent()
        {
            return (IScreenRootComponent)DesignerHost.RootComponent;
        }

        /// <summary>
        /// Fills RedundantInstanceNames before listening, so the names are current even before the
        /// first instance change.
        /// </summary>
        private void HookAliasInstanceChanged()
        {
            UpdateRedundantInstanceNames();
            GetScreenRootComponent().AliasConfiguration.InstanceChanged += OnAliasInstanceChanged;
        }

        private void UnhookAliasInstanceChanged()
        {
            GetScreenRootComponent().AliasConfiguration.InstanceChanged -= OnAliasInstanceChanged;
        }

        private void OnAliasInstanceChanged(object sender, EventArgs e)
        {
            UpdateRedundantInstanceNames();
        }

        private void UpdateRedundantInstanceNames()
        {
            // After there is a change in alias instances, update the current redundant instances present in screen
            AliasInstanceList instances = GetScreenRootComponent().AliasConfiguration.Instances;
            // Takes a snapshot array of instance names; later changes to the alias list reach it
            // only through OnAliasInstanceChanged.
            RedundantInstanceNames = instances.Select(o => o.Name).ToArray();
        }
        #endregion

        #region Project save/load

        protected virtual void Load(string sourcePath, string fileName)
        {
            LoadScreenXaml(sourcePath, fileName);
        }

        protected virtual void Save(string destinationPath, string fileName)
        {
            m_RenderableControlResourcesHelper.Value.CalculateTransparency();

            SaveScreenXaml(destinationPath, fileName);
        }

        /// <summary>
        /// Collects the font files of all font cross-references that have a source name, except the
        /// system font. Distinct removes a file that several references share.
        /// </summary>
        protected virtual string[] GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            List<string> buildFiles = new List<string>();
            foreach (ICrossReferenceItem reference in GetReferences<ICrossReferenceItem>(CrossReferenceTypes.Font.ToString()))
            {
                if (reference.SourceFullName != null)
                {
                    string fontFile = m_FontService.Value.GetFontFile(reference.SourceFullName);
                    if (!IsSystemFont(Path.GetFileName(fontFile)))
                        buildFiles.Add(fontFile);
                }
            }

            return buildFiles.Distinct().ToArray();
        }

        /// <summary>
        /// Deletes the ".xml" file that sits beside the given file name in the given path.
        /// </summary>
        protected virtual void Delete(string path, string fileName)
        {
            string fileToErase = Path.Combine(path, Path.ChangeExtension(fileName, ".xml"));
            ((FileHelperCF)File).Delete(fileToErase);
        }

        /// <summary>
        /// The comparison ignores case, so "SYSTEM.TTF" also counts as the system font.
        /// </summary>
        private bool IsSystemFont(string file)
        {
            return string.Compare("system.ttf", file, true) == 0;
        }

        /// <summary>
        /// The screen is read from the ".xml" sibling: for "Main.abc" in a folder, the file read is
        /// "Main.xml" in that folder. SaveScreenXaml writes the same path.
        /// </summary>
        private void LoadScreenXaml(string sourcePath, string fileName)
        {
            string filePath = Path.Combine(sourcePath, Path.ChangeExtension(fileName, ".xml"));
            ScreenXamlSerializer serializer = new ScreenXamlSerializer(DesignerHost);
            serializer.LoadAndDeserialize(filePath);
        }

        private void SaveScreenXaml(string destinationPath, string fileName)
        {
            string filePath = Path.Combine(destinationPath, Path.ChangeExtension(fileName, ".xml"));
            ScreenXamlSerializer serializer = new ScreenXamlSerializer(DesignerHost);
            serializer.SerializeAndSave(filePath);
        }

        #endregion

        #region Documented in IAdditionalStorage

        void IAdditionalStorage.Load(string sourcePath, string fileName)
        {
            Load(sourcePath, fileName);
        }

        void IAdditionalStorage.Save(string destinationPath, string fileName)
        {
            Save(destinationPath, fileName);
        }

        string[] IAdditionalStorage.GetBuildFiles(string sourcePath, string fileName, TargetPlatform buildTarget)
        {
            return GetBuildFiles(sourcePath, fileName, buildTarget);
        }

        void IAdditionalStorage.Delete(string path, string fileName)
        {
            Delete(path, fileName);
        }

        /// <summary>
        /// These four members return the shared empty array, whatever the target platform.
        /// </summary>
        string[] IAdditionalStorage.GetReferencedAssemblies(TargetPlatform targetCE)
        {
            return SCReferencedAssemblies;
        }

        string[] IAdditionalStorage.GetBuildDirectories(string directoryPath, string filename, TargetPlatform buildTarget)
        {
            return SCReferencedAssemblies;
        }

        string[] IAdditionalStorage.GetFilesToIgnore(string workspacePath, TargetPlatform buildTarget)
        {
            return SCReferencedAssemblies;
        }

        string[] IAdditionalStorage.GetSimulationFiles(TargetPlatform targetCE)
        {
            return SCReferencedAssemblies;
        }

        #endregion

        private TypeReferenceManager CurrentTypeReferenceManager
        {
            get
            {
                if (m_TypeReferenceManager == null)
                {
                    m_TypeReferenceManager = new TypeReferenceManager();
                }

                return m_TypeReferenceManager;
            }
        }

        /// <summary>
        /// References are collected from the current elements before the side file is written next
        /// to the screen file.
        /// </summary>
        protected override void UpdateAndSaveTypeReferenceFile(string directoryPath, string fileName)
        {
            UpdateTypeReferences();

            string typeReferenceFileName = Path.Combine(directoryPath, Path.ChangeExtension(fileName, XamlFileExtension + "." + TypeReferenceManager.DocumentExtension));

            CurrentTypeReferenceManager.Save(typeReferenceFileName);
        }

        /// <summary>
        /// Rebuilds the side file when it is missing, cannot be read, or is older than the current
        /// version, but only if the screen file itself exists. It also rebuilds when any assembly
        /// loaded from the side file no longer exists at its recorded location.
        /// </summary>
        protected override void EnsureTypeReferenceFileExistsAndIsLoaded(string filePath)
        {
            string typeReferenceFileName = Path.ChangeExtension(filePath, XamlFileExtension + "." + TypeReferenceManager.DocumentExtension);

            XDocument document;

            if (!OpenTypeReferenceDocumentAndCheckVersion(typeReferenceFileName, TypeReferenceManager.Version, out document))
            {
                if (((FileHelperCF)File).Exists(filePath))
                {
                    // Uses the item's own FilePath and Filename properties to find the directory
                    // and name, not the filePath argument.
                    UpdateAndSaveTypeReferenceFile(Path.GetDirectoryName(FilePath), Path.GetFileName(Filename));
                }

                return;
            }

            //load the file
            List<IRemoteAssembly> assemblies;

            CurrentTypeReferenceManager.Load(document, out assemblies);

            if ((assemblies != null) && assemblies.Any(i => !((FileHelperCF)File).Exists(i.Location)))
            {
                UpdateAndSaveTypeReferenceFile(Path.GetDirectoryName(FilePath), Path.GetFileName(Filename));
            }
        }

        /// <summary>
        /// Returns false for a missing file, unreadable XML, no root element or no Version
        /// attribute. Otherwise it compares versions: "2.1" against an expected 2.0 passes, while
        /// "1.9" fails.
        /// </summary>
        private bool OpenTypeReferenceDocumentAndCheckVersion(string typeReferenceFileName, Version expectedVersion, out XDocument document)
        {
            document = null;

            if (!((FileHelperCF)File).Exists(typeReferenceFileName))
            {
                return false;
            }

            try
            {
                document = XDocument.Load(typeReferenceFileName);
            }
            catch (XmlException xmlException)
            {
                Log.Error(string.Format("Could not load Type Reference Data because file \"{0}\" is corrupted.Please rename or delete the file if you want to recreate it.", typeReferenceFileName), xmlException);
                return false;
            }

            XElement root = document.Root;

            if (root == null)
            {
                return false;
            }

            var versionAttribute = root.Attribute("Version");

            if (versionAttribute == null)
            {
                return false;
            }

            Version version = new Version(versionAttribute.Value);

            return (version >= expectedVersion);
        }

        /// <summary>
        /// The parent's template is applied here, the item is marked dirty, and only the composite
        /// thumbnail is dropped, since this screen's own layers are unchanged. Listeners further
        /// down the chain are then notified.
        /// </summary>
        private void OnParentScreenChanged(object sender, EventArgs e)
        {
            UpdateTemplateScreen(sender as IProjectItem);
            SetAndFireDirtyIfNotAlready();
            DisposeThumbnails(true);
            FireTemplateScreenChanged();
        }

        /// <summary>
        /// Nothing happens when the sender is null or already is this screen's template. Otherwise
        /// a new template object is made that keeps the current render mode, or uses Rotating when
        /// there was no template, and it is applied to the designer.
        /// </summary>
        private void UpdateTemplateScreen(IProjectItem templateScreenItem)
        {
            if (templateScreenItem == null)
            {
                return;
            }

            if (templateScreenItem.Name == DependentUpon)
            {
                return;
            }

            TemplateScreen = new Peldevio.ApplicationFramework.Controls.Screen.TemplateScreen(templateScreenItem.Name,
                                                                                         TemplateScreen != null ? TemplateScreen.RenderMode : RenderModes.Rotating);

            ApplyTemplateScreen(templateScreenItem.Name);
        }

        /// <summary>
        /// An unloaded screen is loaded just long enough to set the template on its window, then
        /// saved and unloaded again. A screen that was already loaded stays loaded and is not
        /// saved.
        /// </summary>
        private void ApplyTemplateScreen(String templatepath)
        {
            bool mustUnload = false;

            if (!IsLoaded)
            {
                mustUnload = true;
                Load();
            }

            ((IScreen)ScreenRootDesigner.ScreenWindow).TemplateScreen = new Peldevio.ApplicationFramework.Controls.Screen.TemplateScreen(templatepath, ((IScreen)ScreenRootDesigner.ScreenWindow).TemplateScreen.RenderMode);

            if (mustUnload)
            {
                Save();

                Unload();
            }
        }

        /// <summary>
        /// Updates only providers that do not support unpersisted validation; the others are
        /// checked through ValidateUnpersistedCrossReferences.
        /// </summary>
        protected override void UpdateCrossReferences()
        {
            CrossReferenceStorage crossReferenceStorage = m_CrossReferenceStorage.Value;
            crossReferenceStorage.UpdateReferences(i => i.SupportsUnpersistedValidation == false);
        }

        /// <summary>
        /// The cross-reference targets are every designer element, the screen window, and a
        /// descriptor pairing the screen's alias configuration with its name.
        /// </summary>
        protected override IEnumerable GetTargets()
        {
            List<Object> targets = new List<object>();

            targets.AddRange(ScreenRootDesigner.Elements);

            targets.Add(ScreenRootDesigner.ScreenWindow as FrameworkElement);

            Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen screen = (Peldevio.ApplicationFramework.Tools.Screen.ScreenDesign.Screen)DesignerHost.RootComponent;

            AliasDescriptor aliasDescriptor = new AliasDescriptor()
            {
                AliasConfiguration = screen.AliasConfiguration,
                OwnerScreenName = screen.Name
            };

            targets.Add(aliasDescriptor);

            return targets;
        }

        /// <summary>
        /// Carries a screen's alias configuration and owner name together as one cross-reference
        /// target for GetTargets.
        /// </summary>
        public class AliasDescriptor
        {
            public IAliasConfiguration AliasConfiguration { get; set; }
            public string OwnerScreenName { get; set; }
        }
    }
}
