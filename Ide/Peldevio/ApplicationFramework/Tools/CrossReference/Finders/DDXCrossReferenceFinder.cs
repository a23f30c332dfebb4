/*
 * Records a cross reference for each global data item of a global controller, provided at least
 * one of the item's contained data items has an access right other than None. FindReferences adds
 * nothing for any other target. For a controller, it takes the items yielded lazily by
 * GetAllDataItems and adds one DataItem-category reference per item.
 */
using Core.Api.CrossReference;
using Core.Api.DataSource;
using Peldevio.ApplicationFramework.Common.CrossReference;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.CrossReference.Finders
{
    /// <summary>
    /// Finds all DDX syntax references
    /// </summary>
    public class DDXCrossReferenceFinder : ICrossReferenceFinder
    {
        /// <summary>
        /// Gets the category name.
        /// </summary>
        public string CategoryName => CrossReferenceTypes.DDX.ToString();

        /// <summary>
        /// Finds the references.
        /// </summary>
        public void FindReferences<TTarget, TSource>(
            ICrossReferenceContainerSignature storageContainer,
            object target,
            Action<TTarget, string, TSource> actionToPerform)
        {
            // Targets that are not an IGlobalController produce no references at all.
            if (!(target is IGlobalController globalController))
            {
                return;
            }

            // The reference uses the item's FullName both as its name and as its value.
            GetAllDataItems(globalController)
                .Each(item => storageContainer.AddReference(
                    new CrossReferenceItem(
                        item.FullName,
                        DataItemCrossReferenceTypes.DataItem,
                        item.FullName))
                        );
        }

        /// <summary>
        /// Yields each global data item once when at least one of its contained data items has some
        /// access right.
        /// </summary>
        private static IEnumerable<IGlobalDataItem> GetAllDataItems(IGlobalController source)
        {
            foreach (var dataItemBase in source.DataItemBases)
            {
                // Data item bases that do not implement IGlobalDataItem are skipped.
                if (!(dataItemBase is IGlobalDataItem deviceController))
                {
                    continue;
                }
                foreach (var dataItem in deviceController.DataItems)
                {
                    // Contained items with AccessRights.None do not qualify their parent.
                    if (deviceController.GetAccessRight(dataItem) == AccessRights.None)
                    {
                        continue;
                    }
                    // The break after the first accessible item means each global data item is
                    // yielded at most once. For example, an item with three accessible entries is
                    // yielded once. An item whose entries are all None, or that has no entries, is
                    // never yielded.
                    yield return deviceController;
                    break;
                }
            }

        }
    }
}
