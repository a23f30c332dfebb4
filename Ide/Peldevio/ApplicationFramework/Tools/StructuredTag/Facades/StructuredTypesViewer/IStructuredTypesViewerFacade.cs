using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.StructuredTag.Facades.StructuredTypesViewer
{
    /// <summary>
    /// Supplies type entities to the structured types viewer and filters them by name.
    /// </summary>
    internal interface IStructuredTypesViewerFacade
    {
        /// <summary>
        /// Gets Types entities with structured chidren.
        /// </summary>
        IEnumerable<ITypeEntity> GetTypesEntitiesWithStructuredChildren();

        /// <summary>
        /// Gets Type entity based on the ITypeReference.
        /// </summary>
        ITypeEntity GetTypeEntityBasedOnReference(ITypeReference typeReference);

        /// <summary>
        /// Checks if the type name should be filtered.
        /// </summary>
        bool IsFiltered(string typeName);

        /// <summary>
        /// Sets the name filter.
        /// </summary>
        void SetNameFilter(string nameFilter);

        /// <summary>
        /// Occurs when applying the filter.
        /// </summary>
        event EventHandler ApplyFilter;

        /// <summary>
        /// Gets every type as an entity.
        /// </summary>
        IEnumerable<ITypeEntity> GetAllTypes();

        /// <summary>
        /// Gets the type the reference names.
        /// </summary>
        ITypeEntity GetTypeByTypeName(ITypeReference type);

        /// <summary>
        /// Checks that no tag uses the type.
        /// </summary>
        bool IsTypeNotUsed(string typeName);

        /// <summary>
        /// Removes the type.
        /// </summary>
        void Remove(string typeName);

        /// <summary>
        /// Occurs when the type list changes.
        /// </summary>
        event EventHandler TypeListChanged;
    }
}
