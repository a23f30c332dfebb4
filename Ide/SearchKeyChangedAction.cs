/*
 * Action message carrying a nullable search key string after it changes.
 */
using ReduiX;

internal class SearchKeyChangedAction : ReduxAction
{
    public string? SearchKey { get; set; }
}
