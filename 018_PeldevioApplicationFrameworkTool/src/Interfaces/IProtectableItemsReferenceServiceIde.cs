namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ProtectableItemsReferenceServiceIde implements: the project's objects filtered by the user's protection level; the members its callers use.
    /// </summary>
    public interface IProtectableItemsReferenceServiceIde
    {
        T[] GetEnabledObjects<T>(bool includeSubItems) where T : class;
    }
}
