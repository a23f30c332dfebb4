using ReduiX;

/// <summary>
/// The store's ShouldDownloadSourceCode: whether the project sources are downloaded with the project. Set by <see cref="SetCheckedThreeAction"/>.
/// </summary>
internal class ToggleCheckedReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is SetCheckedThreeAction a ? a.IsChecked : state;
    }
}
