using System;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Common.Utilities;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Tools.OpcClient;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.LightweightRepresentation;
using Peldevio.ApplicationFramework.Interfaces.StructuredType.Misc;

namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services
{
    /// <summary>
    /// The contract StructuredTagService implements; the members its callers use.
    /// </summary>
    public interface IStructuredTagService
    {
        bool StructuredTagsEnabled { get; }
        bool StructuredTagsVisualizationEnabled { get; }
        void CreateTagInstances(IEnumerable<IStructuredReference> structuredReferences, string context);
        void ResolveToValidTagNames(string prefix, IEnumerable<ITagImportReference> tagImportReferences);
        IConflict[] GetConflictingTagNames(IEnumerable<ITagImportReference> tagsToBeImported);
        bool IsValidNewName(string nameCandidate, INamingContext namingContext, bool checkForConflictingComponents);
        IAddressToTagInstancePathMapping GetAddressPathMapping(IEnumerable<IStructuredTagInstance> structuredTagInstances, char nodeSeperator);
        void DeleteStructuredTagInstances(IEnumerable<IStructuredTagInstance> structuredTagInstances, IDataSourceContainer dataSourceContainer);
        void DeleteStructuredTagInstance(string tagName);
        void DeleteAllStructuredTagInstances();
        bool IsTypeUsedByAnyTag(string typeName);
        event EventHandler TagsChanged;
        event EventHandler<StructuredTagsEnabledEventArgs> StructuredTagsEnabledChanged;
        event EventHandler<StructuredTagsVisualizationEnabledEventArgs> StructuredTagsVisualizationEnabledChanged;
    }
}
