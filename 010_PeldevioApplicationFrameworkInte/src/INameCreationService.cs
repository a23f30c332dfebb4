namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Creates and validates names. errorText is passed by ref and is filled with the reason when a
    /// name is rejected.
    /// </summary>
    public interface INameCreationService : INameCreationServiceCF
    {
        string CreateProjectItemName(IProjectItem projectItem, string baseName);
        bool IsUniqueAndValidName(string name, IProject project, ref string errorText);
        bool IsUniqueAndValidName(string name, ISubItems subItems, ref string errorText);
        string GetUniqueName(IProject project, string name);
    }
}
