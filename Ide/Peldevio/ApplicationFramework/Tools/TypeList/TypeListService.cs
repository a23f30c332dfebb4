/*
 * Keeps the IDE's catalogue of designers, output devices and UI controls that MEF composes into
 * this object, plus a Types.xml file in the project folder that lists third-party control types.
 * Initialize starts a foreground thread that, under syncLock, builds a container holding a
 * third-party export provider and composes this instance; once the imports are satisfied, the
 * toolbox's third-party entries are synced on the UI thread. The lookup methods take the same lock
 * and wrap import metadata in DesignerInfo or ControlInfo, while three type sets mark designers as
 * invisible or non-addable and controls as non-addable. The constructor hooks AssemblyResolve so
 * that control assemblies are searched in the project folder, the application's package folder and
 * the project's Packages folder. Dispose unhooks that handler and removes the TypeDescriptor
 * providers that SetupTypeDescriptionProviders registered.
 */
using Core.Api.Feature;
using Core.Api.ProjectTarget;
using Core.Api.Service;
using Core.Api.Tools;
using Core.Api.Utilities;
using Core.Controls.Api.AsmMeta;
using Peldevio.ApplicationFramework.Common.Toolbox;
using Peldevio.ApplicationFramework.Common.TypeConverters;
using Peldevio.ApplicationFramework.Common.Utilities;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeConverters;
using Peldevio.ApplicationFramework.Controls.AsmMeta.AttributeProviders;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Settings;
using Peldevio.ApplicationFramework.Tools.Event;

using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Linq;
using log4net;

using Action = System.Action;

using Application = System.Windows.Forms.Application;

namespace Peldevio.ApplicationFramework.Tools.TypeList
{
	public partial class TypeListService : ITypeListService, IDisposable, IPartImportsSatisfiedNotification
	{
		/// <summary>
		/// Dependencies are held as ILazy wrappers and read through Value only when a method needs
		/// them; featureSecurityServiceIde is only checked for liveness in Initialize.
		/// </summary>
		private readonly ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde;
		private readonly ILazy<IMefCatalogService> mefCatalogService;
		private readonly ILazy<IProjectManager> projectManager;
		/// <summary>
		/// Designer types hidden by GetVisibleDesigners; entries are added by
		/// RegisterInvisibleDesignerTypes and go away only through ClearInvisibleDesignerTypes.
		/// </summary>
		private readonly ISet<Type> invisibleDesignerTypes;
		/// <summary>
		/// Filled explicitly or by UpdateDesignerAddability, which only ever adds; a type stays
		/// non-addable until ClearNonAddableDesignerTypes runs, even if the current target changes.
		/// </summary>
		private readonly ISet<Type> nonAddableDesignerTypes;
		/// <summary>
		/// Compared by AssemblyQualifiedName in IsThirdPartyControlType, so callers must pass
		/// assembly-qualified names for a match.
		/// </summary>
		private readonly ISet<Type> nonAddableControlTypes;
		/// <summary>
		/// Guards the whole composition in InitializeInternal and every read of the imported
		/// arrays; a lookup that arrives while composition runs waits, and one that arrives before
		/// the thread takes the lock sees null imports.
		/// </summary>
		private readonly object syncLock = new object();
		private readonly IImportProductSettings importProductSettings;
		/// <summary>
		/// These providers are registered globally for typeof(object); they are kept so Dispose can
		/// remove them, and asmMetaTypesProvider doubles as the "already set up" flag.
		/// </summary>
		private TypeDescriptionProvider asmMetaTypesProvider;
		private WPFToCFTypeDescriptionProvider wpfToCFProvider;
		private BEDATATYPETypeDescriptionProvider beDataTypeProvider;
		/// <summary>
		/// Cache for the TargetService property.
		/// </summary>
		private ITargetService targetService;
		private CompositionContainer container;
		/// <summary>
		/// Assembly names whose resolution already failed, so OnAssemblyResolve logs the warning
		/// once per name.
		/// </summary>
		private readonly ISet<string> TypeLoadingException = new HashSet<string>();
		private readonly ILazy<ISystemGenerationService> systemGenerationService;

		/// <summary>
		/// With AllowRecomposition, MEF may replace this array when exports change and call
		/// OnImportsSatisfied again, which resyncs the toolbox.
		/// </summary>
		[ImportMany(typeof(Component), AllowRecomposition = true)]
		public Lazy<Component, IDesignerMetadata>[] Designers { get; set; }
		/// <summary>
		/// Imported without recomposition, so the device set is fixed after the first composition.
		/// </summary>
		[ImportMany(typeof(IOutputDevice))]
		public Lazy<IOutputDevice, IDesignerMetadata>[] Devices { get; set; }
		/// <summary>
		/// Imported by the contract name "UI Control"; third-party entries are told apart only by
		/// the GroupName "ThirdPartyControls".
		/// </summary>
		[ImportMany("UI Control", AllowRecomposition = true)]
		public Lazy<object, IControlMetadata>[] Controls { get; set; }

		private static readonly ILog log = LogManager.GetLogger(typeof(TypeListService));

		/// <summary>
		/// Stored in ThirdPartyFolderPath; the root element and every entry element share the name
		/// "Types".
		/// </summary>
		private const string ThirdPartyControlsFilename = "Types.xml";
		private const string RootNodeName = "Types";

		/// <summary>
		/// Pulls every dependency from ServiceContainerCF.
		/// </summary>
		public TypeListService()
			: this(ServiceContainerCF.GetServiceLazy<IFeatureSecurityServiceIde>(), ServiceContainerCF.GetServiceLazy<IMefCatalogService>(), ServiceContainerCF.GetServiceLazy<ISystemGenerationService>(), ServiceContainerCF.GetServiceLazy<IProjectManager>(), ImportProductSettings.Instance)
		{
		}

		/// <summary>
		/// Only stores dependencies and hooks the resolver; no composition happens until Initialize
		/// is called.
		/// </summary>
		public TypeListService(ILazy<IFeatureSecurityServiceIde> featureSecurityServiceIde, ILazy<IMefCatalogService> mefCatalogService, ILazy<ISystemGenerationService> systemGenerationService, ILazy<IProjectManager> projectManager, IImportProductSettings importProductSettings)
		{
			invisibleDesignerTypes = new HashSet<Type>();
			nonAddableDesignerTypes = new HashSet<Type>();
			nonAddableControlTypes = new HashSet<Type>();

			this.featureSecurityServiceIde = featureSecurityServiceIde;
			this.mefCatalogService = mefCatalogService;
			this.systemGenerationService = systemGenerationService;
			this.projectManager = projectManager;
			this.importProductSettings = importProductSettings;

			// Subscribes on the current AppDomain, so every failed load in the domain passes
			// through OnAssemblyResolve until Dispose unhooks it.
			AppDomain.CurrentDomain.AssemblyResolve += OnAssemblyResolve;
		}
        #region Events/Initialization
        /// <summary>
        /// Returns as soon as the thread starts; callers must allow for imports still being null
        /// until composition completes.
        /// </summary>
        internal void Initialize()
        {
            Assert.IsTrue(featureSecurityServiceIde.Value.IsAlive, "featureSecurityServiceIde.Value is no longer alive!");

            // IsBackground false keeps the process alive until composition has finished.
            var thread = new Thread(()=>InitializeInternal())
            {
                Name = "LoadPackagesThread",
                IsBackground = false,
                Priority = ThreadPriority.BelowNormal
            };
            thread.Start();
        }
        #endregion
        #region Public Properties
        private string ThirdPartyControlsFilenameFullPath
        {
            get { return Path.Combine(ThirdPartyFolderPath, ThirdPartyControlsFilename); }
        }
		#endregion
		#region Private Methods

		/// <summary>
		/// Load Packages using MEF.
		/// </summary>
		private void InitializeInternal()
		{
			lock (syncLock)
			{
				log.DebugFormat("Initializing Type List service.");
				using (new Peldevio.ApplicationFramework.Common.Utilities.Stopwatch(log,
					"Initialize Type List Service"))
				{
					// The third-party provider must be added before the container is created so
					// its exports become part of that container.
					List<ExportProvider> providers = new List<ExportProvider>();

					CompositionBatch batch = new CompositionBatch();

					InitializeThirdPartyControlSupport(providers);

					container = mefCatalogService.Value.CreateContainer(providers.ToArray());
					// Adding this instance as a part means composing the batch fills Designers,
					// Devices and Controls and raises OnImportsSatisfied.
					AttributedModelServices.AddPart(batch, this);

					// Composition failures are logged, not rethrown; the imports can then stay
					// null, which the designer and control lookups treat as an empty catalogue.
					try
					{
						container.Compose(batch);
					}
					catch(System.Reflection.ReflectionTypeLoadException ex)
					{
                        log.Error("Error during composition.", ex);
                        
                        // LoaderExceptions holds the per-type failures that explain why the
                        // reflection load failed.
                        foreach (Exception loaderException in ex.LoaderExceptions)
                        {
							log.Error(loaderException.Message, loaderException);
                        }
					}
					catch (CompositionException ex)
					{
						log.Error("Error during composition:", ex);
					}
				}
			}
		}

		private void InitializeThirdPartyControlSupport(IList<ExportProvider> providers)
		{
			try
			{
				// Added to the caller's list, which InitializeInternal passes on to
				// CreateContainer.
				var thirdPartyControlExportProvider = new ThirdPartyControlExportProvider();
				providers.Add(thirdPartyControlExportProvider);

				// Passes delegates rather than values, so project state and folder path are read
				// whenever the manager invokes them, not at construction.
				new ThirdPartyControlExportManager(() => IsProjectOpen(), () => ThirdPartyFolderPath, "Installed Controls", thirdPartyControlExportProvider, projectManager.Value);
			}
			catch (Exception e)
			{
				// Any setup failure is wrapped in a TypeLoadException; because this call sits
				// outside the composition try block, it leaves InitializeInternal on the loading
				// thread.
				throw new TypeLoadException("Could not load the Third Party Control Manager !", e);
			}
		}

		private bool IsProjectOpen()
		{
			return projectManager.Value.Project != null;
		}

		/// <summary>
		/// Searches only direct children of the root named "Types" and compares the FullName
		/// attribute by exact string match.
		/// </summary>
		private IEnumerable<XElement> GetControlsByFullName(XDocument xDoc, string controlFullName)
		{
			return xDoc.Root.Elements(RootNodeName).Where(control => control.Attribute("FullName").Value == controlFullName);
		}

		/// <summary>
		/// Gives a document with only the root, used when the file is missing or unreadable.
		/// </summary>
		private static XDocument CreateEmtpyDocument()
		{
			var node = new XElement(RootNodeName);
			return new XDocument(node);
		}

		/// <summary>
		/// Adds third party controls to the list.
		/// </summary>
		/// <param name="types">The controls to add.</param>
		protected virtual void AddThirdPartyControls(IEnumerable<IRemoteType> types)
		{
			// Without an open project there is no folder to write to, so nothing is recorded.
			if (!IsProjectOpen())
			{
				return;
			}

			XDocument document;

			try
			{
				// The folder must exist before the Save at the end can create the file.
				if (!Directory.Exists(ThirdPartyFolderPath))
				{
					Directory.CreateDirectory(ThirdPartyFolderPath);
				}

				// FileMode.Open throws FileNotFoundException for a missing file, which leads to a
				// fresh document; malformed XML is also replaced by an empty document, so earlier
				// entries are dropped on save.
				using (FileStream fileStream = new FileStream(ThirdPartyControlsFilenameFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
				using (XmlReader reader = XmlReader.Create(fileStream))
				{
					document = XDocument.Load(reader);
				}
			}
			catch (FileNotFoundException)
			{
				document = CreateEmtpyDocument();
			}
			catch (XmlException)
			{
				document = CreateEmtpyDocument();
			}

			// Types whose FullName is already listed are skipped, including repeats within the
			// same input: for input A, B, A with A already in the file, only B is appended.
			foreach (IRemoteType type in types)
			{
				if (GetControlsByFullName(document, type.FullName).Any())
				{
                    continue;
                }
                XElement root = document.Root;
                root.Add(new XElement(RootNodeName,
                    new XAttribute("FullName", type.FullName),
                    new XAttribute("Assembly", type.Assembly.Location)));
            }

            // Rewrites the whole file with the merged document.
            document.Save(ThirdPartyControlsFilenameFullPath);
        }

        protected virtual void RemoveThirdPartyControls(IEnumerable<IRemoteType> types)
        {
            // Without a file there is nothing to remove, and no file is created.
            if (!File.Exists(ThirdPartyControlsFilenameFullPath))
            {
                return;
            }

            XDocument document = null;
            try
            {
                using (FileStream fileStream = new FileStream(ThirdPartyControlsFilenameFullPath, FileMode.Open, FileAccess.Read, FileShare.Read))
                using (XmlReader reader = XmlReader.Create(fileStream))
                {
                    document = XDocument.Load(reader);
                }
            }
            catch (FileNotFoundException ex)
            {
                log.Error("Could not remove 3rd party control from types list.", ex);
                return;
            }

            foreach (IRemoteType type in types)
            {
                // Materialised first so the query is not enumerated while the tree is modified.
                XElement[] controlsToRemove = GetControlsByFullName(document, type.FullName).ToArray();

                if (!controlsToRemove.Any())
                {
                    continue;
                }

                // Removes only the first match per type: with two entries for X and input X, one
                // entry for X remains.
                controlsToRemove.First().Remove();
            }

            document.Save(ThirdPartyControlsFilenameFullPath);
        }

        protected virtual IDesignerInfo GetDesignerInfo(Type type)
        {
			lock (syncLock)
			{
				// Null until composition succeeds, in which case no info is found.
				if (Designers == null)
				{
					return null;
				}

				// Matches the exact DesignerType, not base or derived types, and takes the first
				// match.
				return Designers.Where(designer => designer.Metadata.DesignerType == type).Select(designer => new DesignerInfo(designer.Metadata)).FirstOrDefault();
			}
		}

		protected virtual IControlInfo GetControlInfo(Type type)
		{
			lock (syncLock)
			{
				if (Controls == null)
				{
					return null;
				}

				// A control matches on either its ControlType or its CreateType.
				return Controls.Where(control => (control.Metadata.ControlType == type || control.Metadata.CreateType == type)).Select(control => new ControlInfo(control.Metadata)).FirstOrDefault();
			}
		}

		protected virtual IControlInfo GetControlInfo(string typeName)
		{
			lock (syncLock)
			{
				if (Controls == null)
				{
					return null;
				}

				// Compares by FullName; CreateType may be null and is checked, while ControlType
				// is read directly.
				return Controls.Where(control => control.Metadata.ControlType.FullName == typeName || (control.Metadata.CreateType != null && control.Metadata.CreateType.FullName == typeName)).Select(control => new ControlInfo(control.Metadata)).FirstOrDefault();
			}
		}

		protected virtual IControlInfo GetThirdPartyControlInfo(Type type)
		{
			lock (syncLock)
			{
				if (Controls == null)
				{
					return null;
				}

				// Limited to the third-party group and compared only on ControlType.
				return Controls.Where(control => (control.Metadata.ControlType == type && control.Metadata.GroupName == "ThirdPartyControls")).Select(control => new ControlInfo(control.Metadata)).FirstOrDefault();
			}
		}

		protected virtual void Dispose(bool disposing)
		{
			// Both the resolve handler and the TypeDescriptor providers are process-wide, so they
			// must be undone here.
			if (disposing)
			{
				AppDomain.CurrentDomain.AssemblyResolve -= OnAssemblyResolve;

				RemoveTypeDescriptionProviders();
			}
		}

		public void Dispose()
		{
			Dispose(true);
		}

		protected virtual IEnumerable<IDesignerInfo> GetDesigners()
		{
			lock (syncLock)
			{
				// Returns a new list built under the lock, so callers get a snapshot.
				List<IDesignerInfo> list = new List<IDesignerInfo>();

				if (Designers == null)
				{
					return list;
				}

				foreach (Lazy<Component, IDesignerMetadata> designer in Designers)
				{
					list.Add(new DesignerInfo(designer.Metadata));
				}

				return list;
			}
		}

		protected IEnumerable<IDesignerInfo> GetVisibleDesigners()
		{
			lock (syncLock)
			{
				if (Designers == null)
				{
					return new List<IDesignerInfo>();
				}

				// This query is deferred: it runs after the lock is released, when the caller
				// enumerates, so the invisible set at that moment decides the result.
				return Designers
					.Where(d => !invisibleDesignerTypes.Contains(d.Metadata.DesignerType))
					.Select(designer => new DesignerInfo(designer.Metadata));
			}
		}

		protected void RegisterInvisibleDesignerTypes(Type invisibleDesigner)
		{
			if (!invisibleDesignerTypes.Contains(invisibleDesigner))
			{
				invisibleDesignerTypes.Add(invisibleDesigner);
			}
		}

		protected void RegisterNonAddableDesignerType(Type nonAddableDesigner)
		{
			if (!nonAddableDesignerTypes.Contains(nonAddableDesigner))
			{
				nonAddableDesignerTypes.Add(nonAddableDesigner);
			}
		}

		private void RegisterNonAddableControlType(Type nonAddableControl)
		{
			if (!nonAddableControlTypes.Contains(nonAddableControl))
			{
				nonAddableControlTypes.Add(nonAddableControl);
			}
		}

		protected bool IsDesignerTypeAddable(Type designerType)
		{
			// Computes and caches non-addability before the set is checked.
			UpdateDesignerAddability(designerType);
			return !nonAddableDesignerTypes.Contains(designerType);
		}

		protected virtual List<IDesignerInfo> GetDevices()
		{
			lock (syncLock)
			{
				var list = new List<IDesignerInfo>();

				// Snapshot of the device metadata taken under the lock.
				foreach (Lazy<IOutputDevice, IDesignerMetadata> device in Devices)
				{
					list.Add(new DesignerInfo(device.Metadata));
				}

				return list;
			}
		}

		protected virtual List<IControlInfo> GetControls()
		{
			lock (syncLock)
			{
				if (Controls == null)
				{
					return new List<IControlInfo>();
				}

				// Excludes the third-party group and materialises the list under the lock.
				return Controls
					.Where(c => c.Metadata.GroupName != "ThirdPartyControls")
					.Select(c => new ControlInfo(c.Metadata))
					.ToList<IControlInfo>();
			}
		}

		protected virtual List<IControlInfo> GetThirdPartyControls()
		{
			lock (syncLock)
			{
				if (Controls == null)
				{
					return new List<IControlInfo>();
				}

				return Controls
					.Where(c => c.Metadata.GroupName == "ThirdPartyControls")
					.Select(c => new ControlInfo(c.Metadata)).ToList<IControlInfo>();
			}
		}

		protected virtual Type GetType(ToolboxItem item)
		{
			// Finds the control by the item's TypeName and reads its Type through ITypeInfo, which
			// the found ControlInfo is cast to.
			return ((ITypeInfo)GetControlInfo(item.TypeName)).Type;
		}

		protected virtual Type GetCreateType(ToolboxItem item)
		{
			return GetControlInfo(item.TypeName).CreateType;
		}

		private bool IsThirdPartyControlType(string typeName)
		{
			// An assembly-qualified name in the non-addable set is rejected before the target
			// check runs.
			if (nonAddableControlTypes.Any(t => t.AssemblyQualifiedName.Equals(typeName)))
			{
				return false;
			}
			return IsComplatibleWithSelectedTargetsBEDataTypes(typeName);
		}

		private bool IsMultiInstancesSupported(Type control)
		{
			// A non-addable designer, or one without designer metadata, never allows multiple
			// instances; otherwise AllowMultiple from the metadata decides.
			if (!IsDesignerTypeAddable(control))
			{
				return false;
			}
			IDesignerInfo designerInfo = GetDesignerInfo(control);
			if (designerInfo == null)
			{
				return false;
			}

			return designerInfo.Metadata.AllowMultiple;
		}

		private bool IsComplatibleWithSelectedTargetsBEDataTypes(string fullName)
		{
			// Without a target or terminal description, every type counts as unsupported.
			if (TargetService == null || TargetService.CurrentTargetInfo == null || TargetService.CurrentTargetInfo.TerminalDescription == null)
			{
				return false;
			}

			IList<string> unsupportedTypes = ((ITerminal)TargetService.CurrentTargetInfo.TerminalDescription).UnsupportedTypes;
			// Only the first two comma-separated parts are compared, by exact string: "Ns.Foo,
			// LibA, Version=1.0" matches the unsupported entry "Ns.Foo, LibA" because " LibA"
			// equals " LibA", while version and later parts are ignored.
			string[] type = fullName.Split(',');

			foreach (var item in unsupportedTypes)
			{
				string[] wpfType = item.Split(',');
				if (type[0] == wpfType[0] && type[1] == wpfType[1])
				{
					return false;
				}
			}
			return true;
		}

		private void UpdateDesignerAddability(Type designerType)
		{
			// Once a type is non-addable, it is not re-evaluated.
			if (nonAddableDesignerTypes.Contains(designerType))
			{
				return;
			}

			// A designer the system generation service considers a gap is non-addable regardless
			// of terminal support.
			if (IsDesignerConsideredGap(designerType))
			{
				RegisterNonAddableDesignerType(designerType);
			}
			else
			{
				var info = GetDesignerInfo(designerType);

				// Each required terminal parameter is looked up on the current terminal; a bool
				// false for any of them marks the designer non-addable, while non-bool or true
				// values leave it addable.
				if (info != null && info.Metadata.RequiresTerminalSupport.IsNotNullOrEmpty())
				{
					var requiresTerminalSupport = info.Metadata.RequiresTerminalSupport.ToArray();
					for (int i = 0; i < requiresTerminalSupport.Length; i++)
					{
						var requirement = requiresTerminalSupport[i];
						var isSupported = ((ITerminal)TargetService.CurrentTargetInfo.TerminalDescription).GetParameter(requirement);
						if (isSupported is bool) {
							if (!(bool) isSupported)
							{
								RegisterNonAddableDesignerType(designerType);
							}
						}
					}
				}
			}
		}

		private bool IsDesignerConsideredGap(Type designerType)
		{
            return systemGenerationService.Value.IsSubjectConsideredGap(designerType);
        }

        /// <summary>
        /// MEF calls this after composition on the loading thread, and again after recomposition of
        /// Designers or Controls.
        /// </summary>
        protected virtual void OnImportsSatisfied()
        {
            UpdateThirdPartyToolboxItems();
        }

        protected virtual void UpdateThirdPartyToolboxItems()
        {
            // Toolbox changes must run on the UI thread, so the call re-queues itself there and
            // returns at once.
            if (PeldevioApplication.InvokeRequired)
            {
                PeldevioApplication.InvokeAsynchronous(() => UpdateThirdPartyToolboxItems());
                return;
            }
            
            IToolboxService service = ServiceContainerCF.GetService<IToolboxService>();

            List<IControlInfo> thirdPartyControls;
            // Adding runs first because it yields the current third-party list that the removal
            // step compares against.
            AddThirdPartyToolboxItems(service, out thirdPartyControls);
            RemoveThirdPartyToolboxItems(service, thirdPartyControls);
        }

        private void AddThirdPartyToolboxItems(IToolboxService toolboxService, out List<IControlInfo> thirdPartyControls)
        {
            // Items are added to the "Services" category; the resource manager built from the
            // TextsIde resources supplies ControlToolboxItem texts.
            ToolboxItemCollection servicesBoxItems = toolboxService.GetToolboxItems("Services");
            ResourceManager resourceManager = new ResourceManager(TextsIde.ResourceManager.BaseName, Assembly.GetAssembly(typeof(TextsIde)));
            thirdPartyControls = GetThirdPartyControls();

            foreach (IControlInfo item in thirdPartyControls)
            {
                // Skips a control whose type FullName already appears in "Services", so repeated
                // syncs do not duplicate items.
                if (!ToolboxContainsType(((ITypeInfo)item).Type, servicesBoxItems))
                {
                    ControlToolboxItem toolboxItem = new ControlToolboxItem(item, resourceManager);
                    toolboxService.AddToolboxItem(toolboxItem, "Services");
                }
            }
        }

        private static void RemoveThirdPartyToolboxItems(IToolboxService service, List<IControlInfo> thirdPartyControls)
        {
            // Removes entries in the "Third Party Controls" category whose TypeName matches the
            // FullName of no current third-party control.
            foreach (System.Drawing.Design.ToolboxItem current in service.GetToolboxItems("Third Party Controls"))
            {
                if (thirdPartyControls.Find(control => ((ITypeInfo)control).Type.FullName == current.TypeName) == null)
                {
                    service.RemoveToolboxItem(current);
                }
            }
        }

        private bool ToolboxContainsType(Type controlType, ToolboxItemCollection servicesBoxItems)
        {
            foreach (System.Drawing.Design.ToolboxItem toolboxItem in servicesBoxItems)
            {
                if (toolboxItem.TypeName == controlType.FullName)
                {
                    return true;
                }
            }

            return false;
        }

        protected virtual string ThirdPartyFolderPath
		{
			// Asserts that a project is open before reading its folder path.
			get { global::Core.Utilities.Assertion.Assert.IsNotNull(projectManager.Value.Project); return projectManager.Value.Project.FolderPath; }
		}

        private ITargetService TargetService
        {
            // Cached once non-null; if the lookup yields null, it is repeated on the next access.
            get { return targetService ?? (targetService = ServiceContainerCF.GetServiceSafe<ITargetService>()); }
        }
        #endregion
        #region Fields
        /// <summary>
        /// Resolve 3rd Party control assemblies in the project folder, the application's package folder or the project's package folder.
        /// </summary>
        private Assembly OnAssemblyResolve(object sender, ResolveEventArgs args)
		{
			// Blacklisted names return null at once, so the runtime's normal failure handling
			// applies.
			if (IgnoreFile(args.Name))
			{
				return null;
			}

			Assembly loadedAssembly = ResolveThirdPartyControl(args.Name);

			if (loadedAssembly != null)
			{
				return loadedAssembly;
			}

			// On failure, a warning is logged only the first time a name is seen, and null is
			// returned in every case.
			if (!TypeLoadingException.Contains(args.Name))
			{
				TypeLoadingException.Add(args.Name);
				if (args.RequestingAssembly != null)
				{
					log.WarnFormat("Could not find '{0}', requested by {1}, start looking for it in project path.", args.Name, args.RequestingAssembly.FullName);
					return loadedAssembly;
				}
				log.WarnFormat("Could not find '{0}', start looking for it in project path.", args.Name);
			}

			return loadedAssembly;
		}

		private Assembly TryLoadAssembly(string folderPath, string fileName)
		{
			// PackageDirectory is empty without a project, which makes this return null.
			if (string.IsNullOrEmpty(folderPath))
			{
				return null;
			}

			folderPath = Path.Combine(folderPath, fileName);

			// Loads only rooted paths that exist, so relative folder paths never load anything.
			if (Path.IsPathRooted(folderPath) && File.Exists(folderPath))
			{
				return Assembly.LoadFile(folderPath);
			}

			return null;
		}

		private Assembly ResolveThirdPartyControl(string assemblyName)
		{
			AssemblyName aName = new AssemblyName(assemblyName);
			string fileName = aName.Name + ".dll";
            string assemblyPath;

            // Search order is the project folder (only while a project is open), then
            // StartupPath\ControlLibrary\Packages, then the project's Packages folder; the first
            // existing file wins.
            if (ServiceContainerCF.GetService<IProjectManager>().IsProjectOpen)
            {
                assemblyPath = Path.Combine(ThirdPartyFolderPath, fileName);

                if (File.Exists(assemblyPath))
                {
                    return Assembly.LoadFile(assemblyPath);
                }
            }

            assemblyPath = Path.Combine(Application.StartupPath, "ControlLibrary\\Packages", fileName);
            if (File.Exists(assemblyPath))
            {
                return Assembly.LoadFile(assemblyPath);
            }

            return TryLoadAssembly(PackageDirectory, fileName);
        }

        private IProjectManager ProjectManager
        {
            // Asks the service container on every access and may yield null, which Project and
            // PackageDirectory pass on.
            get { return ServiceContainerCF.GetServiceSafe<IProjectManager>(); }
        }

        private IProject Project
        {
            get
            {
                if (ProjectManager == null)
                {
                    return null;
                }

                return ProjectManager.Project;
            }
        }

        private string PackageDirectory
        {
            get
            {
                if (Project == null)
                {
                    return string.Empty;
                }
                // For a project folder P this gives P\Packages.
                return Path.Combine(Project.FolderPath, "Packages");
            }
        }

        private bool IgnoreFile(string assemblyName)
        {
            IFileBlacklistService fileBlacklistService = ServiceContainerCF.GetServiceSafe<IFileBlacklistService>();

            // With no blacklist service, nothing is ignored.
            if (fileBlacklistService == null)
            {
                return false;
            }

            AssemblyName aName = new AssemblyName(assemblyName);

            // The check uses the simple name plus ".dll", the same file name form the resolver
            // loads.
            return fileBlacklistService.IgnoreFile(aName.Name + ".dll");
        }

		private void RemoveTypeDescriptionProviders()
		{
			if (asmMetaTypesProvider != null)
			{
				// Each provider is removed for the same type it was added for, and its field is
				// cleared so SetupTypeDescriptionProviders can register again.
				TypeDescriptor.RemoveProvider(asmMetaTypesProvider, typeof(object));
				asmMetaTypesProvider = null;
			}
			if (beDataTypeProvider != null)
			{
				TypeDescriptor.RemoveProvider(beDataTypeProvider, typeof(object));
				beDataTypeProvider = null;
			}
			if (wpfToCFProvider != null)
			{
				TypeDescriptor.RemoveProvider(wpfToCFProvider, typeof(object));
				wpfToCFProvider = null;
			}
		}
        #endregion
        #region ITypeListService implementation

        /// <summary>
        /// The explicit interface members forward to protected virtual ones so subclasses can
        /// change behaviour; the Clear members reset their sets directly.
        /// </summary>
        void ITypeListService.AddThirdPartyControls(IEnumerable<IRemoteType> types)
		{
			AddThirdPartyControls(types);
		}

		void ITypeListService.RemoveThirdPartyControls(IEnumerable<IRemoteType> types)
		{
			RemoveThirdPartyControls(types);
		}

		void ITypeListService.UpdateThirdPartyToolboxItems()
		{
			UpdateThirdPartyToolboxItems();
		}

		IDesignerInfo ITypeListService.GetDesignerInfo(Type type)
		{
			return GetDesignerInfo(type);
		}

		IControlInfo ITypeListService.GetControlInfo(Type type)
		{
			return GetControlInfo(type);
		}

		IControlInfo ITypeListService.GetControlInfo(string typeName)
		{
			return GetControlInfo(typeName);
		}

		Type ITypeListService.GetType(ToolboxItem item)
		{
			return GetType(item);
		}

		Type ITypeListService.GetCreateType(ToolboxItem item)
		{
			return GetCreateType(item);
		}

		IControlInfo ITypeListService.GetThirdPartyControlInfo(Type type)
		{
			return GetThirdPartyControlInfo(type);
		}

		IEnumerable<IDesignerInfo> ITypeListService.GetDesigners()
		{
			return GetDesigners();
		}

		List<IDesignerInfo> ITypeListService.GetDevices()
		{
			return GetDevices();
		}

		List<IControlInfo> ITypeListService.GetControls()
		{
			return GetControls();
		}

		List<IControlInfo> ITypeListService.GetThirdPartyControls()
		{
			return GetThirdPartyControls();
		}

		[System.Diagnostics.DebuggerStepThrough]
		void ITypeListService.RegisterInvisibleDesignerTypes(Type registeredDesignerType)
		{
			RegisterInvisibleDesignerTypes(registeredDesignerType);
		}

		void ITypeListService.ClearInvisibleDesignerTypes()
		{
			// Cleared without taking syncLock, like the other Clear members.
			invisibleDesignerTypes.Clear();
		}

		[System.Diagnostics.DebuggerStepThrough]
		void ITypeListService.RegisterNonAddableDesignerType(Type registeredDesignerType)
		{
			RegisterNonAddableDesignerType(registeredDesignerType);
		}

		void ITypeListService.ClearNonAddableDesignerTypes()
		{
			// After clearing, the next IsDesignerTypeAddable recomputes each designer's addability
			// against the current target.
			nonAddableDesignerTypes.Clear();
		}

		[System.Diagnostics.DebuggerStepThrough]
		void ITypeListService.RegisterNonAddableControlType(Type registeredControlType)
		{
			RegisterNonAddableControlType(registeredControlType);
		}

		void ITypeListService.ClearNonAddableControlTypes()
		{
			nonAddableControlTypes.Clear();
		}

		[System.Diagnostics.DebuggerStepThrough]
		bool ITypeListService.IsDesignerTypeAddable(Type registeredDesignerType)
		{
			return IsDesignerTypeAddable(registeredDesignerType);
		}

		IEnumerable<IDesignerInfo> ITypeListService.GetVisibleDesigners()
		{
			return GetVisibleDesigners();
		}

        string ITypeListService.ThirdPartyFolderPath
		{
			get { return ThirdPartyFolderPath; }
		}

		bool ITypeListService.IsControlTypeSupported(string fullTypeNameString)
		{
			// Support is decided by IsThirdPartyControlType: the non-addable list first, then the
			// target's unsupported types.
			return IsThirdPartyControlType(fullTypeNameString);
		}

		bool ITypeListService.IsMultipleInstancesSupported(Type fullTypeNameString)
		{
			return IsMultiInstancesSupported(fullTypeNameString);
		}

		void ITypeListService.SetupTypeDescriptionProviders()
		{
			SetupTypeDescriptionProviders();
		}
		#endregion

		#region IDisposable implementation
		void IDisposable.Dispose()
		{
			// Routes through the public Dispose into Dispose(true).
			Dispose();
		}
		#endregion

		#region IPartImportsSatisfiedNotification implementation
		void IPartImportsSatisfiedNotification.OnImportsSatisfied()
		{
			// Forwards MEF's notification to the overridable handler.
			this.OnImportsSatisfied();
		}
		#endregion
		private void SetupTypeDescriptionProviders()
        {
            // Runs at most once until the providers are removed again; asmMetaTypesProvider marks
            // the setup as done.
            if (asmMetaTypesProvider != null)
            {
                return;
            }

            // The built provider adds attributes for AsmMeta, line, polyline and shape types, and
            // property descriptors from AsmPropertyDescriptorProvider.
            var asmMetaBuilder = new AsmMetaTypeDescriptionProviderBuilder(typeof(object))
              .AddAttributeProvider(new AsmMetaAttributeProvider())
              .AddAttributeProvider(new LineAttributeProvider())
              .AddAttributeProvider(new PolylineAttributeProvider())
              .AddAttributeProvider(new ShapeAttributeProvider())
              .AddPropertyDescriptorProvider(new AsmPropertyDescriptorProvider());

            asmMetaTypesProvider = asmMetaBuilder.Build();

            wpfToCFProvider = new WPFToCFTypeDescriptionProvider(typeof(object));
            beDataTypeProvider = new BEDATATYPETypeDescriptionProvider(typeof(object));
            // TypeDescriptor consults the most recently added provider first, so for
            // typeof(object) the WPF-to-CF provider is asked before the data-type one, and that
            // one before the AsmMeta provider.
            TypeDescriptor.AddProvider(asmMetaTypesProvider, typeof(object));
            TypeDescriptor.AddProvider(beDataTypeProvider, typeof(object));
            TypeDescriptor.AddProvider(wpfToCFProvider, typeof(object));
        }
    }
}
