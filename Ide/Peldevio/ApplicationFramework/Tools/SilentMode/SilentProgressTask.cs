namespace Peldevio.ApplicationFramework.Tools.SilentMode
{
    using System;
    using Peldevio.ApplicationFramework.Interfaces;

    /// <summary>
    /// Represents a silent-mode progress task.
    /// </summary>
    internal sealed class SilentProgressTask : IProgressTask, IDisposable
    {
        /// <summary>
        /// Gets or sets the name of the progress task.
        /// </summary>
        /// <value>The name of the progress task.</value>
        public string Name { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="SilentProgressTask"/> class.
        /// </summary>
        /// <param name="name">The name of the progress task.</param>
        public SilentProgressTask(string name)
        {
            // The name is used both as the lookup key in SilentInformationProgressService.EndTask
            // and as the task's Message.
            this.Name = name;
        }

        #region IProgressTask Members

        /// <summary>
        /// Occurs when the progress task has finished.
        /// </summary>
        /// <remarks>The event will be ignored.</remarks>
        event EventHandler IProgressTask.Finished
        {
            // Handlers are dropped, so Finished is never raised. Code that waits on this event
            // will never be notified.
            add
            {
            }

            remove
            {
            }
        }

        /// <summary>
        /// Occurs when the task is about to abort.
        /// </summary>
        /// <remarks>The event will be ignored.</remarks>
        event EventHandler IProgressTask.Aborted
        {
            // Handlers are dropped, so Aborted is never raised. Abort does nothing, so no abort
            // ever happens.
            add
            {
            }

            remove
            {
            }
        }

        /// <summary>
        /// Gets the name of the progress task.
        /// </summary>
        /// <value>The name of the progress task.</value>
        string IProgressTask.Name
        {
            get { return this.Name; }
        }

        /// <summary>
        /// Gets the message of the progress task, which is its name.
        /// </summary>
        /// <value>The name of the progress task.</value>
        string IProgressTask.Message
        {
            // A silent task has no separate message, so its name stands in for it.
            get { return this.Name; }
        }

        /// <summary>
        /// Ends the progress task.
        /// </summary>
        /// <remarks>The method will be ignored.</remarks>
        void IProgressTask.End()
        {
        }

        /// <summary>
        /// Tells the current progress task to end prematurely.
        /// </summary>
        /// <remarks>The method will be ignored.</remarks>
        void IProgressTask.Abort()
        {
        }

        /// <summary>
        /// Determines whether the progress task is aborting.
        /// </summary>
        /// <value>
        /// Is <see langword="true"/> if the progress task is aborting;
        /// otherwise <see langword="false"/>.
        /// </value>
        bool IProgressTask.IsAborting
        {
            // This is always false, because Abort does nothing and IsAbortable is false.
            get { return false; }
        }

        /// <summary>
        /// Gets a value indicating whether the progress task HasEnded.
        /// </summary>
        /// <value><c>true</c> if the progress task has ended; otherwise, <c>false</c>.</value>
        bool IProgressTask.HasEnded
        {
            // This is always true, even right after creation, so polling callers never wait on a
            // silent task. It does not show whether the service still has the task in its store.
            get { return true; }
        }

        /// <summary>
        /// Determines whether the progress task is abortable.
        /// </summary>
        /// <value>
        /// Is <see langword="true"/> if the progress task is abortable;
        /// otherwise <see langword="false"/>.
        /// </value>
        bool IProgressTask.IsAbortable
        {
            // This is always false, whatever abortable value was passed to BeginTask.
            get { return false; }
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Dispose managed resources.
        /// </summary>
        void IDisposable.Dispose()
        {
        }

        #endregion
    }
}
