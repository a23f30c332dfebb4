using System;
using System.Collections.Generic;

namespace Transfer.Project
{
    /// <summary>
    /// represents a project item to confirm (in the UI)
    /// </summary>
    public class ItemToConfirm
    {
        /// <summary>
        /// the item type
        /// </summary>
        private ProjectItemType itemType;

        /// <summary>
        /// the item name
        /// </summary>
        private string itemName;

        /// <summary>
        /// the list of children
        /// </summary>
        private List<string> childItems;

        /// <summary>
        /// Initializes a new instance of the <see cref="ItemToConfirm"/> class.
        /// </summary>
        /// <param name="itemName">Name of the item.</param>
        public ItemToConfirm(string itemName)
        {
            this.ItemName = itemName;
            // New items start as files with no children; callers set Folder and fill ChildItems
            // afterwards.
            this.ItemType = ProjectItemType.File;
            this.ChildItems = new List<string>();
        }

        /// <summary>
        /// Gets or sets the type of the item.
        /// </summary>
        public ProjectItemType ItemType
        {
            get
            {
                return this.itemType;
            }

            set
            {
                this.itemType = value;
            }
        }

        /// <summary>
        /// Gets or sets the name of the item.
        /// </summary>
        public string ItemName
        {
            get
            {
                return this.itemName;
            }

            set
            {
                this.itemName = value;
            }
        }

        /// <summary>
        /// Gets or sets the child items.
        /// </summary>
        public List<string> ChildItems
        {
            get
            {
                return this.childItems;
            }

            set
            {
                this.childItems = value;
            }
        }

        /// <summary>
        /// Gets the full list of files (the item itself for a file, its children for a folder)
        /// </summary>
        public List<string> GetFullListOfFiles()
        {
            switch (this.ItemType)
            {
                case ProjectItemType.File:
                    // A file covers only itself, so the list always holds exactly its own name.
                    return new List<string>{this.ItemName};
                case ProjectItemType.Folder:
                    // Returns the live child list, not a copy, so a caller that changes the result
                    // changes this item's children.
                    return this.ChildItems;
                default:
                    // Any other item type covers no files and yields a new empty list.
                    return new List<string>();
            }
        }

        /// <summary>
        /// Determines whether the specified <see cref="object" />, is equal to this instance.
        /// </summary>
        /// <param name="obj">The <see cref="object" /> to compare with this instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified <see cref="object" /> is equal to this instance; otherwise, <c>false</c>.
        /// </returns>
        public override bool Equals(object obj)
        {
            // Any object that is not an ItemToConfirm, null included, compares unequal. Only name
            // and type are compared, so two folders with the same name but different child lists
            // count as equal.
            var item = obj as ItemToConfirm;
            if(item == null){ return false; }
            // ItemName must not be null on this instance, or this call throws; the other item's
            // name may be null and then compares unequal.
            if (!this.ItemName.Equals(item.ItemName)){ return false; }
            if (!this.ItemType.Equals(item.ItemType)){ return false; }
            return true;
        }
    }
}
