using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Peldevio.ApplicationFramework.Controls.ControllerManager.OpcTreeView;

namespace Peldevio.ApplicationFramework.Tools.ImportExport
{
    /// <summary>
    /// Builds the tree of OPC items from item names: each name is split at its dots, one node per
    /// part, and the node of the last part carries the full name. A name given twice is one node.
    /// </summary>
    public class OpcItemHierarchyFromItemNamesProvider
    {
        private readonly IEnumerable<string> itemNames;

        public OpcItemHierarchyFromItemNamesProvider(IEnumerable<string> itemNames)
        {
            this.itemNames = itemNames;
        }

        public ObservableCollection<OpcItem> Provide()
        {
            var roots = new ObservableCollection<OpcItem>();
            foreach (string itemName in itemNames)
            {
                if (string.IsNullOrEmpty(itemName))
                    continue;

                ObservableCollection<OpcItem> level = roots;
                OpcItem node = null;
                foreach (string part in itemName.Split('.'))
                {
                    node = level.FirstOrDefault(item => item.Name == part);
                    if (node == null)
                    {
                        node = new OpcItem(part, null);
                        level.Add(node);
                    }
                    level = node.Children;
                }
                node.ItemName = itemName;
            }
            return roots;
        }
    }
}
