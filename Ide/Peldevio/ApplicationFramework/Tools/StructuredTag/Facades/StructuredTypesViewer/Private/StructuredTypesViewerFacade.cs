/*
 * Converts structured types supplied by the type service into plain entity objects for a types
 * viewer, and forwards lookup, usage checks, deletion and change notification to the type and tag
 * services. Each type the service returns goes through TransformStructuredTypeToEntity, which
 * builds a TypeEntity holding its base type, its structured member references and its
 * non-structured members. The interface members are implemented explicitly, so callers reach them
 * only through IStructuredTypesViewerFacade. Event subscriptions pass straight through to the type
 * service's TypesChanged event.
 */
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Interfaces.Tag;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer.Private
{
    partial class StructuredTypesViewerFacade : IStructuredTypesViewerFacade
    {
        private readonly IStructuredTypeService typeService;
        private readonly IStructuredTagService tagService;

        public StructuredTypesViewerFacade(IStructuredTypeService typeService, IStructuredTagService tagService)
        {
            this.typeService = typeService;
            this.tagService = tagService;
        }


        private static ITypeEntity TransformStructuredTypeToEntity(IStructuredTypeRootComponent type)
        {
            var entity = new TypeEntity();

            // The base reference copies the base type's TypeName into both Name and TypeName; a
            // type without a base gets null.
            entity.BaseType = type.BaseType != null ? new TypeReference()
            {
                Name = type.BaseType.TypeName, TypeName = type.BaseType.TypeName
            } : null;
            entity.Name = type.Name;
            entity.ControllerName = type.ControllerName;
            // The prefix is joined directly to the type name, so a type named "Motor" gets
            // IXTypeBase followed by "Motor".
            entity.iXType = $"{Constants.IXTypeBase}{type.Name}";
            entity.UniqueIdentifier = type.AddressDescriptor.UniqueIdentifier;
            // ToArray builds the lists now, so each entity is a snapshot and later changes to the
            // type do not reach it.
            entity.StructuredChildren = type.Members.OfType<IStructuredTypeReference>().Select(st => new TypeReference() { Name = st.Name, TypeName = st.TypeName }).ToArray();
            entity.Children = type.Members.Where(m => !m.IsStructured).Select(member =>
               {
                   // Every member with IsStructured false must implement IGlobalDataItem, or this
                   // cast throws InvalidCastException.
                   var tag = (IGlobalDataItem)member;
                   return new TypeMember
                   {
                       ControllerName = type.ControllerName,
                       Name = member.Name,
                       UniqueIdentifier = member.AddressDescriptor.UniqueIdentifier,
                       iXType = tag.GlobalDataTypeOrDataTypeIfDefault.ToString(),
                   };
               }).ToArray();
            return entity;

        }

        IEnumerable<ITypeEntity> IStructuredTypesViewerFacade.GetAllTypes()
        {

            // With yield, the service is queried only when the caller starts enumerating, and the
            // query runs again on each new enumeration.
            foreach (var type in typeService.GetAllTypes())
            {
                yield return TransformStructuredTypeToEntity(type);
            }
        }

        ITypeEntity IStructuredTypesViewerFacade.GetTypeByTypeName(ITypeReference type)
        {
            // Only TypeName is used for the lookup; the reference's Name is ignored.
            return TransformStructuredTypeToEntity(typeService.GetType(type.TypeName));
        }

        bool IStructuredTypesViewerFacade.IsTypeNotUsed(string typeName)
        {
            return tagService.IsTypeUsedByAnyTag(typeName) == false;
        }

        void IStructuredTypesViewerFacade.Remove(string typeName)
        {
            typeService.DeleteTypes(new[] { typeName });
        }

        event EventHandler IStructuredTypesViewerFacade.TypeListChanged
        {
            // Handlers are attached to the service event itself, so removing one needs the same
            // delegate instance.
            add
            {
                typeService.TypesChanged += value;
            }

            remove
            {
                typeService.TypesChanged -= value;
            }
        }
    }

    class TypeReference : ITypeReference, IName
    {
        public string Name { get; set; }
        public string TypeName { get; set; }
    }

    class TypeMember : ITypeMember, IName
    {
        public string ControllerName { get; set; }

        public string UniqueIdentifier { get; set; }

        public string Name { get; set; }

        public string iXType { get; set; }
    }

    /// <summary>
    /// Inheriting TypeMember gives each type its own ControllerName, UniqueIdentifier and iXType,
    /// as its members have.
    /// </summary>
    class TypeEntity : TypeMember, ITypeEntity
    {
        public ITypeReference BaseType { get; set; }

        public IEnumerable<ITypeMember> Children { get; set; }

        public IEnumerable<ITypeReference> StructuredChildren { get; set; }
    }
}
