using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Peldevio.ApplicationFramework.Controls.ControllerManager.OpcTreeView
{
    /// <summary>
    /// A node in the tree of a controller's OPC items: a branch of the item names (Name is the part
    /// shown) or an item itself (ItemName is its full name on the server).
    /// </summary>
    public class OpcItem : INotifyPropertyChanged
    {
        private bool isChecked;

        public OpcItem(string name, string itemName)
        {
            Name = name;
            ItemName = itemName;
            Children = new ObservableCollection<OpcItem>();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string Name { get; private set; }

        /// <summary>
        /// The full item name; null for a node that is only a branch of other items' names.
        /// </summary>
        public string ItemName { get; set; }

        public ObservableCollection<OpcItem> Children { get; private set; }

        /// <summary>
        /// Checking or unchecking a node does the same to all nodes below it.
        /// </summary>
        public bool IsChecked
        {
            get { return isChecked; }
            set
            {
                if (isChecked != value)
                {
                    isChecked = value;
                    var handler = PropertyChanged;
                    if (handler != null)
                        handler(this, new PropertyChangedEventArgs("IsChecked"));
                }
                foreach (OpcItem child in Children)
                    child.IsChecked = value;
            }
        }
    }
}
