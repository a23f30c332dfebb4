using ReduiX;

/// <summary>
/// The upload page's report that the chosen panel did not answer; it carries no payload and no
/// reducer of the store changes a state field for it.
/// </summary>
class FileAccessFailed : ReduxAction
{
}
