using System;
using Peldevio.ApplicationFramework.Storage.Common;

namespace Storage.Threading
{
    /// <summary>
    /// Action consumer interface, performing actions async.
    /// <remarks>
    /// When the application shuts down, in Dispose pending actions can still be run. In derived classes set the RunWhenCleaningUp property to false if no actions need to be ran.
    /// When the application tries to request scope after Dispose has occurred, null is returned.
    /// </remarks>
    /// </summary>
    public interface IActionConsumer : IDisposable
    {
        /// <summary>
        /// Action name
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Enqueue an action that needs to be performed by the action consumer
        /// </summary>
        /// <param name="actionToDo">the action to do</param>
        /// <param name="actionWhenDone">action to do after the task has ran</param>
        /// <param name="enqueueOnlyWhenThreadNameDiffers">Only enqueue the action when the name of the thread differs from the action consumer thread</param>
        /// <returns>false when asynchronous thread name is the current thread adding synchronous item. This is not allowed to create a deadlock.</returns>
        bool Enqueue(Action actionToDo, Action actionWhenDone = null, bool enqueueOnlyWhenThreadNameDiffers = false);

        /// <summary>
        /// Enqueue an action that needs to be performed by the action consumer
        /// </summary>
        /// <param name="actionToDo">the action to do</param>
        /// <param name="actionParameter">the action parameter</param>
        /// <param name="enqueueOnlyWhenThreadNameDiffers">Only enqueue the action when the name of the thread differs from the action consumer thread</param>
        /// <returns>false when asynchronous thread name is the current thread adding synchronous item. This is not allowed to create a deadlock.</returns>
        bool Enqueue(Action<object> actionToDo, object actionParameter, bool enqueueOnlyWhenThreadNameDiffers = false);

        /// <summary>
        /// Enqueue an action with a wait till reply synchronous call. This will block any other thread.
        /// </summary>
        /// <param name="actionToDo">the action to do</param>
        void EnqueueSync(Action actionToDo);
    }
}
