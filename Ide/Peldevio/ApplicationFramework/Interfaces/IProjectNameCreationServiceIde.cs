namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Names project items: unique in the project and among their siblings, and valid as names.
    /// </summary>
    public interface IProjectNameCreationServiceIde
    {
        bool IsUniqueAndValidName(string name, ISubItems subItems, ref string errorText);

        bool IsUniqueAndValidName(string name, IProject project, ref string errorText);

        string CreateUniqueName(string name, ISubItems subItems);

        string CreateProjectItemName(IProjectItem projectItem, string baseName);
    }
}
