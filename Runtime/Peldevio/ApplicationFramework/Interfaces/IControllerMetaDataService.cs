namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Controller Meta data interface
    /// </summary>
    public interface IControllerMetaDataService
    {
        /// <summary>
        /// Gets or sets the initial path.
        /// </summary>
        /// <value>The initial path.</value>
        string InitialPath { get; set; }
    }
}
