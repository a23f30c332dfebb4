/*
 * Manages structured tag instances in the IDE and keeps them in step with controller data items.
 * Creating an instance adds it to the global controller's structured tag list. It then walks the
 * referenced type recursively, building one mapping per structured member and one generated data
 * item per primitive member in the named data source container. Deleting reads the data item names
 * recorded in those mappings to remove data items from containers, then removes the instances and
 * any types no other tag still uses. Name resolution and conflict checks each use a disposable
 * naming context per call and recurse into members. Handlers on project open and close forward
 * project property changes to the enabled-changed events.
 */
namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Services {
	using System;
	using System.Collections.Generic;
	using System.Linq;
	using System.ComponentModel;
	using System.Diagnostics;
	using Core.Api.Service;
	using Peldevio.ApplicationFramework.Interfaces;
	using Peldevio.ApplicationFramework.Interfaces.Events;
	using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
	using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
	using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
	using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
	using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
	using Peldevio.ApplicationFramework.Common.Utilities;
	using Peldevio.ApplicationFramework.Tools.OpcClient;
	using Peldevio.ApplicationFramework.Tools.StructuredTag.Model;
	using Peldevio.ApplicationFramework.Tools.StructuredTag.Misc;
	using Peldevio.ApplicationFramework.Tools.StructuredTag.TagsInitialization;
	using Peldevio.ApplicationFramework.Resources.Texts;
	using Peldevio.ApplicationFramework.Tools.StructuredType.Misc;
	using Peldevio.ApplicationFramework.Tools.Utilities;
	using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
	using Assertion = global::Core.Utilities.Assertion;

	public partial class StructuredTagService: StructuredServiceBase, IStructuredTagService, IStructuredService
	{
		private readonly IStructuredTypeService m_structuredTypeService;
		private readonly IProjectManager m_projectManager;
		/// <summary>
		/// Raised from the ListChanged event of the global structured tag list. The TagsChanged
		/// accessors attach that handler while subscribers exist and detach it when the last one
		/// leaves.
		/// </summary>
		private event EventHandler m_tagsChanged;
		/// <summary>
		/// Raised by OnProjectPropertyChanged when the open project's StructuredTagsEnabled
		/// property changes.
		/// </summary>
		private event EventHandler<StructuredTagsEnabledEventArgs> m_StructuredTagsEnabledChangedEvent;
		private event EventHandler<StructuredTagsVisualizationEnabledEventArgs> m_StructuredTagsVisualizationEnabledChangedEvent;

		#region construction and destruction
		/// <summary>
		/// Resolves every dependency from ServiceContainerCF, so all four services must be
		/// registered before this service is constructed.
		/// </summary>
		public StructuredTagService()
		: this
		(
			ServiceContainerCF.GetService<INameCreationService>(),
			ServiceContainerCF.GetService<IStructuredTypeService>(),
			ServiceContainerCF.GetService<IOpcClientServiceIde>(),
			ServiceContainerCF.GetService<IProjectManager>()
		)
		{
		}

		/// <summary>
		/// projectManager is dereferenced here and must not be null. Its open and close events
		/// decide which project's PropertyChanged is observed.
		/// </summary>
		public StructuredTagService(INameCreationService nameCreationService, IStructuredTypeService structuredTypeService, IOpcClientServiceIde opcClientServiceIde, IProjectManager projectManager)
			:base(nameCreationService)
		{
			m_structuredTypeService = structuredTypeService;

			m_opcClientServiceIde = opcClientServiceIde;
			projectManager.ProjectOpened += OnProjectOpened;
			m_projectManager = projectManager;
			projectManager.ProjectClosed += OnProjectClosed;
		}
		#endregion

		#region IStructuredTagService members
		/// <summary>
		/// Returns false while no project is open, so callers get a defined value between projects.
		/// The same holds for GetStructuredTagsEnabled.
		/// </summary>
		private bool GetStructuredTagsVisualizationEnabled
		{
			get
			{
				IProject project = m_projectManager.Project;
				if (project == null)
				{
					return false;
				}

				return project.StructuredTagsVisualizationEnabled;
			}
		}

		private bool GetStructuredTagsEnabled
		{
			get
			{
				IProject project = m_projectManager.Project;
				if (project == null)
				{
					return false;
				}

				return project.StructuredTagsEnabled;
			}
		}

		private StructuredTagInstance CreateTagInstance(IComponent host, string name, string typeName)
		{
			return CreateReference<StructuredTagInstance>(host, name, typeName);
		}

		/// <summary>
		/// The context is the name of the data source container that receives the generated data
		/// items. The instance joins GlobalStructuredTags first, and its mapping tree is built
		/// afterwards.
		/// </summary>
		private void CreateTagInstance(IStructuredReference structuredReference, string context)
		{
			IDataSourceContainer controllerContainer = GetDataSourceContainerByName(context);
			// The cast requires the IDE client's global controller to be the concrete
			// GlobalController type.
			GlobalController globalController = (GlobalController)m_opcClientServiceIde.GlobalController;

			StructuredTagInstance structuredTagInstance = CreateTagInstance(globalController, structuredReference.Name, structuredReference.ReferenceType.TypeName);
			globalController.GlobalStructuredTags.Add(structuredTagInstance);

			// The root starts at depth 0, so the root's primitive members get data item names
			// beginning with "STag0_".
			CreateTagInstance(structuredReference, 0, structuredTagInstance, controllerContainer);
		}

		private void CreateTagInstance(IStructuredReference structuredReference, int depth, IStructuredTagInstance structuredTagInstance, IDataSourceContainer controllerContainer)
		{
			// The mapping tree's root mirrors the instance's name and type name.
			structuredTagInstance.InstanceMapping = new StructuredTagInstanceMapping
			{
				Name = structuredTagInstance.Name,
				TypeName = structuredTagInstance.TypeName
			};

			CreateTagInstanceMappings(structuredReference, depth, structuredTagInstance.InstanceMapping, controllerContainer);
		}

		/// <summary>
		/// Walks the type through its inheritance hierarchy, primitives first and then nested
		/// structures. For example, a type Motor with primitive Speed and structured member Drive
		/// holding primitive Current gives the root mapping a data item STag0_Speed. It also gives
		/// a child mapping Drive the data item STag1_Current.
		/// </summary>
		private void CreateTagInstanceMappings(IStructuredReference reference, int depth, IStructuredTagInstanceMapping instanceMapping, IDataSourceContainer controllerContainer)
		{		
			instanceMapping.AddressDescriptor = reference.AddressDescriptor;

			foreach (IPrimitiveReference primitiveReference in GetAllPrimitiveMembersThroughInheritanceHierarchy(reference.ReferenceType))
			{
				// create GlobalDataItemMappings
				CreateGlobalDataItemMapping(depth, instanceMapping, controllerContainer, primitiveReference);
			}

			foreach (IStructuredReference innerStructuredReference in GetAllStructuredMembersThroughInheritanceHierarchy(reference.ReferenceType))
			{
				// AddNew creates and appends the child mapping. The cast assumes the list produces
				// the concrete StructuredTagInstanceMapping.
				StructuredTagInstanceMapping innerInstanceMapping = (StructuredTagInstanceMapping)instanceMapping.StructuredTagMappings.AddNew();
				innerInstanceMapping.TypeName = innerStructuredReference.ReferenceType.TypeName;
				innerInstanceMapping.Name = innerStructuredReference.Name;

				CreateTagInstanceMappings(innerStructuredReference, depth + 1, innerInstanceMapping, controllerContainer);
			}
		}

		/// <summary>
		/// Pairs a tag mapping entry with a controller data item under one generated access path.
		/// Deletion later finds data items by the container name and path recorded in the sub item
		/// here.
		/// </summary>
		private void CreateGlobalDataItemMapping(int depth, IStructuredTagInstanceMapping instanceMapping, IDataSourceContainer controllerContainer, IPrimitiveReference primitiveReference)
		{
			string generatedAccessPath = GetGeneratedAccessPath(depth, controllerContainer, primitiveReference);
			string ixControlAddress = null;

			// The IX control address comes from the member's address descriptor, formatted with
			// the container's OPC UA namespace/browse-name separator.
			ixControlAddress = primitiveReference.AddressDescriptor.GetIxControlAddress(controllerContainer.OpcUaNamespaceNameBrowseNameSeparator);

			GlobalDataItemMapping globalDataItemMapping = (GlobalDataItemMapping)instanceMapping.GlobalDataItemMappings.AddNew();
			globalDataItemMapping.Name = primitiveReference.Name;
			globalDataItemMapping.AddressDescriptor = primitiveReference.AddressDescriptor;
			// TypeName is the owning structured mapping's type name, not the primitive member's
			// type.
			globalDataItemMapping.TypeName = instanceMapping.TypeName;
			globalDataItemMapping.AccessRight = primitiveReference.AccessRight;

			// GetDataItemBaseNamesForTagInstance keeps DataItemNames entries whose key equals the
			// container name and treats their values as data item names. The container name and
			// access path passed here must therefore match the data item added below.
			globalDataItemMapping.GlobalDataSubItems.Add(new GlobalDataSubItem(
				DefaultOPCTagPropertyValues.VariantValue,
				DefaultOPCTagPropertyValues.MaxLineCount,
				new[] {controllerContainer.Name},
				new[] {generatedAccessPath}));

			controllerContainer.AddDataItem(new DataItem(
					generatedAccessPath,
					ixControlAddress,
					primitiveReference.ReferenceType,
					HardCodedOPCUAPropertyValuesToBeReplaced.UpdateRateMs,
					DefaultOPCTagPropertyValues.Quality,
					DefaultOPCTagPropertyValues.TimeStamp));
		}
		
		/// <summary>
		/// Builds "STag" + depth + "_" + member name, e.g. depth 2 and member Speed give
		/// "STag2_Speed". If that name is not unique in the container's site container, or is not
		/// valid, the naming service derives a new name from it. The loop repeats until both checks
		/// pass.
		/// </summary>
		private string GetGeneratedAccessPath(int depth, IDataSourceContainer controllerContainer, IPrimitiveReference primitiveReference)
		{
			string generatedAccessPath = "STag" + depth + "_" + primitiveReference.Name;

			// test if generated access path already exist, otherwise generate new
			while (!m_NameCreationService.IsUniqueName(controllerContainer.Site.Container, generatedAccessPath) || !m_NameCreationService.IsValidName(generatedAccessPath))
			{
				generatedAccessPath = m_NameCreationService.CreateName(controllerContainer.Site.Container, generatedAccessPath);
			}

			return generatedAccessPath;
		}

		/// <summary>
		/// First throws InvalidOperationException when no controller has this name. The comparison
		/// is ordinal and case-sensitive.
		/// </summary>
		private IDataSourceContainer GetDataSourceContainerByName(string containerName)
		{
			return m_opcClientServiceIde.Controllers.First(p => p.Name == containerName);
		}

		/// <summary>
		/// Recursively adds one entry for each mapping node and one for each of its data item
		/// mappings. Each node's path extends its parent's path with AddPrefix. Data item entries
		/// reuse the owning node's controller name and node id.
		/// </summary>
		private void CreateAddressToTagInstancePathMapping(IStructuredTagInstanceMapping structuredTagInstanceMapping, AddressToTagInstancePathMapping addressToTagInstancePathMapping, string pathPrefix = "")
		{
			string controllerName;
			IxExtendedAddressDescriptor instanceAddressDescriptor;

			string path = structuredTagInstanceMapping.Name.AddPrefix(pathPrefix);

			// The controller name comes from the structured type registered under the mapping's
			// type name.
			controllerName = m_structuredTypeService.GetType(structuredTagInstanceMapping.TypeName).ControllerName;
			instanceAddressDescriptor = new IxExtendedAddressDescriptor(structuredTagInstanceMapping.AddressDescriptor, controllerName, GetNodeId(path));

			addressToTagInstancePathMapping.AddMapping(instanceAddressDescriptor, path);

			foreach (IStructuredTagInstanceMapping subTagInstanceMapping in structuredTagInstanceMapping.StructuredTagMappings)
			{
				CreateAddressToTagInstancePathMapping(subTagInstanceMapping, addressToTagInstancePathMapping, path);
			}

			foreach (IGlobalDataItemMapping globalDataItemMapping in structuredTagInstanceMapping.GlobalDataItemMappings)
			{
				addressToTagInstancePathMapping.AddMapping(new IxExtendedAddressDescriptor(globalDataItemMapping.AddressDescriptor, controllerName, GetNodeId(path)),
					globalDataItemMapping.Name.AddPrefix(path));
			}
		}

		/// <summary>
		/// Returns the text before the first '.', e.g. "Tank1.Level" gives "Tank1". A path without
		/// '.' is returned whole.
		/// </summary>
		private string  GetNodeId(string path)
		{			
			string[] nodeIds = path.Split('.').ToArray();

			if(nodeIds.Length > 0)
			{
				return nodeIds[0];
			}
			return path;
		}

		private AddressToTagInstancePathMapping GetAddressPathMapping(IEnumerable<IStructuredTagInstance> structuredTagInstances)
		{
			var addressToTagInstancePathMapping = new AddressToTagInstancePathMapping();

			// The foreach casts each element to StructuredTagInstance, so other implementations
			// throw InvalidCastException.
			foreach (StructuredTagInstance tagInstance in structuredTagInstances)
			{
				CreateAddressToTagInstancePathMapping(tagInstance.InstanceMapping, addressToTagInstancePathMapping);
			}

			return addressToTagInstancePathMapping;
		}

		/// <summary>
		/// Only removes instances from the global list. Callers remove the container data items
		/// first, because those names are read from the instances' mappings.
		/// </summary>
		private void DeleteDataItems(IStructuredTagInstance[] structuredTagInstanceToDelete)
		{
			foreach(IStructuredTagInstance structuredTagInstance in structuredTagInstanceToDelete)
			{
				m_opcClientServiceIde.GlobalController.GlobalStructuredTags.Remove((ITag)structuredTagInstance);
			}
		}

		private void DeleteDataItemsInDataSourceContainer(IStructuredTagInstance[] structuredTagInstancesToDelete,
			IDataSourceContainer dataSourceContainer)
		{
			foreach (var structuredTagInstanceToDelete in structuredTagInstancesToDelete)
			{
				// Collects the names recorded for this container across the instance's whole
				// mapping tree.
				IEnumerable<string> names = GetDataItemBaseNamesForTagInstance(structuredTagInstanceToDelete.InstanceMapping,
					dataSourceContainer);

				DeleteDataItemsFromDataSourceContainer(names, dataSourceContainer);
			}
		}

		private void DeleteMultipleStructuredTagInstances(IEnumerable<IStructuredTagInstance> structuredTagInstancesToDelete,
			IDataSourceContainer dataSourceContainer)
		{
			// Materialising once makes both passes work on the same instances, even if the source
			// enumerable is lazy or tied to the list being modified.
			IStructuredTagInstance[] structuredTagInstanceArray = structuredTagInstancesToDelete.ToArray();
			DeleteDataItemsInDataSourceContainer(structuredTagInstanceArray, dataSourceContainer);
			DeleteDataItems(structuredTagInstanceArray);
		}

		/// <summary>
		/// Single throws unless exactly one tag matches the name case-insensitively. The types to
		/// delete are computed while the instance is still listed, and those types are deleted
		/// before the instance and its data items are removed.
		/// </summary>
		private void DeleteStructuredTagInstance(string tagName)
		{
			var controller = m_opcClientServiceIde.GlobalController;
			var structuredTagInstance = controller.GlobalStructuredTags.OfType<IStructuredTagInstance>()
				.Single(t => string.Equals(t.Name, tagName, StringComparison.CurrentCultureIgnoreCase));

			IEnumerable<string> typeNames = GetTypeNamesForTagType(tagName, structuredTagInstance);
			m_structuredTypeService.DeleteTypes(typeNames);

			IStructuredTagInstance[] structuredTagInstances = new[] {structuredTagInstance};
			DeleteStructuredTagInstances(structuredTagInstances);
		}

		private void DeleteAllStructuredTagInstances()
		{
			var tagInstancesToDelete =
				m_opcClientServiceIde.GlobalController.GlobalStructuredTags.OfType<IStructuredTagInstance>();
			m_structuredTypeService.DeleteAllTypes();

			DeleteStructuredTagInstances(tagInstancesToDelete.ToArray());
		}

		/// <summary>
		/// Removes the instances' data items from every controller, then removes the instances from
		/// the global list.
		/// </summary>
		private void DeleteStructuredTagInstances(IStructuredTagInstance[] structuredTagInstances)
		{
			foreach (IDataSourceContainer dataSourceContainer in m_opcClientServiceIde.Controllers)
			{
				DeleteDataItemsInDataSourceContainer(structuredTagInstances, dataSourceContainer);
			}

			DeleteDataItems(structuredTagInstances);
		}

		/// <summary>
		/// Returns the structured type names this tag uses that no other tag uses. For example, tag
		/// A uses Motor and Drive and tag B uses Drive, so only Motor is returned. Other tags are
		/// excluded by ordinal name inequality.
		/// </summary>
		private IEnumerable<string> GetTypeNamesForTagType(string tagName, IStructuredTagInstance subItem)
		{
			IEnumerable<string> typeNames = GetTypeNamesForTagType(subItem).ToArray();

			IEnumerable<string> otherTypeNames = m_opcClientServiceIde.GlobalController.GlobalStructuredTags.OfType<IStructuredTagInstance>()
				.Where(other => other.Name != tagName)
				.Aggregate(Enumerable.Empty<string>(), (names, otherInstance) => names.Concat(GetTypeNamesForTagType(otherInstance)));

			// Except compares names with string Equals, which is ordinal and case-sensitive. The
			// assertion checks that the result is a subset of this tag's own type names.
			string[] diff = typeNames.Except(otherTypeNames, (x, y) => x.Equals(y), x => x.GetHashCode()).ToArray();
			Assertion.Assert.IsFalse(diff.Any(s => !typeNames.Contains(s)), TextsIde.TypesToDeleteErrorOnSynchronization);

			return diff;
		}

		/// <summary>
		/// The selector yields the node's name for structured nodes and null for primitive ones.
		/// </summary>
		private IEnumerable<string> GetTypeNamesForTagType(IStructuredTagInstance structuredTagInstance)
		{
			return
				m_structuredTypeService.FlattenHierarchy(structuredTagInstance,
					(root, parentType, self, parentPathName) => self.IsStructured ? self.Name : null, false, (string)null);
		}

		/// <summary>
		/// Compares case-insensitively and returns at the first tag whose type names contain
		/// typeName. The foreach casts every element of GlobalStructuredTags to
		/// IStructuredTagInstance.
		/// </summary>
		private bool IsTypeUsedByAnyTag(string typeName)
		{
			foreach (IStructuredTagInstance structuredTagInstance in m_opcClientServiceIde.GlobalController.GlobalStructuredTags)
			{
				if (GetTypeNamesForTagType(structuredTagInstance).Contains(typeName, new IgnoreCasingStringEqualityComparer()))
				{
					return true;
				}
			}

			return false;
		}

		bool IStructuredTagService.StructuredTagsEnabled
		{
			get
			{
				return GetStructuredTagsEnabled;
			}
		}

		bool IStructuredTagService.StructuredTagsVisualizationEnabled
		{
			get
			{
				return GetStructuredTagsVisualizationEnabled;
			}
		}

		[DebuggerStepThrough]
		void IStructuredTagService.CreateTagInstances(IEnumerable<IStructuredReference> structuredReferences, string context)
		{
			UpdateData(structuredReferences.ToArray(), context);
		}

		[DebuggerStepThrough]
		void IStructuredTagService.ResolveToValidTagNames(string prefix, IEnumerable<ITagImportReference> tagImportReferences)
		{
			ResolveToValidTagNames(prefix, tagImportReferences);
		}

		[DebuggerStepThrough]
		bool IStructuredTagService.IsValidNewName(string nameCandidate, INamingContext namingContext, bool checkForConflictingComponents)
		{
			return IsValidNewName(nameCandidate, namingContext, checkForConflictingComponents);
		}

		[DebuggerStepThrough]
		IConflict[] IStructuredTagService.GetConflictingTagNames(IEnumerable<ITagImportReference> tagsToBeImported)
		{
			return GetConflictingTagNames(tagsToBeImported);
		}

		[DebuggerStepThrough]
		IEnumerable<ITagImportReference> IStructuredService.GetAllMembersThroughInheritanceHierarchy(IStructuredTypeInfo structuredType)
		{
			return GetAllMembersThroughInheritanceHierarchy(structuredType);
		}

		[DebuggerStepThrough]
		IAddressToTagInstancePathMapping IStructuredTagService.GetAddressPathMapping(IEnumerable<IStructuredTagInstance> structuredTagInstances, char nodeSeperator)
		{
			return GetAddressPathMapping(structuredTagInstances);
		}

		[DebuggerStepThrough]
		void IStructuredTagService.DeleteStructuredTagInstances(IEnumerable<IStructuredTagInstance> structuredTagInstances, IDataSourceContainer dataSourceContainer)
		{
			DeleteMultipleStructuredTagInstances(structuredTagInstances, dataSourceContainer);
		}

		[DebuggerStepThrough]
		void IStructuredTagService.DeleteStructuredTagInstance(string tagName)
		{
			DeleteStructuredTagInstance(tagName);
		}

		[DebuggerStepThrough]
		void IStructuredTagService.DeleteAllStructuredTagInstances()
		{
			DeleteAllStructuredTagInstances();
		}

		[DebuggerStepThrough]
		bool IStructuredTagService.IsTypeUsedByAnyTag(string typeName)
		{
			return IsTypeUsedByAnyTag(typeName);
		}

		event EventHandler IStructuredTagService.TagsChanged
		{
			// Removing the handler before adding it keeps it attached exactly once, however many
			// subscribers are added. The cast requires the global tag list to implement
			// IBindingList.
			add
			{
				m_tagsChanged += value;
				IBindingList globalStructuredTags = (IBindingList)m_opcClientServiceIde.GlobalController.GlobalStructuredTags;
				globalStructuredTags.ListChanged -= StructuredTagMembers_ListChanged;
				globalStructuredTags.ListChanged += StructuredTagMembers_ListChanged;
			}
			remove
			{
				m_tagsChanged -= value;
				// Detaches from the list only when the last subscriber has gone.
				if (m_tagsChanged == null)
				{
					((IBindingList)m_opcClientServiceIde.GlobalController.GlobalStructuredTags).ListChanged -= StructuredTagMembers_ListChanged;
				}
			}
		}

		event EventHandler<StructuredTagsEnabledEventArgs> IStructuredTagService.StructuredTagsEnabledChanged
		{
			add
			{
				m_StructuredTagsEnabledChangedEvent += value;
			}
			remove
			{
				m_StructuredTagsEnabledChangedEvent -= value;
			}
		}

		event EventHandler<StructuredTagsVisualizationEnabledEventArgs> IStructuredTagService.StructuredTagsVisualizationEnabledChanged
		{
			add
			{
				m_StructuredTagsVisualizationEnabledChangedEvent += value;
			}
			remove
			{
				m_StructuredTagsVisualizationEnabledChangedEvent -= value;
			}
		}
		#endregion

		#region Tag instance dataItem handstake
		/// <summary>
		/// Collects this node's data item names for the given container first, then those of nested
		/// mappings depth-first. Keys are matched to the container name ordinally.
		/// </summary>
		private IEnumerable<string> GetDataItemBaseNamesForTagInstance(IStructuredTagInstanceMapping instanceMapping, IDataSourceContainer dataSourceContainer)
		{
			var path = new List<string>();

			IEnumerable<IGlobalDataSubItem> globalDataSubItems = instanceMapping.GlobalDataItemMappings.SelectMany(
				globalDataItem => globalDataItem.GlobalDataSubItems);

			foreach (var globalDataSubItem in globalDataSubItems)
			{
				Dictionary<string, string> dataItemNames = globalDataSubItem.DataItemNames;

				var names = from kv in dataItemNames
					where kv.Key == dataSourceContainer.Name
					select kv.Value;

				path.AddRange(names);

			}

			instanceMapping.StructuredTagMappings.Each(s => path.AddRange(GetDataItemBaseNamesForTagInstance(s, dataSourceContainer)));

			return path;
		}
		#endregion

		#region data update code
		/// <summary>
		/// Runs the checks for each reference, then creates that reference's instance. A failure
		/// partway through leaves earlier references already created.
		/// </summary>
		private void UpdateData(IStructuredReference[] structuredReferences, string context)
		{
			Assertion.Assert.IsNotNull(structuredReferences, "structuredReferences");

			// Validates name uniqueness across the whole batch before any instance is created.
			ValidationUtility.ValidateUniqueNames(structuredReferences);

			foreach (IStructuredReference structuredReference in structuredReferences)
			{
				Assertion.Assert.IsTrue(m_structuredTypeService.TypeNameExists(structuredReference.ReferenceType.TypeName), "Structured type does not exist");

				// The type definition must be the same as the one the structured type service
				// already holds under that name.
				m_structuredTypeService.ValidateSameTypeDefinitionExists(structuredReference.ReferenceType);

				CreateTagInstance(structuredReference, context);
			}
		}

		private bool IsNameAlreadyInContainer(string containerName)
		{
			// The cast requires the global controller to be a Component. Name clashes are checked
			// against that component's container.
			Component globalController = (Component)m_opcClientServiceIde.GlobalController;
			return IsNameAlreadyInContainer(containerName, globalController.Container);
		}

		private IConflict[] GetConflictingTagNames(IEnumerable<ITagImportReference> tagImportReferences)
		{
			IEnumerable<IConflict> conflicts = GetConflictingTagNames(tagImportReferences, true);
			// Sorting by conflict type groups conflicts of the same kind together.
			return conflicts.OrderBy(c => c.ConflictType).ToArray();
		}

		/// <summary>
		/// The naming context records names seen in this batch, so later duplicates in the same
		/// import can clash with earlier ones. Each structured reference's members are checked
		/// recursively in a fresh context with checkNameClash false, so they are not checked
		/// against the target container.
		/// </summary>
		private IEnumerable<IConflict> GetConflictingTagNames(IEnumerable<ITagImportReference> tagImportReferences, bool checkNameClash)
		{
			INamingContext namingContext = NamingContextFactory.CreateNamingContext();

			try
			{
				List<IConflict> conflicts = new List<IConflict>();

				foreach (ITagImportReference tagImportReference in tagImportReferences)
				{
					ConflictEvaluationResult result = IsValidNewNameRecursively(tagImportReference.Name, namingContext, checkNameClash);

					// Any result other than NoConflict is reported under the reference's current
					// name.
					if (result != 0)
					{
						// add invalid name information to list
						IConflict tagError = new Conflict(tagImportReference.Name, result);
						conflicts.Add(tagError);
					}

					// allocate new name to the structured name context
					if (!namingContext.HasName(tagImportReference.Name))
					{
						namingContext.AllocName(tagImportReference.Name);
					}

					// check whether there are StructuredTypes in this StructuredTypeInfo
					// if so resolve this Types too
					IStructuredReference structuredTypeReference = tagImportReference as IStructuredReference;

					if (structuredTypeReference != null)
					{
						conflicts.AddRange(GetConflictingTagNames(GetAllMembersThroughInheritanceHierarchy(structuredTypeReference.ReferenceType), false));
					}
				}
				return conflicts;
			}
			finally
			{
				(namingContext as IDisposable)?.Dispose();
			}
		}

		private void ResolveToValidTagNames(string tagPrefix, IEnumerable<ITagImportReference> tagImportReferences)
		{
			ResolveToValidTagNames(tagPrefix, tagImportReferences.ToArray(), true);
		}

		private void ResolveToValidTagNames(string tagPrefix, ITagImportReference[] tagImportReferences, bool postFixExtension)
		{
			INamingContext namingContext = NamingContextFactory.CreateNamingContext();

			try
			{
				IStructuredReference[] structuredReferences = tagImportReferences.OfType<IStructuredReference>().ToArray();

				foreach (IStructuredReference structuredReference in structuredReferences)
				{
					ResolveToValidStructuredTagName(tagPrefix, structuredReference, namingContext, postFixExtension);

					// Resolve structuredTag's member tag (both structured and primitve structured)
					ResolveToValidTagNames(tagPrefix, GetAllMembersThroughInheritanceHierarchy(structuredReference.ReferenceType).ToArray(), false);
				}

				// allocate new name to the structured name context
				foreach (IPrimitiveReference primitiveReference in tagImportReferences.OfType<IPrimitiveReference>())
				{
					ResolveToValidStructuredTagName(tagPrefix, primitiveReference, namingContext, postFixExtension);
				}
			}
			finally
			{
				(namingContext as IDisposable)?.Dispose();
			}
		}

		/// <summary>
		/// For prefix "PLC1" this returns "  &lt;= PLC1". When postFixExtension is false it returns
		/// an empty string.
		/// </summary>
		private string AddPostfix(string tagPrefix, bool postFixExtension)
		{
			if (!postFixExtension)
			{
				return string.Empty;
			}

			return "  <= " + tagPrefix;
		}

		/// <summary>
		/// The chosen name is allocated in the naming context before it is compared with the
		/// reference's name. A name that is unchanged, ignoring case, returns silently. Otherwise
		/// the change is printed to the output window and written back to the reference.
		/// </summary>
		private void ResolveToValidStructuredTagName(string tagPrefix, ITagImportReference tagImportReference, INamingContext namingContext, bool postFixExtension)
		{
			string validName = GenerateSaneAndUniqueName(tagImportReference, tagImportReference.Name,
				t => AddPostfix(tagPrefix, postFixExtension), name => IsValidNewName(name, namingContext, postFixExtension));

			namingContext.AllocName(validName, tagImportReference);

			if (string.Equals(tagImportReference.Name, validName, StringComparison.CurrentCultureIgnoreCase))
			{
				return;
			}

			IOutputWindowService outputWindow = ServiceContainerCF.GetService<IOutputWindowService>();
			outputWindow.Print("ResolveValidTagNames: (Changed: \"{0}\" to \"{1}\")".CurrentCultureFormat(tagImportReference.Name, validName));

			tagImportReference.Name = validName;
		}
		#endregion

		#region Type handstake
		/// <summary>
		/// A candidate is valid only when every check in IsValidNewNameRecursively passes.
		/// </summary>
		protected bool IsValidNewName(string nameCandidate, INamingContext namingContext, bool checkForConflictingComponents)
		{
			return IsValidNewNameRecursively(nameCandidate, namingContext, checkForConflictingComponents) == 0;
		}

		/// <summary>
		/// Checks run in order and the first failure decides the result. They are a clash in the
		/// naming context, then technical validity, then an existing component in the global
		/// controller's container (only when requested), then a clash with structured type root
		/// component properties. The last two checks both report ExistsInTargetContainer.
		/// </summary>
		private ConflictEvaluationResult IsValidNewNameRecursively(string nameCandidate, INamingContext namingContext, bool checkForConflictingComponents)
		{
			if (!IsValidInNamingContext(nameCandidate, namingContext))
			{
				return ConflictEvaluationResult.NameClashWithNeighbourTag;
			}

			if (!IsTechnicallyValidName(nameCandidate))
			{
				return ConflictEvaluationResult.InvalidWithSystem;
			}

			if (checkForConflictingComponents && IsNameAlreadyInContainer(nameCandidate))
			{
				return ConflictEvaluationResult.ExistsInTargetContainer;
			}

			if (IsConflictingStructuredTypeRootComponentProperties(nameCandidate))
			{
				return ConflictEvaluationResult.ExistsInTargetContainer;
			}

			return ConflictEvaluationResult.NoConflict;
		}

		void StructuredTagMembers_ListChanged(object sender, ListChangedEventArgs e)
		{
			OnTagsChanged();
		}

		void OnTagsChanged()
		{
			m_tagsChanged.Fire(this, new EventArgs());
		}

		/// <summary>
		/// Attaches to the newly opened project; OnProjectClosed detaches from the closing one, so
		/// a closed project no longer raises the enabled-changed events.
		/// </summary>
		void OnProjectOpened(object sender, ProjectOpenedEventArgs e)
		{
			m_projectManager.Project.PropertyChanged += OnProjectPropertyChanged;
		}

		void OnProjectClosed(object sender, ProjectEventArgs e)
		{
			e.Project.PropertyChanged -= OnProjectPropertyChanged;
		}

		/// <summary>
		/// Property names are matched as literal strings. The new value is re-read from the current
		/// project through the getters, which return false when no project is open.
		/// </summary>
		void OnProjectPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == "StructuredTagsEnabled")
			{
				// Copying the delegate to a local keeps it from becoming null between the null
				// check and the call if a subscriber leaves.
				var handler = m_StructuredTagsEnabledChangedEvent;
				handler?.Invoke(this, new StructuredTagsEnabledEventArgs(GetStructuredTagsEnabled));
			}
			else if (e.PropertyName == "StructuredTagsVisualizationEnabled")
			{
				var handler = m_StructuredTagsVisualizationEnabledChangedEvent;
				handler?.Invoke(this, new StructuredTagsVisualizationEnabledEventArgs(GetStructuredTagsVisualizationEnabled));
			}
		}
		#endregion
	}
}
