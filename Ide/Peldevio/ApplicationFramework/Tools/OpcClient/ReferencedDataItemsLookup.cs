/*
 * Builds, once at construction, a map from each data source name to the data item addresses that
 * global data items or structured tag instances refer to, and answers whether one address in one
 * source is referenced. References come from the sub-items of base global data items plus those
 * found by walking structured tag instance mappings. They are flattened into source/address pairs
 * and grouped by source. Later changes to the controller are not seen by an existing instance.
 */
using System.Collections.Generic;
using System.Linq;
using Core.Utilities.Assertion;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;

namespace Peldevio.ApplicationFramework.Tools.OpcClient
{
    internal class ReferencedDataItemsLookup
    {
        /// <summary>
        /// Keyed by data source name; each set holds the distinct addresses referenced in that
        /// source.
        /// </summary>
        private readonly IDictionary<string, ISet<string>> _lookup;

        public ReferencedDataItemsLookup(IGlobalController controller)
        {
            Assert.IsNotNull(controller);

            _lookup = CreateReferencedDataItemsLookup(controller);
        }

        private IDictionary<string, ISet<string>> CreateReferencedDataItemsLookup(IGlobalController controller)
        {
            var allGlobalDataItems = controller.GetAllTags<IGlobalDataItem>(TagsPredicate.Base);

            IEnumerable<IGlobalDataSubItem> fromGlobalDataItems = allGlobalDataItems.SelectMany(globalDataItem => globalDataItem.GlobalDataSubItems);
            IEnumerable<IGlobalDataSubItem> fromStructuredTagInstances = FindDataItemReferences(controller);
            
            IEnumerable<IGlobalDataSubItem> allReferencedDataItems = fromGlobalDataItems.Concat(fromStructuredTagInstances);

            // Each sub-item's DataItemNames pairs are flattened, so a sub-item naming two sources
            // adds to two groups; GroupBy yields one group per source name.
            var allDataItemsByReferencingDataSource = 
                allReferencedDataItems
                    .SelectMany(referencedDataItem => referencedDataItem.DataItemNames.Select(kvp => new { Key = kvp.Key, Value = kvp.Value }))
                    .GroupBy(item => item.Key, item => item.Value)
                    .ToArray();

            var result = new Dictionary<string, ISet<string>>();

            foreach (var group in allDataItemsByReferencingDataSource)
            {
                // Group keys are unique, so Add never meets a duplicate key; Distinct drops an
                // address referenced more than once.
                result.Add(group.Key, group.Distinct().ToSet());
            }

            return result;
        }

        private IEnumerable<IGlobalDataSubItem> FindDataItemReferences(IGlobalController controller)
        {
            var instanceMappings = controller.GlobalStructuredTags.OfType<IStructuredTagInstance>().Select(e => e.InstanceMapping).ToList();
            return FindDataItemReferences(instanceMappings);
        }

        /// <summary>
        /// Recurses into StructuredTagMappings to collect every nesting level's sub-items, stopping
        /// where a mapping list is empty.
        /// </summary>
        private static IEnumerable<IGlobalDataSubItem> FindDataItemReferences(IList<IStructuredTagInstanceMapping> tagInstances)
        {
            var dataItemReferences = new List<IGlobalDataSubItem>();
            dataItemReferences.AddRange(tagInstances.SelectMany(instance => instance.GlobalDataItemMappings.SelectMany(mapping => mapping.GlobalDataSubItems)));
            dataItemReferences.AddRange(tagInstances.SelectMany(instance => FindDataItemReferences(instance.StructuredTagMappings)));
            return dataItemReferences;
        }

        public bool IsUsed(string dataSource, string dataItemAddress)
        {
            // An unknown data source yields false rather than throwing.
            if (_lookup.ContainsKey(dataSource))
            {
                return _lookup[dataSource].Contains(dataItemAddress);
            }

            return false;
        }

    }
}
