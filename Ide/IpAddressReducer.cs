using ReduiX;

/// <summary>
/// The store's IpAddress: the address entered by hand or taken from the chosen panel.
/// </summary>
internal class IpAddressReducer : Reducer<string>
{
    protected override string Reduce(string state, ReduxAction action)
    {
        switch (action)
        {
            case IpAddressSetAction set:
                return set.IpAddress;
            case IpAddressUpdatedAction updated:
                return updated.IpAddress;
            default:
                return state;
        }
    }
}
