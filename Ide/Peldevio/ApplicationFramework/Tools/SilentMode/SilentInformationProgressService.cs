namespace Peldevio.ApplicationFramework.Tools.SilentMode
{
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Implements the <see cref="IInformationProgressService"/> interface.
    /// </summary>
    public sealed class SilentInformationProgressService : IInformationProgressService
    {
        /// <summary>
        /// The _progress task store
        /// </summary>
        private readonly List<IProgressTask> _progressTaskStore;

        /// <summary>
        /// The _sync lock
        /// </summary>
        private readonly object _syncLock = new object();

        /// <summary>
        /// The _supress progress bar
        /// </summary>
        private bool _supressProgressBar;

        /// <summary>
        /// Initializes a new instance of the <see cref="SilentInformationProgressService"/> class.
        /// </summary>
        public SilentInformationProgressService()
        {
            // The store is ordered newest first: BeginTask inserts at index 0, so the current task
            // is always the most recently begun one still present.
            this._progressTaskStore = new List<IProgressTask>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether progress bar indication should be supressed.
        /// This value can be used in setup or make programs which act in <b>silent-mode</b>.
        /// </summary>
        /// <value>
        /// Is <see langword="true"/> if the progress bar indication should be supressed;
        /// <see langword="false"/> otherwise.
        /// </value>
        private bool SupressProgressBar
        {
            // Only the flag is read here; it does not end or hide tasks that were begun before it
            // was set.
            get
            {
                return this._supressProgressBar;
            }

            // Setting this to true makes later BeginTask calls return null instead of a task, so
            // callers must handle a null task while it is set.
            set
            {
                this._supressProgressBar = value;
            }
        }

        /// <summary>
        /// Gets the current task.
        /// </summary>
        /// <value>The current task.</value>
        /// <remarks>
        /// If no task is currently active this value will be <see langword="null"/>.
        /// </remarks>
        private IProgressTask CurrentTask
        {
            get
            {
                // An empty store yields null rather than an exception; the interface documents
                // null as "no task active".
                if (!this._progressTaskStore.Any())
                {
                    return null;
                }

                // Index 0 holds the newest task. For example, after BeginTask("A") and then
                // BeginTask("B"), the current task is B, and after EndTask("B") it is A again.
                return this._progressTaskStore[0];
            }
        }

        /// <summary>
        /// Gets the count of running tasks.
        /// </summary>
        /// <value>The task count.</value>
        private int TaskCount
        {
            // This counts tasks begun and not yet ended by name. Ending a task through the task
            // object itself does not change it, because SilentProgressTask.End does nothing.
            get { return this._progressTaskStore.Count; }
        }

        /// <summary>
        /// Begins the task.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <returns>The new progress task.</returns>
        private IProgressTask BeginTask(string name)
        {
            // A task begun through this overload cannot be aborted. The detail-dialog flag is
            // accepted but has no effect in silent mode.
            return this.BeginTask(name, false, true);
        }

        /// <summary>
        /// Begins the task.
        /// </summary>
        /// <param name="name">The name.</param>
        /// <param name="abortable">if set to <see langword="true"/> the task is abortable.</param>
        /// <param name="showDetailDialog">
        /// Is <see langword="true"/> if the detail-dialog should be showed(e.g.progress-bar);
        /// otherwise <see langword="false"/>.
        /// </param>
        /// <returns>The new progress task.</returns>
        private IProgressTask BeginTask(string name, bool abortable, bool showDetailDialog = true)
        {
            // When suppression is on, no task is created or stored, and the caller receives null.
            if (this.SupressProgressBar)
            {
                return null;
            }
            else
            {
                // The abortable and showDetailDialog arguments are not passed on, so every silent
                // task reports IsAbortable as false.
                IProgressTask newTask = new SilentProgressTask(name);

                lock (this._syncLock)
                {
                    // Inserting at the front keeps the newest task at index 0, which is what
                    // CurrentTask reads. The insert is done under the lock so that concurrent
                    // inserts do not corrupt the list.
                    this._progressTaskStore.Insert(0, newTask);

                    return newTask;
                }
            }
        }

        /// <summary>
        /// Ends the specified progress task.
        /// </summary>
        /// <param name="name">The progress task.</param>
        private void EndTask(string name)
        {
            // This lookup runs outside the lock. SingleOrDefault throws if two stored tasks share
            // the same name, so beginning two tasks with the same name and then ending one by name
            // raises an exception. An unknown name finds nothing and makes the call a no-op.
            var task = this._progressTaskStore.SingleOrDefault(a => a.Name == name);

            if (task is null)
            {
                return;
            }

            lock (this._syncLock)
            {
                // List.Remove removes this exact instance, which is the single match found above.
                this._progressTaskStore.Remove(task);
            }
        }

        #region IInformationProgressService Member

        /// <summary>
        /// Gets or sets a value indicating whether progress bar indication should be suppressed.
        /// This value can be used in setup- or make programs which run in silent-mode.
        /// </summary>
        /// <value>
        /// If <see langword="true"/> the progress bar indication will be suppressed;
        /// <see langword="false"/> otherwise.
        /// </value>
        bool IInformationProgressService.SupressProgressBar
        {
            get
            {
                return this.SupressProgressBar;
            }

            set
            {
                this.SupressProgressBar = value;
            }
        }

        /// <summary>
        /// Gets the count of running tasks.
        /// </summary>
        /// <value>The task count.</value>
        int IInformationProgressService.TaskCount
        {
            get { return this.TaskCount; }
        }

        /// <summary>
        /// Gets the current task.
        /// </summary>
        /// <value>The current task.</value>
        /// <remarks>
        /// If no task is currently active this value will be <see langword="null"/>.
        /// </remarks>
        IProgressTask IInformationProgressService.CurrentTask
        {
            get
            {
                return this.CurrentTask;
            }
        }

        /// <summary>
        /// Ends the specified progress task.
        /// </summary>
        /// <param name="name">The progress task to end.</param>
        void IInformationProgressService.EndTask(string name)
        {
            this.EndTask(name);
        }

        /// <summary>
        /// Begins an progress task.
        /// </summary>
        /// <param name="name">The name for the progress task.</param>
        /// <param name="abortable">
        /// <see langword="true"/> if the progress task should be abortable.
        /// </param>
        /// <param name="busyIndicator">The busy indicator element of the application.</param>
        /// <param name="showDetailDialog">
        /// <see langword="true"/> if the detail-dialog should be showed(e.g.progress-bar);
        /// otherwise, <see langword="false"/>.
        /// </param>
        /// <returns>The new progress task.</returns>
        IProgressTask IInformationProgressService.BeginTask(
            string name,
            bool abortable,
            FrameworkElement busyIndicator,
            bool showDetailDialog)
        {
            // The busy indicator element is ignored because nothing is displayed in silent mode.
            return this.BeginTask(name, abortable, showDetailDialog);
        }

        /// <summary>
        /// Invoked when either the background- or the detail-reports are closing.
        /// </summary>
        event System.EventHandler IInformationProgressService.ProgressClosed
        {
            // Handlers are discarded, because in silent mode there is never a progress display to
            // close.
            add
            {
            }

            remove
            {
            }
        }

        /// <summary>
        /// Occurs when the current progress task has changed.
        /// </summary>
        event System.EventHandler IInformationProgressService.ProgressTaskChanged
        {
            // Handlers are discarded, so subscribers are never notified of task changes, even
            // though BeginTask and EndTask change CurrentTask.
            add
            {
            }

            remove
            {
            }
        }

        #endregion
    }
}
