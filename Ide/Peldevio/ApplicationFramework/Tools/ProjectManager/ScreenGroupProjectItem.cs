using System.Linq;
using System.Collections.Generic;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager
{
    /// <summary>
    /// A project item that represents a screen group.
    /// </summary>
    public class ScreenGroupProjectItem : GroupProjectItem, IScreenGroupProjectItem
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScreenGroupProjectItem"/> class.
        /// </summary>
        public ScreenGroupProjectItem()
        {
        }

        public ScreenGroupProjectItem(string name) : base(name)
        {
        }

        /// <summary>
        /// Gets the name of the project item.
        /// </summary>
        /// <value>The name.</value>
        public override string Name
        {
            get
            {
                return base.Name;
            }

            set
            {
                base.Name = value;
                // Raises the change notification before the rename event, so handlers of the
                // rename already see the new name.
                FirePropertyChanged(() => Name);
				FireItemRenamed();
            }
        }

        /// <summary>
        /// Gets the name of the file used to store the data for the project item.
        /// </summary>
        /// <value>The name of the file or empty string if the item is not backed by a file.</value>
        public override string Filename
        {
            get
            {
                // A group has no backing file, so the name is always empty and any assigned value
                // is discarded.
                return "";
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is visible.
        /// </summary>
        protected override bool IsVisible()
        {
            // Screen groups never show as their own node in the tree.
            return false;
        }

        /// <summary>
        /// Moves the project item to the child to the parent's Name group.
        /// </summary>
        /// <param name="child">The item being moved.</param>
        public virtual void MoveChildToParent(IProjectItem child)
        {
            // A root-level group has nowhere to pass the child, so the call does nothing and the
            // child stays where it is.
            if (Parent == null)
            {
                return;
            }

            // If it is already a child of this item just move it
            if (m_ProjectItems.Contains(child))
            {
                // Only removed when this item holds it, so a child coming from elsewhere is still
                // added to the parent without any removal here.
                m_ProjectItems.Remove(child);
            }

            // Assigning the parent's name as the group before adding files the child under that
            // group at the parent level; skipping it would leave the child tagged with this item's
            // group.
            child.Group = Parent.Name;
            Parent.Add(child);
        }

        /// <summary>
        /// The project item is requesting to be removed from the parent GroupProjectItem.
        /// </summary>
        /// <param name="child">The item to move.</param>
        public virtual void MoveChildFromParentGroup(IProjectItem child)
        {
            if (Parent == null)
            {
                return;
            }

            // This item's parent must be a GroupProjectItem to allow this operation.
            if (!(Parent is GroupProjectItem))
            {
                // Only a GroupProjectItem parent can take a child into another group, so any other
                // parent type fails loudly rather than doing nothing.
                throw new System.NotSupportedException(
                    string.Format("Expected a {0} but got a {1}", typeof(GroupProjectItem), Parent.GetType()));
            }

            ((GroupProjectItem)Parent).MoveChildToOtherGroup(this, child as IProjectTreeItem);
        }

        /// <summary>
        /// Adds the commands to the contetual menu.
        /// </summary>
        /// <param name="menuCommands">The set of commands to add to the ContextMenu</param>
        public virtual void AddContextualCommands(params IMenuCommand[] menuCommands)
        {
            m_ContextualMenuCommands.AddRange(menuCommands);
        }

        /// <summary>
        /// Deletes this instance.
        /// </summary>
        protected override void Delete()
        {
            // Delete all child items
            foreach (var child in ProjectItems.ToList())
            {
                // Children are deleted from a copied list because each deletion removes the child
                // from ProjectItems, which would break enumeration of the live collection.
                child.Delete();
            }

            // Delete this item
            if (Parent != null) Parent.RemoveItem(this);
        }

        /// <summary>
        /// Called when the item is closed.
        /// </summary>
        protected override void OnClose()
        {
            // Closing children does not change the collection, so the live list is enumerated
            // directly.
            foreach (var child in ProjectItems)
            {
                child.Close();
            }
        }

        #region IScreenGroupProjectItem Members

        /// <summary>
        /// Explicit interface members forward to the virtual methods so that subclass overrides
        /// also apply to calls made through the interface.
        /// </summary>
        void IScreenGroupProjectItem.MoveChildToParent(IProjectItem child)
        {
            MoveChildToParent(child);
        }

        void IScreenGroupProjectItem.MoveChildFromParentGroup(IProjectItem child)
        {
            MoveChildFromParentGroup(child);
        }

        void IScreenGroupProjectItem.AddContextualCommands(IMenuCommand[] menuCommands)
        {
            AddContextualCommands(menuCommands);
        }


        #endregion
    }
}
