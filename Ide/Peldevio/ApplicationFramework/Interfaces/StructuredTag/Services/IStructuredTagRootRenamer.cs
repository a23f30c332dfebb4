namespace Peldevio.ApplicationFramework.Interfaces.StructuredTag.Services
{
    /// <summary>
    /// Renames a structured tag instance with everything that refers to it.
    /// </summary>
    public interface IStructuredTagRootRenamer
    {
        bool CanRename(object objectToRename);

        bool TryRename(object objectToRename, string newName);
    }
}
