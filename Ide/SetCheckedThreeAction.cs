/*
 * Action message carrying a single checked flag for the third option.
 */
using ReduiX;

class SetCheckedThreeAction : ReduxAction
{
    public bool IsChecked { get; set; }
}
