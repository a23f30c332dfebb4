namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// A row of the project's prioritized command lists (the commands run before and after a transfer).
    /// </summary>
    public interface IPriorityRow
    {
    }
}
