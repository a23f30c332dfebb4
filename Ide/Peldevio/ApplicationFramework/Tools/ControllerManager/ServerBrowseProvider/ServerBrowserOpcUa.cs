/*
 * Implements an OPC UA server browser that lets the user pick nodes, checks them, and turns them
 * into tag import references for one controller. BrowseAsync gets the selected nodes from the node
 * selector and runs them through every validator in PreValidation.
 * ConvertNodesToImportedReferences then drops tags that already exist, asks the user about name
 * conflicts, deletes the tag instances the selector marked for deletion, resolves names and
 * creates the needed structured types. Import later hands the references to the tag import
 * service. ResolveToValidTypeNames stores a mapping in a shared field, which ResolveNameConflicts
 * reads to rename types and references.
 */
namespace Peldevio.ApplicationFramework.Tools.ControllerManager.ServerBrowseProvider
{
    using Core.Api.Service;
    using Core.Api.Utilities;
    using Peldevio.ApplicationFramework.Interfaces;
    using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
    using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;
    using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
    using Peldevio.ApplicationFramework.Resources.Texts;
    using Peldevio.ApplicationFramework.SignatureInterfaces.Bindings;
    using Peldevio.ApplicationFramework.Tools.OpcClient;
    using Peldevio.ApplicationFramework.Tools.OpcUa;
    using Peldevio.ApplicationFramework.Tools.OpcUa.Validators;
    using Peldevio.ApplicationFramework.Tools.StructuredTag.Misc;
    using Peldevio.ApplicationFramework.Tools.StructuredTag.Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Text;
    using System.Threading.Tasks;

    public partial class ServerBrowserOpcUa : IServerBrowser
    {
        /// <summary>
        /// Starts as an empty mapping and is replaced on each conversion by the mapping that
        /// ResolveToValidTypeNames returns; ResolveNameConflicts reads it afterwards.
        /// </summary>
        private IAddressToTypeNameMapping addressToTypeNameMapping;
        private readonly IDataSourceContainer controller;
        private readonly IOpcUaNodeToStructuredTypeConverter nodeToStructuredTypeConverter;
        private readonly IEnumerable<IOpcUaValidator> validators;
        /// <summary>
        /// Not set by either constructor; the StructuredTypeService property fills it on first use.
        /// </summary>
        private IStructuredTypeService structuredTypeService;
        private readonly OpcUaNodeSelector opcUaNodeSelector;
        private readonly ILazy<ITagImportService> tagImportService;
        private readonly ILazy<IStructuredTagService> structuredTagService;
        private readonly IOpcClientServiceIde globalOpcClientService;

        public ServerBrowserOpcUa(
            IDataSourceContainer controller,
            IOpcUaNodeToStructuredTypeConverter nodeToStructuredTypeConverter,
            IEnumerable<IOpcUaValidator> validators,
            OpcUaNodeSelector opcUaNodeSelector,
            IOpcClientServiceIde opcClientServiceIde,
            ILazy<ITagImportService> tagImportImportService,
            ILazy<IStructuredTagService> structuredTagService)
        {
            this.addressToTypeNameMapping = new AddressToTypeNameMapping();
            this.controller = controller;
            this.nodeToStructuredTypeConverter = nodeToStructuredTypeConverter;
            this.validators = validators;
            this.structuredTagService = structuredTagService;
            this.globalOpcClientService = opcClientServiceIde;
            this.tagImportService = tagImportImportService;
            this.opcUaNodeSelector = opcUaNodeSelector;
        }

        /// <summary>
        /// Same as the full constructor, but the OPC client service and the lazy tag import and
        /// structured tag services are taken from the global ServiceContainerCF.
        /// </summary>
        public ServerBrowserOpcUa(
            IDataSourceContainer controller,
            IOpcUaNodeToStructuredTypeConverter nodeToStructuredTypeConverter,
            IEnumerable<IOpcUaValidator> validators,
            OpcUaNodeSelector opcUaNodeSelector)
            : this(controller, nodeToStructuredTypeConverter, validators, opcUaNodeSelector, ServiceContainerCF.GetService<IOpcClientServiceIde>(), ServiceContainerCF.GetServiceLazy<ITagImportService>(), ServiceContainerCF.GetServiceLazy<IStructuredTagService>())
        {
        }

        /// <summary>
        /// Resolved from ServiceContainerCF on the first read and cached, so later reads return the
        /// same instance.
        /// </summary>
        public IStructuredTypeService StructuredTypeService
        {
            get
            {
                if (this.structuredTypeService == null)
                {
                    this.structuredTypeService = ServiceContainerCF.GetService<IStructuredTypeService>();
                }

                return this.structuredTypeService;
            }
        }

        /// <summary>
        /// Validation problems do not stop the browse: errors and warnings are only reported. Only
        /// nodes that a validator marks for exclusion are left out of the result.
        /// </summary>
        public async Task<IEnumerable<ITagImportReference>> BrowseAsync(bool multiSelect)
        {
            IList<ITagImportReference> result = new List<ITagImportReference>();
            var nodes = await this.opcUaNodeSelector.NodeSelectionAsync(multiSelect);

            // A cancelled or empty selection gives an empty list without validating or showing
            // anything.
            if (nodes == null || !nodes.Any())
            {
                return result;
            }

            var importPackage = this.PreValidation(nodes);

            if (importPackage.HasError)
            {
                // Errors are shown in a modal message box, while warnings below only go to the
                // output window.
                ShowErrors(importPackage.Errors.ToText());
            }

            if (importPackage.HasWarning)
            {
                ShowWarnings(importPackage.Warnings.ToText());
            }

            result = this.ConvertNodesToImportedReferences(importPackage.ValidImportableNodes.ToList());
            return result;
        }

        /// <summary>
        /// nodes must not be null, because Any is called on it directly.
        /// </summary>
        public void Import(ITagImportReference[] nodes)
        {
            if (!nodes.Any())
            {
                return;
            }

            // All references are passed on here, structured ones included.
            this.ImportNonStructuredTags(nodes);

            // No summary is shown when exactly one plain primitive reference is imported. Any
            // other set gets the tag count, including a single structured reference.
            if (nodes.Length != 1 || !(nodes.First() is IPrimitiveReference))
            {
                var message = TextsIde.ImportResultWarningNotification.CurrentCultureFormat(Environment.NewLine, this.CountTags(nodes), TextsIde.WarningsDisplayed);
                ShowInformation(message);
            }
        }

        /// <summary>
        /// Counts only leaf primitive tags; structured references add nothing themselves but are
        /// expanded. Example: two primitives plus one structure whose type has three primitives and
        /// a nested structure of two gives 2 + 3 + 2 = 7.
        /// </summary>
        private int CountTags(IList<ITagImportReference> references)
        {
            return references.OfType<IPrimitiveReference>().Count() + references.OfType<IStructuredReference>().Sum(this.CountTags);
        }

        /// <summary>
        /// Recurses through the members of the referenced type, so nesting of any depth is counted
        /// down to its primitives.
        /// </summary>
        private int CountTags(IStructuredReference reference)
        {
            return reference.ReferenceType.Members.OfType<IPrimitiveReference>().Count() + reference.ReferenceType.Members.OfType<IStructuredReference>().Sum(this.CountTags);
        }

        /// <summary>
        /// A reference exists when some global structured tag instance has an equal address
        /// descriptor under the same controller name. The controller name is part of the
        /// comparison, so equal addresses on other controllers do not match.
        /// </summary>
        private bool Exists(ITagImportReference reference, string controllerName)
        {
            var ixAddressDescriptor = new IxAddressDescriptor(reference.AddressDescriptor, controllerName);
            return ((IOpcClientServiceCF)this.globalOpcClientService).GlobalController.GlobalStructuredTags.OfType<IStructuredTagInstance>().Any(e => new IxAddressDescriptor(e.AddressDescriptor, e.ControllerName).Equals(ixAddressDescriptor));
        }

        /// <summary>
        /// The order matters. Conflicts are checked before anything changes, so a No from the user
        /// returns an empty list with nothing deleted or created. Deletion then runs before tag and
        /// type names are resolved, and types are created before references are renamed.
        /// </summary>
        private IList<ITagImportReference> ConvertNodesToImportedReferences(IList<IOpcUaNode> nodes)
        {
            ITagImportReference[] structureTagsToImport;

            var converter = new OpcUaNodeToStructuredReferenceBaseConverter();
            var tagInstancesToBeDeleted = this.opcUaNodeSelector.GetTagInstancesToBeDeleted().ToArray();
            // The converter may return null for a node; those nodes produce no reference.
            var references = nodes.Select(converter.Convert).Where(i => i != null).ToArray();
            // A reference is skipped only when it already exists and is not about to be deleted; a
            // tag that will be replaced stays in the import.
            var referencesToNotImport = references.Where(r => this.Exists(r, this.controller.Name) && IsNotInTagInstancesToBeDeleted(tagInstancesToBeDeleted, r)).ToArray();

            if (referencesToNotImport.Any())
            {
                var message = TextsIde.TagAlreadyExistsInformation.CurrentCultureFormat(Environment.NewLine, referencesToNotImport.Select(a => a.Name).ToText());
                ShowWarnings(message);
            }

            // Types are derived from every validated node passed in, including nodes whose
            // references were just skipped as existing.
            var typesToBeCreated = this.GetTypesToBeCreated(nodes);
            structureTagsToImport = references.Except(referencesToNotImport).ToArray();

            // Only structured references take part in the tag name conflict check.
            if (!this.CheckConflicts(structureTagsToImport.OfType<IStructuredReference>(), typesToBeCreated, tagInstancesToBeDeleted))
            {
                return new List<ITagImportReference>();
            }

            this.DeleteTagInstancesToBeDeleted(tagInstancesToBeDeleted);
            this.structuredTagService.Value.ResolveToValidTagNames(this.controller.Name, structureTagsToImport.OfType<IStructuredReference>());

            // The returned mapping overwrites the field and is later used by ResolveNameConflicts
            // to rename types and references.
            this.addressToTypeNameMapping = this.StructuredTypeService.ResolveToValidTypeNames(
                this.controller,
                typesToBeCreated,
                this.GetTypeName);
            this.CreateTypes(typesToBeCreated);

            this.ResolveNameConflicts(structureTagsToImport);
            return structureTagsToImport;
        }

        /// <summary>
        /// Returns true when there are no conflicts or the user answers Yes. Tags scheduled for
        /// deletion are left out of the tag conflict search, since their names are freed first.
        /// </summary>
        private bool CheckConflicts(IEnumerable<ITagImportReference> nodesToImport, IEnumerable<IStructuredTypeInfo> typeInfos, IEnumerable<IStructuredTagInstance> tagInstancesToBeDeleted)
        {
            var typeInfoArray = typeInfos.ToArray();
            var typeConflicts = this.StructuredTypeService.GetConflictingTypeNames(this.controller.Name, typeInfoArray);

            var tagReferencesToCreate = nodesToImport.Where(tr => IsNotInTagInstancesToBeDeleted(tagInstancesToBeDeleted, tr));

            var tagConflicts = this.structuredTagService.Value.GetConflictingTagNames(tagReferencesToCreate);
            if (typeConflicts.Any() || tagConflicts.Any())
            {
                var conflicts = GetConflictMessages(typeConflicts, tagConflicts);
                if (!ShouldConflictBeResolved(conflicts, TextsIde.NameConflict))
                {
                    return false;
                }
            }

            return true;
        }

        private static bool IsNotInTagInstancesToBeDeleted(IEnumerable<IStructuredTagInstance> tagInstancesToBeDeleted, ITagImportReference reference)
        {
            // Matches on the address descriptor's UniqueIdentifier. With an empty deletion list,
            // All returns true, so every reference counts as not deleted.
            return tagInstancesToBeDeleted.All(stti => stti.AddressDescriptor.UniqueIdentifier != reference.AddressDescriptor.UniqueIdentifier);
        }

        private static string GetConflictMessages(IConflict[] typeConflicts, IConflict[] tagConflicts)
        {
            var sb = new StringBuilder();
            sb.AppendLine(TextsIde.ConflictResolveNotification);
            sb.AppendLine(TextsIde.ConflictsFound);
            sb.AppendLine();

            foreach (var conflict in typeConflicts)
            {
                sb.AppendLine(TextsIde.ListType.CurrentCultureFormat(conflict.GetConflictMessage()));
            }

            // The blank separator line is added only when tag conflicts follow the type list.
            if (tagConflicts.Any())
            {
                sb.AppendLine();
            }

            foreach (var conflict in tagConflicts)
            {
                sb.AppendLine(TextsIde.ListTagMember.CurrentCultureFormat(conflict.GetConflictMessage()));
            }

            sb.AppendLine();
            sb.AppendLine(TextsIde.DoYouWantToContinue);

            return sb.ToString();
        }

        /// <summary>
        /// Each node is checked by every validator. Every failing validator adds its message to
        /// warnings or errors by severity; other severities add no message. A node is dropped only
        /// if a failing validator's resolve action is Exclude, so a node with an error but another
        /// action is still importable.
        /// </summary>
        private ImportPackage PreValidation(ICollection<IOpcUaNode> nodes)
        {
            // The lists are sized to the node count, since the valid list cannot hold more than
            // one entry per node.
            var errors = new List<string>(nodes.Count);
            var warnings = new List<string>(nodes.Count);
            var importableNodes = new List<IOpcUaNode>(nodes.Count);

            foreach (var node in nodes)
            {
                var currentNodeValid = true;

                foreach (var validator in this.validators.Where(validator => !validator.Validate(node)))
                {
                    if (validator.ValidationSeverity == ValidationSeverity.Warning)
                    {
                        warnings.Add(validator.ValidationMessage);
                    }
                    else if (validator.ValidationSeverity == ValidationSeverity.Error)
                    {
                        errors.Add(validator.ValidationMessage);
                    }

                    if (validator.ResolveValidationAction == ResolveValidationAction.Exclude)
                    {
                        currentNodeValid = false;
                    }
                }

                if (currentNodeValid)
                {
                    importableNodes.Add(node);
                }
            }

            return new ImportPackage
            {
                Errors = errors,
                ValidImportableNodes = importableNodes,
                CountOfAllPassedNodes = nodes.Count,
                CountOfValidImportNodes = importableNodes.Count,
                Warnings = warnings
            };
        }

        /// <summary>
        /// Result of PreValidation. HasError and HasWarning are evaluated on each read and expect
        /// Errors and Warnings to be non-null.
        /// </summary>
        private class ImportPackage
        {
            public IEnumerable<string> Warnings { get; set; }

            public bool HasError => this.Errors.Any();

            public IEnumerable<string> Errors { get; set; }

            public bool HasWarning => this.Warnings.Any();

            public IEnumerable<IOpcUaNode> ValidImportableNodes { get; set; }

            public int CountOfAllPassedNodes { get; set; }

            public int CountOfValidImportNodes { get; set; }
        }

        /// <summary>
        /// Creates the types in the order given, each on this controller.
        /// </summary>
        private void CreateTypes(IStructuredTypeInfo[] typesResolved)
        {
            foreach (var type in typesResolved)
            {
                this.StructuredTypeService.CreateType(this.controller, type);
            }
        }

        private IStructuredTypeInfo[] GetTypesToBeCreated(IEnumerable<IOpcUaNode> nodes)
        {
            // Only nodes that are not supported primitive types need a structured type. Each is
            // converted through the injected converter.
            return nodes.Where(n => !n.IsSupportedPrimitiveType).Select(n => this.nodeToStructuredTypeConverter.Convert(n)).ToArray();
        }

        private string GetTypeName(IStructuredTypeInfo typeInfo)
        {
            // The descriptor is cast through object to IOpcUaNodeId<object>, so a descriptor of
            // any other type throws InvalidCastException. The identifier's text becomes the
            // proposed type name.
            return ((IOpcUaNodeId<object>)(object)typeInfo.AddressDescriptor).Identifier.ToString();
        }

        private void ImportNonStructuredTags(ITagImportReference[] nodes)
        {
            this.tagImportService.Value.CreateTags(nodes.ToArray(), this.controller.Name, true);
        }

        /// <summary>
        /// Warnings are printed to the output window and do not block the user.
        /// </summary>
        private static void ShowWarnings(string message)
        {
            ServiceContainerCF.GetService<IOutputWindowService>().Print(message);
        }

        private static void ShowErrors(string message)
        {
            ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(message, TextsIde.Error, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Error, PeldevioDialogResult.OK);
        }

        private static void ShowInformation(string message)
        {
            ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(message, TextsIde.Information, PeldevioMessageBoxButtons.OK, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.OK);
        }

        private static bool ShouldConflictBeResolved(string message, string caption)
        {
            // Only a Yes counts as consent; where no one is asked (silent mode) the default
            // result, Yes, is the answer.
            return ((IMessageBoxServiceCF)ServiceContainerCF.GetService<IMessageBoxServiceIde>()).Show(message, caption, PeldevioMessageBoxButtons.YesNo, PeldevioMessageBoxIcon.Information, PeldevioDialogResult.Yes) == PeldevioDialogResult.Yes;
        }

        /// <summary>
        /// Resolves the structured tag service from the container each time instead of through the
        /// lazy field, and deletes each instance by its name.
        /// </summary>
        private void DeleteTagInstancesToBeDeleted(IEnumerable<IStructuredTagInstance> tagInstancesToBeDeleted)
        {
            var structuredTagD = ServiceContainerCF.GetService<IStructuredTagService>();
            foreach (var tagInstanceToBeDeleted in tagInstancesToBeDeleted)
            {
                structuredTagD.DeleteStructuredTagInstance(tagInstanceToBeDeleted.Name);
            }
        }

        private void ResolveNameConflicts(IEnumerable<ITagImportReference> tagReferencesToImport)
        {
            // Materialises the sequence once, because it is enumerated twice below.
            var structuredReferences = tagReferencesToImport as ITagImportReference[] ?? tagReferencesToImport.ToArray();
            // First pass: for each structured reference, its type takes the mapped name when the
            // mapping knows the type's address. Its members are then handled by the same method
            // recursively.
            foreach (var structuredReference in structuredReferences.OfType<IStructuredReference>())
            {
                var ixAddressDescriptor = new IxAddressDescriptor(structuredReference.ReferenceType.AddressDescriptor, this.controller.Name);

                if (this.addressToTypeNameMapping.HasMapping(ixAddressDescriptor))
                {
                    structuredReference.ReferenceType.TypeName = this.addressToTypeNameMapping.GetTypeName(ixAddressDescriptor);
                }

                this.ResolveNameConflicts(structuredReference.ReferenceType.Members);
            }

            // Second pass over all references at this level: when a reference's own address has a
            // mapping, the mapped name replaces the reference's Name.
            foreach (var structuredReference in structuredReferences)
            {
                var ixAddressDescriptor = new IxAddressDescriptor(structuredReference.AddressDescriptor, this.controller.Name);
                if (this.addressToTypeNameMapping.HasMapping(ixAddressDescriptor))
                {
                    structuredReference.Name = this.addressToTypeNameMapping.GetTypeName(ixAddressDescriptor);
                }
            }
        }
    }
}
