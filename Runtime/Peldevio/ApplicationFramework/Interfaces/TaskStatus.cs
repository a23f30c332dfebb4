namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The stages of an <see cref="ITask"/>: Created, then WaitingToRun once started on a
    /// scheduler, Running, and one of the three final states.
    /// </summary>
    public enum TaskStatus
    {
        Created,
        WaitingToRun,
        Running,
        RanToCompletion,
        Canceled,
        Faulted
    }
}
