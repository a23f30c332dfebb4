/*
 * Keeps a registry of structured type root components, keyed by type name, and keeps it in step
 * with the project manager: items that are added or loaded are registered, removed items are
 * dropped, and a closing project first has its property listeners detached and is then cleared.
 * Types are built from lightweight type descriptions, which are checked against existing
 * definitions, given unique names through an address-to-name mapping, or scanned for naming
 * conflicts before an import. All of these paths share the name-keyed dictionary and a per-thread
 * flag that gates the TypesChanged event. DeleteTypes turns that flag off so that a bulk delete
 * raises one event instead of one per type. FlattenHierarchy folds a caller-supplied function over
 * a type, its base types and its nested structured members.
 */
namespace Peldevio.ApplicationFramework.Tools.StructuredType.Services
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Globalization;
    using System.Linq;
    using System.Threading;
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Core.Component.Api.ComponentModel;
    using Peldevio.ApplicationFramework.Common.Collections;
    using Peldevio.ApplicationFramework.Common.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.Events;
    using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
    using Peldevio.ApplicationFramework.Tools.OpcClient;
    using Peldevio.ApplicationFramework.Tools.StructuredType.Misc;
    using Peldevio.ApplicationFramework.Tools.StructuredType.Model;
    using Peldevio.ApplicationFramework.Tools.StructuredTag.Misc;
    using Peldevio.ApplicationFramework.Tools.StructuredTag.Services;
    using Peldevio.ApplicationFramework.Tools.StructuredTag.TagsInitialization;
    using Peldevio.ApplicationFramework.Tools.StructuredType.LightweightRepresentation.Implementation;
    using Peldevio.ApplicationFramework.Tools.Utilities;
    using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
    using Assertion = global::Core.Utilities.Assertion;
    using Resources = Peldevio.ApplicationFramework.Resources;

    /// <summary>
    /// The base class receives the name creation service and supplies the name helpers called here
    /// without a qualifier, such as IsTechnicallyValidName, IsValidInNamingContext,
    /// GenerateSaneAndUniqueName and GetAllMembersThroughInheritanceHierarchy.
    /// </summary>
    public class StructuredTypeService : StructuredServiceBase, IStructuredTypeService
    {
        /// <summary>
        /// Registry of known types, compared with IgnoreCasingStringEqualityComparer. Each key is
        /// the component's name at the time it was registered, and
        /// TypeRootComponent_PropertyChanged moves the entry to a new key after the component
        /// changes.
        /// </summary>
        private readonly Dictionary<string, StructuredTypeRootComponent> m_StructuredTypes;

        private readonly IProjectManager m_ProjectManager;
        /// <summary>
        /// Backing delegate for the explicitly implemented TypesChanged event. It is raised only
        /// through FireTypesChanged, which respects the per-thread suppression flag.
        /// </summary>
        private event EventHandler m_TypesChanged;
        private readonly IProjectItemFinder m_ProjectItemFinder;

        /// <summary>
        /// DeleteTypes sets this flag to false while it deletes, so the removal handler's
        /// FireTypesChanged calls are muted and one event is raised when the loop ends.
        /// </summary>
        private readonly ThreadLocal<bool> m_IsFireEventEnabled;

        /// <summary>
        /// Resolves every dependency from ServiceContainerCF. The OPC client service is only
        /// requested lazily, so it is not created until CreateContainer reads its Value.
        /// </summary>
        public StructuredTypeService()
            : this(ServiceContainerCF.GetService<IProjectManager>(), ServiceContainerCF.GetService<INameCreationService>(), ServiceContainerCF.GetServiceLazy<IOpcClientServiceIde>(), ServiceContainerCF.GetService<IProjectItemFinder>())
        {
        }

        /// <summary>
        /// The same handler serves both ProjectItemAdded and ProjectItemLoaded, so registration
        /// does not depend on whether an item is new or was loaded from disk.
        /// </summary>
        public StructuredTypeService(IProjectManager projectManager, INameCreationService nameCreationService, ILazy<IOpcClientServiceIde> opcClientServiceIde, IProjectItemFinder projectItemFinder)
            : base(nameCreationService)
        {
            m_StructuredTypes = new Dictionary<string, StructuredTypeRootComponent>(new IgnoreCasingStringEqualityComparer());

            // The flag is per thread, so suppressing events on one thread during a bulk delete
            // does not silence events raised on another thread.
            // Every thread starts with events enabled, so FireTypesChanged raises events there
            // until that thread suppresses them.
            m_IsFireEventEnabled = new ThreadLocal<bool>(() => true);

            m_OpcClientServiceIde = opcClientServiceIde;
            m_ProjectManager = projectManager;
            // The ProjectClosing handler detaches property listeners while the registry is still
            // filled, and the ProjectClosed handler then empties it. Clearing first would leave
            // the listeners attached to components that can no longer be reached.
            m_ProjectManager.ProjectClosed += ProjectManager_ProjectClosed;
            m_ProjectItemFinder = projectItemFinder;
            m_ProjectManager.ProjectItemRemoved += ProjectManager_ProjectItemRemoved;
            m_ProjectManager.ProjectItemAdded += ProjectManager_ProjectItemProjectItemLoadedOrAdded;
            m_ProjectManager.ProjectItemLoaded += ProjectManager_ProjectItemProjectItemLoadedOrAdded;
            m_ProjectManager.ProjectClosing += ProjectManager_ProjectClosing;
        }            

        /// <summary>
        /// Only read in CreateContainer, which is reached when name checks look for the name among
        /// the controller's components.
        /// </summary>
        private ILazy<IOpcClientServiceIde> m_OpcClientServiceIde;

        /// <summary>
        /// Returns the component container of the OPC client's global controller, which
        /// IsNameAlreadyInContainerIncludingSubContainers searches. The casts throw
        /// InvalidCastException if the service is not an IOpcClientServiceCF or its
        /// GlobalController is not a Component.
        /// </summary>
        private IContainer CreateContainer()
        {
            return ((Component)((IOpcClientServiceCF)m_OpcClientServiceIde.Value).GlobalController).Container;
        }            

        /// <summary>
        /// Reacts only to designer items whose designer type is StructuredTypeRootComponent. Any
        /// other removed item is ignored.
        /// </summary>
        private void ProjectManager_ProjectItemRemoved(object sender, ProjectItemFactoryEventArgs e)
        {
            var designerProjectItem = e.ProjectItem as IDesignerProjectItem;
            if (designerProjectItem != null && designerProjectItem.DesignerType == typeof(StructuredTypeRootComponent))
            {
                var typeRootComponent = (StructuredTypeRootComponent)designerProjectItem.ContainedObject;
                // The component's current name is used as the key, which works because the
                // property-changed handler moves the entry to a new key whenever the component
                // changes.
                Assertion.Assert.IsTrue(m_StructuredTypes.ContainsKey(typeRootComponent.Name));
                typeRootComponent.PropertyChanged -= TypeRootComponent_PropertyChanged;
                Assertion.Assert.IsNotNull(typeRootComponent);

                m_StructuredTypes.Remove(typeRootComponent.Name);                    

                // During DeleteTypes on the same thread this call is muted, and DeleteTypes raises
                // a single event once it finishes.
                FireTypesChanged();
            }
        }        

        private void ProjectManager_ProjectClosing(object sender, EventArgs e)
        {
            ClearListening();
        }

        private void ProjectManager_ProjectClosed(object sender, EventArgs e)
        {
            m_StructuredTypes.Clear();
        }

        /// <summary>
        /// Registers the component under its current name. Dictionary.Add throws ArgumentException
        /// if a name that is equal under the comparer is already registered.
        /// </summary>
        private void ProjectManager_ProjectItemProjectItemLoadedOrAdded(object sender, ProjectItemFactoryEventArgs e)
        {
            var designerProjectItem = e.ProjectItem as IDesignerProjectItem;
            if (designerProjectItem != null && designerProjectItem.DesignerType == typeof(StructuredTypeRootComponent))
            {
                var typeRootComponent = (StructuredTypeRootComponent)designerProjectItem.ContainedObject;
                AddRootComponentToService(typeRootComponent.Name, typeRootComponent);
            }
        }
                
        /// <summary>
        /// Runs on any property change, not only on renames, and moves the entry to a key that
        /// matches the component's current Name. For example, if "Pump" is renamed to "Pump2", the
        /// entry under key "Pump" now holds a component named "Pump2". That entry is found, removed
        /// and added again under "Pump2".
        /// </summary>
        private void TypeRootComponent_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var typeRootComponent = (StructuredTypeRootComponent)sender;
            string typeName = typeRootComponent.Name;

            // Searches by value, not by key, because after a rename the key still holds the old
            // name. ToArray takes a snapshot of the entries before the dictionary is changed. The
            // match uses ordinal ==, and Single throws if no entry or more than one entry matches.
            KeyValuePair<string, StructuredTypeRootComponent> oldMapping = m_StructuredTypes.ToArray().Where(x => x.Value.Name == typeName).Single();
            m_StructuredTypes.Remove(oldMapping.Key);
            // The handler is detached before AddRootComponentToService attaches it again, so each
            // component keeps exactly one subscription.
            oldMapping.Value.PropertyChanged -= TypeRootComponent_PropertyChanged;

            AddRootComponentToService(oldMapping.Value.Name, oldMapping.Value);
        }

        /// <summary>
        /// Hooks the property listener and then inserts the entry. Every registration path goes
        /// through here, so every registered component has a listener attached.
        /// </summary>
        private void AddRootComponentToService(string typeName, StructuredTypeRootComponent typeRootComponent)
        {
            typeRootComponent.PropertyChanged += TypeRootComponent_PropertyChanged;
            m_StructuredTypes.Add(typeName, typeRootComponent);
        }

        /// <summary>
        /// Turns a lightweight primitive into a global data item. Only the name, data type and
        /// address descriptor come from the import. The other settings are fixed defaults, and the
        /// item gets one default sub-item.
        /// </summary>
        private IGlobalDataItem CreatePrimitiveReference(IPrimitiveReference lightWeightPrimitive)
        {
            var name = lightWeightPrimitive.Name;
            var dataType = lightWeightPrimitive.ReferenceType;

            return new GlobalDataItem(name, dataType, HardCodedOPCUAPropertyValuesToBeReplaced.AccessRights, DefaultOPCTagPropertyValues.SetToZero, DefaultOPCTagPropertyValues.FixedValue, DefaultOPCTagPropertyValues.DisplayFormat, DefaultOPCTagPropertyValues.LogToAuditTrail, DefaultOPCTagPropertyValues.Engineering, DefaultOPCTagPropertyValues.Raw)
            {
                GlobalDataSubItems = 
                {
                    new GlobalDataSubItem()
                }
                , AddressDescriptor = lightWeightPrimitive.AddressDescriptor
            };
        }


        /// <summary>
        /// Convenience overload that discards the error message.
        /// </summary>
        private bool HasSameTypeDefinition(IStructuredTypeInfo typeInfo)
        {
            string unused; return HasSameTypeDefinition(typeInfo, out unused);
        }

        /// <summary>
        /// Runs the checks in a fixed order and stops at the first failure, leaving that failure's
        /// message in errorMessage. The order is: no duplicate member names across the inheritance
        /// chain, the type is registered, the base types match, and the declared members match. The
        /// registration check must come before the base and member checks, because those index the
        /// registry with GetType and would throw for an unknown name.
        /// </summary>
        private bool HasSameTypeDefinition(IStructuredTypeInfo info, out string errorMessage)
        {
            Assertion.Assert.IsNotNull(info, "Type may never be null!");

            // HasMultipleMembersWithTheSameName returns false when duplicates exist, so false here
            // means the description has clashing member names.
            if (HasMultipleMembersWithTheSameName(info, out errorMessage) == false)
            {
                return false;
            }

            if (TypeNameExists(info.TypeName) == false)
            {
                errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode001, info.TypeName);
                return false;
            }

            if (HasSameBaseTypeDefinition(info, out errorMessage) == false)
            {
                return false;
            }

            return HasSameMemberDefinition(info, out errorMessage);
        }

        /// <summary>
        /// Compares only the members declared at this level. Base type members are handled by
        /// HasSameBaseTypeDefinition. Structured members are matched by name and count only, and
        /// their referenced types are not compared here. For example, if the existing type has
        /// A(Int) and B(Point), a description with a(Int) and b(Point) passes, while a(Real) fails
        /// with code 005.
        /// </summary>
        private bool HasSameMemberDefinition(IStructuredTypeInfo info, out string errorMessage)
        {
            errorMessage = string.Empty;

            StructuredTypeRootComponent rootComponent = GetType(info.TypeName);

            if (info.Members.Length != rootComponent.Members.Count)
            {
                errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode002, info.TypeName, info.Members.Length, rootComponent.Members.Count);
                return false;
            }

            // The number of structured references must match as well as the total count, so a
            // primitive member cannot silently replace a structured one that has the same total.
            var countStructureReferences = info.Members.OfType<IStructuredReference>().Count();
            if (countStructureReferences != rootComponent.Members.Count(x => x.IsStructured))
            {
                errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode003, info.TypeName);
                return false;
            }

            foreach (var member in rootComponent.Members)
            {
                // SingleOrDefault cannot meet two matches here, because HasSameTypeDefinition has
                // already rejected descriptions with duplicate names that differ only in case.
                var existingPrimitive = info.Members.SingleOrDefault(m => String.Equals(m.Name, member.Name, StringComparison.CurrentCultureIgnoreCase));
                if (existingPrimitive == null)
                {
                    errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode004, member.Name, info.TypeName);
                    return false;
                }

                if (member.IsStructured == false)
                {
                    // Non-structured members of the existing type are expected to be global data
                    // items, and the matching described member a primitive reference. If the
                    // description has a structured member where the existing type has a primitive
                    // of the same name, the second cast assertion fails.
                    IGlobalDataItem importPrimitive = Assertion.Assert.CastNotNull<IGlobalDataItem>(member, string.Format(CultureInfo.CurrentCulture, "Cast anticipated to a {0} but was '{1}'", typeof(IGlobalDataItem).Name, member.GetType().Name));
                    IPrimitiveReference currentlyExistingPrimitive = Assertion.Assert.CastNotNull<IPrimitiveReference>(existingPrimitive, string.Format(CultureInfo.CurrentCulture, "Cast anticipated to a {0} but was '{1}'", typeof(IPrimitiveReference).Name, existingPrimitive.GetType().Name));

                    if (currentlyExistingPrimitive.ReferenceType != importPrimitive.DataType)
                    {
                        errorMessage = string.Format(CultureInfo.CurrentCulture, Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode005, importPrimitive.DataType.ToString(), currentlyExistingPrimitive.ReferenceType.ToString());
                        return false;
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Either both sides have no base type, or both have base types whose names are equal
        /// ignoring case. In the second case, the described base is then checked in full, which
        /// also requires that base type to be registered.
        /// </summary>
        private bool HasSameBaseTypeDefinition(IStructuredTypeInfo info, out string errorMessage)
        {
            errorMessage = string.Empty;

            if (info.BaseType != null)
            {
                var existingBaseType = GetType(info.TypeName).BaseType;
                if (existingBaseType == null || string.Equals(existingBaseType.TypeName, info.BaseType.TypeName, StringComparison.CurrentCultureIgnoreCase) == false)
                {
                    errorMessage = Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode011;
                    return false;
                }

                // Recursion walks the whole chain, so a mismatch in any ancestor fails the derived
                // type with that ancestor's message.
                if (HasSameTypeDefinition(info.BaseType, out errorMessage) == false)
                {
                    return false;
                }
            }
            else
            {
                if (GetType(info.TypeName).BaseType != null)
                {
                    errorMessage = Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode011;
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Returns true when no duplicates exist, despite the method's name. Inherited members are
        /// included, so a base member "Speed" and a derived member "speed" count as duplicates and
        /// produce error 009.
        /// </summary>
        private static bool HasMultipleMembersWithTheSameName(IStructuredTypeInfo info, out string errorMessage)
        {
            errorMessage = string.Empty;

            var members = GetAllMembersThroughInheritanceHierarchy(info);

            if (members.ContainsDuplicates(x => x.Name, new IgnoreCasingStringEqualityComparer()))
            {
                errorMessage = Resources.Strings.StructuredTypeService_HasSameTypeDefinitionErrorCode009;
                return false;
            }

            return true;
        }        

        /// <summary>
        /// Turns a failed definition check into an assertion failure that carries the specific
        /// error message.
        /// </summary>
        private void ValidateSameTypeDefinitionExists(IStructuredTypeInfo info)
        {
            string errorMessage = string.Empty;
            Assertion.Assert.IsTrue(HasSameTypeDefinition(info, out errorMessage), errorMessage);
        }

        /// <summary>
        /// Only detaches listeners and leaves the registry filled. ProjectClosed clears it
        /// afterwards.
        /// </summary>
        private void ClearListening()
        {
            foreach (var structuredType in m_StructuredTypes.Values)
            {
                structuredType.PropertyChanged -= TypeRootComponent_PropertyChanged;
            }
        }              

        /// <summary>
        /// Creates dependencies before the type that uses them: first the base type, then every
        /// referenced structured type, recursively. For example, Motor with base Device and a
        /// member Pos of type Point creates Device, then Point, then Motor. If a name is not free,
        /// the existing type must have the same definition and is reused. Any other conflict, such
        /// as a name already used elsewhere in the project, ends in the assertion, because that
        /// check requires the name to be registered.
        /// </summary>
        private StructuredTypeRootComponent CreateType(IDataSourceContainer container, IStructuredTypeInfo typeInfo)
        {
            StructuredTypeRootComponent result = null;

            if (IsValidNewName(typeInfo.TypeName, NamingContextFactory.NoNamingContext))
            {
                if (typeInfo.BaseType != null)
                {
                    // Prevents a type that names itself as its own base from recursing into the
                    // same creation.
                    Assertion.Assert.IsTrue(typeInfo.TypeName != typeInfo.BaseType.TypeName, "Shall not have to create a type that is included in the structured types by itself.");
                    CreateType(container, typeInfo.BaseType);
                }

                foreach (var member in typeInfo.Members.OfType<IStructuredReference>())
                {
                    CreateType(container, member.ReferenceType);
                }

                bool keepDefaultHidden = HidePropertiesThatHaveNoCurrentlyExposedUsage();
                // The designer is created under the description's type name. The returned root
                // component is then filled in below.
                result = (StructuredTypeRootComponent)m_ProjectManager.AddNewDesigner(typeof(StructuredTypeRootComponent), true, keepDefaultHidden, typeInfo.TypeName).DesignerHost.RootComponent;
                // The controller name, together with the address descriptor, makes up the key that
                // InitializeAddressToTypeMappingWithExisting and EvaluateNewName use to recognise
                // this type in later imports.
                result.ControllerName = container.Name;

                if (typeInfo.BaseType != null)
                {
                    result.BaseType = new StructuredTypeReference(Peldevio.ApplicationFramework.Resources.Strings.Label_BaseType, typeInfo.BaseType.TypeName);
                }

                // Primitives are added before structured references, so the new type lists all
                // primitive members first, whatever the order in the description.
                foreach (var primitiveReference in typeInfo.Members.OfType<IPrimitiveReference>())
                {
                    result.Members.Add(CreatePrimitiveReference(primitiveReference));
                }

                foreach (var structuredReference in typeInfo.Members.OfType<IStructuredReference>())
                {
                    result.Members.Add(CreateReference(structuredReference.Name, structuredReference.ReferenceType.TypeName));
                }

                result.AddressDescriptor = typeInfo.AddressDescriptor;                

                // Raised once for each newly created type, including dependencies created by the
                // recursive calls above.
                FireTypesChanged();
            }
            else
            {
                ValidateSameTypeDefinitionExists(typeInfo);

                result = GetType(typeInfo.TypeName);
            }

            return result;
        }

        /// <summary>
        /// Reads AlwaysHidden from the first DesignerMetadataAttribute declared on
        /// StructuredTypeRootComponent. First throws if the attribute is absent.
        /// </summary>
        private static bool HidePropertiesThatHaveNoCurrentlyExposedUsage()
        {
            return typeof(StructuredTypeRootComponent).GetCustomAttributes(typeof(DesignerMetadataAttribute), false).OfType<DesignerMetadataAttribute>().First().AlwaysHidden;
        }

        /// <summary>
        /// A name counts as taken if it appears among the OPC controller's components or anywhere
        /// in the project.
        /// </summary>
        private bool IsProjectNameOccupied(string proposedName)
        {
            return IsNameAlreadyInContainerIncludingSubContainers(proposedName) || m_ProjectManager.IsProjectNameOccupied(proposedName);
        }

        /// <summary>
        /// Valid only when EvaluateNewName finds no conflict at all.
        /// </summary>
        protected bool IsValidNewName(string typeName, INamingContext namingContext)
        {
            return EvaluateNewName(typeName, namingContext) == ConflictEvaluationResult.NoConflict;
        }

        private bool TypeNameExists(string typeName)
        {
            return m_StructuredTypes.ContainsKey(typeName);
        }

        private bool IsNameAlreadyInContainerIncludingSubContainers(string typeName)
        {
            return IsNameAlreadyInContainer(typeName, CreateContainer());
        }

        /// <summary>
        /// Seeds a mapping from address and controller to name with every registered type, then
        /// resolves each description recursively. The local naming context lives only for this
        /// call. It records names chosen earlier in the batch, so two new types in one import
        /// cannot receive the same name.
        /// </summary>
        private IAddressToTypeNameMapping ResolveToValidTypeNames(IDataSourceContainer container, IEnumerable<IStructuredTypeInfo> lightWeightRepresentations, Func<IStructuredTypeInfo, string> selectNameFromItemThatIsNoBaseType)
        {
            using (INamingContext localNamingContext = NamingContextFactory.CreateNamingContext())
            {
                var result = new AddressToTypeNameMapping();
                InitializeAddressToTypeMappingWithExisting(result, container.OpcUaNamespaceNameBrowseNameSeparator);

                foreach (var lightWeightRepresentation in lightWeightRepresentations)
                {
                    ResolveToValidTypeNames(container, lightWeightRepresentation, selectNameFromItemThatIsNoBaseType, result, localNamingContext);
                }

                return result;
            }
        }
        
        /// <summary>
        /// If two registered types share the same address and controller, the first one enumerated
        /// keeps the mapping.
        /// </summary>
        private void InitializeAddressToTypeMappingWithExisting(IAddressToTypeNameMapping target, char ixControlNameBrowseNameSeparator)
        {
            foreach (var structureType in m_StructuredTypes.Values)
            {
                var typeInformation = new IxAddressDescriptor(structureType.AddressDescriptor, structureType.ControllerName);

                if (target.HasMapping(typeInformation) == false)
                {
                    target.AddMapping(typeInformation, structureType.Name);
                }
            }
        }

        /// <summary>
        /// Resolves the base type first, so its name is mapped before the derived type is handled.
        /// If the address key is already mapped, the description takes that name, and an existing
        /// type with that name must have the same definition. Otherwise a unique name is generated,
        /// reserved in the naming context and mapped. For example, two members that reference the
        /// same Point address resolve to a single name: the first one maps it and the second one
        /// finds the mapping.
        /// </summary>
        private void ResolveToValidTypeNames(IDataSourceContainer container, IStructuredTypeInfo lightWeightRepresentation, Func<IStructuredTypeInfo, string> selectNameFromItemThatIsNoBaseType, AddressToTypeNameMapping addressToTypeNameMapping, INamingContext localNamingContext)
        {
            if (lightWeightRepresentation.BaseType != null)
            {
                ResolveToValidTypeNames(container, lightWeightRepresentation.BaseType, selectNameFromItemThatIsNoBaseType, addressToTypeNameMapping, localNamingContext);
            }

            var resolvationOccurred = false;
            // CreateType stores container.Name as ControllerName, so a type imported earlier from
            // the same container produces an equal key here.
            var typeInformation = new IxAddressDescriptor(lightWeightRepresentation.AddressDescriptor, container.Name);
            if (addressToTypeNameMapping.HasMapping(typeInformation))
            {
                var existingTypeName = addressToTypeNameMapping.GetTypeName(typeInformation);
                if (TypeNameExists(existingTypeName))
                {
                    Assertion.Assert.IsTrue(
                            HasSameTypeDefinition(lightWeightRepresentation),
                            $"Type '{typeInformation.AddressDescriptor.GetIxControlAddress(container.OpcUaNamespaceNameBrowseNameSeparator)}' with OPCUANamespace '{typeInformation.ControllerName}' which already exists with name '{existingTypeName}' and is mapped to the supplied lLightweightRepresentation but has a different type definition. See e.g. Log for details.");
                }

                lightWeightRepresentation.TypeName = existingTypeName;
                resolvationOccurred = true;
            }

            if (resolvationOccurred == false)
            {
                string result = GenerateUniqueResultAfterResolvationAttempt(lightWeightRepresentation, selectNameFromItemThatIsNoBaseType, localNamingContext);
                
                lightWeightRepresentation.TypeName = result;
                // Reserving the name makes later candidates in the same batch fail the validity
                // check inside GenerateSaneAndUniqueName.
                localNamingContext.AllocName<IStructuredTypeInfo>(lightWeightRepresentation.TypeName, lightWeightRepresentation);
                addressToTypeNameMapping.AddMapping(typeInformation, result);
            }

            // Member names are handled after the type's own name is fixed and before the nested
            // types are resolved.
            HandleMembersTypes(lightWeightRepresentation, addressToTypeNameMapping, container.Name);

            foreach (var structureMemberReference in lightWeightRepresentation.Members.OfType<StructuredReference>())
            {
                ResolveToValidTypeNames(container, structureMemberReference.ReferenceType, selectNameFromItemThatIsNoBaseType, addressToTypeNameMapping, localNamingContext);
            }
        }

        /// <summary>
        /// Member names go into the same mapping, keyed by the member's address and namespace. An
        /// already mapped address gives the member its recorded name. Otherwise an invalid name is
        /// replaced by a unique one that avoids the other members and the root component's
        /// properties, ignoring case. With two members both named "Value", the first sees a count
        /// of 2 and is renamed. The second then sees a count of 1 and keeps its name.
        /// </summary>
        private void HandleMembersTypes(IStructuredTypeInfo lightWeightRepresentation, AddressToTypeNameMapping addressToTypeNameMapping, string opcUANamespace)
        {
            var importReferences = lightWeightRepresentation.Members;
            foreach (var memberReference in importReferences)
            {
                var memberInformation = new IxAddressDescriptor(memberReference.AddressDescriptor, opcUANamespace);
                if (addressToTypeNameMapping.HasMapping(memberInformation))
                {
                    memberReference.Name = addressToTypeNameMapping.GetTypeName(memberInformation);
                }
                else
                {
                    if (IsMemberNameValid(memberReference.Name, lightWeightRepresentation) == false)
                    {
                        var uniqueName = m_NameCreationService.CreateUniqueName(memberReference.Name, importReferences.Except(new[] { memberReference }).Select(m => m.Name).Concat(GetStructuredTypeRootComponentProperties().Select(x => x.Name)), StringComparison.CurrentCultureIgnoreCase);
                        memberReference.Name = uniqueName;
                    }

                    addressToTypeNameMapping.AddMapping(memberInformation, memberReference.Name);
                }
            }
        }

        /// <summary>
        /// A count of at most one lets the member match itself while rejecting a second member with
        /// the same name. Names that clash with properties of StructuredTypeRootComponent are
        /// rejected as well.
        /// </summary>
        private bool IsMemberNameValid(string memberName, IStructuredTypeInfo existingType)
        {
            return m_NameCreationService.IsValidName(memberName)
                && existingType.Members.Count(m => string.Equals(m.Name, memberName, StringComparison.CurrentCultureIgnoreCase)) <= 1
                && IsConflictingStructuredTypeRootComponentProperties(memberName) == false;
        }

        /// <summary>
        /// Starts from the description's current type name. The predicate rejects any candidate
        /// that is already registered, taken in the project, or reserved earlier in this batch.
        /// </summary>
        private string GenerateUniqueResultAfterResolvationAttempt(IStructuredTypeInfo lightWeightRepresentation, Func<IStructuredTypeInfo, string> selectNameFromItemThatIsNoBaseType, INamingContext localNamingContext)
        {
            string result = lightWeightRepresentation.TypeName;
            result = GenerateSaneAndUniqueName(
                    lightWeightRepresentation, 
                    result,
                    selectNameFromItemThatIsNoBaseType,
                    candidate => IsValidNewName(candidate, localNamingContext));

            return result;
        }

        /// <summary>
        /// Indexer lookup under the registry's comparer. It throws KeyNotFoundException for an
        /// unknown name, which is why callers check TypeNameExists first.
        /// </summary>
        private StructuredTypeRootComponent GetType(string typeName)
        {
            return m_StructuredTypes[typeName];
        }

        /// <summary>
        /// Deletes the project item of each named type while events are muted on this thread. The
        /// finally block turns events back on and raises one TypesChanged if at least one deletion
        /// happened, even when an exception stopped the loop partway. The Select is lazy, so
        /// typeNames is enumerated during the deletions.
        /// </summary>
        private void DeleteTypes(IEnumerable<string> typeNames)
        {
            IDesignerProjectItem designer = null;

            var needDoSyncTypesChanged = false;

            try
            {
                m_IsFireEventEnabled.Value = false;
                foreach (var project in typeNames.Select(m_ProjectItemFinder.GetProjectItem))
                {
                    Assertion.Assert.IsNotNull(project);
                    // The designer item is looked up a second time by the found item's Name, and
                    // the cast result is what DeleteChildItem receives.
                    designer = m_ProjectItemFinder.GetProjectItem(project.Name) as IDesignerProjectItem;
                    m_ProjectManager.Project.DeleteChildItem(designer);

                    needDoSyncTypesChanged = true;
                }
            }
            finally
            {
                m_IsFireEventEnabled.Value = true;
                if (needDoSyncTypesChanged)
                {
                    FireTypesChanged();
                }
            }            
        }
        
        private void DeleteAllTypes()
        {
            // Passes a snapshot of the keys, so the dictionary can change while the deletions run
            // without breaking the enumeration.
            DeleteTypes(m_StructuredTypes.Keys.ToArray());
        }
        
        /// <summary>
        /// Folds applyOnStructuredType over a type tree. Each type first gets a call with a null
        /// root component and the type itself as the tag. Its result becomes the accumulator for
        /// that type's primitives and nested types, and every non-null result is collected. For
        /// Motor{Speed, Pos: Point{X, Y}}, the calls are (null, Motor) giving r0, then (Motor,
        /// Speed, r0), then (null, Point, r0) giving r1, then (Point, X, r1) and (Point, Y, r1).
        /// </summary>
        private IEnumerable<T> FlattenHierarchy<T>(string typeName, IStructuredTypeReference structuredTypeReference, Func<IStructuredTypeRootComponent, IStructuredTypeReference, ITag, T, T> applyOnStructuredType, bool followStructures, T initial)
        {
            var results = new List<T>();

            T intermediateResult = applyOnStructuredType(null, structuredTypeReference, GetType(typeName), initial);

            if (intermediateResult != null)
            {
                results.Add(intermediateResult);
            }

            var rootComponent = GetType(typeName);
            // Without followStructures, base types are visited as separate steps with their own
            // null-root call. With it, inherited members are instead merged into this level by
            // GetAllMembersThroughInheritanceHierarchyAsTags.
            if (followStructures == false)
            {
                if (rootComponent.BaseType != null)
                {
                    results.AddRange(FlattenHierarchy(rootComponent.BaseType.TypeName, structuredTypeReference, applyOnStructuredType, followStructures, intermediateResult));
                }
            }

            foreach (var member in followStructures ? GetAllMembersThroughInheritanceHierarchyAsTags(rootComponent) : rootComponent.Members)
            {
                if (member.IsStructured)
                {
                    var memberStructreType = (IStructuredTypeReference)member;
                    // The member reference becomes the structuredTypeReference for the nested
                    // type, so calls for Point's members receive Pos rather than Motor's
                    // reference.
                    results.AddRange(FlattenHierarchy(memberStructreType.TypeName, memberStructreType, applyOnStructuredType, followStructures, intermediateResult));
                }
                else
                {
                    var transitionalResult = applyOnStructuredType(rootComponent, structuredTypeReference, member, intermediateResult);
                    if (transitionalResult != null)
                    {
                        results.Add(transitionalResult);
                    }
                }
            }
             
            return results;
        }

        /// <summary>
        /// Collects the declared members first, then each base type's members, walking up the chain
        /// through the registry.
        /// </summary>
        private IEnumerable<ITag> GetAllMembersThroughInheritanceHierarchyAsTags(IStructuredTypeRootComponent rootComponent)
        {
            var members = new List<ITag>(rootComponent.Members);
            while (rootComponent.BaseType != null)
            {
                rootComponent = GetType(rootComponent.BaseType.TypeName);
                members.AddRange(rootComponent.Members);
            }

            return members;
        }
        
        /// <summary>
        /// Checks run in order, and the first failure decides the result: naming context, technical
        /// validity, an existing type with that name, then any other use of the name in the
        /// project.
        /// </summary>
        private ConflictEvaluationResult EvaluateNewName(string typeName, INamingContext namingContext)
        {
            if (IsValidInNamingContext(typeName, namingContext) == false)
            {
                return ConflictEvaluationResult.ProjectItemNameInvalid;
            }

            if (IsTechnicallyValidName(typeName) == false)
            {
                return ConflictEvaluationResult.TechnicallyInvalidName;
            }

            if (TypeNameExists(typeName))
            {
                return ConflictEvaluationResult.AlreadyExistingTagName;
            }

            if (IsProjectNameOccupied(typeName))
            {
                return ConflictEvaluationResult.NameInProject;
            }

            return ConflictEvaluationResult.NoConflict;
        }

        /// <summary>
        /// An import-aware variant in which the typeName parameter serves as the controller name
        /// for the import's address key. A name already reserved in the naming context is a
        /// conflict only if it was reserved for a different address, so the same type met twice in
        /// one batch is accepted. An existing type with the same address and definition is also
        /// accepted as something to reuse.
        /// </summary>
        private ConflictEvaluationResult EvaluateNewName(string typeName, IStructuredTypeInfo importType, INamingContext namingContext)
        {
            string candidate = importType.TypeName;
            if (IsValidInNamingContext(candidate, namingContext) == false && namingContext.GetMetadata<IStructuredTypeInfo>(importType.TypeName).AddressDescriptor.GetIxControlAddress('/') != importType.AddressDescriptor.GetIxControlAddress('/'))
            {
                return ConflictEvaluationResult.ProjectItemNameInvalid;
            }

            if (IsTechnicallyValidName(candidate) == false)
            {
                return ConflictEvaluationResult.TechnicallyInvalidName;
            }

            if (TypeNameExists(candidate))
            {
                IStructuredTypeRootComponent structuredType = m_StructuredTypes[importType.TypeName];
                var conflictAddress = new IxAddressDescriptor(structuredType.AddressDescriptor, structuredType.ControllerName);
                var importAddress = new IxAddressDescriptor(importType.AddressDescriptor, typeName);
                if (conflictAddress.Equals(importAddress) == false)
                {
                    return ConflictEvaluationResult.AlreadyExistingTagName;
                }
                // Same address and controller but a different structure is reported separately, so
                // callers can tell a clash of names from a clash of definitions.
                if (HasSameTypeDefinition(importType) == false)
                {
                    return ConflictEvaluationResult.TypeDefinitionMismatch;
                }
                return ConflictEvaluationResult.NoConflict;
            }

            if (IsProjectNameOccupied(candidate))
            {
                return ConflictEvaluationResult.NameInProject;
            }

            return ConflictEvaluationResult.NoConflict;
        }

        /// <summary>
        /// Lazily yields a conflict for each primitive member whose name is technically invalid or
        /// clashes with a root component property. The property clash is reported as NameInProject.
        /// </summary>
        private IEnumerable<Conflict> ComputeConflictsRegardingPrimitiveMembersWithinType(IEnumerable<IPrimitiveReference> primitiveReferences)
        {
            foreach (var member in primitiveReferences)
            {
                var memberTypeName = member.Name;
                var conflictEvaluationResult = EvaluateNewNameRegardingMemberInStructuredType(memberTypeName);
                if (conflictEvaluationResult != ConflictEvaluationResult.NoConflict)
                {
                    yield return new Conflict(((IName)member).Name, conflictEvaluationResult);
                }
            }
        }

        private ConflictEvaluationResult EvaluateNewNameRegardingMemberInStructuredType(string typeName)
        {
            if (IsTechnicallyValidName(typeName) == false)
            {
                return ConflictEvaluationResult.TechnicallyInvalidName;
            }

            if (IsConflictingStructuredTypeRootComponentProperties(typeName))
            {
                return ConflictEvaluationResult.NameInProject;
            }

            return ConflictEvaluationResult.NoConflict;
        }

        /// <summary>
        /// Forwards proposedName, which the callee uses as the controller name.
        /// </summary>
        private ConflictEvaluationResult EvaluateNewNameRegardingMemberInStructuredType(string typeName, IStructuredTypeInfo importType, INamingContext localNamingContext)
        {
            return EvaluateNewName(typeName, importType, localNamingContext);
        }

        /// <summary>
        /// Walks the descriptions, their base types and their structured member types. A name that
        /// passes is reserved in the naming context, so a later description with the same name but
        /// a different address is reported. A failing name is not reserved. Union drops duplicate
        /// entries between the base type and the member types.
        /// </summary>
        private IEnumerable<IConflict> ComputeConflictsRegardingLightWeightRepresentations(string proposedName, IEnumerable<IStructuredTypeInfo> lightWeightRepresentations, INamingContext localNamingContext)
        {
            var conflicts = new List<IConflict>();

            foreach (var lightWeightRepresentation in lightWeightRepresentations)
            {
                var nameEvaluationResult = EvaluateNewNameRegardingMemberInStructuredType(proposedName, lightWeightRepresentation, localNamingContext);

                if (nameEvaluationResult != ConflictEvaluationResult.NoConflict)
                {
                    conflicts.Add(new Conflict(lightWeightRepresentation.TypeName, nameEvaluationResult));
                }
                else if (localNamingContext.HasName(lightWeightRepresentation.TypeName) == false)
                {
                    localNamingContext.AllocName(lightWeightRepresentation.TypeName, lightWeightRepresentation);
                }

                IEnumerable<IStructuredTypeInfo> baseType = lightWeightRepresentation.BaseType == null ? Enumerable.Empty<IStructuredTypeInfo>() : new[] { lightWeightRepresentation.BaseType };
                IEnumerable<IStructuredTypeInfo> members = lightWeightRepresentation.Members.OfType<IStructuredReference>().Select(x => x.ReferenceType);

                conflicts.AddRange(ComputeConflictsRegardingPrimitiveMembersWithinType(lightWeightRepresentation.Members.OfType<IPrimitiveReference>()));
                conflicts.AddRange(ComputeConflictsRegardingLightWeightRepresentations(proposedName, baseType.Union(members), localNamingContext));
            }

            return conflicts;
        }

        private IConflict[] GetConflictingTypeNames(string proposedName, IStructuredTypeInfo[] lightWeightRepresentations)
        {
            using (INamingContext localNamingContext = NamingContextFactory.CreateNamingContext())
            {
                var conflicts = ComputeConflictsRegardingLightWeightRepresentations(proposedName, lightWeightRepresentations, localNamingContext);
                // ToArray materialises the sorted conflicts before the naming context is disposed.
                return conflicts.OrderBy(x => x.ConflictType).ToArray();
            }
        }

        /// <summary>
        /// Raises TypesChanged only when the current thread has not muted events.
        /// </summary>
        private void FireTypesChanged()
        {
            if (m_IsFireEventEnabled.Value)
            {
                m_TypesChanged.Fire(this, new EventArgs());
            }
        }

        #region IStructuredTypeService Members

        /// <summary>
        /// Takes the first tag whose name equals tagName exactly, and expects it to be a structured
        /// reference. Returns the registered type's Name as stored, so a reference to "motor"
        /// yields "Motor" when that is the registered spelling.
        /// </summary>
        string ITypeNameResolver.GetFieldCodeTypeName(IEnumerable<ITag> tags, string tagName)
        {
            var structureMemberForEventValueProvider = (StructuredTypeReference)tags.First(x => x.Name == tagName);
            return m_StructuredTypes[structureMemberForEventValueProvider.TypeName].Name;
        }

        bool IStructuredTypeService.IsMemberNameValid(string name, IStructuredTypeInfo existingType)
        {
            return IsMemberNameValid(name, existingType);
        }

        IStructuredTypeRootComponent IStructuredTypeService.GetType(string typeName)
        {
            return GetType(typeName);
        }

        IStructuredTypeRootComponent IStructuredTypeService.CreateType(IDataSourceContainer container, IStructuredTypeInfo typeInfo)
        {
            return CreateType(container, typeInfo);
        }

        bool IStructuredTypeService.TypeNameExists(string typeName)
        {
            return TypeNameExists(typeName);
        }

        void IStructuredTypeService.ValidateSameTypeDefinitionExists(IStructuredTypeInfo info)
        {
            ValidateSameTypeDefinitionExists(info);
        }

        bool IStructuredTypeService.HasSameTypeDefinition(IStructuredTypeInfo info)
        {
            return HasSameTypeDefinition(info);
        }

        IAddressToTypeNameMapping IStructuredTypeService.ResolveToValidTypeNames(IDataSourceContainer container, IEnumerable<IStructuredTypeInfo> lightWeightRepresentations, Func<IStructuredTypeInfo, string> selectNameFromItemThatIsNoBaseType)
        {
            return ResolveToValidTypeNames(container, lightWeightRepresentations, selectNameFromItemThatIsNoBaseType);
        }
    
        bool IStructuredTypeService.IsValidNewName(string typeName, INamingContext namingContext)
        {
            return IsValidNewName(typeName, namingContext);
        }

        IConflict[] IStructuredTypeService.GetConflictingTypeNames(string proposedName, IStructuredTypeInfo[] lightWeightRepresentations)
        {
            return GetConflictingTypeNames(proposedName, lightWeightRepresentations);
        }
                
        IEnumerable<ITagImportReference> IStructuredService.GetAllMembersThroughInheritanceHierarchy(IStructuredTypeInfo typeInfo)
        {
            return GetAllMembersThroughInheritanceHierarchy(typeInfo);
        }

        void IStructuredTypeService.DeleteTypes(IEnumerable<string> typeNames)
        {
            DeleteTypes(typeNames);
        }

        void IStructuredTypeService.DeleteAllTypes()
        {
            DeleteAllTypes();
        }

        IEnumerable<TResult> IStructuredTypeService.FlattenHierarchy<TResult>(IStructuredTypeReference structuredTypeReference, Func<IStructuredTypeRootComponent, IStructuredTypeReference, ITag, TResult, TResult> applyOnStructuredType, bool followStructures, TResult initial)
        {
            // The walk starts at the type named by the reference, and the reference itself is
            // passed on to the callback.
            return FlattenHierarchy(structuredTypeReference.TypeName, structuredTypeReference, applyOnStructuredType, followStructures, initial);
        }

        IEnumerable<IStructuredTypeRootComponent> IStructuredTypeService.GetAllTypes()
        {
            // Returns the dictionary's live value collection. It reflects later registrations and
            // removals, and enumerating it while the registry changes throws.
            return m_StructuredTypes.Values;
        }

        /// <summary>
        /// The accessors attach to and detach from the private delegate that FireTypesChanged
        /// raises.
        /// </summary>
        event EventHandler IStructuredTypeService.TypesChanged
        {
            add { m_TypesChanged += value; }
            remove { m_TypesChanged -= value; }
        }
        #endregion
    }
}
