using ReduiX;

/// <summary>
/// The store's ShouldDisableTimeout: whether the transfer timeout is disabled. Set by <see cref="SetCheckedFiveAction"/>.
/// </summary>
internal class CheckboxStateReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is SetCheckedFiveAction a ? a.IsChecked : state;
    }
}
