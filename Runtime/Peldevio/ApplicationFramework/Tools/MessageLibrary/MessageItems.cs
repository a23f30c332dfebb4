using System.ComponentModel;

using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Interfaces;



namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
	public class MessageItems : OwnedList<IMessageItem>, IMessageItems
	{
        #region Fields

        /// <summary>
        /// The base name used when an item has no display name
        /// </summary>
        private const string DefaultDisplayName = "Message";

        #endregion Fields

        #region Constructors

        public MessageItems(IComponent owner) : base(owner, typeof(MessageItem))
        {
		}
        #endregion Constructors

        #region Methods

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        protected override void InsertItem(int index, IMessageItem item)
        {
            this.SetOwner(item);

            base.InsertItem(index, item);
        }

        /// <summary>
        /// Inserts the item.
        /// </summary>
        /// <param name="index">The index.</param>
        /// <param name="item">The item.</param>
        /// <param name="name">The name.</param>
        protected override void InsertItem(int index, IMessageItem item, string name)
        {
            this.SetOwner(item);

            base.InsertItem(index, item, name);
        }

        /// <summary>
        /// Sets the owner.
        /// </summary>
        /// <param name="messageItem">The message item.</param>
        private void SetOwner(IMessageItem messageItem)
        {
            ((MessageItem)messageItem).MessageGroup = (MessageGroup)this.Owner;
        }

        protected override void OnAddingNew(AddingNewEventArgs e)
        {
            IMessageItem newItem = new MessageItem();

            this.SetOwner(newItem);

            if (this.ContainsItem(newItem.DisplayName))
            {
                this.SetUniqueName(newItem);
            }
            e.NewObject = newItem;
        }
        private void SetUniqueName(IMessageItem messageItem)
        {
            string baseName = messageItem.DisplayName;
            var counter = 0;

            if (string.IsNullOrEmpty(baseName))
            {
                baseName = DefaultDisplayName;
            }

            while (true)
            {
                messageItem.DisplayName = $"{baseName}_{counter}";
                counter++;

                if (this.ContainsItem(messageItem.Name) == false)
                {
                    break;
                }
            }
        }
        /// <summary>
        /// Determines whether the item name already exists in the collection.
        /// </summary>
        /// <param name="name">Name of the item.</param>
        /// <returns>true if the name exists; otherwise, false.</returns>
        public bool ContainsItem(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                return true;
            }

            foreach (var item in this.Items)
            {
                if (item.Name == name)
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Sets the name of the unique.
        /// </summary>
        /// <param name="messageItem">The message item.</param>
        void IMessageItems.SetUniqueName(IMessageItem messageItem)
        {
            this.SetUniqueName(messageItem);
        }
        #endregion Methods
    }
}
