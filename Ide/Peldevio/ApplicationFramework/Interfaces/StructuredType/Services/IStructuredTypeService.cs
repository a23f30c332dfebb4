using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredType;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Tools.StructuredTag.Services;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredType.Services
{
    /// <summary>
    /// The contract StructuredTypeService implements; the members its callers use.
    /// </summary>
    public interface IStructuredTypeService : IStructuredService, ITypeNameResolver
    {
        IStructuredTypeRootComponent GetType(string typeName);
        IStructuredTypeRootComponent CreateType(IDataSourceContainer container, IStructuredTypeInfo typeInfo);
        bool TypeNameExists(string typeName);
        void ValidateSameTypeDefinitionExists(IStructuredTypeInfo info);
        IConflict[] GetConflictingTypeNames(string proposedName, IStructuredTypeInfo[] lightWeightRepresentations);
        void DeleteTypes(IEnumerable<string> typeNames);
        void DeleteAllTypes();
        IEnumerable<IStructuredTypeRootComponent> GetAllTypes();
        bool IsMemberNameValid(string name, IStructuredTypeInfo existingType);
        bool HasSameTypeDefinition(IStructuredTypeInfo info);
        IAddressToTypeNameMapping ResolveToValidTypeNames(IDataSourceContainer container, IEnumerable<IStructuredTypeInfo> lightWeightRepresentations, Func<IStructuredTypeInfo, string> selectNameFromItemThatIsNoBaseType);
        bool IsValidNewName(string typeName, INamingContext namingContext);
        IEnumerable<TResult> FlattenHierarchy<TResult>(IStructuredTypeReference structuredTypeReference, Func<IStructuredTypeRootComponent, IStructuredTypeReference, ITag, TResult, TResult> applyOnStructuredType, bool followStructures, TResult initial);
        event EventHandler TypesChanged;
    }
}
