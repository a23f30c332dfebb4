namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Imports the project's user accounts from the given location.
    /// </summary>
    public interface IDocumentExporter
    {
        void Export(ExportLocation location);

        /// <summary>
        /// Uses the location set last.
        /// </summary>
        void Export();
    }
}
