/*
 * Manages one project item backed by a designer document. It creates the document and its designer
 * host on demand, loads them from the saved file or from a newer temporary copy, shows them in a
 * document window with a design pane and editor panes, and saves them back along with generated
 * code, cross references, type references and resources. Loading runs through EnsureLoaded, Load
 * and InitNew, and each ends by setting IsLoaded, whose setter registers the after-load services
 * once the project has finished loading too. The IsLoading, IsUnloading and IsSaving flags let
 * Load, Unload and Save switch steps on or off in each other's paths. Renaming applies its steps
 * in a fixed order and undoes the completed ones in reverse on an ArgumentException.
 */
#region Using Directives

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using System.Windows.Media;
using System.Windows.Threading;
using Core.Api.CrossReference;
using Core.Api.CrossReference.Storage;
using Core.Api.Feature;
using Core.Api.GlobalReference;
using Core.Api.ProjectOutput;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Component.Api.ComponentModel;
using Core.Component.Api.Design;
using Core.Component.Api.Instantiation;
using Core.Component.Engine.Design;
using IDesignerWindow = Core.Component.Engine.Design.IDesignerWindow;
using IDesignerDocument = Core.Component.Engine.Design.IDesignerDocument;
using log4net;
using Peldevio.ApplicationFramework.Attributes;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Common.Graphics;
using Peldevio.ApplicationFramework.Common.Ide;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.Designer;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Build;
using Peldevio.ApplicationFramework.Interfaces.WindowManagement;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Design;
using Peldevio.ApplicationFramework.Tools.ImportExport;
using Peldevio.ApplicationFramework.Tools.MultiLanguage;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.Recipe.CrossReference;
using Peldevio.ApplicationFramework.Tools.Script.Editor;
using Peldevio.ApplicationFramework.Tools.ScriptModule.Features;
using Stopwatch = Peldevio.ApplicationFramework.Common.Utilities.Stopwatch;
using Peldevio.ApplicationFramework.Controls.Commands;

#endregion

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// Project item whose content is a designer document hosted in an IPeldevioDesignerHost. It
    /// also serves the document as a compile unit, script owner and cross reference source by
    /// forwarding those interfaces to its protected virtual members.
    /// </summary>
    [DebuggerDisplay("DPI: {Name}, Loaded: {IsLoaded}, IsDirty: {IsDirty}")]
    public class DesignerProjectItem : ProjectItem, IDesignerProjectItem, ICompileUnit, IScriptOwner, ICrossReferenceItemSourceInternal,
        ICrossReferenceItemSource, IErrorFocusable
    {
        #region Methods

        /// <summary>
        /// Leaves m_DesignerType unset; it has to be filled through DesignerTypeName before any
        /// type-based member is used, and until then IsInvalid reports true.
        /// </summary>
        public DesignerProjectItem() : base()
        {
            m_CrossReferenceStorage = CreateCrossReferenceStorage();
        }

        /// <summary>
        /// The designer type decides the base name, icon, fonts, root designer, deletability and
        /// visibility of the item.
        /// </summary>
        public DesignerProjectItem(string name, Type designerType) : base(name)
        {
            m_DesignerType = designerType;
            // Field initializers run before the constructor body and none is declared for this
            // field, so the storage is always still empty here and is created exactly once per
            // instance.
            Assert.IsNull(m_CrossReferenceStorage, "Cross reference storage is already created.");
            m_CrossReferenceStorage = CreateCrossReferenceStorage();
        }

        #endregion

        #region Fields, Constants

        /// <summary>
        /// One logger shared by all instances; it records load and init messages and IO errors
        /// while deleting files.
        /// </summary>
        private static readonly ILog ms_Log = LogManager.GetLogger(typeof(DesignerProjectItem));

        /// <summary>
        /// The real designer host, taken from the document in CreateDesignerDocument. It stays null
        /// until the item is loaded or created, and members that use it directly need that to have
        /// happened first.
        /// </summary>
        protected IPeldevioDesignerHost m_DesignerHost;
        /// <summary>
        /// Last pane reported by the window's PaneShown event; it decides which pane is deactivated
        /// next and which control receives error focus.
        /// </summary>
        protected IPane m_ActivePane;
        /// <summary>
        /// Editor panes of the open window, keyed by editor name and rebuilt each time
        /// AddDesignerWindowContent runs.
        /// </summary>
        protected Dictionary<string, IDesignerEditor> m_DesignerEditors;
        protected DirectoryHelper m_DirectoryHelper;
        protected FileHelper m_FileHelper;
        /// <summary>
        /// Lazy, so the CrossReferenceStorage and its service lookup are built on first use rather
        /// than during construction; Reinitialize swaps in a fresh Lazy.
        /// </summary>
        protected Lazy<CrossReferenceStorage> m_CrossReferenceStorage;

        /// <summary>
        /// One instance per item, registered on the host as ITypeResolutionService before every
        /// load.
        /// </summary>
        readonly SampleTypeResolutionService m_SampleTypeResolutionService = new SampleTypeResolutionService();
        Type m_DesignerType;
        Type m_RootDesignerType;
        ITypeListService m_TypeListService;
        /// <summary>
        /// Cached result of the type list lookup in IsDeletable; null means no matching designer
        /// was found yet, so the lookup runs again.
        /// </summary>
        bool? m_IsDeletableValue;
        /// <summary>
        /// Proxy over this item, handed out as DesignerHost; unlike m_DesignerHost it exists before
        /// the item is loaded.
        /// </summary>
        IPeldevioDesignerHost m_DesignerHostProxy;
        /// <summary>
        /// Cached proxy over DesignerHost, exposed as ContainedObject.
        /// </summary>
        object m_ContainedObject;
        ILoadOnDemandService m_LoadOnDemandService;
        /// <summary>
        /// Set only after a temporary save succeeds, and used by Load and Save to pick up the newer
        /// temporary copy.
        /// </summary>
        string m_TemporaryFilePath;
        CommandFacade m_CommandFacade;
        DataItemUsageCounter m_DataItemUsageCounter;
        ProjectSizeToolStripLabel m_ProjectSizeToolStripLabel;
        bool m_IsLoaded;
        /// <summary>
        /// Null until an activation starts and again after each unload, false while
        /// ActivateDesigner is still running and true once it completes.
        /// </summary>
        bool? m_IsActivated;
        /// <summary>
        /// Ensures OnProjectLoadedAndProjectItemLoaded runs once per load; OnUnload clears it so
        /// the next load runs it again.
        /// </summary>
        bool m_ItemLoadedCalled;
        INameCreationService m_NameCreationService;
        string m_FontIcon;
        string m_FontFamilyBaseUriString;
        string m_FontFamilyName;
        /// <summary>
        /// Set by SetAllDirty so that the next Save loads an unloaded designer and writes it even
        /// when no newer temporary file exists.
        /// </summary>
        bool m_IsLoadForSaveRequested;
        /// <summary>
        /// Set when validation of unpersisted cross references fails during a save; while set,
        /// ResetDirty keeps the item dirty.
        /// </summary>
        bool m_ResetDirtyBlocked;

        /// <summary>
        /// One bit per rename step finished in RenameDesigner, so that the catch block undoes
        /// exactly those steps. Each value is a distinct power of two; SaveInfo marks the physical
        /// file rename and DependencyNames marks the base name change.
        /// </summary>
        [Flags]
        private enum RenameState
        {
            Initial = 0,
            Document = 1,
            RootComponent = 2,
            Window = 4,
            SaveInfo = 8,
            StartupScreen = 16,
            ScriptOwner = 32,
            DependencyNames = 64,
        }

        #endregion

        #region Properties

        /// <summary>
        /// Exposes the per-item type resolution service that RegisterLocalServicesBeforeLoad puts
        /// on the host.
        /// </summary>
        internal SampleTypeResolutionService SampleTypeResolutionService => m_SampleTypeResolutionService;

        /// <summary>
        /// Takes the shared CommandFacade instance on first access and keeps that reference
        /// afterwards.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public CommandFacade CommandFacade
        {
            get
            {
                if (m_CommandFacade == null)
                {
                    m_CommandFacade = CommandFacade.Instance;
                }

                return m_CommandFacade;
            }
        }

        /// <summary>
        /// True only inside Load(string), so a nested Load call during document loading returns at
        /// once.
        /// </summary>
        protected bool IsLoading { get; private set; }

        /// <summary>
        /// True only while Unload runs OnUnload; TrySave then skips code, cross reference, type
        /// reference and resource generation and lets invalid cross references be resolved.
        /// </summary>
        protected bool IsUnloading { get; private set; }

        /// <summary>
        /// Set for the duration of Save so that SaveTempFiles does not write a temporary copy in
        /// the middle of a real save.
        /// </summary>
        protected bool IsSaving { get; private set; }

        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IDocumentWindow DesignerWindow { get; protected set; }

        /// <summary>
        /// Round-trips the designer type by assembly-qualified name; Type.GetType returns null for
        /// a name it cannot resolve, which leaves the item reporting IsInvalid.
        /// </summary>
        public string DesignerTypeName
        {
            get
            {
                return m_DesignerType.AssemblyQualifiedName;
            }
            set
            {
                m_DesignerType = Type.GetType(value);
            }
        }

        public IDesignerDocument DesignerDocument { get; protected set; }

        /// <summary>
        /// Reading the real host triggers Init, which loads the designer or creates a new one,
        /// whenever no host exists yet, so this getter can cause a full load.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public IPeldevioDesignerHost DesignerHostInternal
        {
            get
            {
                if (m_DesignerHost == null)
                {
                    Init();
                }

                return m_DesignerHost;
            }
            protected set
            {
                m_DesignerHost = value;
            }
        }

        /// <summary>
        /// While no project is open the name is stored directly with no validation, progress task
        /// or rename of files; once a project is open every change goes through ChangeName.
        /// </summary>
        public override string Name
        {
            get
            {
                return base.Name;
            }
            set
            {
                if (!ProjectManager.IsProjectOpen)
                {
                    base.Name = value;
                    return;
                }

                ChangeName(value, true);
            }
        }

        private bool IsLoadForSaveRequested
        {
            get
            {
                return m_IsLoadForSaveRequested;
            }
            set
            {
                m_IsLoadForSaveRequested = value;
            }
        }

        /// <summary>
        /// Built once over DesignerHost, which is itself a proxy over this item, so ContainedObject
        /// can be obtained without loading the designer.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public override object ContainedObject
        {
            get
            {
                if (m_ContainedObject == null)
                {
                    m_ContainedObject = ContainedObjectProxy.GetTransparentProxy(DesignerHost);
                }

                return m_ContainedObject;
            }
        }

        /// <summary>
        /// Default instance name used for the item, derived from the designer type by
        /// GetBaseNameFromType.
        /// </summary>
        protected virtual string BaseName
        {
            get
            {
                return GetBaseNameFromType(m_DesignerType);
            }
        }

        /// <summary>
        /// The font values below are read from designer metadata and cached; an empty or whitespace
        /// result is not cached, so the metadata is queried again on the next read.
        /// </summary>
        protected string FontFamilyBaseUriString
        {
            get
            {
                if (string.IsNullOrWhiteSpace(m_FontFamilyBaseUriString))
                {
                    m_FontFamilyBaseUriString = DesignerMetadata.GetDesignerFontFamilyBaseUriStringFromType(m_DesignerType);
                }

                return m_FontFamilyBaseUriString;
            }
        }

        protected string FontFamilyName
        {
            get
            {
                if (string.IsNullOrWhiteSpace(m_FontFamilyName))
                {
                    m_FontFamilyName = DesignerMetadata.GetDesignerFontFamilyNameFromType(m_DesignerType);
                }

                return m_FontFamilyName;
            }
        }

        protected string FontIcon
        {
            get
            {
                if (string.IsNullOrWhiteSpace(m_FontIcon))
                {
                    m_FontIcon = DesignerMetadata.GetDesignerFontIconFromType(m_DesignerType);
                }

                return m_FontIcon;
            }
        }

        /// <summary>
        /// Resolved from the PeldevioDesignerAttribute on the designer type, including inherited
        /// attributes, and cached after the first successful lookup.
        /// </summary>
        protected virtual Type RootDesignerType
        {
            get
            {
                if (m_RootDesignerType == null)
                {
                    var fromAttribute = DesignerType
                        .GetCustomAttributes(typeof(PeldevioDesignerAttribute), true)
                        .OfType<PeldevioDesignerAttribute>()
                        .FirstOrDefault();

                    // Without the attribute nothing is cached, so the reflection runs again on
                    // every read and callers get null.
                    if (fromAttribute == null)
                    {
                        return null;
                    }

                    m_RootDesignerType = Type.GetType(fromAttribute.DesignerTypeName);
                }

                return m_RootDesignerType;
            }
        }

        protected virtual Type DesignerType
        {
            get
            {
                return m_DesignerType;
            }
        }

        /// <summary>
        /// Returns a proxy over this item instead of the real host, so callers get a host object
        /// even while the designer is not loaded; a subclass or caller can replace it through the
        /// setter.
        /// </summary>
        protected internal virtual IPeldevioDesignerHost DesignerHost
        {
            protected get
            {
                if (m_DesignerHostProxy == null)
                {
                    m_DesignerHostProxy = (IPeldevioDesignerHost)(DesignerHostProxy.GetTransparentProxy(this));
                }

                return m_DesignerHostProxy;
            }
            set
            {
                m_DesignerHostProxy = value;
            }
        }

        /// <summary>
        /// Setting the same value again does nothing; a real change runs
        /// HandleProjectLoadedAndDesignerLoaded, which registers the after-load services when the
        /// item becomes loaded.
        /// </summary>
        protected bool IsLoaded
        {
            get
            {
                return m_IsLoaded;
            }
            set
            {
                if (value == m_IsLoaded)
                {
                    return;
                }

                m_IsLoaded = value;
                HandleProjectLoadedAndDesignerLoaded();
            }
        }

        /// <summary>
        /// Subclasses return true to make IDesignerProjectItem.ForceSaveUponRename report that a
        /// rename needs a save.
        /// </summary>
        protected virtual bool ForceSaveUponRename
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Null unless the document's view is an IDesignerWindow whose designer view implements
        /// IDesignerViewUI.
        /// </summary>
        protected virtual IDesignerViewUI DesignerViewUI
        {
            get
            {
                return (DesignerDocument?.View as IDesignerWindow)?.DesignerView as IDesignerViewUI;
            }
        }

        /// <summary>
        /// Default thumbnail edge length reported through IDesignerProjectItem.ThumbnailSize.
        /// </summary>
        protected virtual int ThumbnailSize
        {
            get
            {
                return 64;
            }
        }

        /// <summary>
        /// Queried from the real host, so it can only be used once the item is loaded.
        /// </summary>
        protected virtual IEventBindingService EventBindingService
        {
            get
            {
                return m_DesignerHost.GetService(typeof(IEventBindingService)) as IEventBindingService;
            }
        }

        /// <summary>
        /// Fetched from the global service container on first use and cached; the setter lets a
        /// different service be injected.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public ILoadOnDemandService LoadOnDemandService
        {
            get
            {
                if (m_LoadOnDemandService == null)
                {
                    m_LoadOnDemandService = ServiceContainerCF.GetService<ILoadOnDemandService> ();
                }

                return m_LoadOnDemandService;
            }
            set
            {
                m_LoadOnDemandService = value;
            }
        }

        /// <summary>
        /// A null lookup result is not stored, so the service is requested again until one is
        /// registered.
        /// </summary>
        private INameCreationService NameCreationService
        {
            get
            {
                return  m_NameCreationService ?? (m_NameCreationService = GetServiceSafe<INameCreationService>());
            }
        }

        /// <summary>
        /// For example an item named Screen1 yields Screen1.designerProjectItem.cs;
        /// GetVersionedFiles looks for this name in the item's folder.
        /// </summary>
        protected virtual string ScriptFile
        {
            get
            {
                return Name + ".designerProjectItem.cs";
            }
        }

        /// <summary>
        /// Reads return null while no document exists; writes assume a document is present.
        /// </summary>
        protected virtual string ScriptText
        {
            get
            {
                return DesignerDocument?.ScriptText;
            }
            set
            {
                // Assigning an unchanged text returns here, so no ItemChanged notification is
                // raised for it.
                if (DesignerDocument.ScriptText == value)
                {
                    return;
                }

                DesignerDocument.ScriptText = value;
                FireItemChanged();
            }
        }

        /// <summary>
        /// Base items contribute no resource files to compilation; subclasses override this.
        /// </summary>
        protected virtual string[] ResourceFiles
        {
            get
            {
                return new string[0];
            }
        }

        private bool IsTempFileNewerThanDesignerFile
        {
            get
            {
                return IsTempFileNewer(FilePath, m_TemporaryFilePath);
            }
        }

        /// <summary>
        /// Deletable only when the type list marks this designer type as deletable and IsEnabled
        /// holds.
        /// </summary>
        protected virtual bool IsDeletable
        {
            get
            {
                // Scans the registered designers for an entry with exactly this designer type and
                // caches its Deletable flag; if nothing matches the cache stays empty and the scan
                // runs again on the next read.
                if (!m_IsDeletableValue.HasValue && TypeListService != null)
                {
                    foreach (var designerInfo in TypeListService.GetDesigners())
                    {
                        if (designerInfo.Type.Equals(DesignerType))
                        {
                            m_IsDeletableValue = designerInfo.Metadata.Deletable;
                            break;
                        }
                    }
                }

                // With no cached value the item counts as not deletable.
                bool isDeletable = false;
                if (m_IsDeletableValue.HasValue)
                {
                    isDeletable = m_IsDeletableValue.Value;
                }

                if (!isDeletable)
                {
                    return false;
                }

                return IsEnabled;
            }
        }

        /// <summary>
        /// Items that are not protectable are always enabled; protectable ones ask the protection
        /// service.
        /// </summary>
        protected virtual bool IsEnabled
        {
            get
            {
                var protectableItem = ContainedObject as IProtectableItem;
                if (protectableItem == null)
                {
                    return true;
                }

                return ServiceContainerCF.GetService<IProtectableItemServiceIde>().IsEnabled(protectableItem);
            }
        }

        /// <summary>
        /// As with NameCreationService, a null result is not cached, so the lookup repeats.
        /// </summary>
        private ITypeListService TypeListService
        {
            get
            {
                return m_TypeListService ?? (m_TypeListService = GetServiceSafe<ITypeListService>());
            }
        }

        /// <summary>
        /// Null before the real host exists; afterwards whatever the host has registered, normally
        /// the ScriptEditorService added before load.
        /// </summary>
        private IScriptEditorService ScriptEditorService
        {
            get
            {
                return (m_DesignerHost == null) ? null : m_DesignerHost.GetService(typeof(IScriptEditorService)) as IScriptEditorService;
            }
        }

        /// <summary>
        /// Base items reference no extra assemblies; subclasses override this for compilation.
        /// </summary>
        protected virtual IEnumerable<IRemoteAssembly> ReferencedAssemblies
        {
            get
            {
                return new RemoteAssembly[0];
            }
        }

        /// <summary>
        /// Created on first use and reused afterwards.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected DirectoryHelper DirectoryHelper
        {
            get
            {
                if (m_DirectoryHelper == null)
                {
                    m_DirectoryHelper = new DirectoryHelper();
                }

                return m_DirectoryHelper;
            }
        }

        /// <summary>
        /// Named File, so inside this class File means this FileHelper rather than System.IO.File;
        /// the stream methods write System.IO.File in full when they need the framework type.
        /// </summary>
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        protected FileHelper File
        {
            get
            {
                if (m_FileHelper == null)
                {
                    m_FileHelper = new FileHelper();
                }

                return m_FileHelper;
            }
        }

        #endregion

        #region EventHandling

        public event EventHandler ScriptTextChanged;

        /// <summary>
        /// Re-raises the document's script text change with this item as sender and empty
        /// arguments, so subscribers never see the document itself.
        /// </summary>
        private void OnScriptTextChanged(object o, EventArgs e)
        {
            EventHandler handler = ScriptTextChanged;
            if (handler == null)
            {
                return;
            }

            handler(this, EventArgs.Empty);
        }

        #endregion

        #region Renaming

        /// <summary>
        /// Validates the new name, then runs DoRename inside a progress task. Renaming to the
        /// current name does nothing.
        /// </summary>
        private void ChangeName(string name, bool renamePhysicalFiles)
        {
            if (Name == name)
            {
                return;
            }

            // An empty name is rejected before validation with an ArgumentNullException.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException(nameof(name), TextsIde.NameCannotBeNullOrEmpty + ".");
            }

            string errorMessage = null;
            // The name creation service decides validity and supplies the message; the message is
            // carried both in the outer text and in the inner exception.
            if (!NameCreationService.IsValidFileName(name, ref errorMessage))
            {
                throw new Exception(
                    TextsIde.DesignerProjectItem_InvalidName + " \"" + name + "\". " + errorMessage,
                    new Exception(errorMessage));
            }

            // The first naming of a new item has no previous name, and that fact is passed to the
            // progress task together with the text.
            bool hasPreviousName = !string.IsNullOrEmpty(Name);

            string description = string.Format(TextsIde.RenamingProgressDescription, Name, name);
            InformationProgressManager.ExecuteTask(
                hasPreviousName,
                description,
                DoRename,
                name, renamePhysicalFiles);
        }

        /// <summary>
        /// Re-applies the current Name to the document, root component, window, files, startup
        /// screen and script comment after dependent names were changed from oldName.
        /// </summary>
        public void EnsureDepencencyNamesMatchDesignerName(string oldName, bool renamePhysicalFiles)
        {
            RenameDesigner(oldName, Name, renamePhysicalFiles);
        }

        /// <summary>
        /// Checks uniqueness, then raises renaming, renames, and raises changed, object changed and
        /// renamed notifications in that order; a failed check throws before any event fires or any
        /// state changes.
        /// </summary>
        private void DoRename(string newName, bool renamePhysicalFiles)
        {
            // Items without a parent are not checked for duplicates or a clash with the project
            // name.
            if (Parent != null)
            {
                CheckForDuplicateComponentName(newName);
                CheckIfNameIsSameAsProjectName(newName);
            }

            FireItemRenaming();

            RenameDesigner(Name, newName, renamePhysicalFiles);

            FireItemChanged();
            NotifyObjectChanged();
            FireItemRenamed();
        }

        /// <summary>
        /// Designer types that allow several instances are shown by item name; single-instance
        /// types are shown by the function display name from their metadata.
        /// </summary>
        private string GetDisplayName()
        {
            if (TypeListService.IsMultipleInstancesSupported(DesignerType))
            {
                return Name;
            }

            return DesignerMetadata.GetFunctionDisplayNameFromType(DesignerType);
        }

        /// <summary>
        /// Passes true, whereas FireProjectChanged passes false for the same notification.
        /// </summary>
        private static void NotifyObjectChanged()
        {
            var notificationService = ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
            if (notificationService == null)
            {
                return;
            }

            notificationService.NotifyObjectChanged(true);
        }

        /// <summary>
        /// Hook for subclasses that keep extra files named after the item; the base item has none
        /// to rename.
        /// </summary>
        protected virtual void RenameDesignerProjectItemFiles(string oldName, string newName)
        {
        }

        /// <summary>
        /// Applies each rename step and records it in renameState. If a step throws an
        /// ArgumentException, the recorded steps are undone in reverse order with the old name and
        /// the exception is rethrown; any other exception type leaves the finished steps in place.
        /// </summary>
        public void RenameDesigner(string oldName, string newName, bool renamePhysicalFiles)
        {
            RenameState renameState = RenameState.Initial;

            try
            {
                // Changed first so that everything after it sees the new name; the DependencyNames
                // bit records that it must be restored.
                base.Name = newName;
                renameState |= RenameState.DependencyNames;

                ChangeDesignerDocumentName(newName);
                renameState |= RenameState.Document;

                ChangeRootComponent(newName);
                renameState |= RenameState.RootComponent;

                ChangeDocumentName(newName);
                renameState |= RenameState.Window;

                // Files are renamed only on request; without it the SaveInfo bit stays clear and
                // nothing on disk is touched during rollback.
                if (renamePhysicalFiles)
                {
                    RenameDesignerProjectItemFiles(oldName, newName);
                    renameState |= RenameState.SaveInfo;
                }

                ChangeProjectStartupScreen(oldName, newName);
                renameState |= RenameState.StartupScreen;

                ChangeScriptTextComment(oldName, newName);
                renameState |= RenameState.ScriptOwner;
            }
            catch (ArgumentException)
            {
                // Example: if ChangeProjectStartupScreen throws with renamePhysicalFiles false,
                // the state holds DependencyNames, Document, RootComponent and Window, so the
                // window, root component, document and base name are set back to oldName, while
                // the file rename and script comment undo are skipped.
                if ((renameState & RenameState.ScriptOwner) == RenameState.ScriptOwner)
                {
                    ChangeScriptTextComment(newName, oldName);
                }

                if ((renameState & RenameState.StartupScreen) == RenameState.StartupScreen)
                {
                    ChangeProjectStartupScreen(newName, oldName);
                }

                if ((renameState & RenameState.SaveInfo) == RenameState.SaveInfo)
                {
                    RenameDesignerProjectItemFiles(newName, oldName);
                }

                if ((renameState & RenameState.Window) == RenameState.Window)
                {
                    ChangeDocumentName(oldName);
                }

                if ((renameState & RenameState.RootComponent) == RenameState.RootComponent)
                {
                    ChangeRootComponent(oldName);
                }

                if ((renameState & RenameState.Document) == RenameState.Document)
                {
                    ChangeDesignerDocumentName(oldName);
                }

                if ((renameState & RenameState.DependencyNames) == RenameState.DependencyNames)
                {
                    base.Name = oldName;
                }

                // Rethrown so that DoRename stops before raising its changed and renamed events.
                throw;
            }

            // A first-time name has no old file, so only real renames save under the new name and
            // then delete the files stored under the old one.
            if (!string.IsNullOrEmpty(oldName))
            {
                Save();

                if (renamePhysicalFiles)
                {
                    DeleteOldFile(oldName);
                }
            }
        }

        /// <summary>
        /// Does nothing when there is no script text, no script editor service or no old name.
        /// Otherwise it replaces the old name in the script text and pushes the result into the
        /// open script editor.
        /// </summary>
        private void ChangeScriptTextComment(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(ScriptText) || ScriptEditorService == null)
            {
                return;
            }

            // An empty old name would match at every position, so the first naming of an item
            // leaves the script untouched.
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            var regex = new Regex(
                $@"([\/*|\/\/])(.*){oldName}");

            ScriptText = regex.Replace(ScriptText, @"$1$2" + newName);
            ScriptEditorService.ScriptEditor.ScriptText = ScriptText;
        }

        /// <summary>
        /// Moves the project's startup screen setting to the new name only when it pointed at the
        /// old one and a project is open.
        /// </summary>
        private void ChangeProjectStartupScreen(string oldName, string newName)
        {
            if (string.IsNullOrEmpty(oldName))
            {
                return;
            }

            if (!ProjectManager.IsProjectOpen)
            {
                return;
            }

            if (ProjectManager.Project.StartupScreen == oldName)
            {
                ProjectManager.Project.StartupScreen = newName;
            }
        }

        /// <summary>
        /// Each of the following name helpers silently skips an object that does not exist yet, so
        /// renaming works on an unloaded item.
        /// </summary>
        private void ChangeDesignerDocumentName(string name)
        {
            if (DesignerDocument == null)
            {
                return;
            }

            DesignerDocument.Name = name;
        }

        /// <summary>
        /// Only a root component of type RootComponent on a loaded host is renamed.
        /// </summary>
        private void ChangeRootComponent(string name)
        {
            var host = m_DesignerHost as IDesignerHost;

            var rootComponent = host?.RootComponent as RootComponent;
            if (rootComponent == null)
            {
                return;
            }

            rootComponent.Name = name;
        }

        /// <summary>
        /// The window's title and name are both kept equal to the item name.
        /// </summary>
        private void ChangeDocumentName(string name)
        {
            if (DesignerWindow == null)
            {
                return;
            }

            DesignerWindow.Title = name;
            DesignerWindow.Name = name;
        }

        #endregion

        #region Overrides

        /// <summary>
        /// Marks the item so that the next Save loads the designer even when it is unloaded, which
        /// makes the dirty state actually get written.
        /// </summary>
        protected override void SetAllDirty()
        {
            IsLoadForSaveRequested = true;

            base.SetAllDirty();
        }

        /// <summary>
        /// Closes the item first so its window and document are released before the designer files
        /// and temporary copies are removed from disk.
        /// </summary>
        protected override void Delete()
        {
            ((IProjectItem)this).Close();

            DeleteDesignerFiles();
            DeleteTemporaryFiles();

            base.Delete();
        }

        /// <summary>
        /// Removes what was stored under the old name after a rename: additional storage files, the
        /// document file with the item's extension, and any other file sharing the old base name.
        /// </summary>
        private void DeleteOldFile(string oldName)
        {
            // The item itself may implement IAdditional storage handling; otherwise the host's
            // root component is asked, which needs the real host to exist.
            var additionalStorage = this as IAdditionalStorage ?? ((IDesignerHost)m_DesignerHost).RootComponent as IAdditionalStorage;
            if (additionalStorage != null)
            {
                additionalStorage.Delete(Path.GetDirectoryName(Path.GetFullPath(FilePath)), oldName);
            }

            DesignerDocument.Delete(Path.Combine(FolderPath, Path.ChangeExtension(oldName, FileExtension)));

            DeleteDesignerProjectItemFiles(oldName);
        }

        /// <summary>
        /// Deletes every file in the item folder that shares the current file's base name.
        /// </summary>
        private void DeleteDesignerFiles()
        {
            DeleteDesignerProjectItemFiles(Filename);
        }

        /// <summary>
        /// Deletes every top-level file in FolderPath whose name is filename with any extension,
        /// e.g. Screen1.xml gives the pattern Screen1.* and matches Screen1.xml and
        /// Screen1.designerProjectItem.cs.
        /// </summary>
        protected virtual void DeleteDesignerProjectItemFiles(string filename)
        {
            try
            {
                string[] files = DirectoryHelper.GetFiles(
                    FolderPath,
                    Path.ChangeExtension(filename, "*"), 
                    SearchOption.TopDirectoryOnly);

                // Because the loop sits inside the try, the first IOException is logged and the
                // remaining files are left on disk.
                for (int i = 0; i < files.Length; i++)
                {
                    var file = files[i];
                    File.Delete(file);
                }
            }
            catch (IOException e)
            {
                ms_Log.Error(e);
            }
        }

        /// <summary>
        /// Temporary copy of the item, named like the real file but placed in the current target's
        /// temporary folder.
        /// </summary>
        string TemporaryFilePath => Path.Combine(TemporaryFolderPath, Filename);

        /// <summary>
        /// Empty when no target service is available, in which case Path.Combine leaves temporary
        /// paths as bare file names.
        /// </summary>
        protected string TemporaryFolderPath
        {
            get
            {
                var targetService = GetServiceSafe<ITargetService>();
                if (targetService == null)
                {
                    return string.Empty;
                }

                return targetService.CurrentTargetInfo.TempPath;
            }
        }

        /// <summary>
        /// Throws ArgumentException when the global reference service already knows a designer with
        /// this name; without that service no check is made.
        /// </summary>
        private static void CheckForDuplicateComponentName(string newName)
        {
            var globalReferenceService = GetServiceSafe<IGlobalReferenceService>();
            if (globalReferenceService == null)
            {
                return;
            }

            // Designer names are stored in the global reference service under the prefix
            // DesignerName: followed by the name.
            if (!globalReferenceService.Exists("DesignerName: " + newName))
            {
                return;
            }

            throw new ArgumentException(TextsIde.DuplicateComponentName);
        }

        /// <summary>
        /// Rejects a name equal to the project name, ignoring case; with no project manager or no
        /// open project nothing is checked.
        /// </summary>
        public static void CheckIfNameIsSameAsProjectName(string name)
        {
            var projectManager = ServiceContainerCF.GetService<IProjectManager>();
            if (projectManager == null)
            {
                return;
            }

            if (projectManager.Project == null)
            {
                return;
            }

            // For example a project named Main rejects an item named MAIN.
            if (string.Equals(name, projectManager.Project.Name, StringComparison.OrdinalIgnoreCase))
            {
                throw new ArgumentException(string.Format(TextsIde.NameNotUnique, name));
            }
        }

        /// <summary>
        /// Copies the root component's site name and the root component's runtime type back onto
        /// the item, so it requires the real host to be loaded. Setting Name here goes through the
        /// rename path when a project is open.
        /// </summary>
        public void UpdateNameAndDesignerTypeFromBase()
        {
            Name = ((IDesignerHost)m_DesignerHost).RootComponent.Site.Name;
            DesignerTypeName = ((IDesignerHost)m_DesignerHost).RootComponent.GetType().AssemblyQualifiedName;
        }

        /// <summary>
        /// Raises the object notification with false; nothing happens when the notification service
        /// is missing.
        /// </summary>
        public void FireProjectChanged()
        {
            var notificationService = ServiceContainerCF.GetServiceSafe<IObjectNotificationService>();
            if (notificationService == null)
            {
                return;
            }

            notificationService.NotifyObjectChanged(false);
        }

        /// <summary>
        /// Uses the DefaultInstanceName of the first DesignerRuntimeInstantiationAttribute when it
        /// is set, otherwise the type's own name; a null type throws.
        /// </summary>
        public static string GetBaseNameFromType(Type type)
        {
            if (type != null)
            {
                var runtimeInstantiationAttributes = type.GetCustomAttributes(typeof(DesignerRuntimeInstantiationAttribute), true) as DesignerRuntimeInstantiationAttribute[];

                if (runtimeInstantiationAttributes == null || !runtimeInstantiationAttributes.Any())
                {
                    return type.Name;
                }

                var runtimeInstantiationAttribute = runtimeInstantiationAttributes.First();

                if (!string.IsNullOrEmpty(runtimeInstantiationAttribute.DefaultInstanceName))
                {
                    return runtimeInstantiationAttribute.DefaultInstanceName;
                }

                return type.Name;
            }

            throw new Exception("Has to be a designertype.");
        }

        /// <summary>
        /// Group names come from designer metadata; a null type throws ArgumentNullException.
        /// </summary>
        public static string GetGroupNameFromType(Type type)
        {
            if (type == null)
            {
                throw new ArgumentNullException(TextsIde.Type);
            }

            return DesignerMetadata.GetDesignerGroupFromType(type);
        }

        /// <summary>
        /// Creates the designer document at most once. The real host, file name and script change
        /// forwarding are taken from it, and later calls return without changes.
        /// </summary>
        protected void CreateDesignerDocument()
        {
            if (DesignerDocument != null)
            {
                return;
            }

            var designerService = GetService<IDesignerHostingService>();
            DesignerDocument = designerService.CreateDesignerDocument();
            DesignerDocument.Name = Name;

            // From here on m_DesignerHost is the host behind the document; the cast gives null if
            // that host does not implement IPeldevioDesignerHost.
            m_DesignerHost = DesignerDocument.DesignerHost as IPeldevioDesignerHost;

            DesignerDocument.FileName = Filename;

            // Removed again in CloseDesignerDocument, which is the only place the document is
            // dropped.
            DesignerDocument.ScriptTextChanged += OnScriptTextChanged;
        }

        /// <summary>
        /// Called before the document is loaded or created so that these services are already on
        /// the host while the designer is built.
        /// </summary>
        protected virtual void RegisterLocalServicesBeforeLoad()
        {
            m_DesignerHost.AddService(typeof(ITypeResolutionService), m_SampleTypeResolutionService);
            m_DesignerHost.AddService(typeof(IDesignerProjectItemService), new DesignerProjectItemService(this));
            m_DesignerHost.AddService(typeof(IScriptEventService), new ScriptEventService(m_DesignerHost));
            m_DesignerHost.AddService(typeof(IScriptEditorService), new ScriptEditorService(this));
        }

        /// <summary>
        /// Runs from OnProjectLoadedAndProjectItemLoaded, that is after both the designer and the
        /// project have finished loading.
        /// </summary>
        protected virtual void RegisterLocalServicesAfterLoad()
        {
            m_DesignerHost.AddService(typeof(IMultiLanguageDesignerService), CreateMultiLanguageDesignerService());
        }

        /// <summary>
        /// Factory hook so subclasses can put their own multilingual service on the host.
        /// </summary>
        protected virtual IMultiLanguageDesignerService CreateMultiLanguageDesignerService()
        {
            return new MultiLanguageDesignerService(m_DesignerHost);
        }

        /// <summary>
        /// Subscribes only when the host also acts as the component change service; UnHookEvents
        /// removes the same two handlers.
        /// </summary>
        protected virtual void HookUpEvents()
        {
            var componentChangeService = m_DesignerHost as IComponentChangeService;
            if (componentChangeService == null)
            {
                return;
            }

            componentChangeService.ComponentRename += OnComponentRename;
            componentChangeService.ComponentChanged += OnComponentChanged;
        }

        protected virtual void UnHookEvents()
        {
            var componentChangeService = m_DesignerHost as IComponentChangeService;
            if (componentChangeService == null)
            {
                return;
            }

            componentChangeService.ComponentRename -= OnComponentRename;
            componentChangeService.ComponentChanged -= OnComponentChanged;
        }

        /// <summary>
        /// Makes sure the designer is loaded, then creates the window with its panes, or refills
        /// the panes of an existing window that has lost them.
        /// </summary>
        protected virtual void LoadAndCreateDesignerWindow()
        {
            // first check if the Designer is Loaded. If not we load it
            EnsureLoaded();

            // if still no designer window is present, because e.g. creating a new window, we create one
            if (DesignerWindow == null)
            {
                CreateDesignerWindow();
                AddDesignerWindowContent();
            }
            else
            {
                if (!DesignerWindow.ContainsPanes)
                {
                    AddDesignerWindowContent();
                }
            }
        }

        /// <summary>
        /// Creates the document window and subscribes to its lifecycle events; Dispose removes
        /// these subscriptions. Without a window service no window is created.
        /// </summary>
        private void CreateDesignerWindow()
        {
            var windowService = GetService<IWindowServiceIde>();
            if (windowService == null)
            {
                return;
            }

            // A disposed item must not create a new window, so this throws instead.
            if (IsDisposed)
            {
                throw new ObjectDisposedException("The Project Designer " + Name + " has already been disposed.");
            }

            // The window is stored before the handlers are attached, so they all refer to the same
            // window instance.
            DesignerWindow = CreateDocumentWindow(windowService);

            DesignerWindow.VisibleChanged += OnDesignerWindowVisibleChanged;
            DesignerWindow.PaneShown += OnDesignerWindowPaneShown;
            DesignerWindow.Closed += OnDesignerWindowClosed;
            DesignerWindow.Activated += OnDesignerWindowActivated;
            DesignerWindow.Deactivated += OnDesignerWindowDeactivated;
        }

        /// <summary>
        /// Items under the symbol designer open with the function display name of their type as
        /// well as the item name; all others open with the name alone.
        /// </summary>
        private IDocumentWindow CreateDocumentWindow(IWindowServiceIde windowService)
        {
            if (IsChildOfSymbolDesigner())
            {
                return windowService.CreateDocumentWindow(null, DesignerMetadata.GetFunctionDisplayNameFromType(DesignerType), Name);
            }

            return windowService.CreateDocumentWindow(Name);
        }

        /// <summary>
        /// When the parent has a name, the answer depends only on that name, even if Group says
        /// otherwise; Group is consulted only for items without a named parent.
        /// </summary>
        private bool IsChildOfSymbolDesigner()
        {
            if (Parent != null)
            {
                if (!string.IsNullOrEmpty(Parent.Name))
                {
                    return Parent.Name == "SymbolDesigner";
                }
            }

            return !string.IsNullOrEmpty(Group) && Group == "SymbolDesigner";
        }

        /// <summary>
        /// Adds the design pane first, then one pane per editor, then the usage counter and project
        /// size label. m_DesignerEditors is rebuilt on each call.
        /// </summary>
        protected virtual void AddDesignerWindowContent()
        {
            // The pane title is a resource key taken from designer metadata; a key without a
            // string resource yields a null title.
            string paneTitle = TextsIde.ResourceManager.GetObject(DesignPaneTitle) as string;
            DesignerWindow.AddPane(paneTitle, null, DesignPaneTitle, DesignerDocument.View);
            var editorProviderInternal = ServiceContainerCF.GetService<IEditorProviderInternal>();
            var columnLayout = DesignerHost.RootDesigner as IDesignerEditors;
            IEnumerable<IDesignerEditor> designerEditors;

            // A root designer that supplies its own editors overrides the globally registered
            // editor factories; otherwise every registered factory is called with the host proxy.
            if (columnLayout == null)
            {
                var editors =
                    editorProviderInternal
                    .GetAllEditors<IRootDesigner>()
                    .Select(func => ExecuteEditorDelegate(func))
                    .ToArray();

                designerEditors = editors;
            }
            else
            {
                designerEditors = columnLayout.Editors;
            }

            // The capacity includes factories that returned null, which are skipped below.
            m_DesignerEditors = new Dictionary<string, IDesignerEditor>(designerEditors.Count());

            // Editor names act as dictionary keys and pane keys, so two editors with the same name
            // make Dictionary.Add throw ArgumentException.
            foreach (var designerEditor in designerEditors.Where(_ => _ != null))
            {
                m_DesignerEditors.Add(designerEditor.Name, designerEditor);
                DesignerWindow.AddPane(designerEditor.DisplayName, null, designerEditor.Name, designerEditor.Container);
            }

            // A fresh counter and label are created each time panes are added, replacing any
            // earlier ones.
            m_DataItemUsageCounter = new DataItemUsageCounter();
            DesignerWindow.AddDataItemUsageCounterToPane(m_DataItemUsageCounter);

            m_ProjectSizeToolStripLabel = new ProjectSizeToolStripLabel();
            DesignerWindow.AddProjectSizeToolStripLabelToPane(m_ProjectSizeToolStripLabel);
        }

        /// <summary>
        /// Editor factories receive the host proxy, not the real host.
        /// </summary>
        private IDesignerEditor ExecuteEditorDelegate(Func<IDesignerHost, IDesignerEditor> editorFactory)
        {
            return editorFactory((IDesignerHost)DesignerHost);
        }

        /// <summary>
        /// Wraps a Windows Forms control in a WindowsFormsHost so it can be placed in WPF content.
        /// </summary>
        protected System.Windows.FrameworkElement GetDocumentElement(System.Windows.Forms.Control control)
        {
            var windowsFormsHost = new WindowsFormsHost();

            // A Form must stop being top-level before it can be a child control; its border is
            // also removed so it fits the pane.
            if (control is Form form)
            {
                form.TopLevel = false;
                windowsFormsHost.Child = form;
                form.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            }
            else
            {
                windowsFormsHost.Child = control;
            }

            return windowsFormsHost;
        }

        /// <summary>
        /// Empty when the type list service is missing or does not know this designer type.
        /// </summary>
        private string DesignPaneTitle
        {
            get
            {
                var designerInfo = TypeListService?.GetDesignerInfo(m_DesignerType);
                if (designerInfo != null)
                {
                    return designerInfo.Metadata.DesignPaneTitle;
                }

                return string.Empty;
            }
        }

        /// <summary>
        /// Subclasses can replace what happens when the host is first requested; by default it just
        /// loads.
        /// </summary>
        protected virtual void Init()
        {
            EnsureLoaded();
        }

        /// <summary>
        /// Loads once; later calls return at once. An item with neither a saved file nor a
        /// temporary copy is created fresh through InitNew instead of loaded.
        /// </summary>
        private void EnsureLoaded()
        {
            if (IsLoaded)
            {
                return;
            }

            using (new Stopwatch("Loading and creating DesignerView for Designer: " + Name))
            {
                // File here is the FileHelper, and both paths have to be missing, so a temporary
                // copy alone is enough to load from.
                if (!File.Exists(FilePath) && !File.Exists(m_TemporaryFilePath))
                {
                    InitNew();
                    return;
                }

                Load();
            }
        }

        /// <summary>
        /// Builds an empty designer of m_DesignerType on a new document and marks the item loaded.
        /// Does nothing once loaded.
        /// </summary>
        public virtual void InitNew()
        {
            if (IsLoaded)
            {
                return;
            }

            ms_Log.InfoFormat("Initializing new DesignerProjectItem \"{0}\".", Name);

            CreateDesignerDocument();
            RegisterLocalServicesBeforeLoad();
            DesignerDocument.CreateNewDesigner(m_DesignerType);

            // Items that take part in load-on-demand unloading get their window at once and are
            // reported as loaded to that service.
            if (SupportsUnloading)
            {
                CreateDesignerWindow();
                AddDesignerWindowContent();
                LoadOnDemandService.DesignerLoaded(this);
            }

            HookUpEvents();

            // Set last so the after-load hook sees services, events and window already in place.
            IsLoaded = true;
        }

        /// <summary>
        /// Picks the temporary copy over the saved file when ShouldLoadFromTempFile says so, then
        /// loads that path.
        /// </summary>
        protected override void Load()
        {
            string filePath = FilePath;
            if (ShouldLoadFromTempFile())
            {
                filePath = m_TemporaryFilePath;
            }

            Load(filePath);
        }

        /// <summary>
        /// Example: a dirty, unloaded item with an existing temporary copy loads the copy even if
        /// it is older; a clean item loads the copy only when it is newer than the saved file.
        /// </summary>
        private bool ShouldLoadFromTempFile()
        {
            if (string.IsNullOrEmpty(m_TemporaryFilePath))
            {
                return false;
            }

            if (!File.Exists(m_TemporaryFilePath))
            {
                return false;
            }

            if (IsDirty && !IsLoaded)
            {
                return true;
            }

            return IsTempFileNewerThanDesignerFile;
        }

        /// <summary>
        /// IsLoading guards against re-entry. A nested load during document loading returns early
        /// instead of building a second document. IsLoading is reset when the load ends, whether
        /// it succeeds or throws.
        /// </summary>
        protected override void Load(string filePath)
        {
            if (IsLoaded || IsLoading)
            {
                return;
            }

            IsLoading = true;

            try
            {
                ms_Log.InfoFormat("Loading DesignerProjectItem \"{0}\".", Name);

                // The order matters: the document and host must exist before services go on the
                // host, and services must be registered before the document is deserialized.
                CreateDesignerDocument();

                RegisterLocalServicesBeforeLoad();

                LoadDesignerDocument(filePath);

                LoadAdditionalFiles(filePath);

                if (SupportsUnloading)
                {
                    LoadOnDemandService.DesignerLoaded(this);
                }

                HookUpEvents();

                // Set only after every step succeeded, so a failed load leaves the item unloaded
                // and the next call tries again.
                IsLoaded = true;
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// A missing document leaves the item without content rather than failing the load.
        /// </summary>
        private void LoadDesignerDocument(string filePath)
        {
            var document = DesignerDocument;
            if (document == null)
            {
                return;
            }

            document.Load(filePath);
        }

        /// <summary>
        /// Loads extra files kept by the item or by its root component, from the folder of the
        /// loaded path and under that path's file name, so a temporary load also reads temporary
        /// extra files.
        /// </summary>
        protected virtual void LoadAdditionalFiles(string filePath)
        {
            var additionalStorage = this as IAdditionalStorage ?? ((IDesignerHost)m_DesignerHost).RootComponent as IAdditionalStorage;
            if (additionalStorage != null)
            {
                additionalStorage.Load(Path.GetDirectoryName(Path.GetFullPath(filePath)), Path.GetFileName(filePath));
            }
        }

        /// <summary>
        /// Safely unload the DesignerProjectItem from memory to save resources
        /// </summary>
        public void Unload()
        {
            // During application shutdown nothing is unloaded, Dispose included.
            if (PeldevioApplication.IsShuttingDown)
            {
                return;
            }

            if (IsUnloading || !IsLoaded)
            {
                return;
            }

            // The unload goes ahead when the project is closing, when the item does not take part
            // in load-on-demand at all, or when the load-on-demand service agrees. For example, an
            // item that supports unloading in an open project stays loaded whenever
            // CanUnloadDesigner returns false.
            if (!(ProjectManager.IsProjectClosing || !SupportsUnloading || LoadOnDemandService.CanUnloadDesigner(this)))
            {
                return;
            }

            // While this is true a nested Unload returns at once and TrySave runs in its reduced
            // form.
            IsUnloading = true;

            try
            {
                OnUnload();
            }
            finally
            {
                // Reset even when OnUnload throws; the activation state goes back to unknown after
                // every unload.
                IsUnloading = false;
                m_IsActivated = null;
            }
        }

        /// <summary>
        /// Detaches component events, reports the unload, unloads the window and clears the
        /// after-load flag so the next load runs the after-load hook again.
        /// </summary>
        protected virtual void OnUnload()
        {
            UnHookEvents();

            if (SupportsUnloading)
            {
                LoadOnDemandService.DesignerUnloaded(this);
            }

            // Only a disposing item closes and drops its document; a plain unload keeps it.
            if (IsDisposing)
            {
                CloseDesignerDocument();
            }

            UnloadWindow();

            // Cleared so that the after-load hook runs again the next time IsLoaded becomes true.
            m_ItemLoadedCalled = false;
        }

        /// <summary>
        /// Closes the document before dropping it, and removes the script change handler so the
        /// closed document no longer raises events through this item.
        /// </summary>
        protected virtual void CloseDesignerDocument()
        {
            if (DesignerDocument != null)
            {
                DesignerDocument.Close();
                DesignerDocument.ScriptTextChanged -= OnScriptTextChanged;
                DesignerDocument = null;
            }
        }

        /// <summary>
        /// Unload keeps the window object, which differs from CloseWindow used when the item is
        /// closed.
        /// </summary>
        private void UnloadWindow()
        {
            if (DesignerWindow == null)
            {
                return;
            }

            DesignerWindow.Unload();
        }

        private void CloseWindow()
        {
            if (DesignerWindow == null)
            {
                return;
            }

            DesignerWindow.Close();
        }

        /// <summary>
        /// Saves the item. An unloaded item is loaded only when a newer temporary copy exists or
        /// SetAllDirty requested it, and is unloaded again afterwards. base.Save runs only when
        /// TrySave reports success.
        /// </summary>
        protected override void Save()
        {
            IsSaving = true;

            // true if the designer was loaded only for this save and is unloaded again
            bool unloadAfterSave = false;

            // File here is the FileHelper. Without these conditions an unloaded item has no
            // document, so TrySave finds nothing to save.
            if (!IsLoaded && ((File.Exists(m_TemporaryFilePath) && IsTempFileNewerThanDesignerFile) || IsLoadForSaveRequested))
            {
                IsLoadForSaveRequested = false;
                Load();
                unloadAfterSave = true;
            }

            // Saves to the item's own folder and file name, unlike SaveTempFiles, which targets
            // the temporary folder.
            if (TrySave(Path.GetDirectoryName(FilePath), Path.GetFileName(Filename)))
            {
                if (unloadAfterSave)
                {
                    Unload();
                }

                base.Save();
            }

            IsSaving = false;
        }

        /// <summary>
        /// Without a document there is nothing to write, so no save is attempted.
        /// </summary>
        protected override bool SaveNeededAndPossible(string directoryPath, string fileName)
        {
            if (DesignerDocument == null)
            {
                return false;
            }

            return base.SaveNeededAndPossible(directoryPath, fileName);
        }

        /// <summary>
        /// Writes the designer to the given folder and name. It returns true both after a full save
        /// and when no save was needed, and returns false only when cross reference validation
        /// blocks the save.
        /// </summary>
        private bool TrySave(string directoryPath, string fileName)
        {
            // Nothing to save counts as success, so callers go on with base.Save.
            if (!SaveNeededAndPossible(directoryPath, fileName))
            {
                return true;
            }

            // Only subclasses that opt in run validation of cross references that are not yet
            // persisted, refreshing them first.
            if (SupportsValidatingUnpersistedCrossReferenceProviders)
            {
                using (new Stopwatch("Updating unpersisted cross references: " + Name))
                {
                    UpdateUnpersistedCrossReferences();
                }

                using (new Stopwatch("Validating unpersisted cross references: " + Name))
                {
                    if (!ValidateOrResolveUnpersistedCrossReferences())
                    {
                        // Blocking ResetDirty keeps the item dirty so the failed save is not
                        // forgotten.
                        ResetDirtyBlocked = true;
                        return false;
                    }

                    ResetDirtyBlocked = false;
                }
            }

            // Unused event hookups are removed from the script before it is written.
            UpdateScriptIfOwner(this);
            DoSave(directoryPath, fileName);

            // While unloading only the designer itself is written; generated code, cross
            // references, type references and resources are left as they are.
            if (!IsUnloading)
            {
                using (new Stopwatch("Generating code: " + Name))
                {
                    GenerateCode();
                }

                using (new Stopwatch("Saving cross references: " + Name))
                {
                    UpdateAndSaveCrossReferenceFile(directoryPath, fileName);
                }

                using (new Stopwatch("Saving type references: " + Name))
                {
                    UpdateAndSaveTypeReferenceFile(directoryPath, fileName);
                }

                using (new Stopwatch("Generating resources: " + Name))
                {
                    GenerateResources();
                }
            }

            return true;
        }

        /// <summary>
        /// Invalid references stop a normal save, but during an unload they are resolved instead so
        /// the unload can write the designer.
        /// </summary>
        private bool ValidateOrResolveUnpersistedCrossReferences()
        {
            if (!ValidateUnpersistedCrossReferences())
            {
                if (!IsUnloading)
                {
                    return false;
                }

                ResolveInvalidUnpersistedCrossReferences();
            }

            return true;
        }

        /// <summary>
        /// Needs an item that is both a script owner and a designer project item, and assumes its
        /// host has a script editor service.
        /// </summary>
        private static void UpdateScriptIfOwner(IProjectItem projectItem)
        {
            var scriptOwner = projectItem as IScriptOwner;
            if (scriptOwner == null)
            {
                return;
            }

            var designerProjectItem = projectItem as IDesignerProjectItem;
            if (designerProjectItem == null)
            {
                return;
            }

            var scriptEditorService = designerProjectItem.DesignerHost.GetService(typeof(IScriptEditorService)) as IScriptEditorService;
            scriptEditorService.RemoveUnusedEventHookups(scriptOwner);
        }

        /// <summary>
        /// Generation is skipped without a build service; the false argument is passed unchanged to
        /// that service.
        /// </summary>
        private void GenerateCode()
        {
            var buildService = GetServiceSafe<IBuildService>();
            if (buildService == null)
            {
                return;
            }

            buildService.GenerateCode(this, false);
        }

        private void GenerateResources()
        {
            var buildService = GetServiceSafe<IBuildService>();
            if (buildService == null)
            {
                return;
            }

            buildService.GenerateResources(this);
        }

        /// <summary>
        /// Creates the target folder if needed, then writes the document, the subclass files and
        /// the additional storage files into it.
        /// </summary>
        protected virtual void DoSave(string directoryPath, string fileName)
        {
            string filePath = Path.Combine(directoryPath, fileName);
            EnforceDirectory(directoryPath);

            using (new Stopwatch("Saving DesignerProjectItem: " + Name))
            {
                SaveDesignerDocument(filePath);
                SaveDesignerProjectItemFiles(filePath);
                SaveAdditionalFiles(directoryPath, fileName);
            }
        }

        /// <summary>
        /// Creates the folder only when it is missing.
        /// </summary>
        protected void EnforceDirectory(string directoryPath)
        {
            if (!DirectoryHelper.Exists(directoryPath))
            {
                DirectoryHelper.CreateDirectory(directoryPath);
            }
        }

        /// <summary>
        /// A missing document is skipped so subclasses can call this unconditionally.
        /// </summary>
        protected virtual void SaveDesignerDocument(string filePath)
        {
            if (DesignerDocument == null)
            {
                return;
            }

            using (var stopwatch = new Stopwatch("Saving Designer: " + Name))
            {
                DesignerDocument.Save(filePath);
            }
        }

        /// <summary>
        /// Hook for subclasses that keep extra files next to the document; the base item writes
        /// none.
        /// </summary>
        protected virtual void SaveDesignerProjectItemFiles(string filePath)
        {
        }

        /// <summary>
        /// Extra files come from the item itself or from the root component of the real host,
        /// whichever implements the additional storage interface.
        /// </summary>
        protected virtual void SaveAdditionalFiles(string folderPath, string fileName)
        {
            var outputService = this as IAdditionalStorage ?? ((IDesignerHost)m_DesignerHost).RootComponent as IAdditionalStorage;
            if (outputService != null)
            {
                outputService.Save(folderPath, fileName);
            }
        }

        /// <summary>
        /// Virtual so subclasses can decide whether a failed validation keeps the item dirty.
        /// </summary>
        protected virtual bool ResetDirtyBlocked
        {
            get
            {
                return m_ResetDirtyBlocked;
            }

            set
            {
                m_ResetDirtyBlocked = value;
            }
        }

        /// <summary>
        /// Clearing the dirty flag is refused only while validation is supported and the last
        /// validation failed.
        /// </summary>
        protected override void ResetDirty()
        {
            if (SupportsValidatingUnpersistedCrossReferenceProviders && ResetDirtyBlocked)
            {
                return;
            }

            base.ResetDirty();
        }

        /// <summary>
        /// Writes a dirty item to the temporary folder and remembers the path so a later Load or
        /// Save can use the copy.
        /// </summary>
        protected virtual void SaveTempFiles()
        {
            if (!IsDirty)
            {
                return;
            }

            // No temporary copy is written while disposing, while the project closes, or during a
            // real save.
            if (IsDisposing || ProjectManager.IsProjectClosing || IsSaving)
            {
                return;
            }

            // The path is only remembered when TrySave succeeded, so a blocked save leaves any
            // earlier temporary path in place.
            if (TrySave(TemporaryFolderPath, Filename))
            {
                m_TemporaryFilePath = TemporaryFilePath;
            }
        }

        /// <summary>
        /// False when no temporary file exists, true when only the temporary file exists, otherwise
        /// compares last write times, e.g. a temporary copy written at 10:05 beats a saved file
        /// from 10:00.
        /// </summary>
        protected bool IsTempFileNewer(string filePath, string tempFilePath)
        {
            if (!File.Exists(tempFilePath))
            {
                return false;
            }

            if (!File.Exists(filePath))
            {
                return true;
            }

            return File.GetLastWriteTime(tempFilePath) > File.GetLastWriteTime(filePath);
        }

        /// <summary>
        /// Removes every file in the temporary folder sharing the item's base name; File.Delete
        /// here is the FileHelper's.
        /// </summary>
        private void DeleteTemporaryFiles()
        {
            var tempFiles = TemporaryFiles;
            for (int i = 0; i < tempFiles.Length; i++)
            {
                var tempFile = tempFiles[i];
                File.Delete(tempFile);
            }
        }

        /// <summary>
        /// An absent temporary folder yields an empty list; otherwise the pattern is the file name
        /// with any extension, e.g. Screen1.*.
        /// </summary>
        private string[] TemporaryFiles
        {
            get
            {
                var temporaryFolderPath = TemporaryFolderPath;
                if (!DirectoryHelper.Exists(temporaryFolderPath))
                {
                    return new string[0];
                }

                return DirectoryHelper.GetFiles(temporaryFolderPath, Path.ChangeExtension(Filename, "*"));
            }
        }

        /// <summary>
        /// After an import, new IDs are given to the root component, then tags referenced by its
        /// actions are offered for adding to the project. Root components that are not
        /// DesignerItemBase are left unchanged.
        /// </summary>
        protected virtual void UpdateAfterImport()
        {
            var rootComponent = ((IDesignerHost)m_DesignerHost).RootComponent as DesignerItemBase;
            if (rootComponent == null)
            {
                return;
            }

            // IDs are regenerated before tags are handled, and also for root components that do
            // not import tags.
            RegenerateAndSaveItemIDs(rootComponent);

            var importTags = rootComponent as IImportDesignerTags;
            if (importTags == null)
            {
                return;
            }

            IList<string> tags = importTags.GetTags();
            var importDesignerHelper = new ImportDesignerHelper();
            IList<string> tagsPrefixedWithDotSlash =
                importDesignerHelper.AddUniqueTagNamesFromActions(rootComponent, tags);

            // With no tags returned, the project is left unchanged and no confirmation is
            // requested.
            if (tagsPrefixedWithDotSlash.Count == 0)
            {
                return;
            }

            IList<string> tagsFixed = importDesignerHelper.RemoveTagsPrefixFromDataItem(tagsPrefixedWithDotSlash);
            importDesignerHelper.AddNewTagNamesToProjectAfterConfirmation(tagsFixed);
        }

        /// <summary>
        /// Every public property marked with ReplaceGuidOnImportAttribute gets a new Guid, so the
        /// imported item does not share IDs with its source.
        /// </summary>
        private void RegenerateAndSaveItemIDs(DesignerItemBase drawableScreen)
        {
            var propertyInfos = drawableScreen.GetType().GetProperties();

            for (int i = 0; i < propertyInfos.Length; i++)
            {
                var propertyInfo = propertyInfos[i];
                var replaceGuidOnImportAttribute = propertyInfo
                    .GetCustomAttributes(true)
                    .OfType<ReplaceGuidOnImportAttribute>()
                    .FirstOrDefault();

                if (replaceGuidOnImportAttribute != null)
                {
                    // The property must be writable and accept a Guid, otherwise SetValue throws.
                    propertyInfo.SetValue(drawableScreen, Guid.NewGuid(), null);
                }
            }
        }

        /// <summary>
        /// Hook for subclasses to adjust content while an import runs.
        /// </summary>
        protected virtual void UpdateDuringImport(string filePath)
        {
            // by default do nothing
        }

        /// <summary>
        /// The icon is taken from the designer type's attributes.
        /// </summary>
        protected override Type GetIconAttributeType()
        {
            return m_DesignerType;
        }

        /// <summary>
        /// Makes sure the document exists and is loaded, then has the document write its C# code to
        /// the path chosen by the generator and returns that path. EnsureLoaded finds the document
        /// already created and reuses it.
        /// </summary>
        protected string CreateCSharpFile(ICodeFileGenerator codeFileGenerator)
        {
            CreateDesignerDocument();
            EnsureLoaded();
            string filePath = codeFileGenerator.GetCodeFilePath(this);
            DesignerDocument.WriteCSharpCodeToFile(filePath);
            return filePath;
        }

        /// <summary>
        /// Both this method and SetupCodeFile are virtual, so subclasses can change code generation
        /// at either level.
        /// </summary>
        protected virtual string WriteCSharpCodeToFile(ICodeFileGenerator codeFileGenerator)
        {
            return SetupCodeFile(codeFileGenerator);
        }

        /// <summary>
        /// Off by default; when a subclass turns it on, saves validate unpersisted references and
        /// may keep the item dirty.
        /// </summary>
        protected virtual bool SupportsValidatingUnpersistedCrossReferenceProviders
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Default validation accepts every reference.
        /// </summary>
        protected virtual bool ValidateUnpersistedCrossReferences()
        {
            return true;
        }

        /// <summary>
        /// Called only during an unload after validation failed; the base item changes nothing.
        /// </summary>
        protected virtual void ResolveInvalidUnpersistedCrossReferences()
        {
        }

        protected virtual void UpdateTypeReferences()
        {
        }

        protected virtual string SetupCodeFile(ICodeFileGenerator codeFileGenerator)
        {
            return CreateCSharpFile(codeFileGenerator);
        }

        /// <summary>
        /// Opens the script pane at a line, unless the script feature is known to be inactive.
        /// Without a feature service the editor is shown regardless.
        /// </summary>
        protected virtual void ShowScriptEditor(int lineNumber, string filePath)
        {
            var featureSecurityService = ServiceContainerCF.GetService<IFeatureSecurityServiceIde>();
            if (featureSecurityService != null)
            {
                if (!featureSecurityService.IsActivated<ScriptModulePaneVisiblityFeature>())
                {
                    return;
                }
            }

            // Shows the item first when it has no window or its window is not active.
            if ((DesignerWindow == null) ||
                (DesignerWindow != null && !DesignerWindow.IsActiveWindow))
            {
                Show();
            }

            // The pane switch and line jump happen only when both the script editor service and a
            // window exist.
            if (ScriptEditorService != null)
            {
                if (DesignerWindow != null)
                {
                    DesignerWindow.ShowPane(typeof(ScriptEditorHolder));
                    ScriptEditorService.Show(lineNumber);
                }
            }
        }

        /// <summary>
        /// Runs once per load after both the project and the designer are loaded; subclasses add
        /// work here.
        /// </summary>
        protected virtual void OnProjectLoadedAndProjectItemLoaded()
        {
            RegisterLocalServicesAfterLoad();
        }

        /// <summary>
        /// Called from IsLoaded and from the project created and project loaded hooks, so whichever
        /// of designer load or project load finishes last triggers the after-load hook.
        /// </summary>
        private void HandleProjectLoadedAndDesignerLoaded()
        {
            if (ProjectManager.IsProjectLoading)
            {
                return;
            }

            if (!IsLoaded)
            {
                return;
            }

            // Prevents a second run before the next unload clears the flag.
            if (m_ItemLoadedCalled)
            {
                return;
            }

            OnProjectLoadedAndProjectItemLoaded();
            m_ItemLoadedCalled = true;
        }

        /// <summary>
        /// A new project has no load phase, so the after-load check runs when it is created.
        /// </summary>
        protected override async Task OnProjectCreatedAsync()
        {
            HandleProjectLoadedAndDesignerLoaded();
            await base.OnProjectCreatedAsync();
        }

        /// <summary>
        /// Cross reference and type reference data are loaded before the after-load hook runs.
        /// </summary>
        protected override async Task OnProjectLoadedAsync()
        {
            EnsureCrossReferenceFileExistsAndIsLoaded(FilePath);
            EnsureTypeReferenceFileExistsAndIsLoaded(FilePath);
            HandleProjectLoadedAndDesignerLoaded();
            await base.OnProjectLoadedAsync();
        }

        /// <summary>
        /// Detaches the window's events and disposes the window before unloading, then lets the
        /// base dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
            {
                return;
            }

            if (disposing)
            {
                if (DesignerWindow != null)
                {
                    DesignerWindow.Activated -= OnDesignerWindowActivated;
                    DesignerWindow.PaneShown -= OnDesignerWindowPaneShown;
                    DesignerWindow.Closed -= OnDesignerWindowClosed;
                    DesignerWindow.Deactivated -= OnDesignerWindowDeactivated;
                    DesignerWindow.VisibleChanged -= OnDesignerWindowVisibleChanged;
                    ((IDisposable)DesignerWindow).Dispose();
                }

                // Unload returns at once during application shutdown, so in that case the designer
                // is not unloaded here.
                Unload();
            }

            base.Dispose(disposing);
        }

        #region FileVersioning

        /// <summary>
        /// Adds the script file when it exists on disk and any files the root designer reports, on
        /// top of the base list.
        /// </summary>
        protected override IList<string> GetVersionedFiles()
        {
            var files = base.GetVersionedFiles();

            var scriptFile = Path.Combine(FolderPath, ScriptFile);
            if (File.Exists(scriptFile))
            {
                files.Add(scriptFile);
            }

            CollectVersionControlledFilesFromDesigner(files);

            return files;
        }

        #endregion

        /// <summary>
        /// Whether or not the item is visible in the project tree
        /// </summary>
        /// <returns>true if the item is visible in the project tree, false otherwise</returns>
        protected override bool IsVisible()
        {
            if (IsAlwaysHidden)
            {
                return false;
            }

            if (IsRequiredFeatureActivated() && IsDesignerTypeVisible())
            {
                return IsVisibleForProtection();
            }

            return false;
        }

        /// <summary>
        /// Visible only when the type list's visible designers include this exact designer type.
        /// </summary>
        private bool IsDesignerTypeVisible()
        {
            return TypeListService.GetVisibleDesigners().Any(IsSameDesignerType);
        }

        private bool IsSameDesignerType(IDesignerInfo designerInfo)
        {
            return designerInfo.Metadata.DesignerType == DesignerType;
        }

        /// <summary>
        /// Non-protectable items are always visible; protectable ones ask the protection service.
        /// </summary>
        private bool IsVisibleForProtection()
        {
            var protectableItem = ContainedObject as IProtectableItem;
            if (protectableItem == null)
            {
                return true;
            }

            return ServiceContainerCF.GetService<IProtectableItemServiceIde>().IsVisible(protectableItem);
        }

        /// <summary>
        /// True: The feature required by the designer type is activated, or no feature is required.
        /// </summary>
        protected bool IsRequiredFeatureActivated()
        {
            // Only the metadata attribute declared on the type itself is used; inherited ones are
            // ignored.
            var designerMetaData = DesignerType
                .GetCustomAttributes(typeof(DesignerMetadataAttribute), false)
                .OfType<DesignerMetadataAttribute>()
                .FirstOrDefault();

            if (designerMetaData == null)
            {
                return true;
            }

            if (designerMetaData.FeatureType == null)
            {
                return true;
            }

            var featureSecurityServiceIde = ServiceContainerCF.GetService<IFeatureSecurityServiceIde>();

            var featureService = featureSecurityServiceIde as IFeatureSecurityService;
            return featureService.IsActivated(designerMetaData.FeatureType);
        }

        /// <summary>
        /// Runs only when the root designer type implements IProjectFileVersionProvider, and then
        /// takes the files from the root designer of the host proxy.
        /// </summary>
        private void CollectVersionControlledFilesFromDesigner(IList<string> fileList)
        {
            if (!typeof(IProjectFileVersionProvider).IsAssignableFrom(RootDesignerType))
            {
                return;
            }

            var result = ((IProjectFileVersionProvider)DesignerHost.RootDesigner).GetVersionedFiles();
            fileList.AddRange(result);
        }

        /// <summary>
        /// Closes the window before the base close logic runs.
        /// </summary>
        protected override void OnClose()
        {
            CloseWindow();
            base.OnClose();
        }

        #region DesignerWindow EventHandling

        /// <summary>
        /// Activates only when the active designer is not already this item's host proxy, so
        /// repeated activation events do no extra work.
        /// </summary>
        protected virtual void OnDesignerWindowActivated(object sender, EventArgs e)
        {
            var designerEventService = GetServiceSafe<IDesignerEventService>();
            if (designerEventService?.ActiveDesigner != null)
            {
                if (designerEventService.ActiveDesigner.Equals(DesignerHost))
                {
                    return;
                }
            }

            ActivateDesigner();
        }

        /// <summary>
        /// Assumes a document exists when the window is deactivated.
        /// </summary>
        private void OnDesignerWindowDeactivated(object e, EventArgs f)
        {
            DeactivateDesigner();
        }

        /// <summary>
        /// Closing a window unloads items that support unloading and closes each pane's view or
        /// editor.
        /// </summary>
        private void OnDesignerWindowClosed(object e, EventArgs f)
        {
            if (SupportsUnloading)
            {
                Unload();
            }

            UnHookPaneEventHandlers();
        }

        /// <summary>
        /// Loads and shows the designer when needed, refills empty windows, activates the document
        /// view and reports the activation to the load-on-demand service.
        /// </summary>
        protected virtual void ActivateDesigner()
        {
            // False while activation is in progress, so observers can tell an unfinished
            // activation from a completed one.
            m_IsActivated = false;

            if (!IsLoaded)
            {
                LoadAndCreateDesignerWindow();
                DesignerWindow.Show();
            }

            // A window that lost its panes after an unload gets fresh content before being shown.
            if (!DesignerWindow.ContainsPanes)
            {
                AddDesignerWindowContent();
                DesignerWindow.Show();
            }

            DesignerDocument.ActivateView();

            if (SupportsUnloading)
            {
                LoadOnDemandService.DesignerActivated(this);
            }

            // Only reached if every step above succeeded; a failure leaves the value at false.
            m_IsActivated = true;
        }

        protected virtual void DeactivateDesigner()
        {
            var document = DesignerDocument;
            document.DeactivateView();
        }

        /// <summary>
        /// Prefers the designer view of a pane hosting an IDesignerWindow, otherwise uses the pane
        /// control itself; a null pane yields null.
        /// </summary>
        private static FrameworkElement GetFrameworkElementFromPane(IPane pane)
        {
            if (pane == null)
            {
                return null;
            }

            var fe = pane.Control as IDesignerWindow;
            if (fe != null)
            {
                return fe.DesignerView;
            }

            return pane.Control;
        }

        /// <summary>
        /// Deactivates the previously shown pane, records the new one and activates it; the flag
        /// tells the editor whether the pane was already the active one.
        /// </summary>
        private void OnDesignerWindowPaneShown(object sender, Peldevio.ApplicationFramework.Interfaces.Events.PaneEventArgs e)
        {
            DetermineActiveDesignerPane(e.Pane);

            // Example: showing pane A twice gives true the second time; showing B after A gives
            // false and deactivates A first.
            bool isActivated = m_ActivePane == e.Pane;
            m_ActivePane = e.Pane;

            ActivateEditorPane(e.Pane, isActivated);
        }

        /// <summary>
        /// A loaded item only schedules a Show; an unloaded item whose window became visible is
        /// loaded and shown at once.
        /// </summary>
        private void OnDesignerWindowVisibleChanged(object sender, EventArgs e)
        {
            if (IsLoaded)
            {
                // Deferred to application idle, so the window is shown after the current
                // visibility change has been handled.
                Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(ShowDesignerWindow), DispatcherPriority.ApplicationIdle);
                return;
            }

            var window = sender as IDocumentWindow;
            if (window == null || !window.IsVisible)
            {
                return;
            }

            LoadAndCreateDesignerWindow();
            DesignerWindow.Show();
        }

        private void ShowDesignerWindow()
        {
            DesignerWindow.Show();
        }

        /// <summary>
        /// Applies the view action when the pane's control is a designer view, otherwise the editor
        /// action when it is an editor; panes of neither kind are left untouched. The element is
        /// returned in every case.
        /// </summary>
        private FrameworkElement SetPaneActivation(IPane pane, Action<IDesignerViewUI> designerViewHandler,
            Action<IDesignerEditor> designerEditorHandler)
        {
            FrameworkElement fe = GetFrameworkElementFromPane(pane);
            var designerView = GetTypedControl<IDesignerViewUI>(fe);
            if (designerView != null)
            {
                designerViewHandler(designerView);
                return fe;
            }

            var designerEditor = GetTypedControl<IDesignerEditor>(fe);
            if (designerEditor != null)
            {
                designerEditorHandler(designerEditor);
                return fe;
            }

            return fe;
        }

        /// <summary>
        /// Deactivates the previous pane, unless there is none or it is the pane now being shown.
        /// </summary>
        private void DetermineActiveDesignerPane(IPane pane)
        {
            // if no active pane is known, then everything is fine
            if (m_ActivePane == null)
            {
                return;
            }

            // if pane is the active pane, we don't need to do anything
            if (m_ActivePane == pane)
            {
                return;
            }

            // first deactivate the current pane
            var oldPane = m_ActivePane;
            SetPaneActivation(oldPane, _ => _.Deactivate(), _ => _.Deactivate());
        }

        /// <summary>
        /// Editors receive the flag whether the pane was already active; designer views are always
        /// just activated.
        /// </summary>
        private FrameworkElement ActivateEditorPane(IPane pane, bool isActivated)
        {
            return SetPaneActivation(pane, _ => _.Activate(), _ => _.Activate(isActivated));
        }

        /// <summary>
        /// Closes whatever view or editor the pane hosts.
        /// </summary>
        private void ClosePane(IPane pane)
        {
            SetPaneActivation(pane, _ => _.Close(), _ => _.Close());
        }

        /// <summary>
        /// Closes the view or editor of every pane in the window.
        /// </summary>
        private void UnHookPaneEventHandlers()
        {
            if (!DesignerWindow.ContainsPanes)
            {
                return;
            }

            foreach (IPane pane in DesignerWindow.Panes)
            {
                ClosePane(pane);
            }
        }

        /// <summary>
        /// Matches the element itself first, then the Windows Forms child of a WindowsFormsHost;
        /// anything else yields null.
        /// </summary>
        private T0 GetTypedControl<T0>(FrameworkElement element) where T0 : class
        {
            if (element is T0)
            {
                return (T0)(object)element;
            }

            return (element as WindowsFormsHost)?.Child as T0;
        }

        #endregion

        /// <summary>
        /// Showing the item loads it and builds its window when needed before the window is shown.
        /// </summary>
        protected override void OnShow()
        {
            LoadAndCreateDesignerWindow();
            DesignerWindow.Show();
        }

        /// <summary>
        /// Any component change marks the item changed, except changes of an event member named
        /// ScriptText.
        /// </summary>
        private void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            if (e.Member is EventDescriptor)
            {
                if (e.Member.Name == "ScriptText")
                {
                    return;
                }
            }

            FireItemChanged();
        }

        /// <summary>
        /// A component of the same runtime type as ContainedObject being renamed renames the item,
        /// which goes through the full rename path when a project is open.
        /// </summary>
        private void OnComponentRename(object sender, ComponentRenameEventArgs e)
        {
            if (ContainedObject.GetType() == e.Component.GetType())
            {
                Name = e.NewName;
            }
        }

        /// <summary>
        /// Returns stored references of the given categories that are of type T; the first call
        /// builds the storage.
        /// </summary>
        protected IEnumerable<T> GetReferences<T>(params string[] categoryNames) where T : class, ICrossReferenceItem
        {
            return m_CrossReferenceStorage.Value.GetReferences(categoryNames).OfType<T>();
        }

        /// <summary>
        /// Loads the cross reference storage inside a progress task; the task is disposed even when
        /// loading throws.
        /// </summary>
        protected void EnsureCrossReferenceFileExistsAndIsLoaded(string filePath)
        {
            var informationProgressService = GetService<IInformationProgressService>();
            var description = GetCrossReferenceUpdateProgressDescription(Name);
            IProgressTask progressTask = informationProgressService.BeginTask(description, false, null, true);

            try
            {
                // The filePath argument is not used; the storage reads through this item's stream
                // methods.
                m_CrossReferenceStorage.Value.Load(true);
            }
            finally
            {
                if (progressTask != null)
                {
                    progressTask.Dispose();
                }
            }
        }

        /// <summary>
        /// Refreshes the references not covered by unpersisted validation and saves the storage,
        /// inside a progress task that is always disposed.
        /// </summary>
        protected void UpdateAndSaveCrossReferenceFile(string directoryPath, string fileName)
        {
            var informationProgressService = GetService<IInformationProgressService>();
            var description = GetCrossReferenceUpdateProgressDescription(Name);
            IProgressTask progressTask = informationProgressService.BeginTask(description, false, null, true);

            try
            {
                UpdateCrossReferences();
                m_CrossReferenceStorage.Value.Save();
            }
            finally
            {
                if (progressTask != null)
                {
                    progressTask.Dispose();
                }
            }
        }

        private static string GetCrossReferenceUpdateProgressDescription(string name)
        {
            return string.Format(TextsIde.UpdatingCrossReferencesForProject, name);
        }

        /// <summary>
        /// Applies the given action to references whose provider supports unpersisted validation.
        /// </summary>
        protected void UpdateUnpersistedReferences<TTarget, TSource>(
            Action<TTarget, string, TSource> actionToPerform)
        {
            m_CrossReferenceStorage.Value.UpdateReferences<TTarget, TSource>(
                _ => _.SupportsUnpersistedValidation,
                actionToPerform);
        }

        /// <summary>
        /// Together with UpdateCrossReferences this splits providers by
        /// SupportsUnpersistedValidation, so each provider is updated by exactly one of the two.
        /// </summary>
        private void UpdateUnpersistedCrossReferences()
        {
            m_CrossReferenceStorage.Value.UpdateReferences(_ => _.SupportsUnpersistedValidation);
        }

        protected virtual void UpdateCrossReferences()
        {
            m_CrossReferenceStorage.Value.UpdateReferences(
                _ => !_.SupportsUnpersistedValidation);
        }

        /// <summary>
        /// Cross reference targets are the components of the host proxy's container.
        /// </summary>
        protected virtual IEnumerable GetTargets()
        {
            return ((IDesignerHost)DesignerHost).Container.Components;
        }

        IEnumerable ICrossReferenceItemSource.GetTargets()
        {
            return GetTargets();
        }

        #region CrossReferences

        /// <summary>
        /// Replacing the Lazy discards the current storage; the next access builds a new one and
        /// reloads from the cache file.
        /// </summary>
        private void Reinitialize()
        {
            m_CrossReferenceStorage = CreateCrossReferenceStorage();
        }

        /// <summary>
        /// The storage reads this item as its source and uses two detailed target providers; the
        /// service lookup happens when the storage is first built.
        /// </summary>
        private Lazy<CrossReferenceStorage> CreateCrossReferenceStorage()
        {
            return new Lazy<CrossReferenceStorage>(
                () => new CrossReferenceStorage(
                    this,
                    GetService<ICrossReferenceService>(),
                    new IDetailedCrossReferenceTargetProvider[] {
                        new StringIntervalsCrossReferenceTargetProvider(),
                        new SubItemsCrossReferenceTargetProvider() }));
        }

        /// <summary>
        /// For Recipe designers the Recipe cross reference provider is excluded; every other
        /// combination is examined.
        /// </summary>
        bool IsCrossReferenceProviderIncludedInUpdateProcess(ICrossReferenceProvider provider)
        {
            return !(DesignerType == typeof(Recipe.Recipe) && provider is RecipeCrossReferenceProvider);
        }

        /// <summary>
        /// Recipe designers allow no detailed target provider at all.
        /// </summary>
        bool IsTargetProviderIncludedInUpdateProcess(
            IDetailedCrossReferenceTargetProvider crossReferenceProvider)
        {
            return DesignerType != typeof(Recipe.Recipe);
        }

        /// <summary>
        /// Hooks for subclasses that keep type reference files; the base item does nothing.
        /// </summary>
        protected virtual void EnsureTypeReferenceFileExistsAndIsLoaded(string filePath)
        {
        }

        protected virtual void UpdateAndSaveTypeReferenceFile(string directoryPath, string fileName)
        {
        }

        #endregion

        /// <summary>
        /// Always uses a width of 191 and ignores updateIfNeeded.
        /// </summary>
        protected override Image CreateThumbnail(int height, bool updateIfNeeded)
        {
            return CreateThumbnail(191, height);
        }

        /// <summary>
        /// Uses the root designer's thumbnail when it supports one and returns an image; otherwise
        /// falls back to the base thumbnail.
        /// </summary>
        protected override Image CreateThumbnail(int width, int height)
        {
            Image image = null;

            var thumbnailSupport = DesignerHost?.RootDesigner as IThumbnailSupport;
            if (thumbnailSupport != null)
            {
                image = thumbnailSupport.CreateThumbnail(width, height);
            }

            if (image == null)
            {
                image = base.CreateThumbnail(width, height);
            }

            return image;
        }

        /// <summary>
        /// Returns null when no thumbnail could be made; otherwise converts the image to a WPF
        /// ImageSource.
        /// </summary>
        protected override ImageSource CreateThumbnailFX(int width, int height)
        {
            Image icon = CreateThumbnail(width, height);

            if (icon == null)
            {
                return null;
            }

            var bitmapHelper = new BitmapHelper();
            return bitmapHelper.CreateImageSourceFromImage(icon);
        }

        #endregion

        #region ICrossReferenceItemSource Members

        /// <summary>
        /// The cache file lives next to the item's file, keeping the directory and replacing the
        /// extension.
        /// </summary>
        private string CrossReferenceItemFilePath
        {
            get
            {
                string directoryName = Path.GetDirectoryName(FilePath);

                // Builds a name such as "Screen1.crossreferenceCache.xml".
                string filename =
                    Path.ChangeExtension(Path.GetFileName(FilePath), "crossreferenceCache.xml");

                return Path.Combine(directoryName, filename);
            }
        }

        /// <summary>
        /// An item counts as persisted only once its saved file exists.
        /// </summary>
        private bool IsPersisted()
        {
            return File.Exists(FilePath);
        }

        [DebuggerStepThrough]
        IEnumerable<T> ICrossReferenceItemSource.GetReferences<T>(params string[] categoryNames)
        {
            return GetReferences<T>(categoryNames);
        }

        [DebuggerStepThrough]
        void ICrossReferenceItemSource.Reinitialize()
        {
            Reinitialize();
        }

        [DebuggerStepThrough]
        bool ICrossReferenceItemSource.IsPersisted()
        {
            return IsPersisted();
        }

        /// <summary>
        /// Returns null when no cache file exists yet. Otherwise the caller owns the returned
        /// stream and must dispose it.
        /// </summary>
        Stream ICrossReferenceItemSource.GetStreamRead()
        {
            if (File.Exists(CrossReferenceItemFilePath))
            {
                return System.IO.File.Open(
                    CrossReferenceItemFilePath,
                    FileMode.Open);
            }

            return null;
        }

        /// <summary>
        /// FileMode.Create overwrites any existing cache file.
        /// </summary>
        Stream ICrossReferenceItemSource.GetStreamWrite()
        {
            return System.IO.File.Open(
                CrossReferenceItemFilePath,
                FileMode.Create);
        }

        bool ICrossReferenceItemSourceInternal.AllowExaminationBy(IDetailedCrossReferenceTargetProvider crossReferenceProvider)
        {
            return IsTargetProviderIncludedInUpdateProcess(crossReferenceProvider);
        }

        bool ICrossReferenceItemSourceInternal.AllowExaminationBy(ICrossReferenceProvider crossReferenceProvider)
        {
            return IsCrossReferenceProviderIncludedInUpdateProcess(crossReferenceProvider);
        }

        /// <summary>
        /// Exposes the blocked state so other code in the assembly can tell whether a failed
        /// validation keeps the item dirty.
        /// </summary>
        internal bool IsResetDirtyBlocked()
        {
            return ResetDirtyBlocked;
        }

        /// <summary>
        /// Forwards the focus request to the control of the active pane when that control can take
        /// error focus; otherwise does nothing.
        /// </summary>
        void IErrorFocusable.Focus(string toolTip)
        {
            var feDesignerPane = GetFrameworkElementFromPane(m_ActivePane);
            var errorFocusable = GetTypedControl<IErrorFocusable>(feDesignerPane);
            if (errorFocusable == null)
            {
                return;
            }

            errorFocusable.Focus(toolTip);
        }

        #endregion

        #region IScriptOwner Members

        IEventBindingService IScriptOwner.EventBindingService
        {
            [DebuggerStepThrough]
            get
            {
                return EventBindingService;
            }
        }

        string IScriptOwner.ScriptFile
        {
            [DebuggerStepThrough]
            get
            {
                return ScriptFile;
            }
        }

        /// <summary>
        /// Writing through the interface goes through the ScriptText setter, so unchanged text
        /// raises no change.
        /// </summary>
        string IScriptOwner.ScriptText
        {
            [DebuggerStepThrough]
            get
            {
                return ScriptText;
            }
            [DebuggerStepThrough]
            set
            {
                ScriptText = value;
            }
        }

        [DebuggerStepThrough]
        void IScriptOwner.ShowEditor()
        {
            ShowScriptEditor(1, string.Empty);
        }

        [DebuggerStepThrough]
        void IScriptOwner.ShowEditor(int lineNumber, string filePath)
        {
            ShowScriptEditor(lineNumber, filePath);
        }

        #endregion

        #region IDesignerProjectItem Members

        /// <summary>
        /// Hands out the proxy, which works before the item is loaded.
        /// </summary>
        IPeldevioDesignerHost IDesignerProjectItem.DesignerHost
        {
            [DebuggerStepThrough]
            get
            {
                return DesignerHost;
            }
        }

        /// <summary>
        /// Reading this loads the item when no real host exists yet.
        /// </summary>
        IPeldevioDesignerHost IDesignerProjectItem.DesignerHostInternal
        {
            [DebuggerStepThrough]
            get
            {
                return DesignerHostInternal;
            }
        }

        IDesignerDocument IDesignerProjectItem.DesignerDocument
        {
            [DebuggerStepThrough]
            get
            {
                return DesignerDocument;
            }
        }

        Type IDesignerProjectItem.DesignerType
        {
            [DebuggerStepThrough]
            get
            {
                return DesignerType;
            }
        }

        [DebuggerStepThrough]
        void IDesignerProjectItem.Init()
        {
            Init();
        }

        [DebuggerStepThrough]
        void IDesignerProjectItem.Unload()
        {
            Unload();
        }

        IDocumentWindow IDesignerProjectItem.DesignerWindow
        {
            [DebuggerStepThrough]
            get
            {
                return DesignerWindow;
            }
        }

        [DebuggerStepThrough]
        void IDesignerProjectItem.CreateDesignerWindow()
        {
            LoadAndCreateDesignerWindow();
        }

        IDesignerViewUI IDesignerProjectItem.DesignerViewUI
        {
            [DebuggerStepThrough]
            get
            {
                return DesignerViewUI;
            }
        }

        int IDesignerProjectItem.ThumbnailSize
        {
            [DebuggerStepThrough]
            get
            {
                return ThumbnailSize;
            }
        }

        bool IDesignerProjectItem.IsLoaded
        {
            [DebuggerStepThrough]
            get
            {
                return IsLoaded;
            }
        }

        /// <summary>
        /// Null, false or true as described for m_IsActivated.
        /// </summary>
        bool? IDesignerProjectItem.IsActivated
        {
            get
            {
                return m_IsActivated;
            }
        }

        /// <summary>
        /// True only when the designer type is marked deletable and the item is enabled.
        /// </summary>
        bool IDesignerProjectItem.IsDeletable
        {
            [DebuggerStepThrough]
            get
            {
                return IsDeletable;
            }
        }

        bool IDesignerProjectItem.IsEnabled
        {
            get
            {
                return IsEnabled;
            }
        }

        string IDesignerProjectItem.BaseName
        {
            [DebuggerStepThrough]
            get
            {
                return BaseName;
            }
        }

        /// <summary>
        /// Multi-instance designer types show the item name, others the function display name.
        /// </summary>
        string IDesignerProjectItem.DisplayName
        {
            [DebuggerStepThrough]
            get
            {
                return GetDisplayName();
            }
        }

        string IDesignerProjectItem.FontFamilyBaseUriString
        {
            get
            {
                return FontFamilyBaseUriString;
            }
        }

        string IDesignerProjectItem.FontFamilyName
        {
            get
            {
                return FontFamilyName;
            }
        }

        string IDesignerProjectItem.FontIcon
        {
            get
            {
                return FontIcon;
            }
        }

        bool IDesignerProjectItem.ForceSaveUponRename
        {
            [DebuggerStepThrough]
            get
            {
                return ForceSaveUponRename;
            }
        }

        // An item whose designer type could not be had cannot be built.
        bool IDesignerProjectItem.IsInvalid
        {
            get { return DesignerType == null; }
        }

        [DebuggerStepThrough]
        void IDesignerProjectItem.UpdateDuringImport(string filePath)
        {
            UpdateDuringImport(filePath);
        }

        [DebuggerStepThrough]
        void IDesignerProjectItem.UpdateAfterImport()
        {
            UpdateAfterImport();
        }

        #endregion

        #region ICompileUnit Members

        /// <summary>
        /// Forwards to the virtual chain WriteCSharpCodeToFile, SetupCodeFile, CreateCSharpFile,
        /// which loads the designer if needed.
        /// </summary>
        [DebuggerStepThrough]
        string ICompileUnit.WriteCSharpCodeToFile(ICodeFileGenerator codeFileGenerator)
        {
            return WriteCSharpCodeToFile(codeFileGenerator);
        }

        [DebuggerStepThrough]
        void ICompileUnit.UpdateTypeReferences()
        {
            UpdateTypeReferences();
        }

        /// <summary>
        /// Empty for the base item unless a subclass overrides ReferencedAssemblies.
        /// </summary>
        IEnumerable<IRemoteAssembly> ICompileUnit.ReferencedAssemblies
        {
            [DebuggerStepThrough]
            get
            {
                return ReferencedAssemblies;
            }
        }

        string[] ICompileUnit.ResourceFiles
        {
            [DebuggerStepThrough]
            get
            {
                return ResourceFiles;
            }
        }

        #endregion
    }
}
