/*
 * Action message carrying a nullable password string after it changes.
 */
using ReduiX;

class PasswordChangedAction : ReduxAction
{
    public string? Password { get; set; }
}
