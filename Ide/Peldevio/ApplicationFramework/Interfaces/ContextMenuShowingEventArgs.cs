using System;

namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Contains information for the <see cref="IContextMenuService.ContextMenuShowing"/> event.
    /// </summary>
    public class ContextMenuShowingEventArgs : EventArgs
    {
        #region Declarations

        /// <summary>
        /// Defines the component that will be the parent of the context menu.
        /// </summary>
        protected object m_ContextMenuOwner;
                                                     
        /// <summary>
        /// Defines the context objects being passed to this handler. 
        /// </summary>
        protected object[] m_ContextObjects;             

        /// <summary>
        /// Kept so handlers can add commands through the same builder that will later create and
        /// show the menu; it may be null if the caller passes none.
        /// </summary>
        protected IContextMenuBuilder m_ContextMenuBuilder;

        #endregion

        #region Constructor, Destructor

        /// <summary>
        /// Create a new instance of <see cref="ContextMenuShowingEventArgs"/>.
        /// </summary>
        /// <param name="owner">Defines the designer that will be the parent of the context menu.</param>
        /// <param name="contextMenuBuilder"> Defines the context menu builder that will be used to create the context menu.</param>
        /// <param name="contextObjects">Defines the context objects being passed to this handler. </param>
        public ContextMenuShowingEventArgs(object owner, IContextMenuBuilder contextMenuBuilder, params object[] contextObjects)
        {
            // The owner is stored as given, with no null check.
            m_ContextMenuOwner = owner;
            // Because of params, calling with no context objects gives an empty array, not null.
            // An explicit null argument is still stored as null.
            m_ContextObjects = contextObjects;
            this.m_ContextMenuBuilder = contextMenuBuilder;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets the parent of the context menu.
        /// </summary>
        public object ContextMenuOwner
        {
            get 
            {
                // Returns the stored reference, so a handler sees the same owner the raiser passed
                // in.
                return m_ContextMenuOwner;
            }
        }

        /// <summary>
        /// Gets the context objects that have been passed to the context menu.
        /// </summary>
        public object[] ContextObjects
        {
            get 
            {
                // Returns the array itself, not a copy, so a handler that changes its elements
                // changes what later handlers see.
                return m_ContextObjects;
            }
        }

        /// <summary>
        /// Gets the context menu builder that will be used to create the context menu.
        /// </summary>
        public IContextMenuBuilder ContextMenuBuilder
        {
            get { return m_ContextMenuBuilder; }
        }

        #endregion
    }
}
