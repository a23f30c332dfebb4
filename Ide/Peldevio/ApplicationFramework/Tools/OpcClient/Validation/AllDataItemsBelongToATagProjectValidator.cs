/*
 * Checks that every data item of every controller is referenced by a global definition. It first
 * collects two name sets: one from the data items listed under the sub items of each global data
 * item, and one from the structured tag instance mappings, walked recursively. Each controller
 * data item whose name is in neither set gets its own compiler error in the error list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using Core.Api.ProjectValidation;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.StructuredTag.Entities;
using Peldevio.ApplicationFramework.Resources.Texts;
using Peldevio.ApplicationFramework.Tools.ProjectManager;
using IAOpcClientServiceIde = Peldevio.ApplicationFramework.Interfaces.IOpcClientServiceIde;

namespace Peldevio.ApplicationFramework.Tools.OpcClient.Validation
{
    [Export(typeof(IProjectValidator))]
    // build specific component - as such it must be internal
    internal sealed class AllDataItemsBelongToATagProjectValidator : Build.BuildManager.ProjectValidation.ProjectValidatorBase
    {
        private IAOpcClientServiceIde m_opcClientServiceIde;

        /// <summary>
        /// The service is looked up on first use and kept in the field for later calls.
        /// </summary>
        private IAOpcClientServiceIde AOpcClientServiceIde => m_opcClientServiceIde ?? (m_opcClientServiceIde = Core.Api.Service.ServiceContainerCF.GetServiceSafe<IAOpcClientServiceIde>());

        public override bool Validate()
        {
            var globalDataItemBases = AOpcClientServiceIde.GlobalController.DataItemBases;
            var globalTags = AOpcClientServiceIde.GlobalController.GlobalStructuredTags;

            bool retVal = true;

            // Both sets are built once before the loop, so each membership test is a hash lookup
            // instead of a walk over the globals.
            var registeredByInstances = GetRegistedByStructuredTagInstances(globalDataItemBases);
            var registeredByTags = GetRegistedByStructuredTags(globalTags);

            foreach (var controller in AOpcClientServiceIde.Controllers)
            {
                foreach (IDataItem dataItem in controller.DataItemBases)
                {
                    // Names are matched with the default case-sensitive string comparison, while
                    // the message reports FullName. Every unmatched item is reported, not only the
                    // first.
                    bool isRegisteredByIoSignalOrIndexRegister = registeredByInstances.Contains(dataItem.Name) || registeredByTags.Contains(dataItem.Name);
                    if (!isRegisteredByIoSignalOrIndexRegister)
                    {
                        retVal = false;
                        string message = string.Format(TextsIde.DoesNotBelongToAGlobalDataitemOrIndexRegister, dataItem.FullName);
                        ErrorListService.AddNewCompilerError(message, true);
                    }
                }
            }

            return true;
        }

        private static ISet<string> GetRegistedByStructuredTags(IEnumerable<ITag> tags)
        {
            var result = new HashSet<string>();
            // Cast needs every global tag to be a StructuredTagInstance and throws
            // InvalidCastException on any other ITag.
            foreach (var tagInstance in tags.Cast<StructuredTag.Model.StructuredTagInstance>())
            {
                UpdateResultWithAllNameMappings(tagInstance.InstanceMapping, result);
            }

            return result;
        }

        /// <summary>
        /// Adds the data item names of every sub item of each global data item mapping, then
        /// recurses into nested structured tag mappings. Names at any depth end up in the same set,
        /// and duplicates collapse in the HashSet.
        /// </summary>
        private static void UpdateResultWithAllNameMappings(IStructuredTagInstanceMapping instanceMapping, HashSet<string> result)
        {
            foreach (var prop in instanceMapping.GlobalDataItemMappings)
            {
                foreach (var globalSubItem in prop.GlobalDataSubItems)
                {
                    result.AddRange(globalSubItem.DataItemNames.Values);
                }
            }

            foreach (var tagInstanceMapping in instanceMapping.StructuredTagMappings)
            {
                UpdateResultWithAllNameMappings(tagInstanceMapping, result);
            }
        }

        private static ISet<string> GetRegistedByStructuredTagInstances(IEnumerable<IDataItemBase> globalDataItemBases)
        {
            var result = new HashSet<string>();

            // The typed foreach casts each element, so every entry of DataItemBases must be an
            // IGlobalDataItem.
            foreach (IGlobalDataItem globalDataItem in globalDataItemBases)
            {
                foreach (var globalDataSubItem in globalDataItem.GlobalDataSubItems)
                {
                    var names = globalDataSubItem.DataItems.Select(x => x.Name);
                    result.AddRange(names);
                }
            }

            return result;
        }
    }
}
