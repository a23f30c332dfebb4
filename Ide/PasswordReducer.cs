using ReduiX;

/// <summary>
/// The store's Password: the transfer password. Set by <see cref="PasswordChangedAction"/>.
/// </summary>
internal class PasswordReducer : Reducer<string>
{
    protected override string Reduce(string state, ReduxAction action)
    {
        return action is PasswordChangedAction a ? a.Password : state;
    }
}
