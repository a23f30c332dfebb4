/// <summary>
/// A plain state object of the transfer GUI's store.
/// </summary>
internal abstract class ModelBase
{
}
