// Stand-in for ReduiX.ReduxAction and the Dispatch delegate (ReduiX, not served): what a view sends to the store.
namespace ReduiX
{
    /// <summary>An action sent to the store; its type and properties tell the reducers what happened.</summary>
    public abstract class ReduxAction
    {
    }

    /// <summary>Sends an action to the store.</summary>
    public delegate void Dispatch(ReduxAction action);
}
