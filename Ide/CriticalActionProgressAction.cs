/*
 * Action message carrying a flag for whether a critical action is in progress.
 */
using ReduiX;

internal class CriticalActionProgressAction : ReduxAction
{
    public bool IsCriticalActionInProgress { get; set; }
}
