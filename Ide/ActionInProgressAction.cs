/*
 * Action message carrying a flag for whether an action is in progress.
 */
using ReduiX;

internal class ActionInProgressAction : ReduxAction
{
    public bool IsActionInProgress { get; set; }
}
