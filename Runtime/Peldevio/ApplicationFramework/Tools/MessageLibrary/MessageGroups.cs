/*
 * Keeps the message groups of one message library. The owner and the MessageGroup type go to the
 * base OwnedList, and every group inserted through InsertItem is tied back to the owning library.
 */
using System.ComponentModel;

using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;



namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
	public class MessageGroups : OwnedList<IMessageGroup>, IMessageGroups
	{
        #region Constructors

        public MessageGroups(IComponent owner) : base(owner, typeof(MessageGroup))
        {
            
		}
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void InsertItem(int index, IMessageGroup item)
        {
            // The library is assigned before the base insert, so the group already points at its
            // parent when the base list handles the insertion.
            this.SetOwner(item);

            base.InsertItem(index, item);
        }


        /// <summary>
        /// Both casts throw InvalidCastException if the item is not a MessageGroup or the owner is
        /// not a MessageLibrary.
        /// </summary>
        private void SetOwner(IMessageGroup messageGroup)
        {
            ((MessageGroup)messageGroup).MessageLibrary = (MessageLibrary)this.Owner;
        }
        #endregion Methods
    }
}
