namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Default location for projects, plus a free name suggested for a given location.
    /// </summary>
    public interface IProjectLocationService
    {
        /// <summary>
        /// Gets or sets the location.
        /// </summary>
        /// <value>The location.</value>
        string Location { get; set; }

        /// <summary>
        /// Proposes a free project name.
        /// </summary>
        /// <param name="location">The location.</param>
        /// <returns></returns>
        string ProposeProjectName(string location);
    }
}
