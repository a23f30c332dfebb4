/*
 * Checks, as an exported project validator, that every global structured tag still matches the
 * structured type it names. Validate walks the global controller's tags and stops at the first
 * failure. For each tag, ValidateStructuredTag confirms the type exists and then calls
 * ValidateStructuredTagMapping, which compares member counts and checks each mapped name against
 * the type and its base chain. That method also recurses into nested structured tag mappings
 * through ValidateStructuredTag. Every failing check adds one compiler error to the error list
 * service and returns false, so one Validate call reports at most one error.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.Build.BuildManager.ProjectValidation;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Core.Api.ProjectValidation;
using Core.Api.Service;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Validation
{
    [Export(typeof(IProjectValidator))]
    internal sealed partial class ValidateStructuredTagsInSynchWithStructuredTypes : ProjectValidatorBase
    {
        private readonly Lazy<IStructuredTypeService> structuredTypeService;
        private readonly Lazy<IErrorListService> errorListService;

        public ValidateStructuredTagsInSynchWithStructuredTypes()
        {
            // Lazy defers each GetService call until the first use of Value, so constructing the
            // validator resolves no service.
            structuredTypeService = new Lazy<IStructuredTypeService>(ServiceContainerCF.GetService<IStructuredTypeService>);
            opcClientServiceIde = new Lazy<IOpcClientServiceIde>(ServiceContainerCF.GetService<IOpcClientServiceIde>);
            errorListService = new Lazy<IErrorListService>(ServiceContainerCF.GetService<IErrorListService>);
        }

        /// <summary>
        /// The cast throws InvalidCastException if the OPC client service exposes a controller of
        /// any other type.
        /// </summary>
        private GlobalController GlobalController => (GlobalController)opcClientServiceIde.Value.GlobalController;

        public override bool Validate()
        {
            foreach (var tag in GlobalController.GlobalStructuredTags)
            {
                // The cast assumes every global structured tag implements IStructuredTagInstance;
                // any other entry throws InvalidCastException.
                var structuredTag = (IStructuredTagInstance) tag;
                if (!ValidateStructuredTag(structuredTag.InstanceMapping, structuredTag.TypeName))
                    return false;
            }
            return true;
        }

        private bool ValidateStructuredTag(IStructuredTagInstanceMapping instanceMapping, string typeName)
        {
            if (!structuredTypeService.Value.TypeNameExists(typeName))
            {
                errorListService.Value.AddNewCompilerError(TextsIde.ValidateTypeDoesNotExistErrorMessage.CurrentCultureFormat(instanceMapping.Name, typeName), true);
                return false;
            }
            var structuredTypeRootComponent = structuredTypeService.Value.GetType(typeName);
            return ValidateStructuredTagMapping(instanceMapping, structuredTypeRootComponent);
        }

        private bool ValidateStructuredTagMapping(IStructuredTagInstanceMapping mappingTag,
                                                  IStructuredTypeRootComponent structuredTypeRootComponent)
        {
            // The total counts both plain data item mappings and nested structured tag mappings.
            // For example, a base type with 2 members and a derived type with 3 need 5 mapping
            // entries in all. The per-name checks below then catch entries that name no member.
            var mappingTagsCount = mappingTag.GlobalDataItemMappings.Count() + mappingTag.StructuredTagMappings.Count();
            if (CountMembers(structuredTypeRootComponent) != mappingTagsCount)
            {
                errorListService.Value.AddNewCompilerError(TextsIde.ValidateMembersOutOfSynchErrorMessage.CurrentCultureFormat(mappingTag.Name, structuredTypeRootComponent.Name), true);
                return false;
            }
            foreach (var tag in mappingTag.GlobalDataItemMappings)
            {
                if (!HasMatchingParameterMember(structuredTypeRootComponent, tag))
                {
                    errorListService.Value.AddNewCompilerError(TextsIde.ValidateMembersOutOfSynchErrorMessage.CurrentCultureFormat(tag.Name, structuredTypeRootComponent.Name), true);
                    return false;
                }
            }
            foreach (var tag in mappingTag.StructuredTagMappings)
            {
                if (!HasMatchingParameterMember(structuredTypeRootComponent, tag))
                {
                    errorListService.Value.AddNewCompilerError(TextsIde.ValidateMembersOutOfSynchErrorMessage.CurrentCultureFormat(tag.Name, structuredTypeRootComponent.Name), true);
                    return false;
                }
                // HasMatchingParameterMember has already found the name, but only a member that is
                // a structured type reference yields a type name. A plain member with that name
                // gives null, which counts as out of sync.
                var typeReferenceName = GetTypeReferenceName(structuredTypeRootComponent, tag);
                if (typeReferenceName == null)
                {
                    errorListService.Value.AddNewCompilerError(TextsIde.ValidateMembersOutOfSynchErrorMessage.CurrentCultureFormat(tag.Name, structuredTypeRootComponent.Name), true);
                    return false;
                }
                // Recursing checks the nested mapping against the referenced type, so the error
                // for an unknown type also applies to names reached through references.
                if (!ValidateStructuredTag(tag, typeReferenceName))
                    return false;
            }
            return true;
        }

        private int CountMembers(IStructuredTypeRootComponent structuredTypeRootComponent)
        {
            var numberOfMembers = 0;
            if (structuredTypeRootComponent.BaseType != null)
            {
                // The recursion follows the base chain until it reaches a type with no BaseType,
                // so the sum includes the members of every ancestor.
                var baseStructuredTypeRootComponent = structuredTypeService.Value.GetType(structuredTypeRootComponent.BaseType.TypeName);
                numberOfMembers = CountMembers(baseStructuredTypeRootComponent);
            }
            return structuredTypeRootComponent.Members.Count() + numberOfMembers;
        }

        private bool HasMatchingParameterMember(IStructuredTypeRootComponent structuredTypeRootComponent, IName searchName)
        {
            var result = 0;
            while (structuredTypeRootComponent != null)
            {
                // Counting instead of testing for any match lets duplicates show. The search stops
                // at the nearest level that has the name, and two members with that name at that
                // level make the result 2, so the check fails.
                result = structuredTypeRootComponent.Members.Count(m => m.Name == searchName.Name);
                if (result > 0)
                {
                    break;
                }
                structuredTypeRootComponent = structuredTypeRootComponent.BaseType != null ?
                    structuredTypeService.Value.GetType(structuredTypeRootComponent.BaseType.TypeName) :
                    null;
            }
            // If no level in the chain has the name, the loop ends with result 0 and the method
            // gives false.
            return result == 1;
        }

        /// <summary>
        /// Searches only members that are structured type references, from the type up through its
        /// bases, and gives the referenced type name, or null when no level has such a member.
        /// </summary>
        private string GetTypeReferenceName(IStructuredTypeRootComponent structuredTypeRootComponent, IName nameToLookup)
        {
            while (structuredTypeRootComponent != null)
            {
                var memberReference = structuredTypeRootComponent.Members
                                                                 .OfType<IStructuredTypeReference>()
                                                                 .FirstOrDefault(m => m.Name == nameToLookup.Name);
                if (memberReference != null)
                    return memberReference.TypeName;

                structuredTypeRootComponent = structuredTypeRootComponent.BaseType != null ?
                    structuredTypeService.Value.GetType(structuredTypeRootComponent.BaseType.TypeName) :
                    null;
            }
            return null;
        }
    }
}
