using ReduiX;

/// <summary>
/// The store's IsPasswordProtected: whether the transfer is password protected. Set by <see cref="SetCheckedTwoAction"/>.
/// </summary>
internal class SelectAllCheckedReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is SetCheckedTwoAction a ? a.IsChecked : state;
    }
}
