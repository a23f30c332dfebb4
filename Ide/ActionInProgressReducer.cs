using ReduiX;

/// <summary>
/// The store's IsActionInProgress: whether an action is running. Set by <see cref="ActionInProgressAction"/>.
/// </summary>
internal class ActionInProgressReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is ActionInProgressAction a ? a.IsActionInProgress : state;
    }
}
