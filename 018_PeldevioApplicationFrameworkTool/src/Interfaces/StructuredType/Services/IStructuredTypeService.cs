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
    public interface IStructuredTypeService
    {
        IStructuredTypeRootComponent GetType(string typeName);
        IStructuredTypeRootComponent CreateType(IDataSourceContainer container, IStructuredTypeInfo typeInfo);
        bool TypeNameExists(string typeName);
        void ValidateSameTypeDefinitionExists(IStructuredTypeInfo info);
        IConflict[] GetConflictingTypeNames(string proposedName, IStructuredTypeInfo[] lightWeightRepresentations);
        void DeleteTypes(IEnumerable<string> typeNames);
        void DeleteAllTypes();
        IEnumerable<IStructuredTypeRootComponent> GetAllTypes();
        event EventHandler TypesChanged;
    }
}
