namespace Peldevio.ApplicationFramework.Threading
{
    using System;

    /// <summary>
    ///  The action consumer is an interface that provides a public mechanism to queue actions for asynchronous serial execution.  
    /// Actions are enqueued using Enqueue method, only <see cref="Action"/>, <see cref="Action{T}"/> are supported. The enqueued
    /// action will be executed in the sequence they are enqueued. "Future" made, OnComplete event is fired when the action is completed.
    /// OnCompete event has the same exactly signature as the enqueued action.
    /// </summary>
    public interface IActionConsumer : IDisposable
    {
        /// <summary>
        /// Gets the action consumer name.
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Enqueue an action.
        /// </summary>
        /// <param name="actionToDo">Action to perform</param>
        /// <param name="actionWhenDone">Action to perform after actionToDo is done. It will be executed in the same thread as actionToDo</param>
        /// <param name="enqueueOnlyWhenThreadNameDiffers">Set to true, the action is only equeued when the action's thread name is different with the consumber thread's name</param>
        /// <returns>Enqueue succeed or not</returns>
        bool Enqueue(Action actionToDo, Action actionWhenDone = null, bool enqueueOnlyWhenThreadNameDiffers = false);

        /// <summary>
        /// Enqueue an action.
        /// </summary>
        /// <param name="actionToDo">An action with user passed in parameter</param>
        /// <param name="actionParameter">Action parameter</param>
        /// <param name="enqueueOnlyWhenThreadNameDiffers">Set to true, the action is only equeued when the action's thread name is different with the consumber thread's name</param>
        /// <returns>Enqueue succeed or not</returns>
        bool Enqueue(Action<object> actionToDo, object actionParameter, bool enqueueOnlyWhenThreadNameDiffers = false);

        /// <summary>
        /// Enqueue a synchronized action to execute. This action's priority is the highest among all.
        /// </summary>
        /// <param name="actionToDo">The synchronized action to execute</param>
        void EnqueueSync(Action actionToDo);
    }
}
