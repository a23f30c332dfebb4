namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ProtectableItemsReferenceServiceIde implements (the project manager registers it);
    /// the members its callers use.
    /// </summary>
    public interface IProtectableItemsReferenceServiceIde
    {
        T[] GetEnabledObjects<T>(bool includeSubItems) where T : class;
    }
}
