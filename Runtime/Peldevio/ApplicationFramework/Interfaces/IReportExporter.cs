namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Exports the project's user accounts to the given location.
    /// </summary>
    public interface IReportExporter
    {
        void Export(ExportLocation exportLocation);

        /// <summary>
        /// Uses the location set last.
        /// </summary>
        void Export();
    }
}
