/*
 * Action message carrying a single visibility flag.
 */
using ReduiX;

class VisibilityChangedAction : ReduxAction
{
    public bool IsVisible { get; set; }
}
