/*
 * Runs a parameterless action through the generic non-reentrant executor, so a call made while the
 * action is still running is skipped and returns false.
 */
namespace Peldevio.ApplicationFramework.Common.Utilities.Threading
{
    using System;

    public class NonReentrantActionExecutor
    {
        private readonly NonReentrantActionExecutorInternal<object> executorInternal;

        public NonReentrantActionExecutor(Action nonReentrantAction)
        {
            // The lambda ignores its argument, so the null passed by Invoke never reaches the
            // action.
            executorInternal = new NonReentrantActionExecutorInternal<object>(_ => nonReentrantAction.Invoke());
        }

        public bool Invoke()
        {
            return executorInternal.Invoke(null);
        }
    }
}
