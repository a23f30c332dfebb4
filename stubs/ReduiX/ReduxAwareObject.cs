// Stand-in for ReduiX.ReduxAwareObject<T> (ReduiX, not served): a view model that dispatches to a store and gets its part of the state after each change.
namespace ReduiX
{
    /// <summary>
    /// Subscribes to a store; after each dispatch <see cref="Update"/> gets the fields of the state
    /// that <typeparamref name="T"/> names.
    /// </summary>
    public abstract class ReduxAwareObject<T> where T : new()
    {
        private readonly ReduxStore m_Store;

        /// <summary>Subscribes to <paramref name="store"/>.</summary>
        protected ReduxAwareObject(ReduxStore store)
        {
            m_Store = store;
            Dispatch = store.Dispatch;
            store.StateChanged += (sender, e) => Update(m_Store.GetState<T>());
        }

        /// <summary>Sends an action to the store.</summary>
        protected Dispatch Dispatch { get; }

        /// <summary>Gets the current state.</summary>
        protected T State
        {
            get { return m_Store.GetState<T>(); }
        }

        /// <summary>Called with the new state after each dispatch.</summary>
        protected abstract void Update(T state);
    }
}
