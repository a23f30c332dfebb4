using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using Peldevio.ApplicationFramework.Interfaces;
using Peldevio.ApplicationFramework.Interfaces.Events;

namespace Peldevio.ApplicationFramework.Tools.ObjectNotification
{
    /// <summary>
    /// Provide notification when object(s) are changed.
    /// </summary>
    public class ObjectNotificationService : IObjectNotificationService
    {
        #region Private Fields

        private readonly IServiceProvider serviceProvider;

        // enumerated properties changed during a transaction
        private bool changed = false;

        // set while the selection is changing
        private bool rectangleChanged = false;

        #endregion

        #region Private Events

        /// <summary>
        /// Occurs immediately when the object(s) has been changed.
        /// </summary>
        private event ObjectChangedEventHandler ObjectChanged;

        /// <summary>
        /// Occurs when the object(s) has been changed. 
        /// Notifications are delayed until it is certain that the changes
        /// are permanent.
        /// </summary>
        private event ObjectChangedEventHandler DelayedObjectChanged;

        /// <summary>
        /// Notifications are delayed until it is certain that the changes
        /// are permanent and the system is idle.
        /// </summary>
        private event ObjectChangedEventHandler DelayedObjectChangedOnIdle;

        /// <summary>
        /// Notifications are delayed until it is certain that the changes
        /// are permanent and the selection has been changed.
        /// </summary>
        private event ObjectChangedEventHandler DelayedObjectChangedOnSelectionChanged;

        #endregion

        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceProvider"></param>
        public ObjectNotificationService(IServiceProvider serviceProvider)
        {
            this.serviceProvider = serviceProvider;

            // subscribe to events

            SubscribeEvents();
        }

        #endregion

        #region Notify Events

        /// <summary>
        /// Raise ObjectChanged Event
        /// </summary>
        private void RaiseObjectChangedEvent()
        {
            // raise the event

            if (this.ObjectChanged != null)
            {
                // Listeners run on the thread that raised the change, inside the undo, action or
                // tree event that started it.
                this.ObjectChanged(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Raise DelayedObjectChanged Event
        /// </summary>
        private void RaiseDelayedObjectChangedEvent()
        {
            // raise the event if the object(s) is changed
            // and the selection is not changing

            if (this.changed && !this.rectangleChanged)
            {
                // clear the changed state

                this.changed = false;

                // The flag is cleared before the handlers run, so a change reported from inside a
                // handler sets it again and is raised at the next idle or selection change.
                if (this.DelayedObjectChanged != null)
                {
                    this.DelayedObjectChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raise DelayedObjectChangedOnIdle Event
        /// </summary>
        private void RaiseDelayedObjectChangedForIdleEvent()
        {
            // raise the event if the object(s) is changed
            // and the selection is not changing

            if (!this.rectangleChanged && this.changed)
            {
                // raise the event

                if (this.DelayedObjectChangedOnIdle != null)
                {
                    this.DelayedObjectChangedOnIdle(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Raise DelayedObjectChangedOnSelectionChanged Event
        /// </summary>
        private void RaiseDelayedObjectChangedForSelectionChangedEvent()
        {
            // raise the event if the object(s) is changed
            // and the selection is changing

            if (this.rectangleChanged)
            {
                // raise the event if the changed flag is set

                if (this.changed && this.DelayedObjectChangedOnSelectionChanged != null)
                {
                    this.DelayedObjectChangedOnSelectionChanged(this, EventArgs.Empty);
                }
            }
        }

        #endregion

        #region Initialize

        /// <summary>
        /// Subscribe events
        /// </summary>
        private void SubscribeEvents()
        {
            // subscribe the global selection events

            IGlobalSelectionService globalSelection = (IGlobalSelectionService)serviceProvider.GetService(typeof(IGlobalSelectionService));

            globalSelection.SelectionChanging += GlobalSelection_SelectionChanging;
            globalSelection.SelectionChanged += GlobalSelection_SelectionChanged;

            // subscribe the undo events

            IUndoManager undo = (IUndoManager)serviceProvider.GetService(typeof(IUndoManager));
            // Undo registrations count as permanent changes. They set the changed flag and raise
            // ObjectChanged at once.
            undo.UndoRegistered += new EventHandler(UndoOrRedo);

            SubscribeOpenedProjectEvents();

            // subscribe the idle event

            IApplicationService application = (IApplicationService)serviceProvider.GetService(typeof(IApplicationService));
            application.UserIdle += new EventHandler(Idle);

            // subscribe the action events

            IActionService action = (IActionService)serviceProvider.GetService(typeof(IActionService));
            action.ActionChanged += this.ActionChanged;
            // Both action events go to one handler, so a single action can raise ObjectChanged
            // twice.
            action.PropertyChanged += this.ActionChanged;

            IProjectManager project = (IProjectManager)serviceProvider.GetService(typeof(IProjectManager));
            project.ProjectOpened += Project_ProjectOpened;
            project.ProjectClosing += Project_ProjectClosing;
        }

        /// <summary>
        /// While this flag is set, neither idle nor a selection change raises DelayedObjectChanged.
        /// A SelectionChanging with no SelectionChanged after it holds that event back.
        /// </summary>
        private void GlobalSelection_SelectionChanging(object sender, EventArgs e)
        {
            // update the changed state

            this.rectangleChanged = true;
        }

        private void GlobalSelection_SelectionChanged(object sender, EventArgs e)
        {
            // update the changed state and
            // raise the delayed events triggered by the selection change

            this.rectangleChanged = false;

            // raise the delayed object changed on selection event

            this.RaiseDelayedObjectChangedForSelectionChangedEvent();

            // raise the delayed object changed event

            this.RaiseDelayedObjectChangedEvent();
        }

        private void Project_ProjectOpened(object sender, ProjectOpenedEventArgs e)
        {
            SubscribeOpenedProjectEvents();
        }

        private void Project_ProjectClosing(object sender, EventArgs e)
        {
            UnsubscribeOpenedProjectEvents();
        }

        #endregion

        #region Private Method

        /// <summary>
        /// This is called from the constructor as well as from ProjectOpened, so a project already
        /// open when the service starts is also tracked.
        /// </summary>
        private void SubscribeOpenedProjectEvents()
        {
            // subscribe opened project events

            if (this.serviceProvider.GetService(typeof(IProjectManager)) is IProjectManager projectManager)
            {
                // With no project open there is no tree to attach to. Those events are then picked
                // up through ProjectOpened.
                if (projectManager.IsProjectOpen == true)
                {
                    this.SubscribeProjectItemsEvents(projectManager.Project);
                }
            }
        }

        private void UnsubscribeOpenedProjectEvents()
        {
            // unsubscribe opened project events

            if (this.serviceProvider.GetService(typeof(IProjectManager)) is IProjectManager projectManager)
            {
                if (projectManager.IsProjectOpen == true)
                {
                    this.UnsubscribeProjectItemsEvents(projectManager.Project);
                }
            }
        }

        private void SubscribeProjectItemsEvents(IProject project)
        {
            // subscribe item changed event

            var projectItem = (IProjectTreeItem)project;
            // ItemChanged, ItemCreated and ItemRemoved are attached to the root and its direct
            // children only. Renames are attached to the whole tree further down.
            projectItem.ItemChanged += new EventHandler(OnProjectItemChanged);

            // subscribe item created event

            projectItem.ItemCreated += new AddingNewEventHandler(OnProjectItemCreated);

            // subscribe item removed event

            projectItem.ItemRemoved += new EventHandler<ObjectEventArgs>(OnProjectItemRemoved);

            // subscribe to children objects

            var children = projectItem.Children;
            for (int i = 0; i < children.Length; i++)
            {
                IProjectTreeItem item = children[i];

                item.ItemChanged += new EventHandler(OnProjectItemChanged);

                item.ItemCreated += new AddingNewEventHandler(OnProjectItemCreated);

                item.ItemRemoved += new EventHandler<ObjectEventArgs>(OnProjectItemRemoved);
            }

            // subscribe to all children

            this.SubscribeProjectItemsRenamedEvent(projectItem, true);
        }

        private void UnsubscribeProjectItemsEvents(IProject project)
        {
            // unsubscribe item created event

            var projectItem = (IProjectTreeItem)project;

            // Each removal creates a new delegate for the same method on this instance, and that
            // matches the one added before, so it is detached.
            projectItem.ItemCreated -= new AddingNewEventHandler(OnProjectItemCreated);

            // unsubscribe the children objects

            var children = projectItem.Children;
            for (int i = 0; i < children.Length; i++)
            {
                IProjectTreeItem item = children[i];

                item.ItemChanged -= new EventHandler(OnProjectItemChanged);

                item.ItemCreated -= new AddingNewEventHandler(OnProjectItemCreated);

                item.ItemRemoved -= new EventHandler<ObjectEventArgs>(OnProjectItemRemoved);
            }

            // unsubscribe to item removed event

            projectItem.ItemRemoved -= new EventHandler<ObjectEventArgs>(OnProjectItemRemoved);

            // unsubscribe item changed event

            projectItem.ItemChanged -= new EventHandler(OnProjectItemChanged);

            // unsubscribe from all children

            this.SubscribeProjectItemsRenamedEvent(projectItem, false);
        }

        /// <summary>
        /// This walks the tree recursively, so depth is limited by the stack. A null item ends that
        /// branch, which also covers created or removed objects that are not tree items.
        /// </summary>
        private void SubscribeProjectItemsRenamedEvent(IProjectTreeItem treeItem, bool subscribe)
        {
            if (treeItem == null) { return; }

            if (subscribe == true)
            {
                // The add is not guarded. Attaching the same item twice, for example once when the
                // project opens and once through ItemCreated, makes each rename raise
                // ObjectChanged more than once.
                treeItem.ItemRenaming += new EventHandler(OnProjectItemRenamed);
            }
            else
            {
                treeItem.ItemRenaming -= new EventHandler(OnProjectItemRenamed);
            }

            // subscribe to children

            var children = treeItem.Children;
            for (int i = 0; i < children.Length; i++)
            {
                IProjectTreeItem item = children[i];
                SubscribeProjectItemsRenamedEvent(item, subscribe);
            }
        }

        /// <summary>
        /// Notification of Action changed event
        /// </summary>
        private void ActionChanged(object sender, EventArgs e)
        {
            // object changed by the action then raise the event
            this.changed = true;

            RaiseObjectChangedEvent();
        }

        /// <summary>
        /// Notification of undo or redo events.
        /// </summary>
        private void UndoOrRedo(object sender, EventArgs e)
        {
            // object has changed by the undo/redo service then raise the event

            this.changed = true;

            RaiseObjectChangedEvent();
        }

        /// <summary>
        /// Notification that an object project items was removed.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OnProjectItemRemoved(object sender, ObjectEventArgs e)
        {
            // object has changed then raise the event

            this.changed = true;

            RaiseObjectChangedEvent();

            // unsubscribe from renamed events

            this.SubscribeProjectItemsRenamedEvent(e.Object as IProjectTreeItem, false);
        }

        /// <summary>
        /// Notification that a new object project item was created.
        /// </summary>
        private void OnProjectItemCreated(object sender, AddingNewEventArgs e)
        {
            // new object has been created then raise the event

            this.changed = true;

            RaiseObjectChangedEvent();

            // subscribe to renamed events

            this.SubscribeProjectItemsRenamedEvent(e.NewObject as IProjectTreeItem, true);
        }

        /// <summary>
        /// Notification that an object project item has changed.
        /// </summary>
        private void OnProjectItemChanged(object sender, EventArgs e)
        {
            // object has changed then raise the event

            this.changed = true;

            RaiseObjectChangedEvent();
        }

        /// <summary>
        /// Notification that an object project item has renamed.
        /// </summary>
        private void OnProjectItemRenamed(object sender, EventArgs e)
        {
            // object has renamed then raise the event

            this.changed = true;

            RaiseObjectChangedEvent();
        }

        /// <summary>
        /// Notification that the Application is in Idle mode.
        /// </summary>
        private void Idle(object sender, EventArgs e)
        {
            // raise the delayed event for the idle state

            RaiseDelayedObjectChangedForIdleEvent();

            // raise the delayed event if the object state changed

            RaiseDelayedObjectChangedEvent();
        }

        #endregion

        #region IObjectChanged Members

        /// <summary>
        /// OnObjectChanged
        /// </summary>
        /// <param name="delay"></param>
        protected virtual void NotifyObjectChanged(bool delay)
        {
            // With a delay only the flag is set, and no listener hears of it until idle or the
            // next selection change. Without a delay only ObjectChanged is raised and the flag is
            // left as it was.
            if (delay == true)
            {
                // the object had been changed but not necessarily permanently
                // so set the change flag

                this.changed = true;
            }
            else
            {
                // the object had been changed and permanently so
                // raise the event now

                this.RaiseObjectChangedEvent();
            }
        }

        #endregion

        #region IObjectNotificationService members

        /// <summary>
        /// The events are exposed only through the interface. Callers must hold an
        /// IObjectNotificationService to subscribe.
        /// </summary>
        event ObjectChangedEventHandler IObjectNotificationService.ObjectChanged
        {
            add { this.ObjectChanged += value; }
            remove { this.ObjectChanged -= value; }
        }

        event ObjectChangedEventHandler IObjectNotificationService.DelayedObjectChanged
        {
            add { this.DelayedObjectChanged += value; }
            remove { this.DelayedObjectChanged -= value; }
        }

        event ObjectChangedEventHandler IObjectNotificationService.DelayedObjectChangedOnIdle
        {
            add { this.DelayedObjectChangedOnIdle += value; }
            remove { this.DelayedObjectChangedOnIdle -= value; }
        }

        event ObjectChangedEventHandler IObjectNotificationService.DelayedObjectChangedOnSelectionChanged
        {
            add { this.DelayedObjectChangedOnSelectionChanged += value; }
            remove { this.DelayedObjectChangedOnSelectionChanged -= value; }
        }

        void IObjectNotificationService.NotifyObjectChanged(bool delay)
        {
            NotifyObjectChanged(delay);
        }

        #endregion
    }
}
