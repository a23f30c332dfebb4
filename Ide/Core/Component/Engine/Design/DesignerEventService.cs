using System;
using System.ComponentModel.Design;
using System.Collections.Generic;

namespace Core.Component.Engine.Design
{
    /// <summary>
    /// The Designer Event service is used to simplify the connection between the worksheet tab control and the designer controls.
    /// </summary>
    internal sealed class DesignerEventService : IPeldevioDesignerEventService, IDesignerEventService
    {
        /// <summary>
        /// Single shared instance; the private constructor means only Instance can create it.
        /// </summary>
        private static DesignerEventService m_Instance;
        private readonly List<IDesignerHost> m_DesignerCollection;
        private IDesignerHost m_ActiveDesigner;

        private DesignerEventService()
        {
            m_DesignerCollection = new List<IDesignerHost>();

            // Keeps the relay attached only to the active designer's selection service by
            // detaching from the old one and attaching to the new one. Each designer made active
            // must supply an ISelectionService, or this throws. Because it is added here first, it
            // runs before outside subscribers.
            this.ActiveDesignerChanged += (sender, args) =>
                   {
                       if (args.OldDesigner != null)
                       {
                           ((ISelectionService)args.OldDesigner.GetService(typeof(ISelectionService))).SelectionChanged -= OnSelectionServiceSelectionChanged;
                       }
                       if (args.NewDesigner != null)
                       {
                           ((ISelectionService)args.NewDesigner.GetService(typeof(ISelectionService))).SelectionChanged += OnSelectionServiceSelectionChanged;
                       }
                   };


        }

        internal static DesignerEventService Instance
        {
            get
            {
                // Created on first access.
                if(m_Instance == null)
                {
                    m_Instance = new DesignerEventService();
                }

                return m_Instance;
            }
        }

        private void OnSelectionServiceSelectionChanged(object sender, EventArgs e)
        {
            this.FireSelectionChanged();
        }


        /// <summary>
        /// Adds a new designer to the collection.
        /// </summary>
        /// <param name="designer">The designer being added.</param>
        public void AddDesigner(IDesignerHost designer)
        {
            // There is no duplicate check, so a designer added twice is listed twice and each
            // RemoveDesigner call drops one entry.
            m_DesignerCollection.Add(designer);

            if (this.DesignerCreated != null)
            {
                this.DesignerCreated(this, new DesignerEventArgs(designer));
            }
        }

        /// <summary>
        /// Removes a designer from the collection.
        /// </summary>
        /// <param name="designer">The designer being removed.</param>
        public void RemoveDesigner(IDesignerHost designer)
        {
            // Clear the active designer first so its selection service is detached and listeners
            // see the switch to null before DesignerDisposed.
            if (m_ActiveDesigner == designer)
            {
                this.SetActiveDesigner(null);
            }

            m_DesignerCollection.Remove(designer);

            if (this.DesignerDisposed != null)
            {
                this.DesignerDisposed(this, new DesignerEventArgs(designer));
            }
        }

        /// <summary>
        /// Sets the designer that currently has focus. 
        /// </summary>
        /// <param name="designer">The designer that has focus.</param>
        public void SetActiveDesigner(IDesignerHost designer)
        {
            // Setting the current designer again raises no events.
            if (m_ActiveDesigner == designer)
            {
                return;
            }
            var oldDesigner = m_ActiveDesigner;
            m_ActiveDesigner = designer;

            if (this.ActiveDesignerChanged != null)
            {
                this.ActiveDesignerChanged(this, new ActiveDesignerEventArgs(oldDesigner, designer));
            }

            // Switching designers changes what is selected even though no selection service raised
            // anything, so listeners are told here.
            this.FireSelectionChanged();
        }

        /// <summary>
        /// Communicates that the global selection has changed.
        /// </summary>
        public void FireSelectionChanged()
        {
            if (this.SelectionChanged != null)
            {
                this.SelectionChanged(this, new EventArgs());
            }
        }

        /// <summary>
        /// An event that gets sent when a designer is disposed.
        /// </summary>
        public event DesignerEventHandler DesignerDisposed;

        /// <summary>
        /// Returns a collection of currently activated designers.
        /// </summary>
        public DesignerCollection Designers
        {
            get
            {
                return new DesignerCollection(m_DesignerCollection);
            }
        }

        /// <summary>
        /// Returns the active designer.
        /// </summary>
        public IDesignerHost ActiveDesigner
        {
            get
            {
                return m_ActiveDesigner;
            }
        }

        /// <summary>
        /// An event that gets sent when a designer is created.
        /// </summary>
        public event DesignerEventHandler DesignerCreated;

        /// <summary>
        /// An event that gets sent when the user switches from one designer to another.
        /// </summary>
        public event ActiveDesignerEventHandler ActiveDesignerChanged;

        /// <summary>
        /// Should only be listened to as a weak event.
        /// </summary>
        public event EventHandler SelectionChanged;

        /// <summary>
        /// Forwards to the public method so both interfaces behave the same.
        /// </summary>
        void IPeldevioDesignerEventService.SetActiveDesigner(IDesignerHost designer)
        {
            this.SetActiveDesigner(designer);
        }
    }
}
