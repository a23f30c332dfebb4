using ReduiX;

/// <summary>
/// The store's IsIpAddressManuallyEntered: whether the panel address is entered by hand. Set by <see cref="SetCheckedFourAction"/>.
/// </summary>
internal class ConfirmCheckedReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is SetCheckedFourAction a ? a.IsChecked : state;
    }
}
