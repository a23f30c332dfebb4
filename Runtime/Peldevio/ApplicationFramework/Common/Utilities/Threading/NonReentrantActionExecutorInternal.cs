namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    using System;

    using global::Core.Utilities.Assertion;

    /// <summary>
    /// Wrapper for an <see cref="Action{T}" />. Preventing reentrant invokations
    /// of the function.
    /// This is valid for concurrent invocations as well. Invocations made while the action is running are skipped.
    /// </summary>
    /// <typeparam name="T">type of argument the action taks.</typeparam>
    internal class NonReentrantActionExecutorInternal<T>
    {
        private readonly Action<T> action;
        private readonly object lockObject = new object();

        private bool called;

        public NonReentrantActionExecutorInternal(Action<T> nonReentrantActionWithParameter)
        {
            Assert.IsNotNull(nonReentrantActionWithParameter, "Action to call must not be null.");
            this.action = nonReentrantActionWithParameter;
        }

        public bool Invoke(T arg)
        {
            lock (lockObject)
            {
                if (called)
                {
                    return false;
                }

                called = true;
            }

            try
            {
                action(arg);
                return true;
            }
            finally
            {
                called = false;
            }
        }
    }
}
