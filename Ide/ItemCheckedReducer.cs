using ReduiX;

/// <summary>
/// The store's ShouldCopyProjectToMemoryCard: whether the project is copied to the memory card as well. Set by <see cref="SetCheckedOneAction"/>.
/// </summary>
internal class ItemCheckedReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is SetCheckedOneAction a ? a.IsChecked : state;
    }
}
