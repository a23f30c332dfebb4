using ReduiX;

/// <summary>
/// The store's Filter, the device search panel's settings: the search text and the project's
/// terminal type. Each change gives a new filter.
/// </summary>
internal class TargetSettingsReducer : Reducer<TargetFilter>
{
    protected override TargetFilter Reduce(TargetFilter state, ReduxAction action)
    {
        state = state ?? new TargetFilter();
        switch (action)
        {
            case SearchKeyChangedAction search:
                var searched = state.Clone();
                searched.SearchKey = search.SearchKey;
                return searched;
            case ProjectTerminalChangedAction terminal:
                var changed = state.Clone();
                changed.CompatibleTargetTypeName = terminal.ProjectTerminal;
                return changed;
            default:
                return state;
        }
    }
}
