/*
 * Holds an event handler for terminal key events together with a Guid identifier. The constructor
 * fills both properties, and each property only stores and returns its backing field, with no
 * checks or change notification.
 */
using System;

using Peldevio.ApplicationFramework.Interfaces.Events;



namespace Peldevio.ApplicationFramework.Tools.MessageFilter
{
	public class TerminalKeyDownFormItem
    {
        #region Constructors

        /// <summary>
        /// Neither argument is checked, so a null handler is stored as given. Either value can be
        /// replaced later through its property.
        /// </summary>
        public TerminalKeyDownFormItem(EventHandler<TerminalKeyEventArgs> eventHandler, Guid id)
        {
            this.EventHandler = eventHandler;
            this.Id = id;
        } 
        #endregion Constructors

        #region Fields

        private EventHandler<TerminalKeyEventArgs> _eventHandler;

        private Guid _id;
        #endregion Fields

        #region Properties

        public EventHandler<TerminalKeyEventArgs> EventHandler
        {
            get
            {
                return this._eventHandler;
            }

            set
            {
                this._eventHandler = value;
            }
        }

        public Guid Id
        {
            get
            {
                return this._id;
            }

            set
            {
                this._id = value;
            }
        }
        #endregion Properties
    }
}
