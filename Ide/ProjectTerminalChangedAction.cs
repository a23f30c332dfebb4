/*
 * Action message carrying a nullable project terminal string after it changes.
 */
using ReduiX;

class ProjectTerminalChangedAction : ReduxAction
{
    public string? ProjectTerminal { get; set; }
}
