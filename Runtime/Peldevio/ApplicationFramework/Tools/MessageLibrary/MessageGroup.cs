using System;
using System.ComponentModel;
using System.Linq;

using Core.Component.Api.ComponentModel;
using Peldevio.ApplicationFramework.Common.Collections;
using Peldevio.ApplicationFramework.Common.Designer;
using Peldevio.ApplicationFramework.Interfaces;



namespace Peldevio.ApplicationFramework.Tools.MessageLibrary
{
	public class MessageGroup : DesignerItemBase, IMessageGroup
	{
        #region Fields

        /// <summary>The messages.</summary>
        private readonly MessageItems _messages;

        /// <summary>
        /// The message library
        /// </summary>
        private MessageLibrary _messageLibrary;

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="MessageGroup"/> class.
        /// </summary>
        public MessageGroup()
		{
		    this._messages = new MessageItems(this);
             this._messages.ListChanged += OnMessagesListChanged;
        }
        #endregion Constructors

        #region Properties



        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Content)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        public BindingList<IMessageItem> Messages
        {
            get
            {
                return this._messages;
            }
        }

        [PeldevioBrowsable(false)]
        [PeldevioDesignerSerializationVisibility(PeldevioDesignerSerializationVisibility.Hidden)]
        public MessageLibrary MessageLibrary
        {
            get
            {
                return this._messageLibrary;
            }

            set
            {
                this._messageLibrary = value;
            }
        }

        protected override object Parent
        {
            get
            {
                return this.MessageLibrary;
            }
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Handles the <see cref="E:MessagesListChanged" /> event.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.ComponentModel.ListChangedEventArgs"/> instance containing the event data.</param>
        private void OnMessagesListChanged(object sender, ListChangedEventArgs e)
        {
            FirePropertyChanged(@"Messages");
        }

        /// <summary>
        /// Determines whether the given component is a valid sub item.
        /// </summary>
        /// <param name="component">The component to test.</param>
        /// <returns>True if the component is owned by this item; otherwise, false.</returns>
        protected override bool IsSubItemValid(IComponent component)
        {
            var item = component as MessageItem;
            if (item == null)
            {
                return false;
            }

            return this.Messages.Contains(item);
        }
        #endregion Methods
        #region Properties

        /// <summary>
        /// Gets or sets the name.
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

                foreach (var item in this._messages)
                {
                    ((MessageItem)item).GroupName = this.Name;
                }
            }
        } 
        protected IMessageItem GetMessageItem(double value)
        {
            IMessageItem messageItem = null;
           
                int valueInt = (int)Math.Round(value);
                
                foreach (var item in Messages)
                {
                    if (valueInt < item.StartValue)
                    {
                        continue;
                    }
                    if (valueInt > item.EndValue)
                    {
                        continue;
                    }

                    messageItem = item;
                    break;
                }
                return messageItem;
        }
        #endregion Properties

        #region Methods

        /// <summary>
        /// Releases unmanaged and, optionally, managed resources.
        /// </summary>
        /// <param name="disposing">True to release both managed and unmanaged resources; false to release only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                this._messages.Clear();
            }
            base.Dispose(disposing);
        }
        #endregion Methods

        #region Interface implementations

        /// <summary>
        /// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
        /// </summary>
        void IDisposable.Dispose()
        {
            this.Dispose();
        }
        string IMessageGroup.Name
        {
            get
            {
                return this.Name;
            }

            set
            {
                this.Name = value;
            }
        }

        BindingList<IMessageItem> IMessageGroup.Messages
        {
            get
            {
                return this.Messages;
            }
        }

      

        IMessageItem IMessageGroup.GetMessageItem(double value)
        {
            return this.GetMessageItem(value);
        }

        #endregion Interface implementations
    }
}
