using System;
using System.ComponentModel;
using DevExpress.Data;
using Peldevio.ApplicationFramework.Interfaces;

namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
    /// <summary>
    /// A binding list of <see cref="MessageGroup"/> objects.
    /// </summary>
    public class MessageLibraryBindings : BindingList<IMessageGroup>, IRelationList
    {
        /// <summary>
        /// A list of <see cref="MessageGroup"/> objects.
        /// </summary>
        public BindingList<IMessageGroup> MessageGroups;

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageLibraryBindings"/> class.
        /// </summary>
        public MessageLibraryBindings()
        {
            this.MessageGroups = new BindingList<IMessageGroup>();
            // A placeholder group is added to this list itself, not to MessageGroups, so the bound
            // list is never empty.
            this.Add(new MessageGroup());
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageLibraryBindings"/> class.
        /// </summary>
        /// <param name="messageGroups">The list of currently available message groups.</param>
        public MessageLibraryBindings(BindingList<IMessageGroup> messageGroups)
        {
            // Keeps the caller's list by reference, so changes made to it show up in the indexer,
            // Count and the detail lists.
            this.MessageGroups = messageGroups;
            this.Add(new MessageGroup());
        }

        /// <summary>
        /// Items are never removed from this list.
        /// </summary>
        /// <param name="index">Index in binding list.</param>
        protected override void RemoveItem(int index)
        {
        }

        /// <summary>
        /// Subscript index access to the <see cref="MessageGroup"/> at that index.
        /// </summary>
        /// <param name="index">The index of the message group to get.</param>
        /// <returns>The message group at the specifed index.</returns>
        public virtual MessageGroup this[int index]
        {
            get
            {
                return (MessageGroup)this.MessageGroups[index];
            }
        }

        /// <summary>
        /// A count of all the message groups in this binding list.
        /// </summary>
        public virtual int Count
        {
            get
            {
                return this.MessageGroups.Count;
            }
        }

        #region IRelationList Members
        /// <summary>
        /// Gets the row data from given mater row.
        /// </summary>
        /// <param name="controller">The runtime controler (not used).</param>
        /// <param name="masterRow">The index in the list of message groups.</param>
        /// <returns>The list of messages for the given message group specified by the masterRow index.</returns>
        System.Collections.IList IRelationList.GetDetailList(int controller, int masterRow)
        {
            // A masterRow equal to or past Count returns null here and never reaches the
            // indexer.
            if (this.MessageGroups.Count == 0
                || this.MessageGroups.Count <= masterRow)
            {
                return null;
            }

            return this.MessageGroups[masterRow].Messages;
        }

        /// <summary>
        /// Gets the name of the message group at the given master row.
        /// </summary>
        /// <param name="controller">Not used.</param>
        /// <param name="masterRow">Master row.</param>
        /// <returns>The message group name, or an empty string.</returns>
        string IRelationList.GetRelationName(int controller, int masterRow)
        {
            // Follows the same bounds test as GetDetailList, so a row equal to Count returns an
            // empty string.
            if (this.MessageGroups.Count == 0
                || this.MessageGroups.Count <= masterRow)
            {
                return string.Empty;
            }

            return this.MessageGroups[masterRow].Name;
        }

        /// <summary>
        /// A master row is never empty.
        /// </summary>
        /// <param name="controller">Not used.</param>
        /// <param name="masterRow">Master row.</param>
        /// <returns>Always false.</returns>
        bool IRelationList.IsMasterRowEmpty(int controller, int masterRow)
        {
            return false;
        }

        /// <summary>
        /// The number of message groups, at least one.
        /// </summary>
        int IRelationList.RelationCount
        {
            get
            {
                // Reports one relation when there are no groups, so the grid still shows a detail
                // level.
                return this.MessageGroups.Count == 0
                           ? 1
                           : this.MessageGroups.Count;
            }
        }
        #endregion
    }
}
