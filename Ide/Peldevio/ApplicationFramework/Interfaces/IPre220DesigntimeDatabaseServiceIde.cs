namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The service Pre220DesigntimeDatabaseServiceIde registers: converts a pre-2.20 designtime database into a project.
    /// </summary>
    public interface IPre220DesigntimeDatabaseServiceIde
    {
        bool ConvertPre220DesigntimeDatabaseToProject(string databasePath);
    }
}
