namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// The filter that decides which poll groups the designer shows.
    /// </summary>
    public interface IPollGroupServiceIde
    {
        IFilterProvider<IPollGroup> PollGroupFilter { get; }
    }
}
