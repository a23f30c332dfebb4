// Stand-in for ReduiX.Reducer<T> (ReduiX, not served): computes a field's new state from its old state and an action.
namespace ReduiX
{
    /// <summary>A reducer of any field type, as the store holds them.</summary>
    public interface IReducer
    {
        /// <summary>Returns the new state of the field.</summary>
        object Reduce(object oldState, ReduxAction action);
    }

    /// <summary>Computes the new state of one store field of type <typeparamref name="T"/>.</summary>
    public abstract class Reducer<T> : IReducer
    {
        /// <summary>Returns the new state; an action the reducer does not handle returns <paramref name="oldState"/>.</summary>
        protected abstract T Reduce(T oldState, ReduxAction action);

        object IReducer.Reduce(object oldState, ReduxAction action)
        {
            return Reduce(oldState == null ? default(T) : (T)oldState, action);
        }
    }
}
