/*
 * Holds a recipe's items, linking each inserted item to the owning recipe, limiting the index
 * range for plain items and keying named items by their name.
 */
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;

namespace Peldevio.ApplicationFramework.Tools.Recipe
{
    public class RecipeItems : OwnedList<IRecipeItem>, IRecipeItems
    {
        public RecipeItems(IComponent owner)
            : base(owner)
        {
        }

        protected override void InsertItem(int index, IRecipeItem item)
        {
            item.Recipe = Owner as IRecipe;

            IProjectGuid projectGuid = item as IProjectGuid;

            // From index 998 up, only items with a non-empty ProjectGuid are accepted; inserting a
            // plain item at 998 throws.
            if (index >= 998)
            {
                if (projectGuid == null || projectGuid.ProjectGuid == Guid.Empty)
                {
                    throw new IndexOutOfRangeException(string.Format(Resources.Texts.TextsCF.TooManyRecipeItems, 998));
                }
            }

            // Unnamed items go in without a key; named ones use their name as key.
            if (string.IsNullOrEmpty(item.Name))
            {
                base.InsertItem(index, item);
                return;
            }

            base.InsertItem(index, item, item.Name);
        }

        public List<string> ColumnNames { get { return this.Select(i => i.ColumnName).ToList(); } }

        /// <summary>
        /// Returns the highest sort order, or zero when there are no items.
        /// </summary>
        internal int GetMaxVisualSortOrder()
        {
            // The extra 0 keeps Max from throwing on an empty list and lifts all-negative orders,
            // such as -3 and -1, to 0.
            return this.Select(i => i.VisualSortOrder).Concat(new[] { 0 }).Max();
        }

        /// <summary>
        /// Returns all the column names ordered by their <see cref="IRecipeItem.VisualSortOrder"/> property.
        /// </summary>
        public List<string> GetSortedColumnNames()
        {
            List<IRecipeItem> list = this.ToList();
            // List.Sort is unstable, so items with equal sort orders may come out in any order.
            list.Sort((a, b) => a.VisualSortOrder.CompareTo(b.VisualSortOrder));

            return list.Select(i => i.ColumnName).ToList();
        }
    }
}
