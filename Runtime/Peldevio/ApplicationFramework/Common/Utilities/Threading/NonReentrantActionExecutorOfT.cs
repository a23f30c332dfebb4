namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    using System;

    /// <summary>
    /// Wrapper for an <see cref="Action{T}" />. Preventing reentrant invokations
    /// of the function.
    /// Can be used to wrap the state changing actions of state machines and prevent their
    /// reentrant calls, which is forbidden by the state machine implementation.
    /// Concurrent calls will be ignored entirely. The can be checked with the return value
    /// of <see cref="Invoke"/>
    /// </summary>
    /// <remarks>
    /// Exceptions are forwarded.
    /// </remarks>
    /// <typeparam name="T">type of the parameter the action takes.</typeparam>
    public class NonReentrantActionExecutor<T>
    {
        private readonly NonReentrantActionExecutorInternal<T> executorInternal;

        /// <summary>
        /// Constructor for generic invocations.
        /// </summary>
        /// <param name="nonReentrantAction">the non reentrant action</param>
        public NonReentrantActionExecutor(Action<T> nonReentrantAction)
        {
            this.executorInternal = new NonReentrantActionExecutorInternal<T>(nonReentrantAction);
        }

        /// <summary>
        /// Invoke the wrapped action. If it is not already called, calls the non reentrant action.
        /// </summary>
        /// <param name="arg">argument passed to the wrapped function.</param>
        /// <returns><c>true</c> if method is called for the first time, <c>false</c> otherwise.</returns>
        public bool Invoke(T arg)
        {
            return executorInternal.Invoke(arg);
        }
    }
}
