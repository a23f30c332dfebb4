namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The contract ProtectableItemServiceIde implements; the members its callers use.
    /// </summary>
    public interface IProtectableItemServiceIde
    {
        bool IsVisible(IProtectableItem protectableItem);
        bool IsEnabled(IProtectableItem protectableItem);
        bool IsCreatedByCurrentProject(IProjectGuid projectGuidItem);
    }
}
