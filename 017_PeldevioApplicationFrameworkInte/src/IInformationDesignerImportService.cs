namespace Peldevio.ApplicationFramework.Interfaces
{
    /// <summary>
    /// Defines the information designer import servie 
    /// </summary>
    public interface IInformationDesignerImportService
    {
        /// <summary>
        /// The project file used by the last or current import; ImportProject() with no arguments
        /// depends on it.
        /// </summary>
        string ProjectFileName { get; }

        /// <summary>
        /// Imports the Graphic Project file to the Information Project
        /// </summary>
        /// <returns>true if import succeeded</returns>
        bool ImportProject();

        /// <summary>
        /// Imports the Graphic Project file to the Information Project
        /// </summary>
        /// <returns>true if import succeeded</returns>
        bool ImportProject(string fullFileName);

        /// <summary>
        /// Shows the open file dialog.
        /// </summary>
        /// <returns>returns the chosen file</returns>
        string ShowOpenFileDialog();

        /// <summary>
        /// Ends the import project.
        /// </summary>
        void EndImportProject();

        /// <summary>
        /// Gets a value indicating whether this instance is import supported.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance is import supported; otherwise, <c>false</c>.
        /// </value>
        bool IsImportSupported { get; }

    }
}
