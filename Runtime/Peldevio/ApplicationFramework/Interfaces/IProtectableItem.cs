namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// An item that other projects see only when it is public, and change only in the project
    /// that created it.
    /// </summary>
    public interface IProtectableItem : IPublic, IProjectGuid
    {
    }
}
