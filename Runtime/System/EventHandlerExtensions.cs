namespace System
{
    /// <summary>
    /// Extension methods for an event handler
    /// </summary>
    public static class EventHandlerExtensions
    {
        /// <summary>
        /// Fires an event handler with parameters.
        /// </summary>
        /// <param name="handler">Handler we are calling.</param>
        /// <param name="sender">Object sending the handler.</param>
        /// <param name="e">Event arguments.</param>
        /// <typeparam name="T">Parameters to the event handler.</typeparam>
        public static void Fire<T>(this EventHandler<T> handler, object sender, T e) where T : EventArgs
        {
            if (handler != null)
                handler.Invoke(sender, e);
        }

        /// <summary>
        /// Fires an event handler without parameters.
        /// </summary>
        /// <param name="handler">Handler we are calling.</param>
        /// <param name="sender">Object sending the handler.</param>
        /// <param name="e">Event arguments.</param>
        public static void Fire(this EventHandler handler, object sender, EventArgs e)
        {
            if (handler != null)
                handler.Invoke(sender, e);
        }

        /// <summary>
        /// Fires an event handler with empty event arguments.
        /// </summary>
        /// <param name="handler">Handler we are calling.</param>
        /// <param name="sender">Object sending the handler.</param>
        public static void Fire(this EventHandler handler, object sender)
        {
            handler.Fire(sender, EventArgs.Empty);
        }

        /// <summary>
        /// Fires an event handler without parameters, stopping when
        /// you hit the break interval
        /// </summary>
        /// <param name="handler">Handler we are calling.</param>
        /// <param name="sender">Object sending the handler.</param>
        /// <param name="e">Event arguments.</param>
        /// <param name="breakAfterCount">Number of items to wait until 
        /// pausing.</param>
        /// <param name="breakOperation">Operation to call when hitting 
        /// the break interval.</param>
        [System.Diagnostics.DebuggerStepThrough]
        public static void FireWithBreaks(this EventHandler handler, 
            object sender, EventArgs e, int breakAfterCount, Action breakOperation)
        {
            Core.Utilities.Assertion.Assert.IsNotNull(breakOperation, "You must specify an operation to perform.");

            if (handler != null)
            {
                Delegate[] delegates = handler.GetInvocationList();

                // If there are no more items than the break interval, fire directly.
                if (delegates.Length <= breakAfterCount)
                {
                    handler.Invoke(sender, e);
                    return;
                }

                int counter = 0;
                foreach (EventHandler eventShim in delegates)
                {
                    if (counter % breakAfterCount == 0)
                    {
                        breakOperation();
                    }

                    eventShim(sender, e);
                    counter++;
                }
            }
        }

    }
}
