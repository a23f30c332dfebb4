// Stand-in for ReduiX.ReduxStore (ReduiX, not served): the state is the derived store's fields; each mapped field is reduced on every dispatch.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace ReduiX
{
    /// <summary>
    /// The application state: the fields of the derived class. <see cref="ConfigureStore"/> maps field
    /// names to reducers; a dispatch runs every reducer on its field, then tells the subscribers.
    /// </summary>
    public abstract class ReduxStore
    {
        private const BindingFlags FieldFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        private readonly object m_Lock = new object();

        /// <summary>Initializes the store and lets the derived class map its fields.</summary>
        protected ReduxStore()
        {
            ConfigureStore();
        }

        /// <summary>The reducer of each state field, by field name.</summary>
        protected Dictionary<string, IReducer> FieldToReducerMap { get; } = new Dictionary<string, IReducer>();

        /// <summary>Raised after a dispatch changed the state.</summary>
        public event EventHandler StateChanged;

        /// <summary>Maps the state fields to their reducers.</summary>
        protected abstract void ConfigureStore();

        /// <summary>Runs every reducer on its field with <paramref name="action"/>, then raises <see cref="StateChanged"/>.</summary>
        public void Dispatch(ReduxAction action)
        {
            lock (m_Lock)
            {
                foreach (KeyValuePair<string, IReducer> entry in FieldToReducerMap)
                {
                    FieldInfo field = GetStateField(entry.Key);
                    field.SetValue(this, entry.Value.Reduce(field.GetValue(this), action));
                }
            }

            StateChanged?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Returns a view of the state: a new <typeparamref name="T"/> whose fields get the values of the
        /// store fields of the same names.
        /// </summary>
        public T GetState<T>() where T : new()
        {
            T state = new T();
            lock (m_Lock)
            {
                foreach (FieldInfo target in typeof(T).GetFields(FieldFlags))
                {
                    FieldInfo source = GetType().GetField(target.Name, FieldFlags);
                    if (source != null && target.FieldType.IsAssignableFrom(source.FieldType))
                    {
                        target.SetValue(state, source.GetValue(this));
                    }
                }
            }

            return state;
        }

        private FieldInfo GetStateField(string name)
        {
            FieldInfo field = GetType().GetField(name, FieldFlags);
            if (field == null)
            {
                throw new InvalidOperationException("The store has no state field '" + name + "'.");
            }

            return field;
        }
    }
}
