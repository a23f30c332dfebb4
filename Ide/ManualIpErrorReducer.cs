using ReduiX;

/// <summary>
/// The store's ManuallyEnteredIpAddressHasError: whether the address entered by hand is invalid. Set by <see cref="ManualIpErrorAction"/>.
/// </summary>
internal class ManualIpErrorReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is ManualIpErrorAction a ? a.ManuallyEnteredIpAddressHasError : state;
    }
}
