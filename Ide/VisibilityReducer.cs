using ReduiX;

/// <summary>
/// The store's IsAdvancedSectionVisible: whether the advanced options are shown. Set by <see cref="VisibilityChangedAction"/>.
/// </summary>
internal class VisibilityReducer : Reducer<bool>
{
    protected override bool Reduce(bool state, ReduxAction action)
    {
        return action is VisibilityChangedAction a ? a.IsVisible : state;
    }
}
