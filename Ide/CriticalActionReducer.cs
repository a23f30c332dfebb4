using ReduiX;

/// <summary>
/// The store's IsCriticalActionInProgress: whether an action that must not be interrupted is running. Set by <see cref="CriticalActionProgressAction"/>.
/// </summary>
internal class CriticalActionReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is CriticalActionProgressAction a ? a.IsCriticalActionInProgress : state;
    }
}
