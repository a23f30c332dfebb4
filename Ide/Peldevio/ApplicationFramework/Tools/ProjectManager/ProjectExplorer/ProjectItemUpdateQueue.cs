/*
 * Holds project tree items waiting to be refreshed and skips any item that is already queued.
 * Draining passes each item in first-in, first-out order to a refresh callback that the creator
 * supplies.
 */
using Peldevio.ApplicationFramework.Interfaces;
using System;
using System.Collections.Generic;

namespace Peldevio.ApplicationFramework.Tools.ProjectManager.ProjectExplorer
{
    internal class ProjectItemUpdateQueue : Queue<IProjectTreeItem>
    {
        public Action<IProjectTreeItem> RefreshAction { get; }

        public ProjectItemUpdateQueue(Action<IProjectTreeItem> refreshAction)
        {
            RefreshAction = refreshAction;
        }

        /// <summary>
        /// Drains the whole queue rather than a single item, and items that RefreshAction enqueues
        /// during the loop are processed in the same call.
        /// </summary>
        public void InvokeNext()
        {
            if (!HasItems)
                return;
            var item = NextItem();
            while (item != null)
            {
                RefreshAction?.Invoke(item);
                item = NextItem();
            }
        }

        /// <summary>
        /// Returns null once the queue is empty, which ends the loop in InvokeNext.
        /// </summary>
        private IProjectTreeItem NextItem() => Count > 0 ? Dequeue() : null;

        /// <summary>Adds an item to the end of the queue if it does not already exist</summary>
        public void Enqueue(IProjectTreeItem item)
        {
            // Contains scans the whole queue. This method hides the base Enqueue instead of
            // overriding it, so calls made through a Queue<IProjectTreeItem> reference skip the
            // duplicate check.
            if (!Contains(item))
                base.Enqueue(item);
        }

        private bool HasItems => Count > 0;
    }
}
